/*
 * Maps each slot id to its equipped item list, seeded in Awake, and keeps each opponent's
 * customization by opponent id along with a ready flag. SetItems stores a copy of the list it is
 * given. GetItems, however, returns the stored list itself, so callers that edit it change the
 * slot.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local player's equipped items per slot (1: ball items, 2: clubs) and the opponents'
/// equipped items of the current match.
/// </summary>
public class CustomizationDataHolder : MonoBehaviour
{
    readonly Dictionary<int, CustomizationDataFormats> slots = new Dictionary<int, CustomizationDataFormats>();

    public Dictionary<int, golf.customization_info> OpponentsData { get; private set; } = new Dictionary<int, golf.customization_info>();
    public bool OpponentDataReady { get; private set; }

    void Awake()
    {
        SetItems(1, new List<int> { 0, 1000, 1500 });
        SetItems(2, new List<int> { 500, 600, 700 });
    }

    public Dictionary<int, CustomizationDataFormats> GetAllDataBySlot()
    {
        return slots;
    }

    public List<int> GetItems(int slotId)
    {
        // An unknown slot id throws KeyNotFoundException.
        return slots[slotId].List;
    }

    public void SetItems(int slotId, List<int> items)
    {
        slots[slotId] = new CustomizationDataFormats(slotId, new List<int>(items));
    }

    public void ClearOpponentsData()
    {
        OpponentsData.Clear();
        OpponentDataReady = false;
    }

    public void ReadOpponentDataFromServer(int opponentId, golf.customization_info items)
    {
        // A second call for the same opponent replaces the earlier data; the ready flag changes
        // only through SetOpponentDataReady or ClearOpponentsData.
        OpponentsData[opponentId] = items;
    }

    public void SetOpponentDataReady()
    {
        OpponentDataReady = true;
    }
}
