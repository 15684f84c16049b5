using System;

/// <summary>
/// Base of the network message handlers: each registers its receive methods by message type.
/// </summary>
public class BaseCallbackHandler
{
    public BaseCallbackHandler()
    {
    }

    protected void RegisterEvent(golf.req.type_enum type, EventHandler<NetworkEventHandler.OnMessageReceivedEventArgs> handler)
    {
        NetworkEventHandler.Register(type, handler);
    }
}
