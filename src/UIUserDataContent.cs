/*
 * Shows a player's profile statistics, equipped ball and equipped clubs in a Unity UI panel.
 * ResetData puts placeholders in the value fields, shows the ball loading indicator and fills the
 * club slots from the local player's equipped clubs. FillData then writes localized labels and
 * formatted values from GameActivityUserDetails. When no customization_info is given, the ball and
 * clubs come from the local managers; otherwise they come from the supplied item lists together
 * with the profile's level. Club slots are addressed by each club's position in clubTypes, so the
 * serialized clubs list must follow the same terrain order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DALTETEC.Core;

public class UIUserDataContent : MonoBehaviour
{
    [Header("Data Section")]
    [SerializeField] Text TfTotalWinnings;
    [SerializeField] Text TfWinRate;
    [SerializeField] Text TfWinStreak;
    [SerializeField] Text TfWorldRank;
    [SerializeField] Text TfCountryRankRecord;
    [SerializeField] Text tfHolesInOne;

    [SerializeField] Text TfTotalWinningsValue;
    [SerializeField] Text TfWinRateValue;
    [SerializeField] Text TfWinStreakValue;
    [SerializeField] Text TfWorldRankValue;
    [SerializeField] Text TfCountryRankRecordValue;
    [SerializeField] Text tfHolesInOneValue;

    [Header("Equipment Section")]
    [SerializeField] Text tfEquipmentLabel;
    
    
    [Header("Ball Section")]
    [SerializeField] Image IconBall;
    [SerializeField] Text TfBallLabel;
    [SerializeField] GameObject LoadingBall;
    [SerializeField] GameObject BallrarityContainerPremium;
    [SerializeField] GameObject BallrarityContainerVip;
    [SerializeField] Graphic[] BallColoredPartsPremium;
    [SerializeField] Graphic[] BallColoredPartsVip;

    /// <summary>
    /// Slot widgets matched by index to clubTypes: 0 Grass, 1 Sand, 2 Ice, 3 Jungle.
    /// </summary>
    [SerializeField] List<UIClubItem> clubs;
    [System.Serializable]
    struct ClubsInformation
    {
        public Text name;
        public Image icon;
        public Text level;
    }

    /// <summary>
    /// Rich-text colour and size values that FillData puts into the label markup.
    /// </summary>
    const string colorLabel = "#FFFFFFFF";
    const string colorInfo = "#54BEF1FF";
    const string sizeInfo = "32";
    List<TerrainType> clubTypes;

    /// <summary>
    /// The order of this list sets which clubs slot each terrain uses, in SetClubs and in
    /// ResetClubs alike.
    /// </summary>
    public UIUserDataContent()
    {
        clubTypes = new List<TerrainType>()
        {
            TerrainType.Grass,
            TerrainType.Sand,
            TerrainType.Ice,
            TerrainType.Jungle,
        };
    }

    /// <summary>
    /// Puts the panel into a neutral state before data arrives, so values from an earlier profile
    /// are not left on screen.
    /// </summary>
    public void ResetData()
    {
        var valueReset = "---";
        TfTotalWinningsValue.text = valueReset;
        TfWinRateValue.text = valueReset;
        TfWinStreakValue.text = valueReset;
        TfWorldRankValue.text = valueReset;
        TfCountryRankRecordValue.text = valueReset;
        tfHolesInOneValue.text = valueReset;

        // The loading indicator stays visible until SetBall finds an item of the ball type and
        // hides it.
        LoadingBall.SetActive(true);
        TfBallLabel.text = LocalizationManager.Instance.GetLocaleString("customizations_category_ball");
        IconBall.enabled = false;
        BallrarityContainerPremium.SetActive(false);
        BallrarityContainerVip.SetActive(false);

        ResetClubs();
    }

    public void FillData(GameActivityUserDetails activityDetails, golf.customization_info items = null)
    {
        //UI Label Data
        tfEquipmentLabel.text = LocalizationManager.Instance.GetLocaleString("profile_equipment");

        string winnings = activityDetails.TotalWinnings.FormatGroupSeparator();
        StringLocalization winStreakLoc = LocalizationManager.Instance.GetLocaleString("profile_win_streak_value");
        winStreakLoc.ReplaceTag("V", activityDetails.WinStreak.ToString());
        winStreakLoc.ReplaceTag("R", activityDetails.BestWinStreak.ToString());
        // A zero GamesPlayed gives "0%" and skips the division. For 7 won of 20 played, 7/20*100 =
        // 35, so the text is "35%".
        string winrate = activityDetails.GamesPlayed > 0? Mathf.Round(((float)activityDetails.GamesWon / activityDetails.GamesPlayed) * 100f).ToString("F0") + "%" : "0%";
        int worldRank = activityDetails.BestRankGlobal;
        int countryRank = activityDetails.BestRankCountry;
        // A rank of zero or below means no record and shows "-"; a rank of 12 shows "#12".
        string worldRankStr = worldRank <= 0? "-" : "#" + worldRank;
        string countryRankStr = countryRank <= 0? "-" : "#" + countryRank;
        string labelWinning = $"<size={sizeInfo}><color={colorLabel}>{LocalizationManager.Instance.GetLocaleString("profile_total_winnings")}: </color></size>";

        StringLocalization gamesWonStrLoc = LocalizationManager.Instance.GetLocaleString("profile_games_won_value");
        gamesWonStrLoc.ReplaceTag("W", activityDetails.GamesWon.ToString());
        gamesWonStrLoc.ReplaceTag("P", activityDetails.GamesPlayed.ToString());

        TfTotalWinnings.text = $"{labelWinning}";
        TfWinRate.text = $"<size={sizeInfo}><color={colorLabel}>{LocalizationManager.Instance.GetLocaleString("profile_win_percentage")}: </color></size>";
        TfWinStreak.text = $"<size={sizeInfo}><color={colorLabel}>{LocalizationManager.Instance.GetLocaleString("profile_win_streak")}: </color></size>";
        TfWorldRank.text = $"<size={sizeInfo}><color={colorLabel}>{LocalizationManager.Instance.GetLocaleString("profile_world_rank_record")}: </color></size>";
        TfCountryRankRecord.text = $"<size={sizeInfo}><color={colorLabel}>{LocalizationManager.Instance.GetLocaleString("profile_country_rank_record")}: </color></size>";
        tfHolesInOne.text = $"<size={sizeInfo}><color={colorLabel}>{LocalizationManager.Instance.GetLocaleString("profile_holes_in_one")}: </color></size>";

        TfTotalWinningsValue.text = $"{winnings}";
        // The percentage is followed by the games-won template, whose W and P tags hold the won
        // and played counts.
        TfWinRateValue.text = $"{winrate} ({gamesWonStrLoc})";
        TfWinStreakValue.text = $"{winStreakLoc}";
        TfWorldRankValue.text = $"{worldRankStr}";
        TfCountryRankRecordValue.text = $"{countryRankStr}";
        tfHolesInOneValue.text = $"{string.Empty}{activityDetails.HolesInOne}";

        // A null items value takes the local player's equipment from customization slot 1. In that
        // case SetClubs gets the default level of 0, because the profile level is passed only on
        // the other branch.
        if (items == null)
        {
            SetBall(Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(1).GetEquippedItems());
            SetClubs(Manager<ClubsManager>.Instance.getEquippedClubs());
        }
        else
        {
            SetBall(items.ball_items);
            SetClubs(items.clubs, activityDetails.Level);
        }
    }

    /// <summary>
    /// Goes through every item but changes the display only for items whose type ID is 1. When
    /// several match, the last one is shown. Each item's rarity name selects its colour entry in
    /// the customization database.
    /// </summary>
    private void SetBall(List<int> items)
    {
        foreach (int item in items)
        {
            CustomizationItemData customData = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(item);
            UICustomizationData custoDB = DatabaseHandler.GetDatabaseOfType<UICustomizationsDatabase>().Get<UICustomizationData>(customData.Rarity.ToString());

            if (customData.Type.ID == 1)
            {
                IconBall.enabled = true;
                TfBallLabel.text = LocalizationManager.Instance.GetLocaleString(customData.Tag);
                TfBallLabel.color = custoDB.TitleTextColor;
                LoadingBall.SetActive(false);

                // Uses the icon from Model first and from OtherModel second. With neither, the
                // image is made fully transparent instead of keeping an old sprite.
                Sprite iconBall = customData.Model ? customData.Model.EquipIcon : customData.OtherModel ? customData.OtherModel.EquipIcon : null;

                if (iconBall != null)
                {
                    IconBall.sprite = iconBall; 
                    IconBall.color = Color.white;
                }
                else
                {
                    IconBall.color = new Color(0f, 0f, 0f, 0f);
                }
                
                // An item has one rarity value, so at most one of the two containers is switched
                // on.
                BallrarityContainerPremium.SetActive(customData.Rarity == CustomizationItemRarity.premium);
                BallrarityContainerVip.SetActive(customData.Rarity == CustomizationItemRarity.vip);

                // Both sets of parts get the same corner colour, whichever container is visible.
                for (int i = 0; i < BallColoredPartsPremium.Length; i++)
                {
                    BallColoredPartsPremium[i].color = custoDB.LeftCornerColor;
                }

                for (int i = 0; i < BallColoredPartsVip.Length; i++)
                {
                    BallColoredPartsVip[i].color = custoDB.LeftCornerColor;
                }
                
                if (!customData.Model && !customData.OtherModel)
                    Debug.LogError($"model is null {customData.ID}");
            }
        }
    }

    /// <summary>
    /// Puts each equipped club into the slot for its terrain. IDs that ClubsManager cannot resolve
    /// are skipped. A club's terrain must be one of the four in clubTypes, or IndexOf gives no
    /// valid slot.
    /// </summary>
    void SetClubs(List<int> equipClubs, int level = 0)
    {
        for (int i = 0; i < equipClubs.Count; i++)
        {
            Club club = Manager<ClubsManager>.Instance.GetClub(equipClubs[i]);
            if (club == null)
                continue; 

            clubs[clubTypes.IndexOf(club.Terrain)].SetupForPopup(club, level);
        }
        
        // When the number of IDs is not four, the club with ID 812 is placed in the slot for its
        // terrain after the loop. For example, with three IDs that slot is set up again using club
        // 812.
        if (equipClubs.Count != clubTypes.Count)
        {
            Club tempClub = Manager<ClubsManager>.Instance.GetClub(812);
            clubs[clubTypes.IndexOf(tempClub.Terrain)].SetupForPopup(tempClub, level);
        }
    }

    /// <summary>
    /// Fills the slots from the local player's equipped club per terrain. Slots with no equipped
    /// club keep their current content.
    /// </summary>
    private void ResetClubs()
    {
        for (int i = 0; i < clubTypes.Count; i++)
        {
            Club club = Manager<ClubsManager>.Instance.GetEquippedClubForTerrainType(clubTypes[i]);
            if (club == null)
                continue;

            clubs[i].ResetForPopup(club);
        }
    }
    /// <summary>
    /// Opens the customization page and signals it for the effects release.
    /// </summary>
    public void OnBallClick()
    {
       UIManager.Instance.Show<UICustomizationTabsPage>().Signal_EffectsRelease();
    }

    /// <summary>
    /// Gets the page reference before showing it, then signals the clubs release and passes the
    /// clicked slot index on to the page.
    /// </summary>
    public void OnClubClick(int index)
    {
        UICustomizationTabsPage profile = UIManager.Instance.Get<UICustomizationTabsPage>();
        UIManager.Instance.Show<UICustomizationTabsPage>();        
        profile.Signal_ClubsRelease();
        profile.Signal_EquippedClubReleased(index);
    }
}
