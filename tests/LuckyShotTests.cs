/*
 * xUnit tests for the lucky shot minigame, from session state through shooting, prizes, restarts
 * and failures. Start builds a game with a chosen prize id, presses the lucky shot button, waits
 * for the in-game page and taps play. Shoot then drags the ball and returns the newest
 * MINIGAME_RESULT the fake server recorded. After a shot, a test sends a prize reply and then an
 * update, checks the popup or box, and uses Restarted to wait for the page to show again with the
 * ball back at z 0. Shared statics such as AssetBundleDownloadsManager.ContentLocation must be
 * restored by any test that changes them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using RequestType = golf.req.type_enum;

public class LuckyShotTests
{
    /// <summary>
    /// Body of an update reply. PRIZE is filled in by Update, and already_won holds four flags
    /// where 0 means not yet won; one test sets the first flag to 1 to see "Won" shown.
    /// </summary>
    const string Data = "'secs_until_next_free_lucky_shot':60,'prizeId':PRIZE,'already_won':[0,0,0,0],'holeId':1001,'spawnPointId':1,'light_direction':{'x':1,'y':2,'z':3}";

    static string Update(int prizeId) => "{'type':'LUCKY_SHOT_UPDATE_RESPONSE','lucky_shot_update_response_data':{" + Data.Replace("PRIZE", prizeId.ToString()) + "}}";

    /// <summary>
    /// Money prize reply of 250. Tests send it just before the update reply.
    /// </summary>
    const string Money = "{'type':'MINIGAME_RESPONSE','minigame_response_data':{'result':'SUCCESS','prize':{'type':'MONEY','delta_amount':250}}}";

    internal static TestGame Start(int prizeId = 2, string content = null)
    {
        // Changes the prize id the session starts with by rewriting its 'prizeId':2 text.
        var game = new TestGame(session: TestGame.Session.Replace("'prizeId':2", "'prizeId':" + prizeId));
        if (content != null) AssetBundleDownloadsManager.ContentLocation = content;
        game.UI<UIMain>().LuckyShotButton.gameObject.SendMessage("Signal_OnLuckyShotRelease");
        // With a content location given, Start returns right after the button press, without
        // waiting for the page or tapping play, so the download test can watch the failure.
        if (content != null) return game;
        Assert.True(game.RunUntil(() => game.UI<UILuckyShotInGamePage>().gameObject.activeSelf, 10));
        game.Tap<UILuckyShotInGamePage>("Signal_OnPlayRelease");
        game.Step(2);
        return game;
    }

    static golf.minigame_result Shoot(TestGame game, float drag)
    {
        // Counts earlier results first, so the wait below can spot the new one even on a second
        // shot.
        int sent = game.Server.Requests.Count(r => r.type == RequestType.MINIGAME_RESULT);
        // Drag length picks the outcome in these tests: 190 lands in a ring, 200 in the hole and
        // 50 misses.
        game.Drag(0, drag);
        Assert.True(game.RunUntil(() => game.Server.Requests.Count(r => r.type == RequestType.MINIGAME_RESULT) > sent, 10));
        return game.Server.Requests.Last(r => r.type == RequestType.MINIGAME_RESULT).minigame_result_data;
    }

    /// <summary>
    /// A restart shows as the page active again and the ball back at z 0.
    /// </summary>
    static void Restarted(TestGame game) =>
        Assert.True(game.RunUntil(() => game.UI<UILuckyShotInGamePage>().gameObject.activeSelf && GameManager.Instance.ThePlayer.BallRigidbody.transform.position.z == 0, 10));

    static GolfPlayer Player => GameManager.Instance.ThePlayer;

    [Fact]
    public void SessionAndUpdateSetFreeOrGoldState()
    {
        using var game = new TestGame();
        Assert.False(LuckyShotManager.Instance.IsFreeShotAvailable);
        // Before the update, the session leaves the free shot unavailable and a countdown on
        // screen.
        Assert.Contains("tfTime: \"Next free shot in 01:00:00\"", game.Screen);
        Assert.Equal(1, LuckyShotManager.Instance.SessionCounter);
        game.Receive(Update(1).Replace("[0,0,0,0]", "[1,0,0,0]"), () => LuckyShotManager.UpdateArrived);
        Assert.True(LuckyShotManager.Instance.IsFreeShotAvailable);
        Assert.Contains("tfTime: \"Free shot!\"", game.Screen);
        var page = game.UI<UILuckyShotInGamePage>();
        // 90000 seconds is 25 hours, and the timer shows it as "25:00:00" with no day rollover.
        LuckyShotManager.Instance.SetTimeToNextFree(90000, 2);
        Assert.Contains("tfTime: \"Next free shot in 25:00:00\"", game.Screen);
        // With prize id 1 from the update, the prize set label reads DAILY_FREE, and the first
        // already_won flag set to 1 shows as "Won".
        Assert.Equal("DAILY_FREE", page.transform.Find("tfPrizeSet").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Won", page.transform.Find("tfPrizes0").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(new Vector3(1, 2, 3), CameraPlanesManager.Instance.LightDirection);
        // The session counter is also stored in PlayerPrefs under "_ppk_lssc".
        Assert.Equal(LuckyShotManager.Instance.SessionCounter, PlayerPrefs.GetInt("_ppk_lssc"));
    }

    [Fact]
    public void GoldShotInRingWinsPrizeRestartsAndEndRestoresGear()
    {
        using var game = Start();
        // A second press while starting must not break the run: after ten steps the hole bundle is
        // in the cache and the game is playing the lucky shot.
        game.UI<UIMain>().LuckyShotButton.gameObject.SendMessage("Signal_OnLuckyShotRelease");
        game.Step(10);
        Assert.True(File.Exists(Path.Combine(AssetBundleDownloadsManager.CacheLocation, "forest_1001.bundle")));
        Assert.Equal(GameState.GameStateTypes.PlayingLuckyShot, GameManager.Instance.CurrentGameState);
        // The gold shot swaps in its own gear: item 2 in category 1, club 501, golden stats of 5
        // each and trail 1001.
        Assert.Contains(2, Manager<CustomizationDataHolder>.Instance.GetItems(1));
        Assert.Contains(501, Manager<ClubsManager>.Instance.getEquippedClubs());
        Assert.Equal(new[] { 5, 5, 5 }, Manager<ClubsManager>.Instance.GoldenShotStats);
        Assert.Equal(1001, Player.TrailId);

        var result = Shoot(game, 190);
        // A ring landing reports result 1 with secondary_id 1001, and the shot also records a
        // SHOT_TAKEN request and an achievement event flagged isGold.
        Assert.Equal((1, 1001), (result.result, result.secondary_id));
        game.Request(RequestType.SHOT_TAKEN);
        Assert.Equal(true, AchievementsManager.Instance.LastEventParameters["lucky_shot"]["isGold"]);
        Assert.Equal(1, game.UI<UILuckyShotInGamePage>().AchievedIndex);

        game.Server.Send(TestGame.J(Money));
        // The popup shows only after both the money reply and the update have arrived.
        game.Receive(Update(2), () => game.UI<UILuckyShotPrizePopup>().gameObject.activeSelf);
        Assert.Contains("UILuckyShotPrizePopup/tfAmount: \"250\"", game.Screen);
        game.Tap<UILuckyShotPrizePopup>("Signal_OnCollectRelease");
        Restarted(game);
        // After winning one prize and restarting, three prizes remain available.
        Assert.Equal(3, LuckyShotManager.Instance.AvailablePrizes);

        // Closing the page restores the player's own items and clubs, returns to the main menu and
        // clears the button's clicked flag.
        game.Tap<UILuckyShotInGamePage>("Signal_OnCloseRelease");
        Assert.Equal(new[] { 0, 1000, 1500 }, Manager<CustomizationDataHolder>.Instance.GetItems(1).OrderBy(i => i));
        Assert.Equal(new[] { 500, 600, 700 }, Manager<ClubsManager>.Instance.getEquippedClubs().OrderBy(i => i));
        Assert.Equal(GameState.GameStateTypes.MainMenu, GameManager.Instance.CurrentGameState);
        Assert.False(UILuckyShotButton.IsClicked);
    }

    [Fact]
    public void BagPrizeOpensBoxWithOwnGearThenRestarts()
    {
        using var game = Start();
        Shoot(game, 190);
        // A BAG prize with timed_bag_id 102 and a diamond item opens a premium box.
        game.Server.Send(TestGame.J("{'type':'MINIGAME_RESPONSE','minigame_response_data':{'result':'SUCCESS','prize':{'type':'BAG'},'timed_bag_id':102,'items_won':[{'type':'DIAMOND','delta_amount':5}]}}"));
        game.Receive(Update(2), () => game.UI<UIBoxPrizePopup>().gameObject.activeSelf);
        Assert.Equal(BoxCategory.premium, game.UI<UIBoxPrizePopup>().Category);
        // While the box popup is up the player's own club 500 is equipped. Opening the box hides
        // the environment, and closing it shows the environment again and puts the lucky shot club
        // 501 back.
        Assert.Contains(500, Manager<ClubsManager>.Instance.getEquippedClubs());
        game.Tap<UIBoxPrizePopup>("Signal_OnOpenRelease");
        Assert.Contains("tfItems: \"DIAMOND 5\"", game.Screen);
        Assert.False(EnvData.CurrentEnvData.Env.activeSelf);
        game.Tap<UIOpenBoxPage>("Signal_OnCloseRelease");
        Assert.True(EnvData.CurrentEnvData.Env.activeSelf);
        Assert.Contains(501, Manager<ClubsManager>.Instance.getEquippedClubs());
        Restarted(game);
    }

    [Fact]
    public void MissAndRespawnTriggerSendMinusOneAndRestart()
    {
        using var game = Start();
        // A miss reports -1 and shows "Missed!".
        Assert.Equal(-1, Shoot(game, 50).result);
        Assert.Contains("tfResult: \"Missed!\"", game.Screen);
        // Forty steps later the flyer is gone but the ball has not been reset, because the restart
        // waits for the update reply.
        game.Step(40);
        Assert.False(game.UI<UIFlyerLuckyShot>().gameObject.activeSelf);
        Assert.NotEqual(0f, Player.BallRigidbody.transform.position.z);
        game.Server.Send(TestGame.J(Update(2)));
        Restarted(game);

        game.Tap<UILuckyShotInGamePage>("Signal_OnPlayRelease");
        // A respawn trigger after play also sends -1, as the second result.
        LuckyShotManager.Instance.OnRespawnTriggerDetected();
        Assert.True(game.RunUntil(() => game.Server.Requests.Count(r => r.type == RequestType.MINIGAME_RESULT) == 2));
        Assert.Equal(-1, game.Request(RequestType.MINIGAME_RESULT).minigame_result_data.result);
    }

    [Fact]
    public void FreeShotInHoleAsksForUpdate()
    {
        using var game = Start(prizeId: 1);
        // Prize id 1 equips item 0 rather than the gold shot's item 2.
        Assert.Contains(0, Manager<CustomizationDataHolder>.Instance.GetItems(1));
        Assert.Equal(0, Shoot(game, 200).result);
        // After a hole result and the money reply, the client itself asks for an update, and all
        // four prizes stay available.
        game.Receive(Money, () => game.Server.Requests.Any(r => r.type == RequestType.LUCKY_SHOT_UPDATE_REQUEST));
        Assert.Equal(4, LuckyShotManager.Instance.AvailablePrizes);
    }

    [Fact]
    public void GoldShotInHoleTakesHolePrizeThenInnermostRing()
    {
        using var game = Start();
        Assert.Equal(0, Shoot(game, 200).result);
        // Landing in the hole uses up the hole prize, so the same 200 drag after the restart
        // scores the ring result 1.
        Assert.False(LuckyShotManager.Instance.HolePrizeAvailable);
        game.Server.Send(TestGame.J(Money));
        game.Receive(Update(2), () => game.UI<UILuckyShotPrizePopup>().gameObject.activeSelf);
        game.Tap<UILuckyShotPrizePopup>("Signal_OnCollectRelease");
        Restarted(game);
        game.Tap<UILuckyShotInGamePage>("Signal_OnPlayRelease");
        game.Step(2);
        Assert.Equal(1, Shoot(game, 200).result);
    }

    [Fact]
    public void FailedPrizeReplyShowsNoPopupAndRestarts()
    {
        using var game = Start();
        Shoot(game, 190);
        // A FAILURE reply shows no prize popup even sixty steps after the update, yet the round
        // still restarts.
        game.Server.Send(TestGame.J("{'type':'MINIGAME_RESPONSE','minigame_response_data':{'result':'FAILURE','prize':{'type':'MONEY','delta_amount':250}}}"));
        game.Receive(Update(2), () => LuckyShotManager.UpdateArrived);
        game.Step(60);
        Assert.False(game.UI<UILuckyShotPrizePopup>().gameObject.activeSelf);
        Restarted(game);
    }

    [Fact]
    public void FiveFailedDownloadsDisconnect()
    {
        // An empty temporary folder as content location makes every bundle download fail.
        string empty = Directory.CreateTempSubdirectory().FullName;
        string content = AssetBundleDownloadsManager.ContentLocation;
        try
        {
            using var game = Start(content: empty);
            // Once the network popup shows, the client has disconnected, left the lucky shot state
            // and its gear, hidden the loading screen and gone back to standard gameplay.
            Assert.True(game.RunUntil(() => game.UI<UINetworkPopup>().gameObject.activeSelf, 10));
            Assert.False(GolfNetworkManager.Instance.IsConnected);
            Assert.NotEqual(GameState.GameStateTypes.PlayingLuckyShot, GameManager.Instance.CurrentGameState);
            Assert.DoesNotContain(2, Manager<CustomizationDataHolder>.Instance.GetItems(1));
            Assert.False(game.UI<UILoadingScreen>().gameObject.activeSelf);
            Assert.Equal(GameManager.GameplayTypes.standard, GameManager.Instance.SelectedGameplayType);
        }
        finally { AssetBundleDownloadsManager.ContentLocation = content; }
    }

    [Fact]
    public void DisconnectMidGameRestoresGearAndStops()
    {
        using var game = Start();
        Shoot(game, 190);
        game.Server.Send(TestGame.J(Money));
        game.Receive(Update(2), () => LuckyShotManager.UpdateArrived);
        // The connection drops after the prize and update have arrived but before any popup.
        game.Server.DropClients();
        Assert.True(game.RunUntil(() => game.UI<UINetworkPopup>().gameObject.activeSelf));
        // The disconnect restores the player's clubs, clears the free shot and button flags, and
        // even after 100 more steps the pending prize popup never shows.
        Assert.Equal(new[] { 500, 600, 700 }, Manager<ClubsManager>.Instance.getEquippedClubs().OrderBy(i => i));
        Assert.False(LuckyShotManager.Instance.IsFreeShotAvailable);
        Assert.False(UILuckyShotButton.IsClicked);
        game.Step(100);
        Assert.False(game.UI<UILuckyShotPrizePopup>().gameObject.activeSelf);
    }
}
