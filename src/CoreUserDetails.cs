/// <summary>The public details of a user.</summary>
public class CoreUserDetails
{
    public string Id { get; set; }
    public string DisplayName { get; set; }

    /// <summary>The name as shown in game: trimmed, and "Player" when the user has none.</summary>
    public static string BuildDisplayName(string displayName)
    {
        return string.IsNullOrWhiteSpace(displayName) ? "Player" : displayName.Trim();
    }
}
