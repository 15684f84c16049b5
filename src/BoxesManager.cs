/*
 * Records free-chest results, counting each as a box, and opens won boxes through UIOpenBoxPage.
 * OpenBox shows and sets up that page. The progressive-chest response then passes its items to the
 * page UIManager returns.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The player's boxes: free chests collected, and the opening of won boxes.</summary>
public class BoxesManager : MonoBehaviour
{
    public int BoxCount { get; private set; }
    public golf.collect_free_bonus_result LastFreeChest { get; private set; }
    public List<golf.user_info_update> LastItemsWon { get; private set; } = new List<golf.user_info_update>();

    public void OnFreeChestResponse(golf.collect_free_bonus_result result)
    {
        LastFreeChest = result;
        BoxCount++;
    }

    public void OpenBox(BoxCategory category, UIOpenBoxPage.FromPrizeSituation from)
    {
        UIManager.Instance.Show<UIOpenBoxPage>().Setup(category, from);
    }

    public void OnProgressiveChestResponse(List<golf.user_info_update> itemsWon)
    {
        LastItemsWon = itemsWon;
        UIManager.Instance.Get<UIOpenBoxPage>().ShowItems(itemsWon);
    }
}
