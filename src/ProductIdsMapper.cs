/// <summary>Tells promotion and pom products by their product id range.</summary>
public static class ProductIdsMapper
{
    const int PromotionFirstId = 9000;
    const int PomFirstId = 9500;
    const int PomLastId = 9999;

    public static bool ProductIsPromotion(int productId)
    {
        return productId >= PromotionFirstId && productId < PomFirstId;
    }

    public static bool ProductIsPomItem(int productId)
    {
        return productId >= PomFirstId && productId <= PomLastId;
    }
}
