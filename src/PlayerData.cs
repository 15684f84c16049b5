using UnityEngine;

/// <summary>The local player's account: the id the session gives and the user data the server sends.</summary>
public class PlayerData : MonoBehaviour
{
    public static PlayerData Instance { get; private set; }

    public string Id { get; set; }
    public golf.user_data UserData { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void OnUserInfoResponse(golf.user_data data)
    {
        UserData = data;
        if (data.equipped_items != null)
        {
            Manager<CustomizationDataHolder>.Instance.SetItems(1, data.equipped_items.ball_items);
            Manager<CustomizationDataHolder>.Instance.SetItems(2, data.equipped_items.clubs);
        }
    }
}
