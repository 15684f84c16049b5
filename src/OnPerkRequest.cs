/*
 * Asks the server to consume a perk by id, and does nothing with the response.
 */
using UnityEngine;

public class OnPerkRequest : BaseCallbackHandler
{
	public OnPerkRequest() : base()
	{
		RegisterEvent(golf.req.type_enum.CONSUME_PERK_RESPONSE, Receive);
	}

	public static void Send( int perkId )
	{
		golf.req req = new golf.req();
		req.type = golf.req.type_enum.CONSUME_PERK_REQUEST;

        golf.consume_perk_request data = new golf.consume_perk_request();
        // The id is cast to uint, so a negative id wraps around to a large value.
        data.perk_id = (uint)perkId;
        req.consume_perk_request_data = data;


        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);

	}

	private void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
	}
}
