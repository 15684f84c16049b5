/*
 * Sends gift actions (send a gift, send a gift request, consume a gift, consume a request) and
 * handles two kinds of server message. Gift-action responses are turned into a GiftActionResponse
 * value and passed to every registered listener. Incoming gift-action requests from other users go
 * to GolfGifts as a new gift or a new gift request. The listener list is static and shared, is
 * emptied on disconnect and at session start, and each listener must register itself again after
 * either event.
 */
using System.Collections.Generic;

public class OnGiftAction : BaseCallbackHandler {

    /// <summary>
    /// Static and shared, with no duplicates thanks to the Contains check in AddListener.
    /// </summary>
    public static List<GiftActionResponseListener> actionListeners = new List<GiftActionResponseListener>();

    public enum GiftActionResponse {
        SendGift,
        SendGiftRequest,
        ConsumeGift,
        ConsumeGiftRequest
    }

    public interface GiftActionResponseListener {
        void OnGiftActionReceivedEvent( GiftActionResponse giftActionResponse );
    }

    public OnGiftAction() : base() {
        RegisterEvent( golf.req.type_enum.GIFT_ACTION_RESPONSE, OnGiftActionResponseReceived );
        RegisterEvent( golf.req.type_enum.GIFT_ACTION_REQUEST, OnGiftActionRequestReceived );
    }

    public static void AddListener(GiftActionResponseListener listener) {
        if (!actionListeners.Contains( listener )) {
            actionListeners.Add( listener );
        }
    }

    public static void RemoveListener(GiftActionResponseListener listener) {
        if (actionListeners.Contains( listener )) {
            actionListeners.Remove( listener );
        }
    }

    public static void OnGiftActionResponseReceived( GiftActionResponse giftActionResponse ) {
        if (actionListeners == null) {
            return;
        }

        // Listeners are called on a copy of the list, so a listener can add or remove itself
        // during its callback without breaking the loop over the live list.
        List<OnGiftAction.GiftActionResponseListener> listeners = new List<GiftActionResponseListener>( actionListeners );

        foreach (OnGiftAction.GiftActionResponseListener actionListener in listeners) {
            if (actionListener != null) {
                actionListener.OnGiftActionReceivedEvent( giftActionResponse );
            }
        }
    }

    public static void SendGift( string recipientId ) {
        // Sending a gift carries only the recipient id, with amount 0 and an empty display name.
        Send( new golf.gift_action() {
            type =  golf.gift_action_type.GIFTING_SEND_GIFT,
            amount = 0,
            other_party = new golf.gifting_exchange_party() {
            user_id = recipientId,
            display_name = string.Empty } } );
    }

    public static void SendGiftRequest( string recipientId ) {
        Send( new golf.gift_action() {
            type =  golf.gift_action_type.GIFTING_SEND_GIFT_REQUEST,
            amount = 0,
            other_party = new golf.gifting_exchange_party() {
            user_id = recipientId,
            display_name = string.Empty } } );
    }

    public static void ConsumeGift( GiftData gift ) {
        // Consuming a gift returns the gift's amount and the sender's id and display name.
        Send( new golf.gift_action() {
            type = golf.gift_action_type.GIFTING_CONSUME_GIFT,
            amount = gift.Amount,
            other_party = new golf.gifting_exchange_party() {
            user_id = gift.CoreDetails.Id,
            display_name = gift.CoreDetails.DisplayName } } );
    }

    public static void ConsumeGiftRquest( GiftData gift ) {
        // amount is not set here, so the message keeps the default of the generated class.
        Send( new golf.gift_action() {
            type = golf.gift_action_type.GIFTING_CONSUME_GIFT_REQUEST,
            other_party = new golf.gifting_exchange_party() {
            user_id = gift.CoreDetails.Id,
            display_name = gift.CoreDetails.DisplayName } } );
    }

    private static void Send( golf.gift_action requestData ) {
        golf.req req = new golf.req( );
        req.type = golf.req.type_enum.GIFT_ACTION_REQUEST;
        req.gift_action_request_data = requestData;

        GolfNetworkManager.Instance.SendRequest( NetworkManager.ConnectionType.Tcp, req );
    }

    private void OnGiftActionResponseReceived(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
        golf.gift_action_result message = e.response.gift_action_response_data;

        // Types not listed here are ignored, and no listener is told about them.
        switch (message.type) {
            case golf.gift_action_type.GIFTING_SEND_GIFT:
                OnGiftActionResponseReceived( GiftActionResponse.SendGift );
                break;
            case golf.gift_action_type.GIFTING_SEND_GIFT_REQUEST:
                OnGiftActionResponseReceived( GiftActionResponse.SendGiftRequest );
                break;
            case golf.gift_action_type.GIFTING_CONSUME_GIFT:
                OnGiftActionResponseReceived( GiftActionResponse.ConsumeGift );
                break;
            case golf.gift_action_type.GIFTING_CONSUME_GIFT_REQUEST:
                OnGiftActionResponseReceived( GiftActionResponse.ConsumeGiftRequest );
                break;
        }
    }

    private void TriggerSafeEvent(System.EventHandler eventHandler) {
        if (eventHandler != null) {
            eventHandler( this, null );
        }
    }

    private void OnGiftActionRequestReceived( object sender, NetworkEventHandler.OnMessageReceivedEventArgs e ) {
        golf.gift_action message = e.response.gift_action_request_data;

        // Only incoming gifts and incoming gift requests are handled, and the consume types are
        // ignored.
        switch (message.type) {
            case golf.gift_action_type.GIFTING_SEND_GIFT:
                GolfGifts.Instance.OnNewGiftReceived( message );
                break;
            case golf.gift_action_type.GIFTING_SEND_GIFT_REQUEST:
                GolfGifts.Instance.OnNewGiftRequestReceived( message );
                break;
        }
    }

    public static void OnDisconnectReceived() {
        if (actionListeners == null) {
            return;
        }

        // Emptied on disconnect, so listeners from the old connection are not called.
        actionListeners.Clear();
    }

    public static void OnSessionStarted() {
        if (actionListeners == null) {
            return;
        }

        // Emptied at session start for the same reason as on disconnect.
        actionListeners.Clear();
    }
}
