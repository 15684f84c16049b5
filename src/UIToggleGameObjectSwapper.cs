using UnityEngine;

/// <summary>A toggle drawn by swapping its on and off objects.</summary>
public class UIToggleGameObjectSwapper : MonoBehaviour
{
    public GameObject OnObject;
    public GameObject OffObject;

    public bool IsOn
    {
        set
        {
            OnObject.SetActive(value);
            OffObject.SetActive(!value);
        }
    }
}
