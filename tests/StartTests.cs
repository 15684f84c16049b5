using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLogsInAndSessionReplyReachesMainMenu()
    {
        using var game = new TestGame();
        // The realm comes from the constructor's DEVELOPMENT setting. The reply's 3600 seconds to
        // the next free shot must show as 01:00:00.
        var login = game.Request(golf.req.type_enum.CREATE_SESSION).create_session_data;
        Assert.Equal(golf.create_session.realm_enum.DEVELOPMENT, login.realm);
        Assert.Equal("player-1", PlayerData.Instance.Id);
        Assert.Equal("player-1", LoginManager.Instance.PlayerLoginData.user_id);
        Assert.Equal(GameState.GameStateTypes.MainMenu, GameManager.Instance.CurrentGameState);
        Assert.False(LuckyShotManager.IsLocked);
        Assert.True(game.UI<UIMain>().gameObject.activeSelf);
        Assert.Contains("Next free shot in 01:00:00", game.Screen);
    }

    [Fact]
    public void SessionStartEmptiesGiftListeners()
    {
        // The listener is added before TestGame is created, so only the session start can remove
        // it.
        OnGiftAction.AddListener(new GiftListener());
        using var game = new TestGame();
        Assert.Empty(OnGiftAction.actionListeners);
    }

    [Fact]
    public void NoServerShowsNetworkErrorAndRetryLogsInAgain()
    {
        using var game = new TestGame(login: false, serverUp: false);
        Assert.Contains("Cannot reach the game server", game.Screen);
        Assert.Contains("\"Retry\"", game.Screen);

        using var server = new GameServerStandIn.GameServer(NetworkManager.Port);
        server.Replies[golf.req.type_enum.CREATE_SESSION] = new() { TestGame.J(TestGame.Session) };
        game.Tap<UINetworkPopup>("Signal_OnBtRetryRelease");
        Assert.True(game.RunUntil(() => GameManager.Instance.CurrentGameState == GameState.GameStateTypes.MainMenu));
        Assert.False(game.UI<UINetworkPopup>().gameObject.activeSelf);
    }

    [Fact]
    public void LostConnectionShowsNetworkPopupOnce()
    {
        using var game = new TestGame();
        game.Server.DropClients();
        Assert.True(game.RunUntil(() => game.UI<UINetworkPopup>().gameObject.activeSelf));
        Assert.True(GolfNetworkManager.Instance.networkPopupActive);
        // The popup is hidden by hand, and Disconnect must not show it again.
        game.UI<UINetworkPopup>().gameObject.SetActive(false);
        GolfNetworkManager.Instance.Disconnect();
        Assert.False(game.UI<UINetworkPopup>().gameObject.activeSelf);
    }

    [Fact]
    public void BannedSessionShowsIdAndButtonLogsOutWithoutPopup()
    {
        // The saved id is set before the banned reply and must be removed by it.
        PlayerPrefs.SetString(LoginManager.SavedUserIdKey, "old");
        using var game = new TestGame(session: "{'type':'CREATE_SESSION_RESPONSE','create_session_response_data':{'result':'BANNED','user_id':'u-42'}}");
        Assert.True(UINetworkPopup.banned);
        Assert.Contains("support with your id: u-42\"", game.Screen);
        Assert.Contains("\"Continue\"", game.Screen);
        Assert.Equal(GameState.GameStateTypes.Login, GameManager.Instance.CurrentGameState);

        Assert.False(PlayerPrefs.HasKey(LoginManager.SavedUserIdKey));
        // The id is saved again so the test can see that the Continue button clears it too. Only
        // one CREATE_SESSION may reach the server.
        PlayerPrefs.SetString(LoginManager.SavedUserIdKey, "saved");
        game.Tap<UINetworkPopup>("Signal_OnBtRetryRelease");
        game.Step(5);
        Assert.False(FB.IsLoggedIn);
        Assert.False(PlayerPrefs.HasKey(LoginManager.SavedUserIdKey));
        Assert.False(GolfNetworkManager.Instance.IsConnected);
        Assert.False(game.UI<UINetworkPopup>().gameObject.activeSelf);
        Assert.Single(game.Server.Requests, r => r.type == golf.req.type_enum.CREATE_SESSION);
    }

    /// <summary>
    /// An empty listener that exists only to be registered.
    /// </summary>
    class GiftListener : OnGiftAction.GiftActionResponseListener
    {
        public void OnGiftActionReceivedEvent(OnGiftAction.GiftActionResponse response) { }
    }
}
