/*
 * Reacts to the server's session reply, which the constructor registers for
 * CREATE_SESSION_RESPONSE. A banned result only raises the popup and returns. Any other result
 * stores the user id in PlayerData and PlayerPrefs, then hands the free-coin bonus and lucky-shot
 * state to their managers. It then switches to the main menu and starts the ping loop last.
 */
using UnityEngine;

/// <summary>
/// Handles the session reply: stores the player's session and starts it, or, for a banned
/// account, shows the network popup in its banned mode.
/// </summary>
public class OnCreateSession : BaseCallbackHandler {

    public OnCreateSession() : base() {
        RegisterEvent( golf.req.type_enum.CREATE_SESSION_RESPONSE, Receive );
    }

    private void Receive( object sender, NetworkEventHandler.OnMessageReceivedEventArgs e ) {
        golf.create_session_result session = e.response.create_session_response_data;

        if( session.result == golf.create_session_result.result_enum.BANNED ) {
            // The popup's static message is emptied before the popup is shown.
            UINetworkPopup.mex = string.Empty;
            GolfNetworkManager.Instance.networkPopupActive = true;
            UIManager.Instance.Show<UINetworkPopup>();
            UIManager.Instance.Get<UINetworkPopup>().SetupForBanned( session.user_id );
            // Returning here leaves the player id, the saved id and the rest of the session state
            // untouched.
            return;
        }

        PlayerData.Instance.Id = session.user_id;
        PlayerPrefs.SetString( LoginManager.SavedUserIdKey, session.user_id );
        FreeCoinsDataHandler.Instance.FreeCoinsBonusData = session.free_bonus;
        // The bonus is stamped with the realtime clock since startup, so later code can measure
        // time against it.
        FreeCoinsDataHandler.Instance.FreeCoinsBonusDataReceiveTime = PluginsUtils.GetNativeRealtimeSinceStartup();
        LuckyShotManager.IsLocked = false;
        OnGiftAction.OnSessionStarted();
        LuckyShotManager.Instance.OnSessionStateReceived( session.lucky_shot );
        GameManager.Instance.SetGameState( GameState.GameStateTypes.MainMenu );
        UIManager.Instance.Show<UIMain>();
        GolfNetworkManager.Instance.StartPingLoop();
    }
}
