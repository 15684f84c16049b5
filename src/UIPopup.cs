/// <summary>A UI object shown over the pages.</summary>
public class UIPopup : UIObject
{
}
