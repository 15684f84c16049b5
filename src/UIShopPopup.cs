using UnityEngine;
using UnityEngine.UI;

/// <summary>The shop: the player's boxes, and the purchase of a box from the game server.</summary>
public class UIShopPopup : UIPopup
{
    [SerializeField] Text tfBoxes;

    public void RefreshItems()
    {
        tfBoxes.text = Manager<BoxesManager>.Instance.BoxCount.ToString();
    }

    public void OnBoxBought(ProductData product)
    {
        golf.req req = new golf.req();
        req.type = golf.req.type_enum.PURCHASE_REQUEST;
        req.purchase_product_id = product.ProductId;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }
}
