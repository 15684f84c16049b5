/*
 * Sends a ping over TCP or UDP. The constructor registers no handler, so this class only sends.
 */
using System.Linq;
using UnityEngine;

public class OnPing : BaseCallbackHandler
{
	public OnPing() : base()
	{}

	public static void Send(NetworkManager.ConnectionType type, int pingId_RTT, float lastRTT_Raw)
	{
	    // Creo il messaggio golf.ping
	    switch (type)
	    {
	        case NetworkManager.ConnectionType.Tcp:
	            golf.ping opts = new golf.ping();
	            opts.id = pingId_RTT;
	            opts.player_rtt = lastRTT_Raw;


	            golf.req req = new golf.req();
	            req.type = golf.req.type_enum.PING;
	            req.ping_data = opts;
	            // The last raw RTT is sent twice, inside the ping and in the request's own rtt
	            // field.
	            req.rtt_data = lastRTT_Raw;
				GolfNetworkManager.Instance.SendRequest(type, req);
	            break;
	        case NetworkManager.ConnectionType.Udp:
	            // Serializzazione manuale

	            byte messageType = (byte)golf.req.type_enum.PING;
	            byte[] messageType_Bits = { messageType };

	            byte[] pingId_Bits = System.BitConverter.GetBytes( pingId_RTT );
	            
	            // The UDP ping is 5 bytes, a type byte followed by the four-byte ping id, and
	            // leaves out the last RTT.
	            var result = messageType_Bits.Concat(pingId_Bits);

	            GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Udp, result.ToArray());
	            break;
	    }
	}
}
