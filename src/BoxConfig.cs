/// <summary>A box sold in the shop: its category and how many premium and vip cards it holds.</summary>
public class BoxConfig
{
    public int Id { get; set; }
    public BoxCategory Category { get; set; }
    public int PremiumCards { get; set; }
    public int VipCards { get; set; }
}

public enum BoxCategory
{
    common,
    premium,
    vip,
    timedCommon,
    timedPremium,
    timedVip
}
