/*
 * Runs a one-hole lucky shot minigame from server state to prize popup. Server data
 * (OnSessionStateReceived, OnDataReceived) sets luckyShotData and decides whether the shot is free
 * or premium. StartGameLuckyShot then saves the player's equipment and runs Prepare, which waits
 * for the hole's asset bundles and loads the stage. The AllHolesLoaded event leads to
 * OnHoleLoaded, which spawns the target, equips the lucky-shot items and hooks the player's shot,
 * stop and hole events. Each result is sent through OnLuckyShot, and the reply in OnReceivePrize
 * leads to a prize popup or straight to a Restart coroutine, which loops back to a new shot.
 * EndGameLuckyShot restores the saved equipment and unhooks every listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GolfNotification;
using System.Linq;

/// <summary>
/// The single scene instance is published through Instance in Awake. The class also receives asset
/// bundle download callbacks while its hole is still downloading.
/// </summary>
public class LuckyShotManager : MonoBehaviour, AssetBundleDownloadsManager.IListener
{
    public LuckyShotTarget TargetPrefab;
    /// <summary>
    /// Applied to the target spawned under the hole transform in OnHoleLoaded, so it is measured in
    /// the hole's local space.
    /// </summary>
    public Vector3 LocalPosition = new Vector3(0, 0.536f, 0);
    public Vector3 LocalScale = Vector3.one * 0.2f;
    /// <summary>
    /// These yield instructions are cached and reused across coroutines. The 0.2 s one separates
    /// the fade-out from the target animation and delays the ring removal after a win. The 2 s one
    /// leaves time for the particles before a prize popup.
    /// </summary>
    WaitForSeconds waitForSeconds = new WaitForSeconds(0.2f);
    WaitForSeconds waitOneSecond = new WaitForSeconds(1f);
    WaitForSeconds waitSecondsForParticlesAnim = new WaitForSeconds(2f);

    public static LuckyShotManager Instance { get; private set; }

    GolfPlayer player;
    Hole hole;
    LuckyShotCamera cam;
    LuckyShotTarget target;
    /// <summary>
    /// Set by PlayArea only on premium shots. Restart consumes it after a win, so the won ring is
    /// removed once.
    /// </summary>
    LuckyShotTargetArea areaToRemove;

    /// <summary>
    /// Update reads this every frame during PlayingLuckyShot to enable or disable input. Only
    /// RestartGoldenShot sets it true; a shot or EndGameLuckyShot sets it false.
    /// </summary>
    bool canShoot;

    /// <summary>
    /// OnHoleLoaded sets this true so the ball settling at the spawn is not scored.
    /// RestartGoldenShot clears it.
    /// </summary>
    bool isFirstTimePlaying;
    /// <summary>
    /// Set while a restart moves the ball back, so that stop is ignored by OnPlayer_Stopped; the
    /// next real shot clears it.
    /// </summary>
    bool skipStop;

    public bool IsFreeShotAvailable { get; private set; }
    public bool HolePrizeAvailable { get; private set; }
    /// <summary>
    /// True after a hit or a hole. It decides whether Restart animates ring removal and whether a
    /// failed server reply should still restart the shot.
    /// </summary>
    bool recentlyWin;
    /// <summary>
    /// Both restart coroutines wait on this. OnDataReceived sets it true only when the received
    /// prize is not tagged daily_free.
    /// </summary>
    bool isDataReceived;

    /// <summary>
    /// Both flags read an A/B-tested config value on each access and fall back to false.
    /// </summary>
    public bool LuckyShotButtonHasBadge
    {
        get { return ConfigurationManager.Instance.GeneralConfigs.GetBoolAbTestedValue("luckyShotButtonHasBadge", false); }
    }
    public bool LuckyShotIsTriggeredAtStartup
    {
        get { return ConfigurationManager.Instance.GeneralConfigs.GetBoolAbTestedValue("luckyShotIsTriggeredAtStartup", false); }
    }

    PlayerHoleMagnet magnet;
    UIFlyerLuckyShot flyer;

    golf.lucky_shot luckyShotData;
    golf.minigame_response minigameResultData;
    UILuckyShotInGamePage uiLuckyShotInGamePage;

    string bundleName;

    HoleConfig currentHoleConfig;

    /// <summary>
    /// OnDataReceived sets this when a free shot turns into a premium one; the next restart plays
    /// the premium effects once and clears it.
    /// </summary>
    bool isSwitchingToPremium;

    /// <summary>
    /// A snapshot of equipment keyed by slot. The lists are copied in SaveEquipment, so later Equip
    /// calls do not change what UnEquipItems restores.
    /// </summary>
    private Dictionary<int, CustomizationDataFormats> previousEquipments = new Dictionary<int, CustomizationDataFormats>();

    /// <summary>
    /// Set by OnDisconnectReceived. While true, OnHoleLoaded starts no intro and OnReceivePrize
    /// starts no popup or restart.
    /// </summary>
    private bool hasBeenDisconnected = false;
    /// <summary>
    /// Counts failed downloads of this hole's bundles. Prepare resets it, and
    /// OnPackageDownloadEnded stops retrying at 5.
    /// </summary>
    private int downloadRetryAttempt = 0;

    // Sessions Counter
    private int sessionsCounter = 0;
    /// <summary>
    /// Loaded from PlayerPrefs in Awake and incremented on every session state message.
    /// </summary>
    public int SessionCounter
    {
        get { return sessionsCounter; }
    }
    private string pprefsKey_LukyShotSessionsCounter = "_ppk_lssc";
    // Sessions Counter

    public int AvailablePrizes { get; private set; }
    /// <summary>
    /// The raw seconds value from the server, stored without conversion.
    /// </summary>
    public float TimeReceivedToNextShot { get; set; }
    /// <summary>
    /// Set true on each OnDataReceived and never reset in this class.
    /// </summary>
    public static bool UpdateArrived = false;
    /// <summary>
    /// Prepare does not start while this is true, so code outside this class has to clear it before
    /// the minigame can load.
    /// </summary>
    public static bool IsLocked = true;
    public bool EquipFromCardItem { get; set; }

    /// <summary>
    /// Each call counts one session and persists it. A null payload still refreshes UI references
    /// but keeps the previous luckyShotData and free/premium state.
    /// </summary>
    public void OnSessionStateReceived(golf.lucky_shot data)
    {
        hasBeenDisconnected = false;
        UpdateSessionCounters();
        Initilaize();
        if (data != null)
        {
            luckyShotData = data;
            SetTimeToNextFree(data.secs_until_next_free_lucky_shot, data.prizeId);
        }
    }
    /// <summary>
    /// Stops all coroutines on this object, the target and the camera cover check, so no pending
    /// restart or prize popup runs after a disconnect. EndGameLuckyShot then restores the player's
    /// own equipment.
    /// </summary>
    public void OnDisconnectReceived()
    {
        Preloader.showLuckyShotAtStartup = false;
        hasBeenDisconnected = true;
        StopAllCoroutines();
        if (target != null)
        {
            target.StopAllCoroutines();
        }
        IsFreeShotAvailable = false;
        EndGameLuckyShot();
        Manager<CameraManager>.Instance.MainCamera.GetComponent<CameraCoverCheck>().StopAllCoroutines();
        UILuckyShotButton.IsClicked = false;
    }

    #region UNITY

    /// <summary>
    /// Assigning Instance here makes the newest awakened object the one other code reaches.
    /// </summary>
    void Awake()
    {
        Instance = this;

        // Sessions Counter
        sessionsCounter = PlayerPrefs.GetInt(pprefsKey_LukyShotSessionsCounter, 0);
    }

    /// <summary>
    /// Input is toggled only during PlayingLuckyShot, so this does not interfere with input in
    /// other game states.
    /// </summary>
    void Update()
    {
        if (GameManager.Instance == null)
            return;

        if (GameManager.Instance.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
            return;

        if (Manager<InputsManager>.Instance)
        {
            if (canShoot)
            {
                Manager<InputsManager>.Instance.SetInputEnabled(true);
            }
            else
            {
                Manager<InputsManager>.Instance.SetInputEnabled(false);
            }
        }
    }

    #endregion

    #region NETWORK MESSAGES

    /// <summary>
    /// Unlike InitUIRefs, this fetches both page references even when they are already set.
    /// </summary>
    void Initilaize()
    {
        uiLuckyShotInGamePage = UIManager.Instance.Get<UILuckyShotInGamePage>();
        flyer = UIManager.Instance.Get<UIFlyerLuckyShot>();
        hasBeenDisconnected = false;
    }

    /// <summary>
    /// Stores the new state, refreshes the prize UI and recomputes free/premium. It also decides
    /// whether waiting restarts may continue.
    /// </summary>
    public void OnDataReceived(golf.lucky_shot data)
    {
        if (data == null)
        {
            Debug.LogError("OnLuckyShot :: OnDataReceived - lucky_shot data is NULL");
            return;
        }

        luckyShotData = data;
        UpdateArrived = true;
        // The page may not exist yet if no session message arrived first, so one lazy lookup is
        // tried before giving up.
        if (uiLuckyShotInGamePage == null)
        {
            InitUIRefs();
            Debug.LogWarning("OnLuckyShot :: OnDataReceived - lucky shot page is not initialized");
            if (uiLuckyShotInGamePage == null)
            {
                Debug.LogError("OnLuckyShot :: OnDataReceived - lucky shot page is not initialized");
                return;
            }
        }

        if (uiLuckyShotInGamePage != null)
        {
            uiLuckyShotInGamePage.SetupPrizes(data.prizeId, data.already_won);
        }

        // Example: before this call the shot was free, and the new prizeId is not tagged
        // daily_free. Then wasFree is true and isGold is true, so premium effects are queued. In
        // every other case the highlighted prize is cleared with -1.
        bool wasFreeShotAvailable = IsFreeShotAvailable;
        SetTimeToNextFree(data.secs_until_next_free_lucky_shot, data.prizeId);
        bool isGoldShotAvailable = !IsFreeShotAvailable;

        if (wasFreeShotAvailable && isGoldShotAvailable)
        {
            isSwitchingToPremium = true;
        }
        else
        {
            uiLuckyShotInGamePage.SetPrizeAchieved(-1);
        }

        if (IsFreeShotAvailable)
        {
            isDataReceived = false;
        }
        else
        {
            isDataReceived = true;
        }
    }

    /// <summary>
    /// The shot is free exactly when the configured prize tag equals daily_free, ignoring case. The
    /// main page's lucky shot button timer is refreshed afterwards.
    /// </summary>
    public void SetTimeToNextFree(float time, int prizeId)
    {

        TimeReceivedToNextShot = time;

        LuckyShotConfigHandler.LuckyShotPrizeConfig prize = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotPrizesConfig(prizeId);

        IsFreeShotAvailable = prize.PrizeTag.ToLower() == "daily_free";
        SetRemainingTime();

    }

    public void OnPurchaseFail()
    {
        if (uiLuckyShotInGamePage != null)
        {
            uiLuckyShotInGamePage.OnPurchaseFail();
        }
    }

    #endregion


    // GAME FLOW ...............................................................

    public void StartGameLuckyShot()
    {
        // Listeners are removed before AllHolesLoaded is subscribed, so starting twice does not
        // stack handlers.
        GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType(NotificationType.FriendOnline);
        GameManager.Instance.SelectedGameplayType = GameManager.GameplayTypes.luckyshot;

        CleanListeners();
        StageManager.Instance.AllHolesLoaded += OnAllHolesLoaded;

        player = GameManager.Instance.ThePlayer;

        InitUIRefs();
        // The snapshot must be taken before Prepare and OnHoleLoaded call EquipItems, or the
        // lucky-shot items would be saved as the player's own.
        SaveEquipment();

        StartCoroutine(Prepare());
    }

    /// <summary>
    /// Removes every handler this class may add: the stage, download, player and popup events. C#
    /// ignores removing a handler that was never added, so this can run at any point of the flow.
    /// </summary>
    void CleanListeners()
    {
        StageManager.Instance.AllHolesLoaded -= OnAllHolesLoaded;
        EnvAndHolesDownloadsManager.Get().Unsubscribe(this);
        if (player)
        {
            player.Shot -= OnPlayer_Shot;
            player.Stopped -= OnPlayer_Stopped;
            player.BeginHoleReached -= OnPlayer_InHole;
        }

        UILuckyShotPrizePopup currencyPopup = UIManager.Instance.Get<UILuckyShotPrizePopup>();
        UIBoxPrizePopup boxPopup = UIManager.Instance.Get<UIBoxPrizePopup>();
        UIOpenBoxPage openBox = UIManager.Instance.Get<UIOpenBoxPage>();

        currencyPopup.HideEnd -= OnCurrencyPopup_HideEnd;
        boxPopup.HideEnd -= OnBoxPopup_HideEnd;
        openBox.HideEnd -= OnBoxPage_HideEnd;
    }

    /// <summary>
    /// Fills only missing references and never replaces existing ones.
    /// </summary>
    private void InitUIRefs()
    {
        if (uiLuckyShotInGamePage == null)
        {
            uiLuckyShotInGamePage = UIManager.Instance.Get<UILuckyShotInGamePage>();
        }

        if (flyer == null)
        {
            flyer = UIManager.Instance.Get<UIFlyerLuckyShot>();
        }

    }

    /// <summary>
    /// Reverses what the minigame changed: input blocker, equipment, listeners, magnet, camera
    /// override, header buttons and input provider. Restoring equipment clears the saved snapshot.
    /// </summary>
    public void EndGameLuckyShot()
    {
        Instance.EquipFromCardItem = false;
        UIManager.Instance.Hide<UIInputBlockingPopup>();

        UnEquipItems();

        if (cam != null)
        {
            cam.StopAllCoroutines();
        }

        CleanListeners();
        canShoot = false;

        if (magnet)
            magnet.enabled = true;

        Manager<CameraManager>.Instance.OverrideInLuckyShotMode = false;
        UIManager.Instance.Get<UIHeader>().EnableCurrencyButtons(true);
        InputProvider.Instance.enabled = true;

        UIManager.Instance.Hide<UIPlayerBallAreaIndicator>();
    }

    /// <summary>
    /// Replaces any earlier snapshot with a copy of every slot's current item list.
    /// </summary>
    public void SaveEquipment()
    {
        previousEquipments.Clear();
        foreach (KeyValuePair<int, CustomizationDataFormats> pair in Manager<CustomizationDataHolder>.Instance.GetAllDataBySlot())
        {
            CustomizationDataFormats data = new CustomizationDataFormats(pair.Value.SlotId, new List<int>(pair.Value.List));
            previousEquipments.Add(pair.Key, data);
        }
    }

    /// <summary>
    /// Reads the free or premium config keys depending on IsFreeShotAvailable, with missing ids
    /// defaulting to 0. Both skin and trail go through Equip with slot 1. Club stats come from a
    /// comma-separated int array.
    /// </summary>
    void EquipItems()
    {
        int skinIdToEquip;
        int clubIdToEquip;
        int trailIdToEquip;
        int[] clubStatsToEquip;

        GeneralConfigHandler configs = ConfigurationManager.Instance.GeneralConfigs;

        if (IsFreeShotAvailable)
        {
            skinIdToEquip = configs.GetIntValue("luckyShotFreeSkin", 0);
            clubIdToEquip = configs.GetIntValue("luckyShotFreeClub", 0);
            trailIdToEquip = configs.GetIntValue("luckyShotFreeTrail", 0);
            clubStatsToEquip = configs.GetIntArray("luckyShotFreeCubStats", ',');
        }
        else
        {
            skinIdToEquip = configs.GetIntValue("luckyShotPremiumSkin", 0);
            clubIdToEquip = configs.GetIntValue("luckyShotPremiumClub", 0);
            trailIdToEquip = configs.GetIntValue("luckyShotPremiumTrail", 0);
            clubStatsToEquip = configs.GetIntArray("luckyShotPremiumCubStats", ',');
        }

        Manager<PlayerCustomizationDataManager>.Get().Equip(1, trailIdToEquip);
        Manager<PlayerCustomizationDataManager>.Get().Equip(1, skinIdToEquip);

        if (Manager<ClubsManager>.Instance)
        {
            Manager<ClubsManager>.Instance.EquipClub(clubIdToEquip);
            Manager<ClubsManager>.Instance.UtilizeClub(TerrainType.Grass); //altrimenti la palla avrà un'effetto differente a quella della mazza scelta
            Manager<ClubsManager>.Instance.SetStatsForGoldenShot(clubStatsToEquip);
        }
        if (player != null)
        {
            player.InitializePlayerTrail();
        }
    }

    /// <summary>
    /// Re-equips every saved id slot by slot, in list order. Slot 2 goes through ClubsManager and
    /// every other slot through PlayerCustomizationDataManager. Box prizes pass false, which keeps
    /// the snapshot for a later EndGameLuckyShot. An empty snapshot does nothing, including the
    /// trail refresh.
    /// </summary>
    private void UnEquipItems(bool clearPreviousItems = true)
    {
        if (previousEquipments.Count > 0)
        {
            foreach (KeyValuePair<int, CustomizationDataFormats> pair in previousEquipments)
            {
                for (int i = 0; i < pair.Value.List.Count; i++)
                {
                    if (pair.Value.SlotId == 2)
                    {
                        if (Manager<ClubsManager>.Instance)
                        {
                            Manager<ClubsManager>.Instance.EquipClub(pair.Value.List[i]);
                        }
                    }
                    else
                    {
                        Manager<PlayerCustomizationDataManager>.Get().Equip(pair.Value.SlotId, pair.Value.List[i]);
                    }
                }
            }

            if (clearPreviousItems)
            {
                previousEquipments.Clear();
            }

            if (player != null)
            {
                player.InitializePlayerTrail();
            }
        }
    }

    /// <summary>
    /// Opens the shot: hides the in-game page and stops camera animations. After this, a stop of
    /// the ball is scored by OnPlayer_Stopped.
    /// </summary>
    public void RestartGoldenShot()
    {
        UIManager.Instance.Hide<UILuckyShotInGamePage>();
        cam.StopAllCoroutines();

        if (isFirstTimePlaying)
        {
            isFirstTimePlaying = false;
        }
        canShoot = true;
    }

    /// <summary>
    /// Requires luckyShotData to hold a holeId already, from OnSessionStateReceived or
    /// OnDataReceived.
    /// </summary>
    IEnumerator Prepare()
    {
        while (IsLocked)
        {
            yield return null;
        }
        InputProvider.Instance.enabled = false;
        bool isFading = false;

        int holeId = luckyShotData.holeId;
        currentHoleConfig = ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holeId);

        EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(currentHoleConfig.EnvironemntId);

        UILoadingScreen loadingScreen = UIManager.Instance.Get<UILoadingScreen>();

        List<int> luckyShotHoles = new List<int>();
        luckyShotHoles.Add(luckyShotData.holeId);

        // se l'envirnment ha la policy a true, mi accerto di aver scaricato le asset bundle lucky shot

        if (envConfig.DownloadRule != DownloadRulesEnum.NotDownloadable)
        {
            // le faccio partire nel caso siano in pausa
            downloadRetryAttempt = 0;
            // Resuming and prioritizing the download runs even when it is already complete. The
            // listener is subscribed only if the bundles are still missing, so retries happen only
            // then.
            EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(currentHoleConfig.EnvironemntId, luckyShotHoles);
            EnvAndHolesDownloadsManager.Get().PrioritizeLuckyShotHole(currentHoleConfig.EnvironemntId, luckyShotData.holeId);
            bool isAlreadyDownloaded = EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(currentHoleConfig.EnvironemntId, luckyShotHoles, false);
            bundleName = envConfig.SceneName;

            if (!isAlreadyDownloaded)
            {
                EnvAndHolesDownloadsManager.Get().Subscribe(this);
            }
        }

        // Polls once per frame. Below full progress it keeps the loading screen shown. At full
        // progress with the bundles not yet reported ready, it fades to black once, guarded by
        // isFading.
        while (!EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(currentHoleConfig.EnvironemntId, luckyShotHoles, false))
        {
            float progress = EnvAndHolesDownloadsManager.Get().GetAssetBundlesLoadProgress(currentHoleConfig.EnvironemntId, luckyShotHoles);

            if (progress < 1)
            {
                loadingScreen = UIManager.Instance.Show<UILoadingScreen>();
            }
            else if (!isFading)
            {
                isFading = true;
                UIManager.Instance.Fader.FadeIn(0.2f, Color.black);
            }

            loadingScreen.LoadingUpdate(progress);

            yield return new WaitForEndOfFrame();

        }

        // The player list is cleared and the local player re-initialized with id 0 before the hole
        // scene loads.
        GameManager.Instance.ClearPlayers();
        player.InitializeThePlayer(0u, GameManager.Instance.ThePlayer.PlayerDisplayName);


        // The hole magnet stays off for the whole minigame; EndGameLuckyShot turns it back on.
        magnet = player.GetComponentInChildren<PlayerHoleMagnet>(true);
        magnet.enabled = false;

        if (!isFading)
        {
            isFading = true;
            UIManager.Instance.Fader.FadeIn(0.2f, Color.black);
        }

        // Waits as long as the 0.2 s fade before the loading screen is hidden and the scene load
        // starts.
        yield return new WaitForSeconds(0.2f);

        UIManager.Instance.Hide<UILoadingScreen>();

        if (currentHoleConfig != null)
        {
            string sceneName = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(currentHoleConfig.EnvironemntId).SceneName;
            StageManager.Instance.Load(sceneName, new int[] { holeId });
        }
        else
        {
            StageManager.Instance.Load("forest", new int[] { 1001 });
        }
    }

    /// <summary>
    /// Reached only through OnAllHolesLoaded after a successful load. The player events are hooked
    /// here, so they fire only once the hole exists.
    /// </summary>
    void OnHoleLoaded()
    {
        UIManager.Instance.Hide<UILoadingScreen>();

        GameManager.Instance.StartGameGoldenShot();

        if (player != null)
        {
            player.Shot += OnPlayer_Shot;
            player.Stopped += OnPlayer_Stopped;
            player.BeginHoleReached += OnPlayer_InHole;

            player.ResetShotsCount();
            hole = player.CurrentHole;
            if (hole != null)
            {
                target = Instantiate(TargetPrefab, hole.GetHoleTrans());
                target.transform.localPosition = LocalPosition;

                target.transform.localScale = LocalScale;

                //per la nuova lucky shot forest
                if (hole.Id == 1002)
                {
                    PendulumObject pendulum = hole.GetComponentInChildren<PendulumObject>();

                    if (pendulum != null)
                    {
                        CameraCoverObject treeCover = pendulum.transform.parent.GetComponentInChildren<CameraCoverObject>();
                        Manager<CameraManager>.Instance.MainCamera.GetComponent<CameraCoverCheck>().ForceTransparent(treeCover, true);
                        Manager<CameraManager>.Instance.MainCamera.GetComponent<CameraCoverCheck>().ForceTransparentDelayed(treeCover, false, 1.5f);
                    }
                }
            }
        }

        isFirstTimePlaying = true;

        // Index 0 of already_won is the hole prize. Example: [1,0,1,0] gives HolePrizeAvailable
        // false and AvailablePrizes 4 - 2 = 2.
        List<int> alreadyWon = luckyShotData.already_won;

        AvailablePrizes = 4;
        HolePrizeAvailable = true;

        for (int i = 0; i < alreadyWon.Count; i++)
        {
            if (alreadyWon[i] == 1)
            {
                if (i == 0)
                {
                    HolePrizeAvailable = false;
                }
                AvailablePrizes--;
            }
        }

        // Places the spawn before moving the player and starting the camera cutscene, so both use
        // the chosen start.
        SetSpawnPoint(luckyShotData.spawnPointId);
        GameManager.Instance.MovePlayersToStartPositionInCurrentHole();

        cam = Manager<CameraManager>.Instance.GetComponentInChildren<LuckyShotCamera>();
        cam.enabled = true;
        cam.StartCutscene();

        // Lucky-shot items are equipped after the spawn, and EquipItems refreshes the player
        // trail.
        EquipItems();

        if (!hasBeenDisconnected)
        {
            StartCoroutine(OnHoleLoadedCoroutine(alreadyWon));
        }
    }

    /// <summary>
    /// The intro sequence: fade in, animate the target with the won prizes, sweep the camera, then
    /// show the page and re-enable input. Waits are 0.2 s, 1 s and 1 s.
    /// </summary>
    IEnumerator OnHoleLoadedCoroutine(List<int> wonPrizes)
    {
        yield return null;
        UIManager.Instance.Fader.FadeOut(0.2f);
        yield return waitForSeconds;
        if (target)
        {
            target.Animate(1, wonPrizes);
        }
        yield return waitOneSecond;
        cam.AnimateOnRestart(3f);

        yield return waitOneSecond;
        cam.EndCutscene();

        UIManager.Instance.Show<UILuckyShotInGamePage>();

        Preloader.showLuckyShotAtStartup = false;
        UIManager.Instance.Hide<UIInputBlockingPopup>();

        InputProvider.Instance.enabled = true;
    }

    /// <summary>
    /// Starts a new shot after a result. It waits for usable data, then the delay, removes the won
    /// ring, hides the ball, plays effects, re-equips, respawns the ball and sweeps the camera. The
    /// 0.7 s wait comes after skipStop is set, so the ball settling during that time is not scored.
    /// </summary>
    IEnumerator Restart(float delay)
    {
        while (!isDataReceived)
        {
            yield return null;
        }

        yield return new WaitForSeconds(delay);

        if (recentlyWin)
        {
            yield return waitForSeconds;
            AnimateRingOnGetPrize();
        }

        Manager<CameraManager>.Instance.OverrideInLuckyShotMode = true;
        cam.Init(player.BallRigidbody.transform.position, false);
        yield return null;

        skipStop = true;
        yield return new WaitForSeconds(0.7f);

        player.SetGraphicElementsEnabled(false);
        player.ShadowManager.Disable();
        yield return null;

        if (isSwitchingToPremium)
        {
            isSwitchingToPremium = false;
            if (target)
            {
                target.PlayPremiumEffects();
            }
        }

        // A ball that went into the hole gets no vanish sound or effect before respawning.
        if (player.IsInHole == false)
        {
            GameAudioManager.Instance.PlaySound("lucky_ball_vanishes", 1f);
            if (target)
            {
                target.StopAllBallEffects();
                target.PlayBallEffectOnRespawn(player.BallRigidbody.transform.position);
            }
            yield return waitOneSecond;
        }

        // EquipItems runs again because OnDataReceived may have switched free to premium, and a
        // box prize may have restored the player's own items.
        EquipItems();

        player.MoveToSpawnPoint();

        player.SetGraphicElementsEnabled(true);
        player.ShadowManager.transform.position = player.BallRigidbody.transform.position;
        player.ShadowManager.Enable();

        player.ResetShotsCount();

        UIManager.Instance.Hide<UIHeader>();

        cam.AnimateOnRestart(5);

        yield return waitOneSecond;

        cam.EndCutscene();
        UIManager.Instance.Show<UILuckyShotInGamePage>();
    }

    /// <summary>
    /// Same respawn as Restart but for a respawn trigger. It has no delay, no ring removal and no
    /// 0.7 s wait, always plays the vanish effect, and leaves the header as it is.
    /// </summary>
    IEnumerator RestartFromRespawnTrigger()
    {
        while (!isDataReceived)
        {
            yield return null;
        }

        Manager<CameraManager>.Instance.OverrideInLuckyShotMode = true;
        cam.Init(player.BallRigidbody.transform.position, false);
        yield return null;

        skipStop = true;

        player.SetGraphicElementsEnabled(false);
        player.ShadowManager.Disable();
        yield return null;

        if (isSwitchingToPremium)
        {
            isSwitchingToPremium = false;
            target.PlayPremiumEffects();
        }

        GameAudioManager.Instance.PlaySound("lucky_ball_vanishes", 1f);
        if (target)
        {
            target.PlayBallEffectOnRespawn(player.BallRigidbody.transform.position);
        }
        yield return waitOneSecond;

        EquipItems();

        player.MoveToSpawnPoint();

        player.SetGraphicElementsEnabled(true);
        player.ShadowManager.transform.position = player.BallRigidbody.transform.position;
        player.ShadowManager.Enable();

        player.ResetShotsCount();

        cam.AnimateOnRestart(5);

        yield return waitOneSecond;

        cam.EndCutscene();
        UIManager.Instance.Show<UILuckyShotInGamePage>();
    }

    /// <summary>
    /// Keeps the response for OnBoxPopup_HideEnd and waits 2 s for particles. Money and diamonds
    /// show the currency popup, whose HideEnd restarts the shot. Both bag kinds show the box popup
    /// and restore the player's own equipment while keeping the snapshot.
    /// </summary>
    IEnumerator GetPrizeDelayed(golf.minigame_response data)
    {
        minigameResultData = data;
        yield return waitSecondsForParticlesAnim;
        golf.user_info_update.type_enum prize = data.prize.type;
        int amount = data.prize.delta_amount;

        UILuckyShotPrizePopup uiCurrencyPopup = null;
        UIBoxPrizePopup uiBoxPopup = null;

        switch (prize)
        {
            case golf.user_info_update.type_enum.MONEY:
                {

                    UIHeader uiHeader = UIManager.Instance.Show<UIHeader>();
                    uiHeader.SetupLayout(UIHeader.Layout.HideAll);
                    uiHeader.EnableCurrencyButtons(false);
                    // The fourth Setup argument is false for money and true for diamonds; the rest
                    // is the same.
                    UILuckyShotPrizePopup.Setup(LocalizationManager.Instance.GetLocaleString("prize_acquired_panel_title"), string.Empty, amount, false, 2, true);
                    uiCurrencyPopup = UIManager.Instance.Show<UILuckyShotPrizePopup>();

                    uiCurrencyPopup.HideEnd += OnCurrencyPopup_HideEnd;

                    break;
                }
            case golf.user_info_update.type_enum.DIAMOND:
                {
                    UIHeader uiHeader = UIManager.Instance.Show<UIHeader>();
                    uiHeader.SetupLayout(UIHeader.Layout.HideAll);
                    uiHeader.EnableCurrencyButtons(false);
                    UILuckyShotPrizePopup.Setup(LocalizationManager.Instance.GetLocaleString("prize_acquired_panel_title"), string.Empty, amount, true, 2, true);
                    uiCurrencyPopup = UIManager.Instance.Show<UILuckyShotPrizePopup>();

                    uiCurrencyPopup.HideEnd += OnCurrencyPopup_HideEnd;

                    break;
                }
            case golf.user_info_update.type_enum.TIMED_BAG:
                {
                    // Both box kinds look up their config from the same timed_bag_id field.
                    TimedBoxConfig timedConfig = ConfigurationManager.Instance.BoxesConfigs.GetTimedBoxConfig((int)data.timed_bag_id);

                    uiBoxPopup = UIManager.Instance.Show<UIBoxPrizePopup>();
                    uiBoxPopup.SetupPopup(timedConfig.Category);

                    uiBoxPopup.HideEnd += OnBoxPopup_HideEnd;

                    UnEquipItems(false);

                    break;
                }
            case golf.user_info_update.type_enum.BAG:
                {
                    BoxConfig boxConfig = ConfigurationManager.Instance.BoxesConfigs.GetBoxConfig((int)data.timed_bag_id);

                    uiBoxPopup = UIManager.Instance.Show<UIBoxPrizePopup>();
                    uiBoxPopup.SetupPopup(boxConfig.Category);

                    uiBoxPopup.HideEnd += OnBoxPopup_HideEnd;

                    UnEquipItems(false);

                    break;
                }
        }

    }

    /// <summary>
    /// The stage event is shared, so it is ignored at Login and outside lucky shot gameplay. A
    /// failed load quits the game and ends the minigame.
    /// </summary>
    void OnAllHolesLoaded(bool success)
    {
        UIManager.Instance.Hide<UILoadingScreen>();

        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.Login)
            return;

        if (GameManager.Instance.SelectedGameplayType != GameManager.GameplayTypes.luckyshot)
            return;
        if (!success)
        {
            GameManager.Instance.QuitGame(true, false);
            Instance.EndGameLuckyShot();
            return;
        }
        OnHoleLoaded();
    }

    /// <summary>
    /// Blocks further shots until a restart path opens them, and enables stuck-ball checks while
    /// the ball is moving.
    /// </summary>
    void OnPlayer_Shot()
    {
        skipStop = false;
        canShoot = false;

        player.CheckBallStuck.enabled = true;

        OnLuckyShot.SendShotTaken();

        SendLuckyShotAchievementEvent();
    }

    /// <summary>
    /// Scores a shot only when it is a real stop: not during a restart, not before a shot and not
    /// during the intro. A miss reports -1 and restarts at once. A hit reports the area index and
    /// waits for the server reply to restart.
    /// </summary>
    void OnPlayer_Stopped()
    {
        player.CheckBallStuck.enabled = false;
        if (skipStop)
        {
            return;
        }

        if (canShoot)
        {
            return;
        }

        if (isFirstTimePlaying)
        {
            return;
        }

        LuckyShotTargetArea area = null;

        if (target)
        {
            area = target.GetTargetArea();
        }

        if (area != null)
        {
            GameAudioManager.Instance.PlaySound("lucky_ball_in_area_ok", 1f);

            recentlyWin = true;
            flyer.Setup(UIFlyerLuckyShot.ShotResultType.Win);
            Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerLuckyShot>();

            PlayArea(area);
            PlayCamera();

            // This index is what the server and the in-game page use to identify the prize.
            int index = target.IndexOf(area);
            OnSendPrize(index);
        }
        else
        {
            GameAudioManager.Instance.PlaySound("lucky_ball_out", 1f);

            recentlyWin = false;
            flyer.Setup(UIFlyerLuckyShot.ShotResultType.Lose);
            Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerLuckyShot>();

            OnSendPrize(-1);
            StartCoroutine(Restart(0f));
        }
    }

    /// <summary>
    /// Index 0 stands for the hole prize. A free shot always reports 0. A premium shot reports 0
    /// while the hole prize is unclaimed and consumes it. After that it awards the innermost ring's
    /// index without ball particles.
    /// </summary>
    void OnPlayer_InHole()
    {
        GameAudioManager.Instance.PlaySound("lucky_hole_in_one", 1f);
        LuckyShotTargetArea area = null;
        int index = 0;

        if (IsFreeShotAvailable)
        {
            target.PlayHoleParticle();
        }
        else if (HolePrizeAvailable)
        {
            target.PlayHoleParticle();
            HolePrizeAvailable = false;
            AvailablePrizes--;
        }
        else if (target)
        {
            area = target.GetInnermostTargetArea();
            index = target.IndexOf(area);
            PlayArea(area, false);
        }

        PlayCamera();
        OnSendPrize(index);
        area = null;
        recentlyWin = true;
    }

    /// <summary>
    /// Handled like a miss: -1 is reported and the ball respawns through the trigger-specific
    /// coroutine.
    /// </summary>
    public void OnRespawnTriggerDetected()
    {
        recentlyWin = false;
        flyer.Setup(UIFlyerLuckyShot.ShotResultType.Lose);
        Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerLuckyShot>();

        OnSendPrize(-1);
        StartCoroutine(RestartFromRespawnTrigger());
    }

    /// <summary>
    /// -1 means a miss and is still sent to the server, but only hits are highlighted on the page.
    /// </summary>
    void OnSendPrize(int areaIndex)
    {
        if (areaIndex != -1 && uiLuckyShotInGamePage != null)
        {
            uiLuckyShotInGamePage.SetPrizeAchieved(areaIndex);
        }
        OnLuckyShot.SendResult(areaIndex);
    }

    /// <summary>
    /// A free shot always requests fresh state, which OnDataReceived needs before any restart can
    /// continue. A failed reply after a miss starts nothing here.
    /// </summary>
    public void OnReceivePrize(golf.minigame_response data)
    {
        if (IsFreeShotAvailable)
        {
            OnLuckyShot.UpdateRequest();
        }

        if (data.result == golf.minigame_response.result_enum.SUCCESS && !hasBeenDisconnected)
        {
            StartCoroutine(GetPrizeDelayed(data));
        }
        else if (recentlyWin && !hasBeenDisconnected)
        {
            // No prize popup follows a failed reply to a win, so the next shot starts here. A miss
            // has already started its own Restart.
            StartCoroutine(Restart(0f));
        }
    }

    /// <summary>
    /// Server ids are clamped to 1 to 3 and turned into zero-based indexes. Example: 0 gives index
    /// 0, 2 gives index 1, 7 gives index 2.
    /// </summary>
    private void SetSpawnPoint(int spawnPointId)
    {
        int spawnPoint = Mathf.Clamp(spawnPointId, 1, 3);

        player.SetStartPosition(spawnPoint - 1);
    }

    void PlayCamera()
    {
        Manager<CameraManager>.Instance.SetGameCameraState(CameraManager.GameplaycameraState.Aereal);
    }

    /// <summary>
    /// Only premium hits use up a prize and queue their ring for removal; free hits just play the
    /// area.
    /// </summary>
    void PlayArea(LuckyShotTargetArea area, bool playParticles = true)
    {
        if (!IsFreeShotAvailable)
        {
            AvailablePrizes--;
            areaToRemove = area;
        }

        area.Play();
        if (playParticles && target)
        {
            target.PlayBallEffectOnTargetArea(player.BallRigidbody.transform.position, area.Index);
        }
    }

    /// <summary>
    /// Safe to call repeatedly, because the queued ring is cleared after its removal starts.
    /// </summary>
    public void AnimateRingOnGetPrize()
    {
        if (areaToRemove != null && target)
        {
            target.RemoveAreaAnimated(areaToRemove);
            areaToRemove = null;
        }
    }

    /// <summary>
    /// Saved immediately so the count survives the app closing.
    /// </summary>
    void UpdateSessionCounters()
    {
        sessionsCounter++;
        PlayerPrefs.SetInt(pprefsKey_LukyShotSessionsCounter, sessionsCounter);
        PlayerPrefs.Save();
    }

    #region POPUP

    /// <summary>
    /// The handler removes itself first, so a popup reused later does not restart the shot twice.
    /// </summary>
    void OnCurrencyPopup_HideEnd(UIObject ui)
    {
        ui.HideEnd -= OnCurrencyPopup_HideEnd;

        UIManager.Instance.Get<UIHeader>().EnableCurrencyButtons(false);

        StartCoroutine(Restart(0f));
    }

    /// <summary>
    /// Hides the 3D environment, hole, main camera, light and premium particles while the box
    /// opening page is shown. It then opens the box from the stored response and waits for that
    /// page to close.
    /// </summary>
    void OnBoxPopup_HideEnd(UIObject ui)
    {
        ui.HideEnd -= OnBoxPopup_HideEnd;

        SetupEnvs(false);
        SetupCameras(false);
        SetupLights(false);
        SetupParticles(false);

        UIManager.Instance.Show<UIHeader>().SetupLayout(UIHeader.Layout.ShowPageNameAndIcon);
        UIManager.Instance.Hide<UIPlayerBallAreaIndicator>();

        UIOpenBoxPage openBoxPage = UIManager.Instance.Get<UIOpenBoxPage>();
        openBoxPage.HideEnd += OnBoxPage_HideEnd;

        switch (minigameResultData.prize.type)
        {
            case golf.user_info_update.type_enum.TIMED_BAG:
                {
                    TimedBoxConfig timedconfig = ConfigurationManager.Instance.BoxesConfigs.GetTimedBoxConfig((int)minigameResultData.timed_bag_id);

                    Manager<BoxesManager>.Instance.OpenBox(timedconfig.Category, UIOpenBoxPage.FromPrizeSituation.GoldenShot);
                    Manager<BoxesManager>.Instance.OnProgressiveChestResponse(minigameResultData.items_won);

                    break;
                }
            case golf.user_info_update.type_enum.BAG:
                {
                    BoxConfig boxconfig = ConfigurationManager.Instance.BoxesConfigs.GetBoxConfig((int)minigameResultData.timed_bag_id);

                    Manager<BoxesManager>.Instance.OpenBox(boxconfig.Category, UIOpenBoxPage.FromPrizeSituation.GoldenShot);
                    Manager<BoxesManager>.Instance.OnProgressiveChestResponse(minigameResultData.items_won);
                    break;
                }
        }
    }

    /// <summary>
    /// Undoes OnBoxPopup_HideEnd, re-equips the lucky-shot items, and restarts after 0.5 s so the
    /// scene is active again first.
    /// </summary>
    void OnBoxPage_HideEnd(UIObject ui)
    {
        ui.HideEnd -= OnBoxPage_HideEnd;

        EquipItems();

        GameManager.Instance.Elements3DRef.OnPlayingEnter();

        SetupEnvs(true);
        SetupCameras(true);
        SetupLights(true);
        SetupParticles(true);

        StartCoroutine(Restart(0.5f));
    }

    void SetRemainingTime()
    {
        UIManager.Instance.Get<UIMain>().LuckyShotButton.UpdateTime();
    }

    void SetupCameras(bool enabled)
    {
        Manager<CameraManager>.Instance.MainCamera.enabled = enabled;
    }
    void SetupLights(bool enabled)
    {
        EnvData.CurrentEnvData.MainLight.enabled = enabled;
    }
    void SetupEnvs(bool enabled)
    {
        EnvData.CurrentEnvData.Env.SetActive(enabled);
        hole.gameObject.SetActive(enabled);
    }
    void SetupParticles(bool enabled)
    {
        target.SetupPremiumParticles(enabled);
    }

    #endregion

    /// <summary>
    /// Reports isGold as the opposite of IsFreeShotAvailable at the time of the shot.
    /// </summary>
    void SendLuckyShotAchievementEvent()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("isGold", !IsFreeShotAvailable);
        AchievementsManager.Instance.AchievementEvent<lucky_shot>(parameters);
    }

    #region AssetBundleDownloadsManager.IListener

    /// <summary>
    /// Reacts only to packages whose names start with this hole's scene name. Each error retries
    /// the download. Example: errors 1 to 4 retry, and the 5th makes 5 &lt; 5 false, which
    /// disconnects only if the loading screen is still shown.
    /// </summary>
    void AssetBundleDownloadsManager.IListener.OnPackageDownloadEnded(string packageName, string error)
    {
        if (packageName.StartsWith(bundleName))
        {
            List<int> luckyShotHoles = new List<int>();
            luckyShotHoles.Add(luckyShotData.holeId);

            if (!string.IsNullOrEmpty(error))
            {
                //provo a ridownloadare la bundle

                //se sforo il numero massimo di tentativi fallisco tutto
                downloadRetryAttempt++;

                if (downloadRetryAttempt < 5)
                {
                    if (currentHoleConfig != null)
                    {
                        EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(currentHoleConfig.EnvironemntId, luckyShotHoles);
                        EnvAndHolesDownloadsManager.Get().PrioritizeLuckyShotHole(currentHoleConfig.EnvironemntId, luckyShotData.holeId);
                    }
                }
                else
                {
                    if (UIManager.Instance.IsActiveInScene<UILoadingScreen>())
                    {
                        GolfNetworkManager.Instance.Disconnect();
                    }
                }
            }
        }
    }

    /// <summary>
    /// This listener always reports priority 0.
    /// </summary>
    int AssetBundleDownloadsManager.IListener.GetPriority()
    {
        return 0;
    }

    /// <summary>
    /// The remaining listener callbacks need no action here; download progress is polled in Prepare
    /// instead.
    /// </summary>
    void AssetBundleDownloadsManager.IListener.OnRequestReceived()
    {
    }

    void AssetBundleDownloadsManager.IListener.OnPackageDownloadStarted(string packageName)
    {
    }
    void AssetBundleDownloadsManager.IListener.OnPackageLoadFromCacheStarted(string packageName)
    {
    }

    void AssetBundleDownloadsManager.IListener.OnPackageLoadFromCacheEnded(string packageName)
    {
    }

    void AssetBundleDownloadsManager.IListener.OnPackageLoadInRAMStarted(string packageName)
    {
    }

    void AssetBundleDownloadsManager.IListener.OnPackageLoadInRAMEnded(string packageName)
    {
    }

    void AssetBundleDownloadsManager.IListener.OnCurrentRequestsCompleted(bool newContentDownloaded)
    {
    }

    void AssetBundleDownloadsManager.IListener.OnUpdateContentAllowed()
    {
    }
    #endregion
}
