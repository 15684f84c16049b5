/// <summary>The marker of the area around the player's ball.</summary>
public class UIPlayerBallAreaIndicator : UIObject
{
}
