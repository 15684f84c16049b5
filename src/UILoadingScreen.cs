using UnityEngine;
using UnityEngine.UI;

/// <summary>The loading screen with its progress.</summary>
public class UILoadingScreen : UIObject
{
    [SerializeField] Text tfProgress;

    public void LoadingUpdate(float progress)
    {
        tfProgress.text = Mathf.Round(progress * 100f) + "%";
    }
}
