/*
 * Moves remote players from position and velocity updates sent over UDP. Send writes a 33-byte
 * packet by hand: a type byte, the packet id and the match id as four bytes each, then position
 * and velocity as three floats each. ReceiveUdp reads that layout back, and AddPacket keeps only
 * the newest packet for each match id. The game calls EvaluatePacket to apply the buffered packet
 * to that player and then empty its slot. OnGameStarting clears the buffer through
 * ResetPacketCounter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OnMove : BaseCallbackHandler {


    public class MoveData {
        public uint packetId;
        public uint matchId;
        public Vector3 position;
        public Vector3 velocity;
        public float rtt;
    }


	public OnMove() : base()
	{}

    /// <summary>
    /// Keyed by the sender's match id; a null value means the packet was applied and nothing newer
    /// has arrived yet.
    /// </summary>
    static Dictionary<uint, MoveData> udpBufferDictionary = new Dictionary<uint, MoveData>();

    public static void ResetPacketCounter() {
        udpBufferDictionary.Clear();
    }

	public static void Send( uint playerMatchId, Vector3 kPos, Vector3 kVelocity, int currentSentId )
	{
        byte messageTypeByte = (byte)golf.req.type_enum.MOVE;
        byte[] messageType = { messageTypeByte };

        // BitConverter uses the machine's byte order, so sender and receiver have to share it.
        byte[] packetId_Byte = System.BitConverter.GetBytes( currentSentId );
        byte[] matchId_Byte = System.BitConverter.GetBytes( playerMatchId );
        byte[] posx_Byte = System.BitConverter.GetBytes( kPos.x );
        byte[] posy_Byte = System.BitConverter.GetBytes( kPos.y );
        byte[] posz_Byte = System.BitConverter.GetBytes( kPos.z );

        byte[] velx_Byte = System.BitConverter.GetBytes( kVelocity.x );
        byte[] vely_Byte = System.BitConverter.GetBytes( kVelocity.y );
        byte[] velz_Byte = System.BitConverter.GetBytes( kVelocity.z );

        var result = messageType
            .Concat(packetId_Byte)
            .Concat(matchId_Byte)
            .Concat(posx_Byte)
            .Concat( posy_Byte )
            .Concat( posz_Byte )

            .Concat( velx_Byte )
            .Concat( vely_Byte )
            .Concat( velz_Byte );


        // 1 + 4 + 4 + 3*4 + 3*4 = 33 bytes are sent over UDP.
        GolfNetworkManager.Instance.SendRequest( NetworkManager.ConnectionType.Udp, result.ToArray() );
	}



    public static void ReceiveUdp( byte[] byteArray ) {
        // message type byte + packet id + match id + position (3 floats) + velocity (3 floats)
        if( byteArray == null || byteArray.Length < 1 + 4 + 4 + 3 * 4 + 3 * 4 )
            return;

        MoveData newMoveData = new MoveData();
        // Starts at 1 to skip the message-type byte.
        int index = 1;
        newMoveData.packetId = System.BitConverter.ToUInt32( byteArray, index );
        index += 4;
        newMoveData.matchId = System.BitConverter.ToUInt32( byteArray, index );
        index += 4;

        Vector3 pos = new Vector3();
        pos.x = System.BitConverter.ToSingle( byteArray, index );
        index += 4;
        pos.y = System.BitConverter.ToSingle( byteArray, index );
        index += 4;
        pos.z = System.BitConverter.ToSingle( byteArray, index );
        index += 4;
        newMoveData.position = pos;

        Vector3 vel = new Vector3();
        vel.x = System.BitConverter.ToSingle( byteArray, index );
        index += 4;
        vel.y = System.BitConverter.ToSingle( byteArray, index );
        index += 4;
        vel.z = System.BitConverter.ToSingle( byteArray, index );
        index += 4;
        newMoveData.velocity = vel;


        // UDP moves carry no RTT, so the player is always moved with 0.
        newMoveData.rtt = 0;

        AddPacket(newMoveData) ;
    }

    public static void AddPacket(MoveData newPacket) {


        if(!udpBufferDictionary.ContainsKey(newPacket.matchId)) {
            // The placeholder has packetId 0, so the first real packet with a higher id replaces
            // it.
            udpBufferDictionary.Add(newPacket.matchId, new MoveData());
        }

        MoveData pm = udpBufferDictionary[newPacket.matchId];

        // For example, if packet 5 arrives and then packet 3, packet 5 is kept; after
        // EvaluatePacket sets the slot to null, the next packet is stored whatever its id.
        if(  pm == null || newPacket.packetId > pm.packetId ) {
            // Se i pacchetti sono arrivati/letti in ordine crescente di id allora nel dictionary rimane l'ultimo inserito
            // Questo controllo avviene se il dictionary è vuoto oppure se il nuovo pacchetto ha id maggiore del salvato
            udpBufferDictionary[newPacket.matchId] = newPacket;
        }
    }

    public static void EvaluatePacket(uint matchId, float currentTime) {
        MoveData newMoveData = udpBufferDictionary.ContainsKey(matchId) ? udpBufferDictionary[matchId] : null;
        if( newMoveData != null ) {
            uint pmatchId = newMoveData.matchId;
            float newRTT = newMoveData.rtt;

            // The local player's own echoed packet is never applied, and its slot is left as it
            // is.
            if( pmatchId == GolfNetworkManager.Instance.ClientID )
                return;

            GolfPlayer p = GameManager.Instance.GetPlayerById( pmatchId );


            if( p != null ) {
                p.Move( newMoveData.velocity, newMoveData.position, newRTT );
                // Cleared only after a successful move; if the player is not found, the packet
                // stays for a later call.
                udpBufferDictionary[matchId] = null;
            }

        }
    }



}
