/*
 * Represents one match player and its ball. Shoot sets the ball's velocity and raises Shot. Each
 * frame, Update sends the local ball's position while it moves in a standard or rush game. On the
 * first frame the local ball is at rest after moving, Update measures the flat distance to the cup
 * and raises BeginHoleReached or Stopped. Remote balls are placed by Move, which pushes them ahead
 * by the round-trip time. The rest check never runs for them.
 */
using System;
using UnityEngine;

/// <summary>
/// A player of the match with its ball. The local player's ball raises Shot when hit, then
/// Stopped when it rests, or BeginHoleReached when it rests in the cup; while it moves in a match
/// its position goes to the server.
/// </summary>
public class GolfPlayer : MonoBehaviour
{
    public event Action Shot;
    public event Action Stopped;
    public event Action BeginHoleReached;

    public Rigidbody BallRigidbody;
    public ShadowManager ShadowManager;
    public CheckBallStuck CheckBallStuck;
    public GameObject GraphicElements;
    [SerializeField] PlayerHoleMagnet holeMagnet;

    public uint ID { get; set; }
    public string PlayerDisplayName { get; private set; } = "Player";
    public string UserId { get; set; }
    public int StartPosition { get; private set; }
    public int TotalScore { get; private set; }
    public int Rank { get; private set; }
    public int HoleCounter { get; private set; }
    public int ShotsCount { get; private set; }
    public bool IsInHole { get; private set; }
    public bool hasReachHoleDelayed;
    public golf.customization_info Equipment { get; set; }
    public int TrailId { get; private set; }

    /// <summary>
    /// Set by Shoot and by any frame with nonzero velocity. The local player clears it on the first
    /// frame at rest, so the rest check fires only once per stop.
    /// </summary>
    bool isMoving;
    /// <summary>
    /// Increases with every position packet, giving each update from this player a rising id.
    /// </summary>
    int sentPacketId;

    public Hole CurrentHole
    {
        get { return StageManager.Instance.CurrentHole; }
    }

    public bool IsPlaying
    {
        get { return GameManager.Instance.IsPlaying(); }
    }

    /// <summary>
    /// Resets the scores and counters for a new match. IsInHole, StartPosition and TrailId keep
    /// their values.
    /// </summary>
    public void InitializeThePlayer(uint id, string displayName)
    {
        ID = id;
        PlayerDisplayName = displayName;
        TotalScore = 0;
        Rank = 0;
        HoleCounter = 0;
        ShotsCount = 0;
        hasReachHoleDelayed = false;
    }

    public bool IsPlayer()
    {
        return this == GameManager.Instance.ThePlayer;
    }

    /// <summary>Bots have no user account.</summary>
    public bool IsBot()
    {
        // Only a non-local player with a null or empty UserId counts as a bot.
        return !IsPlayer() && string.IsNullOrEmpty(UserId);
    }

    public void Shoot(Vector3 velocity)
    {
        ShotsCount++;
        IsInHole = false;
        BallRigidbody.velocity = velocity;
        // Setting isMoving here means the rest check still runs on the next still frame, even for
        // a zero velocity.
        isMoving = true;
        if (Shot != null) Shot();
    }

    void Update()
    {
        if (BallRigidbody.velocity.magnitude > 0f)
        {
            isMoving = true;
            if (IsPlayer() && IsPlaying && GameManager.Instance.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
            {
                // The position goes out every frame the ball moves, but never for remote players,
                // outside play or in a lucky-shot game.
                OnMove.Send(ID, BallRigidbody.transform.position, BallRigidbody.velocity, ++sentPacketId);
            }
            return;
        }
        if (!isMoving || !IsPlayer())
        {
            return;
        }
        isMoving = false;
        Hole hole = CurrentHole;
        // Only the horizontal distance counts. With Radius 0.1 and an enabled magnet bonus of
        // 0.05, a ball resting 0.12 from the cup is in the hole, because 0.12 is within 0.15.
        float radius = hole == null ? 0f : hole.Radius + (holeMagnet.enabled ? holeMagnet.RadiusBonus : 0f);
        Vector3 toCup = hole == null ? Vector3.zero : BallRigidbody.transform.position - hole.GetHoleTrans().position;
        if (hole != null && new Vector3(toCup.x, 0f, toCup.z).magnitude <= radius)
        {
            IsInHole = true;
            if (BeginHoleReached != null) BeginHoleReached();
        }
        else if (Stopped != null)
        {
            Stopped();
        }
    }

    /// <summary>Moves a remote ball to where the server says it is, ahead by the round trip.</summary>
    public void Move(Vector3 velocity, Vector3 position, float rtt)
    {
        // With velocity (2, 0, 0) and an rtt of 0.1 s, the ball is placed 0.2 units ahead of the
        // reported position.
        BallRigidbody.transform.position = position + velocity * rtt;
        BallRigidbody.velocity = velocity;
    }

    public void SetStartPosition(int index)
    {
        StartPosition = index;
    }

    public void MoveToSpawnPoint()
    {
        BallRigidbody.velocity = Vector3.zero;
        // Clearing isMoving before the reset keeps the next still frame from raising Stopped or
        // BeginHoleReached.
        isMoving = false;
        IsInHole = false;
        if (CurrentHole != null)
        {
            BallRigidbody.transform.position = CurrentHole.GetSpawnPoint(StartPosition);
        }
    }

    public void ResetShotsCount()
    {
        ShotsCount = 0;
    }

    public void UpdateHoleCounter()
    {
        HoleCounter++;
    }

    public void OnReachHole(object data)
    {
        IsInHole = true;
        hasReachHoleDelayed = false;
    }

    public void SetTotalScore(int points)
    {
        TotalScore = points;
    }

    public void SetRank(int rank)
    {
        Rank = rank;
    }

    public void SetGraphicElementsEnabled(bool enabled)
    {
        GraphicElements.SetActive(enabled);
    }

    /// <summary>The trail is the equipped ball-slot item of the trail type.</summary>
    public void InitializePlayerTrail()
    {
        // Goes through the items held in slot 1. If several are trails, the last one wins, and if
        // none is, TrailId keeps its earlier value.
        foreach (int itemId in Manager<CustomizationDataHolder>.Instance.GetItems(1))
        {
            CustomizationItemData item = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(itemId);
            if (item != null && item.Type.ID == CustomizationItemType.Trail)
            {
                TrailId = itemId;
            }
        }
    }
}
