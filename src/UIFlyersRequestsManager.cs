using UnityEngine;

/// <summary>Shows the in-game flyers that the game asks for.</summary>
public class UIFlyersRequestsManager : MonoBehaviour
{
    public void RequestInGameFlyerShow<T>() where T : UIObject
    {
        UIManager.Instance.Show<T>();
    }
}
