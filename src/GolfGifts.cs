/*
 * Collects gifts and gift requests into two lists. Each incoming gift_action is converted into a
 * GiftData that keeps the amount and the other party's id and display name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Keeps the gifts and gift requests that other users sent.</summary>
public class GolfGifts : MonoBehaviour
{
    public static GolfGifts Instance { get; private set; }

    public List<GiftData> Gifts { get; private set; } = new List<GiftData>();
    public List<GiftData> GiftRequests { get; private set; } = new List<GiftData>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Both handlers use this conversion. Only the amount, user_id and display_name are copied from
    /// the action.
    /// </summary>
    static GiftData ToGiftData(golf.gift_action action)
    {
        return new GiftData
        {
            Amount = action.amount,
            CoreDetails = new CoreUserDetails { Id = action.other_party.user_id, DisplayName = action.other_party.display_name }
        };
    }

    public void OnNewGiftReceived(golf.gift_action gift)
    {
        // Nothing here removes entries from either list, so every gift received stays in it.
        Gifts.Add(ToGiftData(gift));
    }

    public void OnNewGiftRequestReceived(golf.gift_action request)
    {
        GiftRequests.Add(ToGiftData(request));
    }
}
