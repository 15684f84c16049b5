using UnityEngine;

/// <summary>Whether the player's input reaches the game.</summary>
public class InputsManager : MonoBehaviour
{
    public bool InputEnabled { get; private set; } = true;

    public void SetInputEnabled(bool enabled)
    {
        InputEnabled = enabled;
    }
}
