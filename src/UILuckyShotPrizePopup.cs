/// <summary>The prize popup of the lucky shot: money or diamonds.</summary>
public class UILuckyShotPrizePopup : UIGenericPrizePopup
{
    public static new void Setup(string title, string description, int amount, bool isDiamond, int flyersCount, bool playSound)
    {
        UIGenericPrizePopup.Setup(title, description, amount, isDiamond, flyersCount, playSound);
    }
}
