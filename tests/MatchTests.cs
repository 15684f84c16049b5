using System;
using System.Linq;
using UnityEngine;
using Xunit;
using RequestType = golf.req.type_enum;

public class MatchTests
{
    /// <summary>
    /// Player 1's user_id 'player-1' is the user that TestGame.Session logs in, so that entry
    /// becomes the local player. Ann's name is padded with spaces and she has her own equipment.
    /// Player 3 has an empty name and user id, and the tests expect it to count as a bot. The
    /// quotes are single because TestGame.J turns them into double quotes.
    /// </summary>
    const string Players = "'players':[" +
        "{'id':1,'start_position':1,'display_name':'Me','user_id':'player-1','equipped_items':{'ball_items':[0,1000,1500],'clubs':[500]}}," +
        "{'id':2,'start_position':2,'display_name':' Ann ','user_id':'ann','equipped_items':{'ball_items':[2],'clubs':[501]}}," +
        "{'id':3,'start_position':3,'display_name':'','user_id':'','equipped_items':{'ball_items':[0,1000,1500],'clubs':[600]}}]";

    /// <summary>
    /// The holes argument is spliced in raw as the JSON array, so "[1,999]" sends a hole id the
    /// stage cannot load. player_match_id 1 makes roster entry 1 the local player, and match_id 77
    /// is the id the analytics event must carry.
    /// </summary>
    static string Starting(string holes = "[1,2]") =>
        "{'type':'GAME_STARTING','game_starting_data':{'game_metadata':{'tier_id':1,'room_pid':'room-9'},'light_direction':{'x':1,'y':2,'z':3}," +
        "'player_match_id':1,'match_id':77,'max_rtt':0.3,'sudden_death_time':30,'environment':1,'holes_sequence':" + holes + "," + Players + "}}";

    /// <summary>
    /// The gameplay type is set before the message arrives because the same GAME_STARTING has to
    /// start a rush match when mode is rush.
    /// </summary>
    static TestGame StartMatch(GameManager.GameplayTypes mode = GameManager.GameplayTypes.standard)
    {
        var game = new TestGame();
        GameManager.Instance.SelectedGameplayType = mode;
        game.Receive(Starting(), () => GameManager.Instance.IsPlaying());
        return game;
    }

    [Fact]
    public void MatchAfterLuckyShotPlaysAsStandard()
    {
        using var game = LuckyShotTests.Start();
        game.Tap<UILuckyShotInGamePage>("Signal_OnCloseRelease");
        // The wait is for PlayingStandard, not just IsPlaying, so the test shows that a match
        // started after closing the lucky-shot page is standard.
        game.Receive(Starting(), () => GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard);
        game.Drag(0, 50);
        // A MOVE datagram is recognised by its first byte, which holds the request type.
        Assert.True(game.RunUntil(() => game.Server.Datagrams.Any(d => d[0] == (byte)RequestType.MOVE)));
    }

    /// <summary>
    /// Looks a player up by its match id from the roster, from 1 to 3.
    /// </summary>
    static GolfPlayer Player(uint id) => GameManager.Instance.GetPlayerById(id);

