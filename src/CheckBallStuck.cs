using UnityEngine;

/// <summary>While enabled, stops a ball that is still rolling after the longest time a shot may take.</summary>
public class CheckBallStuck : MonoBehaviour
{
    public float MaxRollTime = 30f;
    float rollTime;

    void Update()
    {
        Rigidbody ball = transform.parent.GetComponent<GolfPlayer>().BallRigidbody;
        rollTime = ball.velocity.magnitude > 0f ? rollTime + Time.deltaTime : 0f;
        if (rollTime > MaxRollTime)
        {
            ball.velocity = Vector3.zero;
        }
    }
}
