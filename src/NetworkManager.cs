/*
 * Connects one TCP and one UDP client to Host:Port and starts a background receive thread for each
 * socket. The threads only enqueue into a shared, locked queue. Update drains that queue on the
 * main thread: a lost-connection marker goes to OnConnectionLost, a byte array to OnUdpReceived,
 * and a golf.req to NetworkEventHandler.Dispatch. Close sets closing and clears the queue, so
 * nothing from a closed connection is handed over later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// TCP and UDP client to the game server. Receive threads queue what arrives, and Update hands it
/// over on the main thread: TCP frames are length-prefixed golf.req messages, UDP datagrams are
/// raw packets routed by their first byte.
/// </summary>
public class NetworkManager : MonoBehaviour
{
    public enum ConnectionType { Tcp, Udp }

    public static string Host = "localhost";
    public static int Port = 7777;

    TcpClient tcp;
    UdpClient udp;
    NetworkStream stream;
    /// <summary>
    /// Volatile because the receive threads read it to tell a deliberate Close from a dropped
    /// connection.
    /// </summary>
    volatile bool closing;
    /// <summary>
    /// Holds three kinds of item: golf.req messages from TCP, byte arrays from UDP and the
    /// connectionLost marker.
    /// </summary>
    readonly Queue<object> received = new Queue<object>();
    /// <summary>
    /// A marker compared by reference, so it can never be mistaken for a real message or datagram.
    /// </summary>
    static readonly object connectionLost = new object();

    public bool IsConnected { get { return tcp != null && tcp.Connected && !closing; } }

    protected bool Connect()
    {
        // Close sets closing to true, so it is reset right after, or IsConnected would stay false
        // for the new connection.
        Close();
        closing = false;
        try
        {
            tcp = new TcpClient(AddressFamily.InterNetwork);
            tcp.Connect(Host, Port);
            stream = tcp.GetStream();
            udp = new UdpClient(AddressFamily.InterNetwork);
            udp.Connect(Host, Port);
        }
        catch (SocketException e)
        {
            Debug.LogWarning("Connection to " + Host + ":" + Port + " failed: " + e.Message);
            tcp = null;
            return false;
        }
        // Each thread captures its own client, so a thread left over from an earlier connection
        // can tell that it is no longer current.
        TcpClient client = tcp;
        UdpClient udpClient = udp;
        new Thread(() => ReceiveTcp(client)) { IsBackground = true }.Start();
        new Thread(() => ReceiveUdp(udpClient)) { IsBackground = true }.Start();
        return true;
    }

    public void Close()
    {
        closing = true;
        if (tcp != null) tcp.Close();
        if (udp != null) udp.Close();
        tcp = null;
        udp = null;
        // Anything still queued from the closed connection is dropped. If this runs inside a
        // handler during Update, the drain loop finds the queue empty and returns.
        lock (received) received.Clear();
    }

    void ReceiveTcp(TcpClient client)
    {
        try
        {
            NetworkStream s = client.GetStream();
            while (true)
            {
                golf.req message = Serializer.DeserializeWithLengthPrefix<golf.req>(s, PrefixStyle.Base128);
                // A null result is taken as the end of the stream and stops the loop like an error
                // would.
                if (message == null) break;
                lock (received) received.Enqueue(message);
            }
        }
        catch (Exception) { }
        // A drop is reported only if Close was not called and this client is still the current
        // one. Old threads and deliberate closes stay silent.
        if (!closing && client == tcp)
            lock (received) received.Enqueue(connectionLost);
    }

    void ReceiveUdp(UdpClient client)
    {
        try
        {
            var from = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
            while (true)
            {
                // Blocks until a datagram arrives. Closing the client makes Receive throw, which
                // ends the thread.
                byte[] data = client.Receive(ref from);
                lock (received) received.Enqueue(data);
            }
        }
        catch (Exception) { }
    }

    protected void SendTcp(golf.req req)
    {
        if (!IsConnected)
        {
            Debug.LogWarning("Not connected: " + req.type + " not sent");
            return;
        }
        var buffer = new MemoryStream();
        // Base128 length prefixes match what ReceiveTcp reads on the other side.
        Serializer.SerializeWithLengthPrefix(buffer, req, PrefixStyle.Base128);
        SendTcp(buffer.ToArray());
    }

    protected void SendTcp(byte[] data)
    {
        try
        {
            stream.Write(data, 0, data.Length);
        }
        catch (Exception e)
        {
            Debug.LogWarning("TCP send failed: " + e.Message);
        }
    }

    protected void SendUdp(byte[] data)
    {
        // UDP sends are silently skipped while there is no UDP client.
        if (udp == null) return;
        try
        {
            udp.Send(data, data.Length);
        }
        catch (Exception e)
        {
            Debug.LogWarning("UDP send failed: " + e.Message);
        }
    }

    protected virtual void Update()
    {
        while (true)
        {
            object item;
            lock (received)
            {
                // The lock is held only while dequeuing, so handlers run outside it while the
                // receive threads keep enqueuing.
                if (received.Count == 0) return;
                item = received.Dequeue();
            }
            if (item == connectionLost) OnConnectionLost();
            else if (item is byte[] datagram) OnUdpReceived(datagram);
            else NetworkEventHandler.Dispatch(this, (golf.req)item);
        }
    }

    /// <summary>
    /// The base class just closes. GolfNetworkManager overrides this to also reset game state and
    /// show the popup.
    /// </summary>
    protected virtual void OnConnectionLost() { Close(); }
    protected virtual void OnUdpReceived(byte[] datagram) { }
}