    [Fact]
    public void GameStartingSetsUpMatchAndReportsFieldReady()
    {
        using var game = StartMatch();
        // Waiting for FIELD_READY makes the asserts below run only after the client has reported
        // its field loaded. UnknownHoleSendsNoFieldReady checks the failing case.
        game.Request(RequestType.FIELD_READY);
        Assert.Equal(1u, GolfNetworkManager.Instance.ClientID);
        Assert.Equal(1u, GameManager.Instance.ThePlayer.ID);
        Assert.Equal(0.3f, GolfNetworkManager.Instance.MaxRTT);
        Assert.True(GameManager.Instance.IsFriendMatch);
        Assert.Equal(new Vector3(1, 2, 3), CameraPlanesManager.Instance.LightDirection);
        Assert.Equal(30, GameManager.Instance.SuddenDeathTime);
        Assert.NotNull(GameManager.Instance.RankManager);
        Assert.Equal(GameState.GameStateTypes.PlayingStandard, GameManager.Instance.CurrentGameState);
        Assert.Equal(2, StageManager.Instance.CurrentHolesCount);
        Assert.Equal(new[] { 1, 2 }, OnGameStarting.LastLoadedEnvHoles);
        Assert.Contains("game_starting 77", GolfAnalytics.Instance.Events);

        // GetPlayers is expected to count two of the three roster entries, while GetPlayerById
        // still finds id 3 below.
        Assert.Equal(2, GameManager.Instance.GetPlayers().Count);
        // The display name ' Ann ' is expected trimmed. Her start_position 2 is expected as
        // StartPosition 1.
        Assert.Equal("Ann", Player(2).PlayerDisplayName);
        Assert.Equal(1, Player(2).StartPosition);
        // Ann's equipment is expected to differ from the roster: ball_items [2] becomes
        // [0,1000,1500], and clubs [501] gets 500, 600 and 700 after it. Player 3's clubs stay
        // [600].
        Assert.Equal(new[] { 0, 1000, 1500 }, Player(2).Equipment.ball_items);
        Assert.Equal(new[] { 501, 500, 600, 700 }, Player(2).Equipment.clubs);
        Assert.Equal(new[] { 600 }, Player(3).Equipment.clubs);
        Assert.True(Player(3).IsBot());
        // The check runs on the rendered screen joined with the matchmaking text. Player 3's empty
        // display name is expected to be shown as "Player".
        Assert.Contains("Me, Ann, Player", game.Screen + game.UI<UIMatchmaking>().GetComponentInChildren<UnityEngine.UI.Text>(true).text);
    }

    [Fact]
    public void UnknownHoleSendsNoFieldReady()
    {
        using var game = new TestGame();
        bool? loaded = null;
        // The handler is attached before the message is sent so the AllHolesLoaded result cannot
        // be missed.
        StageManager.Instance.AllHolesLoaded += ok => loaded = ok;
        game.Receive(Starting("[1,999]"), () => loaded != null);
        // Five more frames give a late FIELD_READY the chance to appear before the test asserts it
        // is absent.
        game.Step(5);
        Assert.False(loaded);
        Assert.DoesNotContain(game.Server.Requests, r => r.type == RequestType.FIELD_READY);
        Assert.False(GameManager.Instance.IsPlaying());
    }

    [Fact]
    public void NextHoleCopiesRanksAndMovesLocalPlayerOn()
    {
        using var game = StartMatch();
        // The timer is started so the test can check that NEXT_HOLE stops it.
        GameManager.Instance.StartSuddenDeathTimer();
        // Rank entries are matched to players by match_id. Entry 42 has no player and must be
        // skipped without effect. The wait ends when the current hole becomes 2, the second entry
        // of holes_sequence [1,2].
        game.Receive("{'type':'NEXT_HOLE','next_hole_data':{'match_id':1,'rank':[{'match_id':1,'points':5,'position':2},{'match_id':2,'points':9,'position':1},{'match_id':42,'points':1,'position':3}]}}",
            () => StageManager.Instance.CurrentHole.Id == 2);
        Assert.Equal(5, Player(1).TotalScore);
        Assert.Equal(2, Player(1).Rank);
        Assert.Equal(9, Player(2).TotalScore);
        Assert.False(GameManager.Instance.IsSuddenDeathRunning);
        // Both counters are expected at 1, although the message names only match 1.
        Assert.Equal(1, Player(1).HoleCounter);
        Assert.Equal(1, Player(2).HoleCounter);
        Assert.Equal(CameraPlanesManager.PlanesState.Playing, CameraPlanesManager.Instance.State);
        Assert.Equal(new Vector3(2, 0, 0), Player(2).BallRigidbody.transform.position);
    }

