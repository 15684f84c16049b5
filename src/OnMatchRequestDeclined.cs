/// <summary>
/// On any match-request response, leaves the match, closes matchmaking and every page, and returns
/// to the main screen.
/// </summary>
public class OnMatchRequestDeclined : BaseCallbackHandler {

	public OnMatchRequestDeclined() : base() {
        RegisterEvent( golf.req.type_enum.MATCH_REQUEST_RESPONSE, Receive );
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
        GameManager.Instance.LeaveMatch();
        UIManager.Instance.Hide<UIMatchmaking>();

        UIManager.Instance.HideAll<UIPage>();
        UIManager.Instance.Show<UIMain>();
    }
}
