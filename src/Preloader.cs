/*
 * Builds the game's managers when the scene starts. Awake creates one GameObject per type in the
 * managers array, named after that type, and adds the type as its component. AddComponent on a new
 * active GameObject runs that component's Awake at once, so the managers come up in the array's
 * order. Start then asks the network manager to log in.
 */
using System;
using UnityEngine;

/// <summary>
/// The start: builds the managers and the UI root that the scene holds, then logs in.
/// </summary>
public class Preloader : MonoBehaviour
{
    public static bool showLuckyShotAtStartup;

    /// <summary>
    /// Managers are created in exactly this order, with GolfNetworkManager last.
    /// </summary>
    static readonly Type[] managers = {
        typeof(ConfigurationManager), typeof(LocalizationManager), typeof(PlayerData), typeof(LoginManager),
        typeof(GameAudioManager), typeof(InputsManager), typeof(InputProvider), typeof(CameraManager),
        typeof(CameraPlanesManager), typeof(StageManager), typeof(CustomizationDataHolder),
        typeof(CharacterCustomizationManager), typeof(PlayerCustomizationDataManager), typeof(ClubsManager),
        typeof(GolfOpponentsCustomizationManager), typeof(BoxesManager), typeof(FreeCoinsDataHandler),
        typeof(FriendsManager), typeof(GolfGifts), typeof(GolfFacebook), typeof(GolfAnalytics), typeof(GolfGDPR),
        typeof(AchievementsManager), typeof(LeaderboardsManager), typeof(GolfNotification.NotificationsManager),
        typeof(EnvAndHolesDownloadsManager), typeof(UIParticlesManager), typeof(UIFlyersRequestsManager),
        typeof(UIManager), typeof(GameManager), typeof(LuckyShotManager), typeof(GolfNetworkManager)
    };

    void Awake()
    {
        foreach (Type type in managers)
        {
            new GameObject(type.Name).AddComponent(type);
        }
    }

    void Start()
    {
        GolfNetworkManager.Instance.TryToLoginToServer(false);
    }
}