    [Fact]
    public void NextHoleIgnoredForUnknownIdAndForLocalPlayerAfterStop()
    {
        using var game = StartMatch();
        // This message has no visible effect to wait on. Flush sends a later message and waits for
        // it, so in-order handling guarantees this one was processed before the score check.
        game.Server.Send(TestGame.J("{'type':'NEXT_HOLE','next_hole_data':{'match_id':42,'rank':[{'match_id':1,'points':5,'position':1}]}}"));
        game.Flush();
        Assert.Equal(0, Player(1).TotalScore);
        // With the state set to MainMenu, a NEXT_HOLE for the local player must not change its
        // score or the hole. A NEXT_HOLE for remote player 2 must still set that player's score to
        // 4.
        GameManager.Instance.SetGameState(GameState.GameStateTypes.MainMenu);
        game.Receive("{'type':'NEXT_HOLE','next_hole_data':{'match_id':1,'rank':[{'match_id':1,'points':7,'position':1}]}}",
            () => CameraPlanesManager.Instance.State == CameraPlanesManager.PlanesState.Playing);
        game.Receive("{'type':'NEXT_HOLE','next_hole_data':{'match_id':2,'rank':[{'match_id':2,'points':4,'position':1}]}}",
            () => Player(2).TotalScore == 4);
        Assert.Equal(0, Player(1).TotalScore);
        Assert.Equal(1, StageManager.Instance.CurrentHole.Id);
    }

    [Fact]
    public void RushBotIsRespawnedWithoutStandardCounters()
    {
        using var game = StartMatch(GameManager.GameplayTypes.rush);
        Assert.Equal(GameState.GameStateTypes.PlayingRush, GameManager.Instance.CurrentGameState);
        // The bot is hidden and its ball moved to (9,9,9) so that the respawn by NEXT_HOLE can be
        // seen.
        Player(3).gameObject.SetActive(false);
        Player(3).BallRigidbody.transform.position = new Vector3(9, 9, 9);
        game.Receive("{'type':'NEXT_HOLE','next_hole_data':{'match_id':3,'rank':[{'match_id':3,'points':4,'position':1}]}}",
            () => Player(3).gameObject.activeSelf);
        // In rush the respawned bot's ball is expected at (-2,0,0), and its HoleCounter and
        // TotalScore stay 0 even though the message gave 4 points.
        Assert.Equal(new Vector3(-2, 0, 0), Player(3).BallRigidbody.transform.position);
        Assert.Equal(0, Player(3).HoleCounter);
        Assert.Equal(0, Player(3).TotalScore);
    }

    [Fact]
    public void HoleCompletedSendAndReceiveForLocalPlayer()
    {
        using var game = StartMatch();
        // The request must carry match_id 1 and hole_id 2 from the first and third arguments. The
        // middle argument is not checked here.
        OnHoleCompleted.Send(1, 3, 2);
        var sent = game.Request(RequestType.HOLE_COMPLETED).hole_completed_data;
        Assert.Equal(1u, sent.match_id);
        Assert.Equal(2u, sent.hole_id);
        Assert.Equal(CameraPlanesManager.PlanesState.HoleCompleted, CameraPlanesManager.Instance.State);

        // The rank list is out of order, and the local entry (points 8, position 1) must still be
        // found by match_id. start_sudden_death true must start the timer.
        game.Receive("{'type':'HOLE_COMPLETED','hole_completed_data':{'match_id':1,'start_sudden_death':true,'rank':[{'match_id':2,'points':3,'position':2},{'match_id':1,'points':8,'position':1}]}}",
            () => Player(1).TotalScore == 8);
        Assert.Equal(1, Player(1).Rank);
        Assert.True(GameManager.Instance.IsSuddenDeathRunning);
        Assert.Equal(1, AchievementsManager.Instance.Progress["hole_complete"]);
        Assert.EndsWith("1. Player 8", game.UI<UIIngame>().GetComponentInChildren<UnityEngine.UI.Text>(true).text);
    }

