/*
 * xUnit tests for account features: free coin and chest bonuses, friends, user info, gifts and the
 * leaderboard, each driven through a fresh TestGame that is disposed at the end. Each test follows
 * the same path. A static sender such as OnGetFreeCoins.Send fires a request, game.Request reads
 * what the fake server recorded, and game.Receive hands back a JSON reply with a condition the
 * test waits on before it checks singletons or game.Screen. The replies use single quotes and
 * carry the message type in 'type'.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using RequestType = golf.req.type_enum;

public class AccountTests
{
    [Fact]
    public void FreeCoinsAndChestBonuses()
    {
        // The session gets an extra free_bonus of 40 coins, so the first collect shows 40 from
        // session data before any reply arrives.
        using var game = new TestGame(session: TestGame.Session.Replace("'lucky_shot'", "'free_bonus':{'type':'COIN','amount':40},'lucky_shot'"));
        OnGetFreeCoins.Send(golf.collect_free_bonus_request.game_type_enum.COIN);
        Assert.Contains("UIGenericPrizePopup/tfAmount: \"40\"", game.Screen);
        // The reply's next_bonus of 100 becomes the stored amount, and it also sets a positive
        // receive time and a labelled amount on screen.
        game.Receive("{'type':'COLLECT_FREE_BONUS','collect_free_bonus_response_data':{'next_bonus':{'type':'COIN','amount':100}}}",
            () => FreeCoinsDataHandler.Instance.FreeCoinsBonusAmount() == 100);
        Assert.True(FreeCoinsDataHandler.Instance.FreeCoinsBonusDataReceiveTime > 0);
        Assert.Contains("\"Free coins: 100\"", game.Screen);

        // The second collect shows the stored 100 and sends type COIN. The label then loses its
        // amount, and the receive time falls back to -1, the value these asserts use for no
        // pending bonus data.
        OnGetFreeCoins.Send(golf.collect_free_bonus_request.game_type_enum.COIN);
        Assert.Equal(golf.collect_free_bonus_request.game_type_enum.COIN, game.Request(RequestType.COLLECT_FREE_BONUS_REQUEST).collect_free_bonus_request_data.type);
        Assert.Contains("UIGenericPrizePopup/tfAmount: \"100\"", game.Screen);
        Assert.Contains("\"Free coins\"", game.Screen);
        Assert.Equal(-1, FreeCoinsDataHandler.Instance.FreeCoinsBonusDataReceiveTime);

        // Collecting a chest before its reply leaves both receive times at -1.
        OnGetFreeCoins.Send(golf.collect_free_bonus_request.game_type_enum.CHEST);
        Assert.Equal(-1, FreeCoinsDataHandler.Instance.FreeChestBonusDataReceiveTime);
        Assert.Equal(-1, FreeCoinsDataHandler.Instance.FreeCoinsBonusDataReceiveTime);
        // The CHEST next_bonus fills the chest data and adds one box, while the coin amount stays
        // at 100.
        game.Receive("{'type':'COLLECT_FREE_BONUS','collect_free_bonus_response_data':{'next_bonus':{'type':'CHEST','amount':1}}}",
            () => Manager<BoxesManager>.Instance.BoxCount == 1);
        Assert.Equal(golf.free_bonus.game_type_enum.CHEST, FreeCoinsDataHandler.Instance.FreeChestBonusData.type);
        Assert.True(FreeCoinsDataHandler.Instance.FreeChestBonusDataReceiveTime > 0);
        Assert.Equal(100, FreeCoinsDataHandler.Instance.FreeCoinsBonusAmount());
    }

    /// <summary>
    /// Reply with two friends, shared by both friends tests.
    /// </summary>
    const string Friends = "{'type':'GET_FRIEND','get_friend_response_data':[{'user_id':'a','display_name':'A'},{'user_id':'b','display_name':'B'}]}";

    [Fact]
    public void FriendsReplyInDevelopmentRealm()
    {
        using var game = new TestGame();
        OnGetFriends.Send();
        // The flag is set as soon as the request is sent and is cleared only by the reply.
        Assert.True(OnGetFriends.IsWaitingForResponse);
        game.Request(RequestType.GET_FRIEND_REQUEST);
        game.Receive(Friends, () => !OnGetFriends.IsWaitingForResponse);
        Assert.Equal(2, FriendsManager.Instance.Friends.Count);
        Assert.Contains("friends_list 2", GolfAnalytics.Instance.Events);
        // Besides storing the friends and logging "friends_list 2", handling the reply records a
        // Facebook error naming /me/apprequests.
        Assert.Contains("/me/apprequests", GolfFacebook.Instance.LastError);
    }

    [Fact]
    public void FriendsReplyInOtherRealmOnlyClearsFlag()
    {
        using var game = new TestGame();
        // With the realm set to PRODUCTION, the same reply only clears the waiting flag: no
        // friends are stored and no Facebook error is recorded.
        LoginManager.Realm = golf.create_session.realm_enum.PRODUCTION;
        OnGetFriends.Send();
        game.Receive(Friends, () => !OnGetFriends.IsWaitingForResponse);
        Assert.Empty(FriendsManager.Instance.Friends);
        Assert.Null(GolfFacebook.Instance.LastError);
    }

    [Fact]
    public void UserInfoRoutedByUserId()
    {
        using var game = new TestGame();
        OnGetUserInfo.SendPlayerInfoRequest();
        // The player-info request carries the player's own id as its payload.
        Assert.Equal("player-1", game.Request(RequestType.USER_INFO_REQUEST).user_info_request_data);
        // The condition is true at once, so Flush is what makes sure the FAILURE reply is handled
        // before the check. A failed reply must not set UserInfoArrived.
        game.Receive("{'type':'USER_INFO','user_info_response_data':{'result':'FAILURE','user_data':{'user_id':'player-1'}}}", () => true);
        game.Flush();
        Assert.False(GameManager.Instance.UserInfoArrived);

        // A SUCCESS reply fills the user data, the achievement progress and the equipped clubs. Of
        // the clubs list [501], exactly that one club ends up equipped.
        game.Receive("{'type':'USER_INFO','user_info_response_data':{'result':'SUCCESS','user_data':{'user_id':'player-1'," +
            "'latest_achievements':[{'id':'hole_complete','progress':4}],'equipped_items':{'ball_items':[2,1001],'clubs':[501]}}}}",
            () => GameManager.Instance.UserInfoArrived);
        Assert.Equal("player-1", PlayerData.Instance.UserData.user_id);
        Assert.Equal(4, AchievementsManager.Instance.Progress["hole_complete"]);
        Assert.Equal(new[] { 501 }, Manager<ClubsManager>.Instance.getEquippedClubs());

        var received = new List<string>();
        // Two requests are pending with different ids and callbacks.
        OnGetUserInfo.SendUserInfoRequest("first", data => received.Add("first:" + data.user_id));
        OnGetUserInfo.SendUserInfoRequest("other", data => received.Add("latest:" + data.user_id));
        // The reply for "first" reaches only the callback of the later request, so a newer request
        // replaces the pending callback instead of being matched by id.
        game.Receive("{'type':'USER_INFO','user_info_response_data':{'result':'SUCCESS','user_data':{'user_id':'first'}}}", () => received.Count == 1);
        Assert.Equal("latest:first", received[0]);
    }

    /// <summary>
    /// A listener that records each response. With RemoveOnCall set, it unregisters itself from
    /// inside the callback, which tests removal while responses are being handed out.
    /// </summary>
    class Listener : OnGiftAction.GiftActionResponseListener
    {
        public List<OnGiftAction.GiftActionResponse> Heard = new List<OnGiftAction.GiftActionResponse>();
        public bool RemoveOnCall;
        public void OnGiftActionReceivedEvent(OnGiftAction.GiftActionResponse response)
        {
            Heard.Add(response);
            if (RemoveOnCall) OnGiftAction.RemoveListener(this);
        }
    }

    [Fact]
    public void GiftsSentReceivedConsumedAndResponsesHeard()
    {
        using var game = new TestGame();
        OnGiftAction.SendGift("u2");
        var gift = game.Request(RequestType.GIFT_ACTION_REQUEST).gift_action_request_data;
        // A sent gift carries amount 0 and an empty display name.
        Assert.Equal((golf.gift_action_type.GIFTING_SEND_GIFT, 0, "u2", ""), (gift.type, gift.amount, gift.other_party.user_id, gift.other_party.display_name));

        // Incoming messages are sorted by type: a sent gift goes to Gifts and a gift request goes
        // to GiftRequests.
        game.Receive("{'type':'GIFT_ACTION_REQUEST','gift_action_request_data':{'type':'GIFTING_SEND_GIFT','amount':5,'other_party':{'user_id':'u3','display_name':'Cy'}}}",
            () => GolfGifts.Instance.Gifts.Count == 1);
        game.Receive("{'type':'GIFT_ACTION_REQUEST','gift_action_request_data':{'type':'GIFTING_SEND_GIFT_REQUEST','amount':0,'other_party':{'user_id':'u4','display_name':'Di'}}}",
            () => GolfGifts.Instance.GiftRequests.Count == 1);
        OnGiftAction.ConsumeGift(GolfGifts.Instance.Gifts[0]);
        OnGiftAction.ConsumeGiftRquest(GolfGifts.Instance.GiftRequests[0]);
        OnGiftAction.SendGiftRequest("u5");
        // Counts the original gift too: the original SendGift plus the three sends above make four
        // gift-action requests, in send order.
        Assert.True(game.RunUntil(() => game.Server.Requests.Count(r => r.type == RequestType.GIFT_ACTION_REQUEST) == 4));
        var sent = game.Server.Requests.Where(r => r.type == RequestType.GIFT_ACTION_REQUEST).Select(r => r.gift_action_request_data).ToList();
        // Consuming echoes the stored gift's amount and other party back to the server.
        Assert.Equal((golf.gift_action_type.GIFTING_CONSUME_GIFT, 5, "u3", "Cy"), (sent[1].type, sent[1].amount, sent[1].other_party.user_id, sent[1].other_party.display_name));
        Assert.Equal((golf.gift_action_type.GIFTING_CONSUME_GIFT_REQUEST, 0, "u4", "Di"), (sent[2].type, sent[2].amount, sent[2].other_party.user_id, sent[2].other_party.display_name));
        Assert.Equal(golf.gift_action_type.GIFTING_SEND_GIFT_REQUEST, sent[3].type);

        var staying = new Listener();
        var leaving = new Listener { RemoveOnCall = true };
        OnGiftAction.AddListener(leaving);
        OnGiftAction.AddListener(staying);
        // The second add of the same listener is ignored, since staying hears each response once.
        OnGiftAction.AddListener(staying);
        game.Receive("{'type':'GIFT_ACTION_RESPONSE','gift_action_response_data':{'type':'GIFTING_CONSUME_GIFT'}}", () => staying.Heard.Count == 1);
        // A response with no type reaches no listener, so staying still has one entry after the
        // flush.
        game.Receive("{'type':'GIFT_ACTION_RESPONSE','gift_action_response_data':{}}", () => true);
        game.Flush();
        Assert.Single(staying.Heard);
        game.Receive("{'type':'GIFT_ACTION_RESPONSE','gift_action_response_data':{'type':'GIFTING_SEND_GIFT'}}", () => staying.Heard.Count == 2);
        Assert.Equal(new[] { OnGiftAction.GiftActionResponse.ConsumeGift, OnGiftAction.GiftActionResponse.SendGift }, staying.Heard);
        // leaving removed itself after the first response and heard nothing more.
        Assert.Single(leaving.Heard);

        GolfNetworkManager.Instance.Disconnect();
        // Disconnecting clears every registered gift listener.
        Assert.Empty(OnGiftAction.actionListeners);
    }

    [Fact]
    public void LeaderboardRequestAndReply()
    {
        using var game = new TestGame();
        OnLeaderboard.Send();
        // The leaderboard request reuses the user-info payload field to carry the player id, and
        // even an empty reply sets Leaderboard.
        Assert.Equal("player-1", game.Request(RequestType.GET_LEADERBOARD_REQUEST).user_info_request_data);
        game.Receive("{'type':'GET_LEADERBOARD','get_leaderboard_response_data':{}}", () => Manager<LeaderboardsManager>.Instance.Leaderboard != null);
    }
}
