/*
 * Tests a profile panel component that shows a player's stats and gear. Each test creates its own
 * TestGame in a using block and a new component on a fresh GameObject, then reads child Text
 * labels by path. The tests cover four cases: reset placeholders, stats filled without an item
 * list, stats filled with given item ids, and taps that open the customization tabs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UserDataContentTests
{
    /// <summary>
    /// Path is relative to owner's transform and may contain slashes, as in "clubs0/tfName". If no
    /// child matches, Find returns null, the chained call throws, and the test fails.
    /// </summary>
    static string Label(Component owner, string path) => owner.transform.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// Every test gets its own component, so no labels or icon state carry over from another test.
    /// </summary>
    static UIUserDataContent Content() => new GameObject("Profile").AddComponent<UIUserDataContent>();

    [Fact]
    public void ResetThenFillWithLocalPlayersGear()
    {
        using var game = new TestGame();
        var content = Content();
        // Reset leaves placeholder text on shown slots such as clubs0 and leaves null text on
        // clubs3.
        content.ResetData();
        Assert.Equal("---", Label(content, "TfWinRateValue"));
        Assert.True(content.transform.Find("LoadingBall").gameObject.activeSelf);
        Assert.False(content.transform.Find("IconBall").GetComponent<Image>().enabled);
        Assert.Equal(("Grass Driver", "---"), (Label(content, "clubs0/tfName"), Label(content, "clubs0/tfLevel")));
        Assert.Null(content.transform.Find("clubs3/tfName").GetComponent<Text>().text);

        // Worked numbers: 2 won of 3 played is 66.7%, shown rounded as "67% (2 of 3)". A
        // BestRankCountry of 0 shows as "-". With no item list passed, the ball and clubs come
        // from gear other than these details.
        content.FillData(new GameActivityUserDetails { TotalWinnings = 1234567, WinStreak = 2, BestWinStreak = 5, GamesPlayed = 3, GamesWon = 2, BestRankGlobal = 12, BestRankCountry = 0, HolesInOne = 4, Level = 9 });
        Assert.Equal("1,234,567", Label(content, "TfTotalWinningsValue"));
        Assert.Equal("67% (2 of 3)", Label(content, "TfWinRateValue"));
        Assert.Equal("2 (best 5)", Label(content, "TfWinStreakValue"));
        Assert.Equal(("#12", "-", "4"), (Label(content, "TfWorldRankValue"), Label(content, "TfCountryRankRecordValue"), Label(content, "tfHolesInOneValue")));
        Assert.Contains("Win rate: </color>", Label(content, "TfWinRate"));
        Assert.Equal("Classic Ball", Label(content, "TfBallLabel"));
        Assert.Equal("sp_ball_default", content.transform.Find("IconBall").GetComponent<Image>().sprite.name);
        Assert.False(content.transform.Find("LoadingBall").gameObject.activeSelf);
        Assert.Equal(("Jungle Hybrid", "0"), (Label(content, "clubs3/tfName"), Label(content, "clubs3/tfLevel")));
    }

    [Fact]
    public void FillWithGivenItemsAndNoGamesPlayed()
    {
        using var game = new TestGame();
        var content = Content();
        var items = new golf.customization_info();
        items.ball_items.AddRange(new[] { 1000, 2 });
        items.clubs.AddRange(new[] { 501, 600, 700, 812 });
        // No games played still formats as "0% (0 of 0)" rather than dividing by zero. Both ranks
        // default to 0, so both show "-".
        content.FillData(new GameActivityUserDetails { Level = 7 }, items);
        Assert.Equal("0% (0 of 0)", Label(content, "TfWinRateValue"));
        Assert.Equal(("-", "-"), (Label(content, "TfWorldRankValue"), Label(content, "TfCountryRankRecordValue")));
        Assert.Equal("Golden Ball", Label(content, "TfBallLabel"));
        Assert.True(content.transform.Find("BallrarityContainerVip").gameObject.activeSelf);
        Assert.False(content.transform.Find("BallrarityContainerPremium").gameObject.activeSelf);
        Assert.Equal(new Color(0.9f, 0.6f, 0.1f, 1f), content.transform.Find("BallColoredPartsVip0").GetComponent<Graphic>().color);
        Assert.Equal(("Golden Driver", "7"), (Label(content, "clubs0/tfName"), Label(content, "clubs0/tfLevel")));
    }

    [Fact]
    public void BallAndClubTapsOpenCustomizationTabs()
    {
        using var game = new TestGame();
        var content = Content();
        var page = game.UI<UICustomizationTabsPage>();
        // A ball tap opens the page on the Effects tab. A club tap switches it to the Clubs tab
        // and passes the slot index through unchanged.
        content.OnBallClick();
        Assert.True(page.gameObject.activeSelf);
        Assert.Equal(UICustomizationTabsPage.Tab.Effects, page.SelectedTab);
        content.OnClubClick(2);
        Assert.Equal((UICustomizationTabsPage.Tab.Clubs, 2), (page.SelectedTab, page.SelectedClubIndex));
        Assert.Contains("tfTab: \"Clubs\"", game.Screen);
    }
}
