using UnityEngine;

/// <summary>
/// Turns a drag (button down, move, button up) into a shot of the local player's resting ball,
/// while input is enabled and a game is on.
/// </summary>
public class InputProvider : MonoBehaviour
{
    public static InputProvider Instance { get; private set; }

    /// <summary>Ball speed per pixel of drag.</summary>
    public float ShotPower = 0.1f;
    Vector3 dragStart;
    bool dragging;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (!Manager<InputsManager>.Instance.InputEnabled || !GameManager.Instance.IsPlaying())
        {
            dragging = false;
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            dragStart = Input.mousePosition;
            dragging = true;
        }
        else if (Input.GetMouseButtonUp(0) && dragging)
        {
            dragging = false;
            Vector3 drag = Input.mousePosition - dragStart;
            GolfPlayer player = GameManager.Instance.ThePlayer;
            if (drag.magnitude > 0f && player.BallRigidbody.velocity.magnitude == 0f)
            {
                player.Shoot(new Vector3(drag.x, 0f, drag.y) * ShotPower);
            }
        }
    }
}
