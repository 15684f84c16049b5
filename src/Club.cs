/// <summary>A club of the catalogue, for one terrain.</summary>
public class Club
{
    public int Id { get; set; }
    public string Tag { get; set; }
    public TerrainType Terrain { get; set; }
}

public enum TerrainType
{
    Grass,
    Sand,
    Ice,
    Jungle
}
