/// <summary>
/// Registers for incoming match requests and reads the request data into a local that nothing else
/// uses.
/// </summary>
public class OnMatchRequestReceived : BaseCallbackHandler {
    public OnMatchRequestReceived() : base() {
        RegisterEvent( golf.req.type_enum.MATCH_REQUEST, Receive );
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
        golf.match_request message = e.response.match_request_data;
    }
}
