/// <summary>A user's game statistics, as the profile shows them.</summary>
public class GameActivityUserDetails
{
    public int TotalWinnings { get; set; }
    public int WinStreak { get; set; }
    public int BestWinStreak { get; set; }
    public int GamesPlayed { get; set; }
    public int GamesWon { get; set; }
    public int BestRankGlobal { get; set; }
    public int BestRankCountry { get; set; }
    public int HolesInOne { get; set; }
    public int Level { get; set; }
}
