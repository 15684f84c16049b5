/// <summary>An invisible popup that blocks input while it is shown.</summary>
public class UIInputBlockingPopup : UIPopup
{
}
