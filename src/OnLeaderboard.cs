/*
 * Requests the leaderboard for the local player and hands the reply to LeaderboardsManager.
 */
using UnityEngine;

public class OnLeaderboard : BaseCallbackHandler {
	public OnLeaderboard() : base() {
        RegisterEvent( golf.req.type_enum.GET_LEADERBOARD, Receive );
    }

    public static void Send() {
        golf.req req = new golf.req( );
        req.type = golf.req.type_enum.GET_LEADERBOARD_REQUEST;
        // The player id is sent in the user-info request field of this message.
        req.user_info_request_data = PlayerData.Instance.Id;
        GolfNetworkManager.Instance.SendRequest( NetworkManager.ConnectionType.Tcp, req );        
    }

	private void Receive( object sender, NetworkEventHandler.OnMessageReceivedEventArgs e ) {
        golf.leaderboard response = e.response.get_leaderboard_response_data;

        Manager<LeaderboardsManager>.Instance.OnLeaderboardDataReceived( response );

    }
}
