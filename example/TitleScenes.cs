/*
 * Registers builders for the title, loading, dialog, intro and movie scenes with Player.Register,
 * each a callback that creates that scene's objects. The title builder makes a Canvas and its UI
 * controllers first, then wires them to each other and to their panels, buttons, sprites and
 * clips. The board selector and the confirm box are made as separate root objects, passed to
 * Player.Prefab and stored on BoardSelectUI. With the static import of Build, its helpers are
 * called without a prefix.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

// Builds the title, loading, dialog and intro scenes.
public static class TitleScenes {
    public static void Register() {
        Player.Register("Title", Title);
        // Loading and Dialog each build one root object with a single text child whose text starts
        // empty.
        Player.Register("Loading", () => {
            GameObject go = Obj("Loading", null);
            go.AddComponent<TransitionScene>();
            go.AddComponent<LoadingUI>().loadingText = Txt("LoadingText", go.transform, "");
        });
        Player.Register("Dialog", () => {
            DialogUI d = Make<DialogUI>("Dialog", null);
            d.dialogText = Txt("DialogText", d.transform, "");
        });
        Player.Register("CN_Intro", () => Make<CN_Intro>("CN_Intro", null));
        // Only movFilename is set on the movie controller; the intro scene gets a bare CN_Intro
        // component.
        Player.Register("Intro_Movie", () => Make<Movie_Controller>("Intro_Movie", null).movFilename = "intro.mp4");
    }

    static Sprite S(string path) {
        return Resources.Load<Sprite>(path);
    }

    static AudioClip Clip(string path) {
        return Resources.Load<AudioClip>(path);
    }

    static void Title() {
        // Every title widget is a child of this Canvas, which also carries LocalizeTextFont.
        Transform c = Obj("Canvas", null).transform;
        c.gameObject.AddComponent<LocalizeTextFont>();
        // Order counts for Escape: settings ignore it while the web view shows; the web view
        // comes before the title, which quits on it.
        SettingsUI settings = Make<SettingsUI>("SettingsUI", c);
        UniWebView web = Make<UniWebView>("WebView", c);
        TitleUI title = Make<TitleUI>("TitleUI", c);
        BoardSelectUI boards = Make<BoardSelectUI>("BoardSelectUI", c);
        AgreementUI agree = Make<AgreementUI>("Agreement", c);

        // Both panels start inactive and are shared: SettingsUI and BoardSelectUI each get
        // references to the same two objects.
        GameObject boardPanel = Make<ScrollRect>("BoardSelectPanel", c).gameObject;
        GameObject settingsPanel = Obj("SettingsPanel", c);
        boardPanel.SetActive(false);
        settingsPanel.SetActive(false);

        title.boardSelectUI = boards;
        title.settingsUI = settings;
        title.agreeUI = agree;
        // Cover is stored as a RectTransform, which its Image provides; the logo is placed under
        // the cover.
        title.cover = Rect(Img("Cover", c, "UI/Cover"));
        title.gameLogo = Img("GameLogo", title.cover, "");
        // Title buttons call into TitleUI, except the privacy button, which goes straight to
        // AgreementUI.ShowPP.
        title.playButton = Btn("PlayButton", c, title.ClickPlay);
        title.settingsButton = Btn("SettingsButton", c, title.ClickSettings);
        title.ppButton = Btn("PrivacyButton", c, agree.ShowPP);
        title.coverOpen = Clip("Effects/UI_cover_open");
        title.coverClose = Clip("Effects/UI_cover_close");
        title.titleVO = new[] { Clip("VO/Title_VO1"), Clip("VO/Title_VO2") };

        settings.titleUI = title;
        settings.agreeUI = agree;
        settings.boardSelectPanel = boardPanel;
        settings.settingsPanel = settingsPanel;
        Transform sp = settingsPanel.transform;
        // Only some settings buttons are stored on SettingsUI; the others exist solely through
        // their click listeners.
        Btn("MoreSettingsButton", sp, settings.ClickSettings);
        Btn("CreditsButton", sp, settings.ClickCredits);
        settings.moreGamesButton = Rect(Btn("MoreGamesButton", sp, settings.ClickMoreGames));
        settings.achievementsButton = Btn("AchievementsButton", sp, settings.ClickAchievements).gameObject;
        Btn("PrivacyPolicyButton", sp, settings.ClickPrivacyPolicy);
        settings.touButton = Btn("TermsButton", sp, settings.ClickTermsOfUse);
        settings.backButton = Btn("BackButton", sp, settings.ClickBack);
        Transform more = Obj("MoreSettingsPanel", sp).transform;
        settings.moreSettingsPanel = more.gameObject;
        // Each icon is an Image placed as a child of its button; SettingsUI also gets a pair of on
        // and off sprites per icon below.
        settings.musicButtonIcon = Img("MusicIcon", Btn("MusicButton", more, settings.ClickMusic).transform, "");
        settings.soundButtonIcon = Img("SoundIcon", Btn("SoundButton", more, settings.ClickSound).transform, "");
        settings.voButtonIcon = Img("VoIcon", Btn("VoButton", more, settings.ClickVo).transform, "");
        settings.languageButtonText = Txt("LanguageButtonText", Btn("LanguageButton", more, settings.ClickLanguage).transform, "");
        settings.resetSaveButtonText = Txt("ResetSaveButtonText", Btn("ResetSaveButton", more, settings.ClickResetSave).transform, GM.L._("Settings.ResetSave"));
        settings.musicOnSprite = S("UI/MusicOn");
        settings.musicOffSprite = S("UI/MusicOff");
        settings.soundOnSprite = S("UI/SoundOn");
        settings.soundOffSprite = S("UI/SoundOff");
        settings.voOnSprite = S("UI/VoOn");
        settings.voOffSprite = S("UI/VoOff");

        boards.titleUI = title;
        boards.boardSelectPanel = boardPanel;
        boards.settingsPanel = settingsPanel;
        boards.backButton = Btn("BoardBackButton", boardPanel.transform, boards.ClickBack);
        boards.boardContainer = Rect(Make<HorizontalLayoutGroup>("BoardContainer", boardPanel.transform));
        // The container's layout group spaces the board cards 20 units apart.
        boards.boardContainer.GetComponent<HorizontalLayoutGroup>().spacing = 20f;
        boards.boardContainer.gameObject.AddComponent<CanvasGroup>();

        BoardSelectorUI sel = Make<BoardSelectorUI>("BoardSelector", null);
        sel.rectTransform = Rect(sel);
        // Each board card is 300 by 400 units.
        sel.rectTransform.sizeDelta = new Vector2(300f, 400f);
        sel.boardImage = Img("BoardImage", sel.transform, "");
        sel.boardNameText = Txt("BoardNameText", sel.transform, "");
        sel.completedImage = Img("CompletedImage", sel.transform, "UI/Completed");
        sel.lockImage = Img("LockImage", sel.transform, "UI/Lock");
        sel.selectedImage = Img("SelectedImage", sel.transform, "UI/Selected");
        sel.lockedBoardSprite = S("UI/Board_Locked");
        sel.boardSprites = new Sprite[6];
        // Fills six sprite slots from the first six names in GM.BOARDS, e.g. index 0 loads
        // "UI/Board_PirateCove".
        for (int i = 0; i < 6; i++) sel.boardSprites[i] = S("UI/Board_" + GM.BOARDS[i]);
        Player.Prefab(sel.gameObject);
        boards.boardSelectorPrefab = sel;

        ConfirmUI confirm = Make<ConfirmUI>("ConfirmUI", null);
        confirm.titleText = Txt("ConfirmTitle", confirm.transform, "");
        confirm.messageText = Txt("ConfirmText", confirm.transform, "");
        // The Yes button is not stored; its label is a child Text.
        Txt("YesText", Btn("YesButton", confirm.transform, confirm.ClickYes).transform, GM.L._("Shared.Yes"));
        confirm.noButton = Btn("NoButton", confirm.transform, confirm.ClickNo);
        Txt("NoText", confirm.noButton.transform, GM.L._("Shared.No"));
        // The confirm box is made inactive, and ConfirmUI.Show activates it.
        confirm.gameObject.SetActive(false);
        Player.Prefab(confirm.gameObject);
        boards.confirmUIPrefab = confirm;

        agree.webView = web;
        // The text comes from the TextAsset at Resources path "priv_tou".
        agree.pptouText = Resources.Load<TextAsset>("priv_tou");
        Txt("AgreementText", agree.transform, GM.L._("Agreement.Text"));
        Transform buttons = Obj("AgreementButtons", agree.transform).transform;
        agree.agreementButtons = buttons.gameObject;
        Btn("AgreeButton", buttons, agree.AgreeClick);
        Btn("AgreePrivacyButton", buttons, agree.ShowPP);
        Btn("AgreeTermsButton", buttons, agree.ShowToU);
        // Only the close button's GameObject is stored, and its click calls
        // AgreementUI.HideWebView.
        agree.closeWebViewButton = Btn("CloseWebViewButton", agree.transform, agree.HideWebView).gameObject;
    }
}
