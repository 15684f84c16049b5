/// <summary>One hole: its environment, where the cup lies and where players start.</summary>
public class HoleConfig
{
    public int Id { get; set; }
    public int EnvironemntId { get; set; }
    public float[] Cup { get; set; }
    public float Radius { get; set; }
    public float[][] SpawnPoints { get; set; }
    public bool Pendulum { get; set; }
}
