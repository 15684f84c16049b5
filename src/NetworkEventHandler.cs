using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the message handlers per message type; every handler registered for a type gets each
/// message of that type.
/// </summary>
public class NetworkEventHandler
{
    public class OnMessageReceivedEventArgs : EventArgs
    {
        public golf.req response;
    }

    static readonly Dictionary<golf.req.type_enum, EventHandler<OnMessageReceivedEventArgs>> handlers = new Dictionary<golf.req.type_enum, EventHandler<OnMessageReceivedEventArgs>>();

    public static void Register(golf.req.type_enum type, EventHandler<OnMessageReceivedEventArgs> handler)
    {
        handlers.TryGetValue(type, out var existing);
        handlers[type] = existing + handler;
    }

    public static void Clear()
    {
        handlers.Clear();
    }

    public static void Dispatch(object sender, golf.req message)
    {
        if (handlers.TryGetValue(message.type, out var handler))
        {
            handler(sender, new OnMessageReceivedEventArgs { response = message });
        }
    }
}