    [Fact]
    public void RemotePlayerReachesHoleAndMissingRankGivesZero()
    {
        using var game = StartMatch();
        // The score is preset to 6 so the test shows that a rank list without player 2 resets the
        // score and rank to 0 rather than keeping 6.
        Player(2).SetTotalScore(6);
        game.Receive("{'type':'HOLE_COMPLETED','hole_completed_data':{'match_id':2,'rank':[{'match_id':1,'points':8,'position':1}]}}",
            () => Player(2).IsInHole);
        Assert.Equal(0, Player(2).TotalScore);
        Assert.Equal(0, Player(2).Rank);
        // A remote player reaching the hole must not add achievement progress, and in standard
        // mode its HoleCounter stays 0.
        Assert.False(AchievementsManager.Instance.Progress.ContainsKey("hole_complete"));
        Assert.Equal(0, Player(2).HoleCounter);
    }

    [Fact]
    public void RushCountsHolesAndDelaysReach()
    {
        using var game = StartMatch(GameManager.GameplayTypes.rush);
        // In rush the same message is sent twice and must count 1 and then 2. The player is not
        // left IsInHole, and no delayed reach is pending.
        string message = "{'type':'HOLE_COMPLETED','hole_completed_data':{'match_id':2,'rank':[]}}";
        game.Receive(message, () => Player(2).HoleCounter == 1);
        Assert.False(Player(2).IsInHole);
        game.Receive(message, () => Player(2).HoleCounter == 2);
        Assert.Equal(new Vector3(2, 0, 0), Player(2).BallRigidbody.transform.position);
        Assert.False(Player(2).hasReachHoleDelayed);
    }

    [Fact]
    public void ShotSendsMovePacketsAndServerMovesMoveRemoteBall()
    {
        using var game = StartMatch();
        // Presses at (0,0), drags to (0,50), releases, and then runs four frames.
        game.Drag(0, 50);
        Assert.True(game.RunUntil(() => game.Server.Datagrams.Any(d => d[0] == (byte)RequestType.MOVE)));
        byte[] move = game.Server.Datagrams.First(d => d[0] == (byte)RequestType.MOVE);
        // The 33 bytes follow the layout of Move below: 1 type byte, 4 bytes of packet id, the
        // uint match id at offset 5, 12 bytes of position and 12 more bytes.
        Assert.Equal(33, move.Length);
        Assert.Equal(1u, BitConverter.ToUInt32(move, 5));

        // Player 2 gets packet 5 and then the older packet 3. The older one is expected ignored,
        // so z ends at 7, not 1. The packet for match 1 targets the local ball and must not lift
        // it to y 4.
        game.Server.SendUdp(Move(5, 2, new Vector3(7, 0, 7)));
        game.Server.SendUdp(Move(3, 2, new Vector3(1, 0, 1)));
        game.Server.SendUdp(Move(9, 1, new Vector3(4, 4, 4)));
        // The sleep gives the UDP datagrams time to reach the client socket before frames run.
        System.Threading.Thread.Sleep(200);
        Assert.True(game.RunUntil(() => Player(2).BallRigidbody.transform.position.x > 6));
        game.Step(5);
        Assert.Equal(7f, Player(2).BallRigidbody.transform.position.z);
        Assert.NotEqual(4f, Player(1).BallRigidbody.transform.position.y);
    }

    /// <summary>
    /// Builds a 33-byte MOVE datagram: the type byte, the int packet id, the uint match id, the
    /// three float coordinates and 12 zero bytes. BitConverter writes each value in machine byte
    /// order.
    /// </summary>
    static byte[] Move(int packetId, uint matchId, Vector3 position) =>
        new[] { (byte)RequestType.MOVE }.Concat(BitConverter.GetBytes(packetId)).Concat(BitConverter.GetBytes(matchId))
            .Concat(BitConverter.GetBytes(position.x)).Concat(BitConverter.GetBytes(position.y)).Concat(BitConverter.GetBytes(position.z))
            .Concat(new byte[12]).ToArray();

