/*
 * Tells the server that the game is paused or resumed, adding the player's match id only while the
 * player is playing; replies are read and then not acted on.
 */
using UnityEngine;

public class OnMinimizeGame : BaseCallbackHandler {
	public OnMinimizeGame() : base() {
        RegisterEvent( golf.req.type_enum.MINIMIZE_GAME, Receive );
    }

	public static void Send( bool pause ) {
        golf.minimize_game opts = new golf.minimize_game();
        opts.pause = pause;
        if( GameManager.Instance.ThePlayer.IsPlaying )
            opts.match_id = GameManager.Instance.ThePlayer.ID;

		golf.req req = new golf.req();
		req.type = golf.req.type_enum.MINIMIZE_GAME;
		req.minimize_game_data = opts;

		GolfNetworkManager.Instance.SendRequest( NetworkManager.ConnectionType.Tcp, req );
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
        golf.minimize_game m = e.response.minimize_game_data;
    }
}
