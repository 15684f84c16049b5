using System.Collections.Generic;

/// <summary>The item ids equipped in one slot.</summary>
public class CustomizationDataFormats
{
    public int SlotId { get; private set; }
    public List<int> List { get; private set; }

    public CustomizationDataFormats(int slotId, List<int> list)
    {
        SlotId = slotId;
        List = list;
    }
}
