/*
 * Reports a completed hole to the server and applies the server's hole-completed message to a
 * player. Receive looks up the player's total points and rank in the message's ranking and may
 * start the sudden-death timer. It then drives achievements for the local player, hole counters in
 * rush mode, and reach-hole handling for remote human players. Finally it updates the score, and
 * in standard mode also the rank, the game ranking and the in-game leaderboard.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnHoleCompleted : BaseCallbackHandler {

	/// <summary>
	/// Cached on first use, so the UIIngame lookup is done only once.
	/// </summary>
	private UIIngame uiInGame;
	public OnHoleCompleted() : base()
	{
		RegisterEvent(golf.req.type_enum.HOLE_COMPLETED, Receive);
	}

	public static void Send(uint playerId, int iPoints, int holeId)
	{
        if (GameManager.Instance.ThePlayer.ID == playerId) {
            CameraPlanesManager.Instance.OnHoleCompleted();
        }

        golf.hole_completed holeComplete = new golf.hole_completed();
        // The player's match id is sent in the match_id field.
        holeComplete.match_id = playerId;
        holeComplete.hole_id = (uint)holeId;


        golf.req req = new golf.req();
        req.type = golf.req.type_enum.HOLE_COMPLETED;
        req.hole_completed_data = holeComplete;

		GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
        golf.hole_completed holeCompleted = e.response.hole_completed_data;
        uint playerId = holeCompleted.match_id;
        // Stays 0, and the rank stays 0 too, when the player does not appear in the rank list.
        int playerTotalPoints = 0;
        int playerTotalRank = 0;
        GolfPlayer player = GameManager.Instance.GetPlayerById(playerId);

        for (int r = 0; r < holeCompleted.rank.Count; r++) {
            if (holeCompleted.rank[r].match_id == playerId) {
                playerTotalPoints = holeCompleted.rank[r].points;
                playerTotalRank = holeCompleted.rank[r].position;
                break;
            }
        }

        if ( holeCompleted.start_sudden_death ) {
            GameManager.Instance.StartSuddenDeathTimer();
        }

        if (player != null) {
            if (player.IsPlayer()) {
				SendHoleCompletedAchievementEvent();
			}

            if( GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush )
                player.UpdateHoleCounter();

            // Only remote human players; the local player and bots skip this reach-hole logic.
            if( !player.IsPlayer() && !player.IsBot() ) {
                if( GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.standard )
                    player.OnReachHole( null );

                // If a remote player's hole counter matches the local player's and no reach was
                // delayed, the reach is marked as delayed; the next message, or a counter
                // mismatch, then triggers the rush-mode reach and respawn.
                if( player.hasReachHoleDelayed || player.HoleCounter != GameManager.Instance.ThePlayer.HoleCounter ) {
                    if( GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush ) {
                        player.OnReachHole( null );
                        player.MoveToSpawnPoint();
                    }
                }
                else
                    player.hasReachHoleDelayed = true;
            }

            player.SetTotalScore(playerTotalPoints);
            if( GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.standard ) {
                player.SetRank( playerTotalRank );

                GameManager.Instance.PlayerScored();

                // UnityEngine.Object's boolean conversion is false for a destroyed game manager.
                if(GameManager.Instance && GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard) {
                    GameManager.Instance.RankManager.UpdateUsersRank();

                    if(uiInGame == null){
                        uiInGame = UIManager.Instance.Get<UIIngame>();
                    }
                    
                    uiInGame.UpdateLeaderboard();
                }
            }
        }
	}

	private void SendHoleCompletedAchievementEvent()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("shotsCount", GameManager.Instance.ThePlayer.ShotsCount);
		AchievementsManager.Instance.AchievementEvent<hole_complete>(data);
	}
	

}
