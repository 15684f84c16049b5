/// <summary>
/// Requests user info and routes replies by user id: the local player's data goes to PlayerData,
/// the game manager and the achievements manager, and any other user's data goes to the one stored
/// callback. Each SendUserInfoRequest replaces that callback, so when requests overlap, every
/// non-local reply goes to the callback that was set last.
/// </summary>
public class OnGetUserInfo : BaseCallbackHandler
{
	public OnGetUserInfo() : base()
	{
		RegisterEvent(golf.req.type_enum.USER_INFO, Receive);
	}

    /// <summary>
    /// Shared by every instance and never reset after it is called, so a later non-local reply
    /// calls the same callback again.
    /// </summary>
    private static System.Action<golf.user_data> receiveCallback = null;

    public static void SendPlayerInfoRequest() {
        // Leaves the stored callback unchanged, because the reply for the player's own id never
        // reaches it.
        SendRequest( PlayerData.Instance.Id );
    }

    public static void SendUserInfoRequest( string userId, System.Action<golf.user_data> callback ) {
        receiveCallback = callback;
        SendRequest( userId );
    }

    private static void SendRequest( string userId ) {
        golf.req req = new golf.req( );
        req.type = golf.req.type_enum.USER_INFO_REQUEST;
        req.user_info_request_data = userId;

        GolfNetworkManager.Instance.SendRequest( NetworkManager.ConnectionType.Tcp, req );
    }


	private void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		golf.user_info_result user_info_result = e.response.user_info_response_data;
		// Replies that are not SUCCESS are dropped, and no callback is called for them.
		if( user_info_result.result == golf.user_info_result.result_enum.SUCCESS ) {

			if( user_info_result.user_data.user_id.Equals( PlayerData.Instance.Id ) ) {

                PlayerData.Instance.OnUserInfoResponse( user_info_result.user_data );
                GameManager.Instance.UserInfoArrived = true;

                AchievementsManager.Instance.LoadFromServerLatestAchievements( user_info_result.user_data.latest_achievements );
            }
            else {
                TriggerReceiveCallback( user_info_result.user_data );
            }
		}
	}

    private void TriggerReceiveCallback(golf.user_data userData) {
        if (receiveCallback != null) {
            receiveCallback( userData );
        }
    }
}
