/*
 * Handles the server side of the lucky-shot minigame. The client reports that a shot was taken and
 * reports the result index together with the current hole id. LuckyShotManager receives the prize
 * reply. A separate update request and reply set the light direction, update the manager and then
 * update the main UI.
 */
using UnityEngine;

public class OnLuckyShot : BaseCallbackHandler {

    public OnLuckyShot() : base() {
        RegisterEvent( golf.req.type_enum.MINIGAME_RESPONSE, Receive );
        RegisterEvent( golf.req.type_enum.LUCKY_SHOT_UPDATE_RESPONSE, ReceiveUpdateResponse );
    }

    public static void SendShotTaken() {
        CameraPlanesManager.Instance.OnShotTakenLuckyShot();

        golf.req req = new golf.req();
        req.type = golf.req.type_enum.SHOT_TAKEN;

        GolfNetworkManager.Instance.SendRequest( NetworkManager.ConnectionType.Tcp, req );
    }

    public static void SendResult(int index) {

        CameraPlanesManager.Instance.OnGameEnded();

        golf.minigame_result result = new golf.minigame_result();
        result.result = index;
        // The hole id is read from the local player's current hole when the result is sent.
        result.secondary_id = GameManager.Instance.ThePlayer.CurrentHole.Id;

        golf.req req = new golf.req();
        req.type = golf.req.type_enum.MINIGAME_RESULT;
        req.minigame_result_data = result;

        GolfNetworkManager.Instance.SendRequest( NetworkManager.ConnectionType.Tcp, req );
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
        golf.minigame_response response = e.response.minigame_response_data;
        LuckyShotManager.Instance.OnReceivePrize(response);
    }

    public static void UpdateRequest() {
        golf.req req = new golf.req();
        req.type = golf.req.type_enum.LUCKY_SHOT_UPDATE_REQUEST;
        GolfNetworkManager.Instance.SendRequest( NetworkManager.ConnectionType.Tcp, req );
    }

    private void ReceiveUpdateResponse(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
        golf.lucky_shot data = e.response.lucky_shot_update_response_data;

        // The null check covers only the light direction, so OnDataReceived is still called when
        // the data is null.
        if(data != null && data.light_direction != null) {
            CameraPlanesManager.Instance.OnLightDirection( new Vector3( data.light_direction.x, data.light_direction.y, data.light_direction.z ) );
        }

        LuckyShotManager.Instance.OnDataReceived(data);
        UIMain.OnLuckyShotUpdateResponse();
    }
}
