/*
 * Tracks the game state, the match's remote players, sudden-death timing and a RankManager. Remote
 * players are clones of ThePlayer placed under this object. ThePlayer itself is checked first by
 * ID and moved with them, but it is never in the list or destroyed. A standard or rush match
 * starts when StageManager reports all holes loaded and IsStartedPlaying is set. Lucky-shot play
 * starts through StartGameGoldenShot instead. LeaveMatch resets per-match state, and QuitGame may
 * also unload the stage and bring back the main page.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the local player and the remote players of a match, the game state, sudden death and the
/// ranking. Each frame it applies the buffered UDP moves to the remote players.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum GameplayTypes
    {
        standard,
        rush,
        luckyshot
    }

    public static GameManager Instance { get; private set; }

    public GolfPlayer ThePlayer;
    public Elements3D Elements3DRef;

    public GameState.GameStateTypes CurrentGameState { get; private set; }
    public GameplayTypes SelectedGameplayType { get; set; }
    public RankManager RankManager { get; private set; }
    public bool IsStartedPlaying { get; set; }
    public bool IsFriendMatch { get; set; }
    public bool UserInfoArrived { get; set; }
    public bool IsInPauseMenu { get; set; }

    public int SuddenDeathTime { get; private set; }
    public bool IsSuddenDeathRunning { get; private set; }
    public float SuddenDeathEndTime { get; private set; }

    readonly List<GolfPlayer> players = new List<GolfPlayer>();

    void Awake()
    {
        Instance = this;
        // Login holds until SetGameState is first called.
        CurrentGameState = GameState.GameStateTypes.Login;
    }

    void Start()
    {
        // Subscribing here needs StageManager.Instance to exist by the time Start runs.
        StageManager.Instance.AllHolesLoaded += OnMatchHolesLoaded;
    }

    void Update()
    {
        foreach (GolfPlayer player in players)
        {
            // Each frame, every remote player's buffered moves are evaluated against the current
            // time; ThePlayer is not in this list.
            OnMove.EvaluatePacket(player.ID, Time.time);
        }
    }

    public void SetGameState(GameState.GameStateTypes state)
    {
        CurrentGameState = state;
    }

    public bool IsPlaying()
    {
        return CurrentGameState == GameState.GameStateTypes.PlayingStandard
            || CurrentGameState == GameState.GameStateTypes.PlayingRush
            || CurrentGameState == GameState.GameStateTypes.PlayingLuckyShot;
    }

    /// <summary>A match starts once its holes are loaded.</summary>
    void OnMatchHolesLoaded(bool success)
    {
        // A failed load, a load outside a started match, or a lucky-shot match leaves the state
        // unchanged.
        if (!success || !IsStartedPlaying || SelectedGameplayType == GameplayTypes.luckyshot)
        {
            return;
        }
        // The state is set to a playing state before input is enabled and the players are placed.
        SetGameState(SelectedGameplayType == GameplayTypes.rush ? GameState.GameStateTypes.PlayingRush : GameState.GameStateTypes.PlayingStandard);
        Manager<InputsManager>.Instance.SetInputEnabled(true);
        MovePlayersToStartPositionInCurrentHole();
    }

    public void AddPlayer(uint id, int startPosition, string displayName, string userId)
    {
        // Each remote player is a clone of ThePlayer parented to this manager, so it starts with
        // ThePlayer's setup.
        GolfPlayer player = Instantiate(ThePlayer, transform);
        player.name = "Player_" + id;
        player.InitializeThePlayer(id, displayName);
        player.UserId = userId;
        player.SetStartPosition(startPosition);
        players.Add(player);
    }

    public GolfPlayer GetPlayerById(uint matchId)
    {
        // Example: with ThePlayer.ID 3, GetPlayerById(3) returns ThePlayer even if a remote player
        // also has ID 3; an unknown id gives null.
        if (ThePlayer.ID == matchId)
        {
            return ThePlayer;
        }
        return players.Find(p => p.ID == matchId);
    }

    public List<GolfPlayer> GetPlayers()
    {
        // The live list is returned, so callers see later adds and clears.
        return players;
    }

    public void ClearPlayers()
    {
        foreach (GolfPlayer player in players)
        {
            Destroy(player.gameObject);
        }
        players.Clear();
    }

    public void InitializeSuddenDeath(int suddenDeathTime)
    {
        SuddenDeathTime = suddenDeathTime;
        // The length is only stored here, in seconds; the timer is armed by StartSuddenDeathTimer.
        IsSuddenDeathRunning = false;
    }

    public void StartSuddenDeathTimer()
    {
        IsSuddenDeathRunning = true;
        // Example: a SuddenDeathTime of 20 started at Time.time 100 ends at 120.
        SuddenDeathEndTime = Time.time + SuddenDeathTime;
    }

    public void ResetSuddenDeathTimer()
    {
        IsSuddenDeathRunning = false;
    }

    public void InitializeRankManager()
    {
        RankManager = new RankManager(this);
    }

    public void PlayerScored()
    {
        // Scores recorded before InitializeRankManager update no rank.
        if (RankManager != null)
        {
            RankManager.UpdateUsersRank();
        }
    }

    public void GoToNextHole()
    {
        StageManager.Instance.GoToNextHole();
        // The next hole is selected first so the spawn points come from it.
        MovePlayersToStartPositionInCurrentHole();
    }

    public void MovePlayersToStartPositionInCurrentHole()
    {
        ThePlayer.MoveToSpawnPoint();
        foreach (GolfPlayer player in players)
        {
            player.MoveToSpawnPoint();
        }
    }

    public void StartGameGoldenShot()
    {
        SetGameState(GameState.GameStateTypes.PlayingLuckyShot);
        ThePlayer.gameObject.SetActive(true);
    }

    public void LeaveMatch()
    {
        ClearPlayers();
        IsStartedPlaying = false;
        IsInPauseMenu = false;
        SelectedGameplayType = GameplayTypes.standard;
        UILuckyShotButton.IsClicked = false;
        // Resetting the ID to 0 stops GetPlayerById from matching the previous match's id.
        ThePlayer.ID = 0;
        SetGameState(GameState.GameStateTypes.MainMenu);
    }

    /// <summary>Leaves the match; with showMainPage the main page comes back.</summary>
    public void QuitGame(bool showMainPage, bool unloadStage = true)
    {
        // LeaveMatch runs first, so the state is already MainMenu before the stage unloads and the
        // pages change.
        LeaveMatch();
        if (unloadStage)
        {
            StageManager.Instance.Unload();
        }
        if (showMainPage)
        {
            UIManager.Instance.HideAll<UIPage>();
            UIManager.Instance.Show<UIMain>();
        }
    }
}
