/// <summary>The prize popup of the lucky shot: money or diamonds, set up through the inherited static Setup.</summary>
public class UILuckyShotPrizePopup : UIGenericPrizePopup
{
}
