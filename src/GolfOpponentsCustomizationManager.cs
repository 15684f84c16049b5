using UnityEngine;

/// <summary>Dresses the opponents in the items the server sent for them.</summary>
public class GolfOpponentsCustomizationManager : MonoBehaviour
{
    public void OpponentDataArrived()
    {
        golf.customization_info items;
        foreach (GolfPlayer player in GameManager.Instance.GetPlayers())
        {
            if (Manager<CustomizationDataHolder>.Instance.OpponentsData.TryGetValue((int)player.ID, out items))
            {
                player.Equipment = items;
            }
        }
    }
}
