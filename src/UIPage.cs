/// <summary>A full-screen UI object.</summary>
public class UIPage : UIObject
{
}
