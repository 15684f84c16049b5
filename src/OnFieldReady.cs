/// <summary>
/// Tells the server that every hole of the match is loaded.
/// </summary>
public class OnFieldReady : BaseCallbackHandler {

    public static void Send() {
        golf.req req = new golf.req();
        req.type = golf.req.type_enum.FIELD_READY;

        GolfNetworkManager.Instance.SendRequest( NetworkManager.ConnectionType.Tcp, req );
    }
}
