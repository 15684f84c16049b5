/// <summary>
/// Asks the server to take the player out of the matchmaking queue, using the same message type for
/// the request and the reply; the reply causes no action.
/// </summary>
public class OnLeaveGameQueue : BaseCallbackHandler {
	public OnLeaveGameQueue() : base() {
        RegisterEvent( golf.req.type_enum.LEAVE_GAME_MATCH_QUEUE, Receive );
    }

	public static void Send() {
		
		golf.req req = new golf.req();
		req.type = golf.req.type_enum.LEAVE_GAME_MATCH_QUEUE;

		GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive( object sender, NetworkEventHandler.OnMessageReceivedEventArgs e ) {}
}
