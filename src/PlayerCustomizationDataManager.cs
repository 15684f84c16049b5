using System.Collections.Generic;
using UnityEngine;

/// <summary>Equips the local player's customization items.</summary>
public class PlayerCustomizationDataManager : MonoBehaviour
{
    /// <summary>The slot's item of the same kind is replaced by the new one.</summary>
    public void Equip(int slotId, int itemId)
    {
        List<int> items = Manager<CustomizationDataHolder>.Instance.GetItems(slotId);
        CustomizationItemData item = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(itemId);
        if (item == null)
        {
            Debug.LogWarning("Unknown item " + itemId);
            return;
        }
        items.RemoveAll(id => Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(id).Type.ID == item.Type.ID);
        items.Add(itemId);
    }

    public CustomizationSlotHandler GetCustomizationHandlerForSlot(int slotId)
    {
        return new CustomizationSlotHandler(slotId);
    }
}

/// <summary>One slot of the local player's customization.</summary>
public class CustomizationSlotHandler
{
    readonly int slotId;

    public CustomizationSlotHandler(int slotId)
    {
        this.slotId = slotId;
    }

    public List<int> GetEquippedItems()
    {
        return Manager<CustomizationDataHolder>.Instance.GetItems(slotId);
    }
}
