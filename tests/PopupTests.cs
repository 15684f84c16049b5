using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests
{
    /// <summary>
    /// Transform.Find returns null for an unknown path, so a wrong path throws
    /// NullReferenceException here instead of returning an empty label.
    /// </summary>
    static string Label(Component owner, string path) => owner.transform.Find(path).GetComponent<Text>().text;
    static bool Active(Component owner, string path) => owner.transform.Find(path).gameObject.activeSelf;
    /// <summary>
    /// Popups that pause the game are expected to switch this flag off, and closing them must
    /// switch it back on.
    /// </summary>
    static bool InputOn => Manager<InputsManager>.Instance.InputEnabled;

    [Fact]
    public void PausePopupSwapsToOptionsAndQuitAndBackRestores()
    {
        using var game = new TestGame();
        var pause = UIManager.Instance.Show<UIPausePopup>();
        Assert.Equal(("Menu", "Options", "Quit match"), (pause.tfTitle.text, pause.tfOptions.text, pause.tfQuit.text));
        Assert.True(GameManager.Instance.IsInPauseMenu);
        Assert.False(InputOn);

        // Options replaces the pause popup, but the game stays in the pause menu.
        game.Tap<UIPausePopup>("Signal_OnBtOptionsRelease");
        Assert.False(pause.gameObject.activeSelf);
        Assert.True(game.UI<UIOptionsInGamePopup>().gameObject.activeSelf);
        Assert.True(GameManager.Instance.IsInPauseMenu);
        UIManager.Instance.Hide<UIOptionsInGamePopup>();

        // The pause popup is shown again because the previous tap hid it.
        UIManager.Instance.Show<UIPausePopup>();
        game.Tap<UIPausePopup>("Signal_OnBtQuitRelease");
        Assert.True(game.UI<UIQuitPopupInGame>().gameObject.activeSelf);
        UIManager.Instance.Hide<UIQuitPopupInGame>();

        UIManager.Instance.Show<UIPausePopup>();
        // Back must close the popup, leave the pause menu and re-enable input. After Options the
        // pause-menu flag was still set.
        game.Tap<UIPausePopup>("Signal_OnBackRelease");
        Assert.False(pause.gameObject.activeSelf);
        Assert.False(GameManager.Instance.IsInPauseMenu);
        Assert.True(InputOn);
    }

    [Fact]
    public void QuitPopupContinuesOrAbortsTheMatch()
    {
        using var game = new TestGame();
        // The game is set to playing so that Continue has a match to keep.
        GameManager.Instance.SetGameState(GameState.GameStateTypes.PlayingStandard);
        var quit = UIManager.Instance.Show<UIQuitPopupInGame>();
        Assert.Equal(("Quit match", "Do you really want to leave the match?", "Quit", "Continue"),
            (quit.TfTitle.text, quit.TfDescription.text, quit.TfQuitButtonLabel.text, quit.TfContinueButtonLabel.text));
        game.Tap<UIQuitPopupInGame>("Signal_OnBtContinueRelease");
        Assert.False(quit.gameObject.activeSelf);
        Assert.True(GameManager.Instance.IsPlaying());

        UIManager.Instance.Show<UIQuitPopupInGame>();
        // The ball area indicator is shown so the test can check that Quit hides it along with the
        // popup.
        UIManager.Instance.Show<UIPlayerBallAreaIndicator>();
        game.Tap<UIQuitPopupInGame>("Signal_OnBtQuitRelease");
        Assert.Contains("game_aborted", GolfAnalytics.Instance.Events);
        Assert.Equal(GameState.GameStateTypes.MainMenu, GameManager.Instance.CurrentGameState);
        Assert.False(quit.gameObject.activeSelf);
        Assert.False(game.UI<UIPlayerBallAreaIndicator>().gameObject.activeSelf);
        Assert.True(game.UI<UIMain>().gameObject.activeSelf);
    }

    [Fact]
    public void QuitInRushOnHoledFinalHoleOnlyCloses()
    {
        using var game = new TestGame();
        GameManager.Instance.SelectedGameplayType = GameManager.GameplayTypes.rush;
        GameManager.Instance.SetGameState(GameState.GameStateTypes.PlayingRush);
        GolfPlayer player = GameManager.Instance.ThePlayer;
        // The local player reaches the hole while CurrentHolesCount is 0. In that case Quit must
        // only close the popup: no game_aborted event is logged and play goes on.
        player.OnReachHole(null);
        Assert.Equal(0, StageManager.Instance.CurrentHolesCount);
        UIManager.Instance.Show<UIQuitPopupInGame>();
        game.Tap<UIQuitPopupInGame>("Signal_OnBtQuitRelease");
        Assert.DoesNotContain("game_aborted", GolfAnalytics.Instance.Events);
        Assert.True(GameManager.Instance.IsPlaying());
        Assert.False(game.UI<UIQuitPopupInGame>().gameObject.activeSelf);
    }

    [Fact]
    public void OptionsShowAudioStateAndSwitchesFlipIt()
    {
        using var game = new TestGame();
        // Music is disabled first so the popup shows audio on and music off.
        GameAudioManager.Instance.DisableMusics();
        var options = UIManager.Instance.Show<UIOptionsInGamePopup>();
        Assert.Equal(("Options", "Audio", "Music", "ON", "OFF"), (options.tfTitle.text, options.tfAudio.text, options.tfMusic.text, options.tfAudioToggleOn.text, options.tfMusicToggleOff.text));
        Assert.True(options.audioToggle.OnObject.activeSelf);
        Assert.False(options.musicToggle.OnObject.activeSelf);
        Assert.True(GameManager.Instance.IsInPauseMenu);
        Assert.False(InputOn);

        // The bool is passed straight to the switch handler. For audio, true must disable sounds
        // and save audio_sounds 0, and false must enable them. For music, true must enable music.
        game.Tap<UIOptionsInGamePopup>("Signal_OnAudioSwitch", true);
        Assert.False(GameAudioManager.Instance.SoundsEnabled);
        Assert.Equal(0, PlayerPrefs.GetInt("audio_sounds"));
        game.Tap<UIOptionsInGamePopup>("Signal_OnAudioSwitch", false);
        Assert.True(GameAudioManager.Instance.SoundsEnabled);
        game.Tap<UIOptionsInGamePopup>("Signal_OnMusicSwitch", true);
        Assert.True(GameAudioManager.Instance.MusicsEnabled);

        // Back must leave the pause menu and turn input back on.
        game.Tap<UIOptionsInGamePopup>("Signal_OnBackRelease");
        Assert.False(options.gameObject.activeSelf);
        Assert.False(GameManager.Instance.IsInPauseMenu);
        Assert.True(InputOn);
    }

    [Theory]
    [InlineData(UIPrivacyPolicyPopup.PrivacyPolicyType.JustPrivacyPolicy, "JustPrivacyPolicyRoot/tfPrivacyOk", "OK")]
    [InlineData(UIPrivacyPolicyPopup.PrivacyPolicyType.AdConsentWithRewards, "AdConsentRoot/tfBtnKeep", "Agree")]
    [InlineData(UIPrivacyPolicyPopup.PrivacyPolicyType.AdConsentJustInterstitials, "AdConsentRoot/tfBtnNegative", "Revoke")]
    [InlineData(UIPrivacyPolicyPopup.PrivacyPolicyType.TargetedAds, "AdConsentRoot/tfBtnNegative", "Disagree")]
    public void PrivacyPopupLayoutPerType(UIPrivacyPolicyPopup.PrivacyPolicyType kind, string label, string text)
    {
        using var game = new TestGame();
        var popup = UIManager.Instance.Show<UIPrivacyPolicyPopup>();
        popup.Setup(kind);
        // Only JustPrivacyPolicy shows its own root. Every other type must show AdConsentRoot.
        Assert.Equal(kind == UIPrivacyPolicyPopup.PrivacyPolicyType.JustPrivacyPolicy, Active(popup, "JustPrivacyPolicyRoot"));
        Assert.Equal(kind != UIPrivacyPolicyPopup.PrivacyPolicyType.JustPrivacyPolicy, Active(popup, "AdConsentRoot"));
        // The last path segment is the name the render prints. For example,
        // "AdConsentRoot/tfBtnKeep" must appear as tfBtnKeep: "Agree".
        Assert.Contains($"{label.Split('/')[1]}: \"{text}\"", game.Screen);
    }

    [Fact]
    public void PrivacyAnswersReachGdprAndClose()
    {
        using var game = new TestGame();
        // Each answer opens the popup fresh with the given type, taps one button and expects the
        // popup to close.
        void Answer(UIPrivacyPolicyPopup.PrivacyPolicyType kind, string button)
        {
            UIManager.Instance.Show<UIPrivacyPolicyPopup>().Setup(kind);
            game.Tap<UIPrivacyPolicyPopup>(button);
            Assert.False(game.UI<UIPrivacyPolicyPopup>().gameObject.activeSelf);
        }
        Answer(UIPrivacyPolicyPopup.PrivacyPolicyType.AdConsentWithRewards, "Signal_OnBtOkRelease");
        // The default of -1 tells an unset key apart from a stored 0.
        Assert.Equal(1, PlayerPrefs.GetInt("gdpr_ad_consent", -1));
        Answer(UIPrivacyPolicyPopup.PrivacyPolicyType.AdConsentWithRewards, "Signal_OnTapOutsideRelease");
        Assert.Equal(0, PlayerPrefs.GetInt("gdpr_ad_consent", -1));
        Answer(UIPrivacyPolicyPopup.PrivacyPolicyType.TargetedAds, "Signal_OnBtOkRelease");
        // OK on TargetedAds must store consent 1 and ask-again 0.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("gdpr_targeted_ads", -1), PlayerPrefs.GetInt("gdpr_targeted_ads_ask_again", -1)));
        Answer(UIPrivacyPolicyPopup.PrivacyPolicyType.TargetedAds, "Signal_OnBtNegativeRelease");
        Assert.Equal(0, PlayerPrefs.GetInt("gdpr_targeted_ads", -1));
        Answer(UIPrivacyPolicyPopup.PrivacyPolicyType.JustPrivacyPolicy, "OnBackButton");
        Assert.Equal(1, PlayerPrefs.GetInt("gdpr_privacy_policy", -1));
    }

    /// <summary>
    /// Turns (type, product) pairs into prize updates, each with delta_amount 10.
    /// </summary>
    static List<golf.user_info_update> Prizes(params (golf.user_info_update.type_enum type, int product)[] items) =>
        items.Select(i => new golf.user_info_update { type = i.type, product_id = i.product, delta_amount = 10 }).ToList();

    [Fact]
    public void MultiplePrizeListFiltersSizesAndCollectsOnce()
    {
        using var game = new TestGame();
        var popup = game.UI<UIMultiplePrizePopup>();
        Transform root = popup.transform.Find("PrizeRoot");
        var card = golf.user_info_update.type_enum.SPECIAL_CARD;

        // Three prizes must produce two list items, with a 200 height and clamped scrolling.
        popup.Setup(Prizes((card, 9100), (card, 42), (golf.user_info_update.type_enum.BAG, 9600)));
        Assert.Equal(new[] { "PrizeItemPrefab", "PrizeItemPrefab" }, Enumerable.Range(0, root.childCount).Select(i => root.GetChild(i).name));
        Assert.Equal(200f, popup.transform.Find("scrollerLayoutElement").GetComponent<LayoutElement>().preferredHeight);
        Assert.Equal(ScrollRect.MovementType.Clamped, popup.transform.Find("scrollRect").GetComponent<ScrollRect>().movementType);

        // The second Setup must replace the earlier children: two prizes give one size-fitter
        // item, not three children in total.
        popup.Setup(Prizes((card, 9700)).Concat(Prizes((golf.user_info_update.type_enum.MONEY, 0))).ToList());
        Assert.Equal("PrizeItemPrefabSizeFitter", root.GetChild(0).name);
        Assert.Equal(1, root.childCount);

        int calls = 0;
        // Eight copies of one diamond prize must raise the height to 640, switch to elastic
        // scrolling and show the scrollbar. The callback counts how many times collect fires.
        popup.Setup(Enumerable.Repeat(Prizes((golf.user_info_update.type_enum.DIAMOND, 0))[0], 8).ToList(), () => calls++);
        Assert.Equal(640f, popup.transform.Find("scrollerLayoutElement").GetComponent<LayoutElement>().preferredHeight);
        Assert.Equal(ScrollRect.MovementType.Elastic, popup.transform.Find("scrollRect").GetComponent<ScrollRect>().movementType);
        Assert.Equal(1f, popup.transform.Find("scrollbarCanvasGroup").GetComponent<CanvasGroup>().alpha);

        UIManager.Instance.Show<UIMultiplePrizePopup>();
        Assert.Contains("\"Collect\"", game.Screen);
        // Collect is tapped twice, and the callback must still run only once.
        game.Tap<UIMultiplePrizePopup>("Signal_OnCollectRelease");
        game.Tap<UIMultiplePrizePopup>("Signal_OnCollectRelease");
        Assert.True(game.RunUntil(() => !popup.gameObject.activeSelf));
        // Five more frames let a second collect show up before the count is checked.
        game.Step(5);
        Assert.Equal(1, calls);
        Assert.False(popup.gameObject.activeSelf);
        Assert.False(game.UI<UIMain>().transform.Find("PromoBanner").gameObject.activeSelf);
        Assert.Equal("0", Label(game.UI<UIFooter>(), "tfBoxCount"));
        Assert.DoesNotContain(ParticleType.Shop, Manager<UIParticlesManager>.Instance.Stopped);
    }

    [Theory]
    [InlineData(104, "cash", true, true, "sp_HardCurrency_1")]
    [InlineData(102, "coins", true, false, "sp_SoftCurrency_1")]
    [InlineData(103, "matrix", false, true, null)]
    public void ShopBoxInfoShowsBoxAndBuysOncePerShow(int productId, string currency, bool premium, bool vip, string icon)
    {
        using var game = new TestGame();
        // Setup is static and is called before the popup is shown.
        UIShopBoxInfoPopup.Setup(new ProductData { ProductId = productId, PurchasePrice = 12345, PurchaseCurrency = currency });
        var popup = UIManager.Instance.Show<UIShopBoxInfoPopup>();
        // The price 12345 must be shown with a group separator as "12,345".
        Assert.Equal("12,345", Label(popup, "tfCost"));
        Assert.Equal((premium, vip), (Active(popup, "premiumCards"), Active(popup, "vipCards")));
        // When only one card group is shown, it must sit at x 0.
        if (premium != vip)
            Assert.Equal(0f, popup.transform.Find(premium ? "premiumCards" : "vipCards").localPosition.x);
        Assert.Equal(icon != null, Active(popup, "currencyIcon"));
        if (icon != null) Assert.Contains("currencyIcon: [" + icon + "]", game.Screen);
        // Only product 102 gets the premium text and icon. Products 103 and 104 get the vip ones.
        Assert.Contains(productId == 102 ? "\"A premium bag with rare cards.\"" : "\"A vip bag with the rarest cards.\"", game.Screen);
        Assert.Contains(productId == 102 ? "imgProductIcon: [sp_BoxPremium]" : "imgProductIcon: [sp_BoxVip]", game.Screen);

        game.Tap<UIShopBoxInfoPopup>("Signal_OnBuyRelease");
        // The second Buy tap comes after the popup has closed. Flush then lets any second request
        // arrive before Single checks that only one was sent.
        game.Tap<UIShopBoxInfoPopup>("Signal_OnBuyRelease");
        Assert.Equal(productId, game.Request(golf.req.type_enum.PURCHASE_REQUEST).purchase_product_id);
        game.Flush();
        Assert.Single(game.Server.Requests, r => r.type == golf.req.type_enum.PURCHASE_REQUEST);
        Assert.False(popup.gameObject.activeSelf);
        // Closing after the purchase must empty the premium card list.
        Assert.Equal(0, popup.transform.Find("premiumCards/CardsRoot").childCount);

        UIManager.Instance.Show<UIShopBoxInfoPopup>();
        game.Tap<UIShopBoxInfoPopup>("Signal_OnCloseRelease");
        Assert.False(popup.gameObject.activeSelf);
    }
}
