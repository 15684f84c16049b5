/*
 * Asks the server for a free coin or chest bonus and stores the next bonus that the server
 * returns. For coins, Send shows the prize popup straight away, without waiting for the reply. For
 * both kinds it sets the stored receive time to -1. Receive stores the next bonus in the slot that
 * matches its type, stamps it with the native realtime clock, and refreshes the interface for
 * coins or passes the result to BoxesManager for chests.
 */
using UnityEngine;

public class OnGetFreeCoins : BaseCallbackHandler {

    public OnGetFreeCoins() : base() {
        RegisterEvent( golf.req.type_enum.COLLECT_FREE_BONUS, Receive );
    }

    public static void Send( golf.collect_free_bonus_request.game_type_enum collectType ) {
        golf.collect_free_bonus_request collectFreeBonusRequest = new golf.collect_free_bonus_request();
        collectFreeBonusRequest.type = collectType;

        golf.req req = new golf.req( );
        req.type = golf.req.type_enum.COLLECT_FREE_BONUS_REQUEST;
        req.collect_free_bonus_request_data = collectFreeBonusRequest;

        GolfNetworkManager.Instance.SendRequest( NetworkManager.ConnectionType.Tcp, req );


        if(collectType == golf.collect_free_bonus_request.game_type_enum.COIN ){

            UIGenericPrizePopup.Setup( LocalizationManager.Instance.GetLocaleString( "freecoins_reward_title" ),
                                       LocalizationManager.Instance.GetLocaleString( "freecoins_reward_descr" ),
                                       FreeCoinsDataHandler.Instance.FreeCoinsBonusAmount(), false, 0, true );
            UIManager.Instance.Show<UIGenericPrizePopup>();

            // -1 marks the coin bonus as having no valid receive time until the reply sets a new
            // one.
            FreeCoinsDataHandler.Instance.FreeCoinsBonusDataReceiveTime = - 1;
        }
        else if(collectType == golf.collect_free_bonus_request.game_type_enum.CHEST ){

            FreeCoinsDataHandler.Instance.FreeChestBonusDataReceiveTime = - 1;
        }
    }
    private void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e )
    {
        golf.collect_free_bonus_result collect_free_bonus_result = e.response.collect_free_bonus_response_data;

        var freeCoinsDataHandler = FreeCoinsDataHandler.Instance;
        // The reply is routed by the type of the next bonus, not by the type that was requested.
        if( collect_free_bonus_result.next_bonus.type == golf.free_bonus.game_type_enum.COIN ) {
            freeCoinsDataHandler.FreeCoinsBonusData = collect_free_bonus_result.next_bonus;
            freeCoinsDataHandler.FreeCoinsBonusDataReceiveTime = PluginsUtils.GetNativeRealtimeSinceStartup();


            // Every UI object with an UpdateInterface method refreshes, and objects without one
            // are skipped without an error.
            UIManager.Instance.BroadcastMessage("UpdateInterface",SendMessageOptions.DontRequireReceiver);
        }
        else if( collect_free_bonus_result.next_bonus.type == golf.free_bonus.game_type_enum.CHEST ) {
            freeCoinsDataHandler.FreeChestBonusData = collect_free_bonus_result.next_bonus;
            freeCoinsDataHandler.FreeChestBonusDataReceiveTime = PluginsUtils.GetNativeRealtimeSinceStartup();

            Manager<BoxesManager>.Instance.OnFreeChestResponse(collect_free_bonus_result);
        }
    }
}
