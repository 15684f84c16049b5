/// <summary>The states the game moves through.</summary>
public class GameState
{
    public enum GameStateTypes
    {
        Login,
        MainMenu,
        PlayingStandard,
        PlayingRush,
        PlayingLuckyShot
    }
}
