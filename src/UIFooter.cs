using UnityEngine;
using UnityEngine.UI;

/// <summary>The footer bar: the player's box count.</summary>
public class UIFooter : UIObject
{
    [SerializeField] Text tfBoxCount;

    public void SetBoxCount()
    {
        tfBoxCount.text = Manager<BoxesManager>.Instance.BoxCount.ToString();
    }
}
