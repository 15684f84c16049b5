using UnityEngine;

/// <summary>
/// Sends a promo-match request with the given id; the constructor registers no handler, so any
/// reply is handled elsewhere.
/// </summary>
public class OnPomPrizeRequest : BaseCallbackHandler {
    public OnPomPrizeRequest() : base() {
    }

    public static void Send( string pomPromoId ) {
        golf.req req = new golf.req();
        req.type = golf.req.type_enum.PROMO_MATCH_REQUEST;
        req.pom_id = pomPromoId;

        GolfNetworkManager.Instance.SendRequest( NetworkManager.ConnectionType.Tcp, req );

    }
}
