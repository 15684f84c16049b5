/// <summary>
/// Joins the ids of the users in the queue, each followed by a space, into a local string after a
/// fixed prefix, and does nothing else with them.
/// </summary>
public class OnPlayerJoin : BaseCallbackHandler {
    public OnPlayerJoin() : base() {
        RegisterEvent( golf.req.type_enum.USER_JOINED, Receive );
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
        string usersInQueue = "Utenti ora in coda: ";
        foreach(string usr in e.response.users_joined_data.users_queue) {
            usersInQueue = usersInQueue + usr + " ";
        }
    }
}
