/// <summary>
/// Passes the RTT data from each server pang message to the network manager; the UDP entry point
/// takes a packet and does nothing.
/// </summary>
public class OnPang : BaseCallbackHandler
{
	public OnPang() : base()
	{
		RegisterEvent( golf.req.type_enum.PANG, Receive );
	}

	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		GolfNetworkManager.Instance.UpdateRTT( e.response.pang_data );
	}	

	public static void ReceiveUdp( byte[] byteArray ) {
	}
}
