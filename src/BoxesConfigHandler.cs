using System.Collections.Generic;

/// <summary>Box contents by product id, for shop boxes and timed boxes.</summary>
public class BoxesConfigHandler
{
    public List<BoxConfig> Boxes { get; set; } = new List<BoxConfig>();
    public List<TimedBoxConfig> TimedBoxes { get; set; } = new List<TimedBoxConfig>();

    public BoxConfig GetBoxConfig(int id)
    {
        return Boxes.Find(b => b.Id == id);
    }

    public TimedBoxConfig GetTimedBoxConfig(int id)
    {
        return TimedBoxes.Find(b => b.Id == id);
    }
}
