using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game as Preloader builds it, against the server stand-in, run frame by frame.</summary>
public sealed class TestGame : IDisposable
{
    public const string Session = "{'type':'CREATE_SESSION_RESPONSE','create_session_response_data':{'result':'SUCCESS','user_id':'player-1'," +
        "'lucky_shot':{'secs_until_next_free_lucky_shot':3600,'prizeId':2,'already_won':[0,0,0,0],'holeId':1001,'spawnPointId':1}}}";

    public readonly GameServer Server;

    public TestGame(bool login = true, bool serverUp = true, string session = Session)
    {
        Engine.Reset();
        LuckyShotManager.IsLocked = true;
        LuckyShotManager.UpdateArrived = false;
        UILuckyShotButton.IsClicked = false;
        UINetworkPopup.mex = null;
        UINetworkPopup.banned = false;
        OnGetFriends.IsWaitingForResponse = false;
        LoginManager.Realm = golf.create_session.realm_enum.DEVELOPMENT;
        AssetBundleDownloadsManager.CacheLocation = Path.Combine(Path.GetTempPath(), "golf-test-cache-" + Guid.NewGuid());
        Server = new GameServer(0);
        NetworkManager.Port = Server.Port;
        if (!serverUp) Server.Dispose();
        if (login) Server.Replies[golf.req.type_enum.CREATE_SESSION] = new() { J(session) };
        new GameObject("Preloader").AddComponent<Preloader>();
        Step();
        if (login) Assert.True(RunUntil(() => GameManager.Instance.CurrentGameState != GameState.GameStateTypes.Login || UINetworkPopup.banned));
    }

    /// <summary>JSON with single quotes, enums by name.</summary>
    public static golf.req J(string json) => GameServer.Parse(json.Replace('\'', '"'));

    public void Step(int frames = 1, float dt = 0.05f)
    {
        for (int i = 0; i < frames; i++) Engine.Step(dt);
    }

    /// <summary>Runs frames until the condition holds, for at most a few seconds of wall time.</summary>
    public bool RunUntil(Func<bool> condition, double seconds = 5)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Step();
            Thread.Sleep(1);
        }
        return true;
    }

    /// <summary>The server sends the message; frames run until the condition shows it handled.</summary>
    public void Receive(string json, Func<bool> handled)
    {
        Server.Send(J(json));
        Assert.True(RunUntil(handled), "not handled: " + json);
    }

    /// <summary>Messages arrive in order: once a later one is handled, every earlier one is too.</summary>
    public void Flush()
    {
        var before = Manager<LeaderboardsManager>.Instance.Leaderboard;
        Receive("{'type':'GET_LEADERBOARD','get_leaderboard_response_data':{}}", () => Manager<LeaderboardsManager>.Instance.Leaderboard != before);
    }

    /// <summary>Frames run until the server has the request; returns the last one of that type.</summary>
    public golf.req Request(golf.req.type_enum type)
    {
        Assert.True(RunUntil(() => Server.Requests.Any(r => r.type == type)), "no request " + type);
        return Server.Requests.Last(r => r.type == type);
    }

    public T UI<T>() where T : UIObject => UIManager.Instance.Get<T>();

    /// <summary>A button press: the message sent to the UI object, as the example's tap does.</summary>
    public void Tap<T>(string method, object arg = null) where T : UIObject => UI<T>().gameObject.SendMessage(method, arg);

    public string Screen => Engine.Render();

    public void Drag(float x, float y)
    {
        Input.Feed(true, Vector3.zero);
        Input.Feed(true, new Vector3(x, y, 0));
        Input.Feed(false, new Vector3(x, y, 0));
        Step(4);
    }

    public void Dispose()
    {
        if (GolfNetworkManager.Instance) GolfNetworkManager.Instance.Close();
        Server.Dispose();
        if (Directory.Exists(AssetBundleDownloadsManager.CacheLocation)) Directory.Delete(AssetBundleDownloadsManager.CacheLocation, true);
    }
}
