using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

/// <summary>The matchmaking page: the players of the match being formed.</summary>
public class UIMatchmaking : UIPage
{
    [SerializeField] Text tfPlayers;

    public void OnPlayersReceived(List<golf.player_info> players)
    {
        tfPlayers.text = string.Join(", ", players.Select(p => CoreUserDetails.BuildDisplayName(p.display_name)));
    }
}
