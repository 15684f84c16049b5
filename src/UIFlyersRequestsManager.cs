using System.Collections;
using UnityEngine;

/// <summary>Shows the in-game flyers that the game asks for, each for a short time.</summary>
public class UIFlyersRequestsManager : MonoBehaviour
{
    public float InGameFlyerDuration = 1.5f;

    public void RequestInGameFlyerShow<T>() where T : UIObject
    {
        StartCoroutine(HideInGameFlyer(UIManager.Instance.Show<T>()));
    }

    IEnumerator HideInGameFlyer(UIObject flyer)
    {
        yield return new WaitForSeconds(InGameFlyerDuration);
        UIManager.Instance.Hide(flyer);
    }
}
