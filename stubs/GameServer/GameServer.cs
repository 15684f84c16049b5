// Stand-in for the game server (the real one is not rebuilt). It decides nothing of the game:
// it prints every request it receives as one JSON line and sends the client what it is given,
// golf.req messages as JSON and raw UDP datagrams.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using ProtoBuf;

namespace GameServerStandIn
{
    public class GameServer : IDisposable
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Converters = { new JsonStringEnumConverter() }
        };

        TcpListener listener;
        UdpClient udp;
        readonly List<NetworkStream> clients = new List<NetworkStream>();
        readonly List<golf.req> requests = new List<golf.req>();
        IPEndPoint udpClient;
        readonly Action<string> print;

        /// <summary>Replies by request type: "when request X arrives, send these".</summary>
        public Dictionary<golf.req.type_enum, List<golf.req>> Replies { get; } = new Dictionary<golf.req.type_enum, List<golf.req>>();
        public List<byte[]> Datagrams { get; } = new List<byte[]>();
        public int Port { get; }

        public GameServer(int port, Action<string> print = null)
        {
            this.print = print ?? (line => { });
            // TCP and UDP share the port number; with port 0 a free number for both is looked for.
            for (int attempt = 0; udp == null; attempt++)
            {
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                try { udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port)); }
                catch (SocketException) when (port == 0 && attempt < 20) { listener.Stop(); }
            }
            new Thread(Accept) { IsBackground = true }.Start();
            new Thread(ReceiveUdp) { IsBackground = true }.Start();
        }

        public static golf.req Parse(string json) => JsonSerializer.Deserialize<golf.req>(json, Json);

        public void LoadReplies(string file)
        {
            var replies = JsonSerializer.Deserialize<Dictionary<golf.req.type_enum, List<golf.req>>>(File.ReadAllText(file), Json);
            foreach (var pair in replies) Replies[pair.Key] = pair.Value;
        }

        public List<golf.req> Requests { get { lock (requests) return new List<golf.req>(requests); } }

        public int ClientCount { get { lock (clients) return clients.Count; } }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    NetworkStream stream = client.GetStream();
                    lock (clients) clients.Add(stream);
                    new Thread(() => Receive(stream)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        void Receive(NetworkStream stream)
        {
            try
            {
                while (true)
                {
                    golf.req req = Serializer.DeserializeWithLengthPrefix<golf.req>(stream, PrefixStyle.Base128);
                    if (req == null) break;
                    lock (requests) requests.Add(req);
                    print(JsonSerializer.Serialize(req, Json));
                    if (Replies.TryGetValue(req.type, out var replies))
                        foreach (var reply in replies) Send(reply);
                }
            }
            catch (Exception) { }
            lock (clients) clients.Remove(stream);
        }

        void ReceiveUdp()
        {
            try
            {
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] data = udp.Receive(ref from);
                    udpClient = from;
                    lock (requests) Datagrams.Add(data);
                    print(JsonSerializer.Serialize(new { udp = ((golf.req.type_enum)data[0]).ToString(), length = data.Length, data = Convert.ToBase64String(data) }));
                }
            }
            catch (Exception) { }
        }

        /// <summary>Sends a message to every connected client.</summary>
        public void Send(golf.req req)
        {
            lock (clients)
                foreach (var stream in clients)
                {
                    try { Serializer.SerializeWithLengthPrefix(stream, req, PrefixStyle.Base128); }
                    catch (IOException) { }
                }
        }

        /// <summary>Sends a datagram to the client that last sent one.</summary>
        public void SendUdp(byte[] data)
        {
            if (udpClient != null) udp.Send(data, data.Length, udpClient);
        }

        /// <summary>Closes every client connection, as a server that goes away does.</summary>
        public void DropClients()
        {
            lock (clients)
            {
                foreach (var stream in clients) stream.Close();
                clients.Clear();
            }
        }

        public void Dispose()
        {
            DropClients();
            listener.Stop();
            udp.Close();
        }
    }
}
