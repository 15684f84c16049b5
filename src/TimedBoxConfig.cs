/// <summary>A box that opens after a time.</summary>
public class TimedBoxConfig
{
    public int Id { get; set; }
    public BoxCategory Category { get; set; }
}
