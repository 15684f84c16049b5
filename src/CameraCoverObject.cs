using UnityEngine;

/// <summary>Scenery that can stand between the camera and the ball.</summary>
public class CameraCoverObject : MonoBehaviour
{
}
