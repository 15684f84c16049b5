using UnityEngine;

/// <summary>While enabled, a ball that rests this close to the cup's edge still drops in.</summary>
public class PlayerHoleMagnet : MonoBehaviour
{
    public float RadiusBonus = 0.5f;
}