    [Fact]
    public void PingsGoOutAndPangUpdatesRtt()
    {
        using var game = new TestGame();
        // The client sends this PING on its own. Its id is echoed back in PANG, which must make
        // RTT positive. The UDP ping is 5 bytes: the type byte plus 4 more.
        var ping = game.Request(RequestType.PING);
        Assert.True(game.RunUntil(() => game.Server.Datagrams.Any(d => d[0] == (byte)RequestType.PING && d.Length == 5)));
        game.Step(4);
        game.Receive("{'type':'PANG','pang_data':{'id':" + ping.ping_data.id + "}}", () => GolfNetworkManager.Instance.RTT > 0);

        // A TCP ping with id 40 and RTT 0.25 must put 0.25 in both ping_data.player_rtt and
        // rtt_data.
        OnPing.Send(NetworkManager.ConnectionType.Tcp, 40, 0.25f);
        Assert.True(game.RunUntil(() => game.Server.Requests.Any(r => r.type == RequestType.PING && r.ping_data.id == 40)));
        var sent = game.Server.Requests.Last(r => r.type == RequestType.PING);
        Assert.Equal(0.25f, sent.ping_data.player_rtt);
        Assert.Equal(0.25f, sent.rtt_data);
    }

    [Fact]
    public void MinimizeSendsMatchIdOnlyWhilePlaying()
    {
        using var game = StartMatch();
        // While playing, the request carries match id 1. After LeaveMatch a second request with
        // pause false must carry 0. The count of 2 makes sure the second request arrived.
        OnMinimizeGame.Send(true);
        Assert.Equal(1u, game.Request(RequestType.MINIMIZE_GAME).minimize_game_data.match_id);
        GameManager.Instance.LeaveMatch();
        OnMinimizeGame.Send(false);
        Assert.True(game.RunUntil(() => game.Server.Requests.Count(r => r.type == RequestType.MINIMIZE_GAME) == 2));
        var last = game.Server.Requests.Last(r => r.type == RequestType.MINIMIZE_GAME).minimize_game_data;
        Assert.False(last.pause);
        Assert.Equal(0u, last.match_id);
    }

    [Fact]
    public void MatchRequestResponseLeavesMatchForMainPage()
    {
        using var game = StartMatch();
        UIManager.Instance.Show<UIMatchmaking>();
        UIManager.Instance.Show<UIIngame>();
        // These two messages are sent without waiting. Because handling is in order, the later
        // MATCH_REQUEST_RESPONSE wait covers them too.
        game.Server.Send(TestGame.J("{'type':'MATCH_REQUEST','match_request_data':{}}"));
        game.Server.Send(TestGame.J("{'type':'USER_JOINED','users_joined_data':{'users_queue':['a','b']}}"));
        game.Receive("{'type':'MATCH_REQUEST_RESPONSE'}", () => !GameManager.Instance.IsPlaying());
        Assert.Empty(GameManager.Instance.GetPlayers());
        Assert.False(game.UI<UIMatchmaking>().gameObject.activeSelf);
        Assert.False(game.UI<UIIngame>().gameObject.activeSelf);
        Assert.True(game.UI<UIMain>().gameObject.activeSelf);
    }

    [Fact]
    public void QueuePerkAndPomRequestsReachServer()
    {
        using var game = new TestGame();
        // All three requests are queued before any frame runs, and each game.Request below waits
        // for its own type.
        OnLeaveGameQueue.Send();
        OnPerkRequest.Send(5);
        OnPomPrizeRequest.Send("pom-1");
        game.Request(RequestType.LEAVE_GAME_MATCH_QUEUE);
        Assert.Equal(5u, game.Request(RequestType.CONSUME_PERK_REQUEST).consume_perk_request_data.perk_id);
        Assert.Equal("pom-1", game.Request(RequestType.PROMO_MATCH_REQUEST).pom_id);
    }
}
