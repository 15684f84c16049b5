/// <summary>A gift or gift request received from another user.</summary>
public class GiftData
{
    public int Amount { get; set; }
    public CoreUserDetails CoreDetails { get; set; }
}
