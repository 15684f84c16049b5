/*
 * Applies the server's next-hole message for one player. In standard mode it copies every ranked
 * player's score and rank. For the local player it resets the sudden-death timer, updates hole
 * counters during standard play and moves the game on to the next hole. For a bot it respawns the
 * bot in rush mode and updates its counter during standard play.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnNextHole : BaseCallbackHandler {
	public OnNextHole() : base() {
        RegisterEvent( golf.req.type_enum.NEXT_HOLE, Receive );
    }
    
    private void Receive( object sender, NetworkEventHandler.OnMessageReceivedEventArgs e ) {

		golf.next_hole nextHole = e.response.next_hole_data;
        uint playerId = nextHole.match_id;

        GolfPlayer player = GameManager.Instance.GetPlayerById( playerId );
		if( player == null ) {
			// Messages for an unknown match id are ignored.
			return;
		}

		if( player == GameManager.Instance.ThePlayer ) {
			CameraPlanesManager.Instance.OnGameStarted();
		}

		// Once the local game has stopped, the local player's own next-hole messages are ignored,
		// but messages for other players are still applied.
		if( !GameManager.Instance.IsPlaying() && player.IsPlayer()) {
			return;
		}

        if( GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.standard) {
            for( int r = 0; r < nextHole.rank.Count; r++ ) {
                GolfPlayer pl = GameManager.Instance.GetPlayerById( nextHole.rank[r].match_id );
                if( pl != null ) {
                    pl.SetTotalScore( nextHole.rank[r].points );
                    pl.SetRank( nextHole.rank[r].position );
                }
            }
            GameManager.Instance.PlayerScored();
        }

        if(player.IsPlayer())
        {
			GameManager.Instance.ResetSuddenDeathTimer();
			if(GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard) {
				player.UpdateHoleCounter();

				List<GolfPlayer> allPlayers = GameManager.Instance.GetPlayers();
				// Every listed player's hole counter goes up together with the local player's.
				for(int i = 0;  i < allPlayers.Count; i++){
					allPlayers[i].UpdateHoleCounter();
				}
			}
            GameManager.Instance.GoToNextHole();
        }
        else if(player.IsBot()){
        	if( GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush ) {
                player.gameObject.SetActive( true );
                player.MoveToSpawnPoint();
            }
            
            if(GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard) {
				player.UpdateHoleCounter();
			}
        }
	}
}
