/// <summary>An environment: the scene its holes are built in and whether its bundles are downloaded.</summary>
public class EnvironmentConfig
{
    public int Id { get; set; }
    public string SceneName { get; set; }
    public DownloadRulesEnum DownloadRule { get; set; }
}

public enum DownloadRulesEnum
{
    NotDownloadable,
    Downloadable
}
