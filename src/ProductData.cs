/// <summary>A product of the shop and its price.</summary>
public class ProductData
{
    public int ProductId { get; set; }
    public int PurchasePrice { get; set; }
    public string PurchaseCurrency { get; set; }
}
