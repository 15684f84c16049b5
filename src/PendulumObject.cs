using UnityEngine;

/// <summary>The swinging obstacle of a hole.</summary>
public class PendulumObject : MonoBehaviour
{
}
