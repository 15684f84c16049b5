/*
 * Asks for the friend list and, when the player's login realm is DEVELOPMENT, passes the reply to
 * the friends manager, the social app-request check and analytics. IsWaitingForResponse is set on
 * send and cleared on every reply.
 */
using System.Collections.Generic;

public class OnGetFriends : BaseCallbackHandler {

    public static bool IsWaitingForResponse = false;
    public OnGetFriends(): base() {
		RegisterEvent( golf.req.type_enum.GET_FRIEND, Receive );
    }
	public static void Send() {
        IsWaitingForResponse = true;

		golf.req req = new golf.req();
		req.type = golf.req.type_enum.GET_FRIEND_REQUEST;

		GolfNetworkManager.Instance.SendRequest( NetworkManager.ConnectionType.Tcp, req );
	}
	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
        if( LoginManager.Instance.PlayerLoginData.realm == golf.create_session.realm_enum.DEVELOPMENT ) {

            List<golf.friend_info> FriendList = e.response.get_friend_response_data;
            FriendsManager.Instance.OnFriendsListReceived( FriendList );
            GolfFacebook.Instance.AskForPendingApprequests();
            GolfAnalytics.Instance.OnFriendsListReceived( FriendList.Count );
        }
        // Cleared whatever the realm, so a reply in any other realm also ends the wait.
        IsWaitingForResponse = false;
	}
}
