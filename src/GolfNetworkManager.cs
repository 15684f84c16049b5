/*
 * Extends the base client with the game's own session logic. Awake rebuilds the handler table, and
 * TryToLoginToServer connects and sends CREATE_SESSION. After the session starts, StartPingLoop
 * measures round-trip time: each ping records its send time by id, and UpdateRTT matches the
 * returned pang against it. A failed connect, a lost connection or an explicit Disconnect all lead
 * to ShowNetworkError. That method tells the gift and lucky-shot systems first and shows the popup
 * at most once while networkPopupActive is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's connection: logs in with the session request, creates the message handlers, keeps
/// the round-trip time from pings and shows the network popup when the connection fails or is lost.
/// </summary>
public class GolfNetworkManager : NetworkManager
{
    public static GolfNetworkManager Instance { get; private set; }

    public uint ClientID { get; set; }
    /// <summary>
    /// Once ShowNetworkError sets this, it stays set until other code clears it, and no further
    /// popups open while it is true.
    /// </summary>
    public bool networkPopupActive;
    public float RTT { get; private set; }
    public float MaxRTT { get; private set; }

    public float PingInterval = 5f;
    int pingId;
    /// <summary>
    /// Send times keyed by ping id. An entry is removed only when a matching pang arrives, so ids
    /// whose pang never comes back stay in the dictionary.
    /// </summary>
    readonly Dictionary<int, float> pingSentTimes = new Dictionary<int, float>();

    void Awake()
    {
        Instance = this;
        // Register adds to any handler a type already has, so the table is emptied before the
        // handler objects below are created, and a second Awake starts from an empty table.
        NetworkEventHandler.Clear();
        new OnCreateSession();
        new OnGameStarting();
        new OnGetFreeCoins();
        new OnGetFriends();
        new OnGetUserInfo();
        new OnGiftAction();
        new OnHoleCompleted();
        new OnLeaderboard();
        new OnLeaveGameQueue();
        new OnLuckyShot();
        new OnMatchRequestDeclined();
        new OnMatchRequestReceived();
        new OnMinimizeGame();
        new OnNextHole();
        new OnPang();
        new OnPerkRequest();
        new OnPlayerJoin();
    }

    public void TryToLoginToServer(bool retry)
    {
        // If the connection fails, the popup is shown and no session request is built.
        if (!Connect())
        {
            ShowNetworkError();
            return;
        }
        golf.req req = new golf.req();
        req.type = golf.req.type_enum.CREATE_SESSION;
        req.create_session_data = LoginManager.Instance.PlayerLoginData;
        SendRequest(ConnectionType.Tcp, req);
    }

    public void SendRequest(ConnectionType type, golf.req req)
    {
        if (type == ConnectionType.Tcp)
        {
            SendTcp(req);
        }
        else
        {
            // Over UDP the message is serialized without the length prefix used on TCP, so each
            // datagram holds exactly one message.
            var buffer = new System.IO.MemoryStream();
            ProtoBuf.Serializer.Serialize(buffer, req);
            SendUdp(buffer.ToArray());
        }
    }

    public void SendRequest(ConnectionType type, byte[] data)
    {
        if (type == ConnectionType.Tcp)
        {
            SendTcp(data);
        }
        else
        {
            SendUdp(data);
        }
    }

    /// <summary>Started once the session begins; pings over TCP and UDP while connected.</summary>
    public void StartPingLoop()
    {
        // Stopping first keeps a single ping loop running when this is called again.
        StopAllCoroutines();
        StartCoroutine(PingLoop());
    }

    IEnumerator PingLoop()
    {
        // The loop ends on its own once IsConnected turns false, for example after Close.
        while (IsConnected)
        {
            pingId++;
            pingSentTimes[pingId] = Time.realtimeSinceStartup;
            // The same id goes out over both TCP and UDP. The first pang to arrive sets RTT and
            // removes the id, so the second reply finds nothing and is ignored.
            OnPing.Send(ConnectionType.Tcp, pingId, RTT);
            OnPing.Send(ConnectionType.Udp, pingId, RTT);
            yield return new WaitForSeconds(PingInterval);
        }
    }

    public void UpdateRTT(golf.pang pang)
    {
        float sentTime;
        if (pang != null && pingSentTimes.TryGetValue(pang.id, out sentTime))
        {
            // A ping sent at 10.00 s that is answered at 10.12 s gives an RTT of 0.12 s.
            RTT = Time.realtimeSinceStartup - sentTime;
            pingSentTimes.Remove(pang.id);
        }
    }

    public void UpdateMAXRTT(golf.game_starting data)
    {
        MaxRTT = data.max_rtt;
    }

    public void Disconnect()
    {
        // A deliberate disconnect takes the same path as a lost connection, so it also resets the
        // gameplay type and shows the network popup.
        OnConnectionLost();
    }

    protected override void OnConnectionLost()
    {
        Close();
        StopAllCoroutines();
        GameManager.Instance.SelectedGameplayType = GameManager.GameplayTypes.standard;
        UIManager.Instance.Hide<UILoadingScreen>();
        ShowNetworkError();
    }

    void ShowNetworkError()
    {
        OnGiftAction.OnDisconnectReceived();
        LuckyShotManager.Instance.OnDisconnectReceived();
        if (networkPopupActive)
        {
            return;
        }
        networkPopupActive = true;
        UINetworkPopup.mex = LocalizationManager.Instance.GetLocaleString("network_error_text");
        UIManager.Instance.Show<UINetworkPopup>();
    }

    protected override void OnUdpReceived(byte[] datagram)
    {
        // The first byte is read as the message type, so an empty datagram is dropped. Types other
        // than MOVE and PANG fall through the switch and are ignored.
        if (datagram.Length == 0) return;
        switch ((golf.req.type_enum)datagram[0])
        {
            case golf.req.type_enum.MOVE:
                OnMove.ReceiveUdp(datagram);
                break;
            case golf.req.type_enum.PANG:
                OnPang.ReceiveUdp(datagram);
                break;
        }
    }
}
