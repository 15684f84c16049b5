/*
 * Starts a match on the client from the server's game-starting message. Receive resets match
 * state, records this client's match id, registers the opponents with their equipped items, sets
 * up sudden death and ranking, and then loads the environment and hole sequence. When the stage
 * reports that every hole is loaded, OnAllholesLoaded tells the server that the field is ready.
 * The environment and hole list are also kept in statics for later reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnGameStarting : BaseCallbackHandler {

    /// <summary>
    /// Hole sequence of the last match started, kept with LastLoadedEnv after the handler returns.
    /// </summary>
    public static List<int> LastLoadedEnvHoles = new List<int>();
    public static int LastLoadedEnv;

    public OnGameStarting(): base() {
        RegisterEvent( golf.req.type_enum.GAME_STARTING, Receive );
    }

    private void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
        GameManager.Instance.IsStartedPlaying = true;

        var data = e.response.game_starting_data;
        var matchmakerID = data.game_metadata.tier_id;
        // A non-empty room id marks a match between friends.
        var isFriendMatch = !string.IsNullOrEmpty( data.game_metadata.room_pid );

        if( data.light_direction != null ) {
            CameraPlanesManager.Instance.OnLightDirection( new Vector3( data.light_direction.x, data.light_direction.y, data.light_direction.z ) );
        }

        GameManager.Instance.IsFriendMatch = isFriendMatch;
        // Players from any earlier match are removed before this message's players are added.
        GameManager.Instance.ClearPlayers();

        // Clears the buffered UDP move packets so that positions from an earlier match are not
        // applied.
        OnMove.ResetPacketCounter();

        GameManager.Instance.ThePlayer.ID = data.player_match_id;
        // ClientID has to be set before the loop, because the loop compares each player id with it
        // to find the local player.
        GolfNetworkManager.Instance.ClientID = data.player_match_id;
        GolfNetworkManager.Instance.UpdateMAXRTT( data );

        GolfAnalytics.Instance.OnGameStartingReceived( data.match_id );

        var customizationDataHolder = Manager<CustomizationDataHolder>.Get();
        customizationDataHolder.ClearOpponentsData();

        foreach( var p in data.players ) {
            if( p.id == GolfNetworkManager.Instance.ClientID ) {
                GameManager.Instance.ThePlayer.InitializeThePlayer(p.id, CoreUserDetails.BuildDisplayName( GameManager.Instance.ThePlayer.PlayerDisplayName) );
                // Server start positions are reduced by one, so start_position 1 becomes slot 1 -
                // 1 = 0.
                GameManager.Instance.ThePlayer.SetStartPosition( p.start_position -1);
            } else {
                GameManager.Instance.AddPlayer( p.id, p.start_position - 1, CoreUserDetails.BuildDisplayName(p.display_name), p.user_id );

                // An opponent with fewer than three ball items gets its ball list replaced by
                // three fixed ids, and three club ids are added to its clubs list without clearing
                // it.
                if(p.equipped_items.ball_items.Count < 3){
                    //Setting default ball
    				p.equipped_items.ball_items.Clear();
    				p.equipped_items.ball_items.Add( 0 );
    				p.equipped_items.ball_items.Add( 1000 );
    				p.equipped_items.ball_items.Add( 1500 );
    				p.equipped_items.clubs.Add( 500 );
    				p.equipped_items.clubs.Add( 600 );
    				p.equipped_items.clubs.Add( 700 );
                }

                customizationDataHolder.ReadOpponentDataFromServer( (int)p.id, p.equipped_items );
            }
        }

        // Opponents' customization managers are told that data arrived before the holder is marked
        // ready.
        Manager<GolfOpponentsCustomizationManager>.Instance.OpponentDataArrived();
        customizationDataHolder.SetOpponentDataReady();

        GameManager.Instance.InitializeSuddenDeath( data.sudden_death_time );
        GameManager.Instance.InitializeRankManager();

        LastLoadedEnv = data.environment;
        LastLoadedEnvHoles = data.holes_sequence;
        StageManager.Instance.Load( data.environment, data.holes_sequence.ToArray() );
        UIManager.Instance.Get<UIMatchmaking>().OnPlayersReceived( data.players );
        // The handler is subscribed only after Load has been started, and it removes itself when
        // it runs.
        StageManager.Instance.AllHolesLoaded += OnAllholesLoaded;
    }

    public void OnAllholesLoaded(bool success) {    
        // Unsubscribing first makes the handler run once per match start.
        StageManager.Instance.AllHolesLoaded -= OnAllholesLoaded;
        if( success )
            OnFieldReady.Send();
    }
}
