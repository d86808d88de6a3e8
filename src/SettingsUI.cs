/*
 * Drives the settings screen and its second panel of audio, language and reset options. Sound
 * toggles apply immediately through SoundManager. The language button only cycles a pending index,
 * which ClickBack applies by reloading the level when the second panel closes. Resetting the save
 * needs two clicks within one second. Legal links open through the AgreementUI web view, and back
 * handling is blocked while that view is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SettingsUI : MonoBehaviour
{
	public TitleUI titleUI;
    public AgreementUI agreeUI;

    public GameObject boardSelectPanel;
    public GameObject settingsPanel;
    public GameObject moreSettingsPanel;
    public GameObject achievementsButton;
    public RectTransform moreGamesButton;
    public Button backButton;
    public Button touButton;

    public Image musicButtonIcon;
    public Image soundButtonIcon;
    public Image voButtonIcon;
    public Text languageButtonText;
    public Text resetSaveButtonText;
    
    public Sprite musicOnSprite;
    public Sprite musicOffSprite;
    public Sprite soundOnSprite;
    public Sprite soundOffSprite;
    public Sprite voOnSprite;
    public Sprite voOffSprite;
    
    /// <summary>
    /// Captured in Awake before any localization, so every language preview starts from the same
    /// base font, size and spacing.
    /// </summary>
    Font _origLangFont;
    int _origLangFontSize;
    float _origLangLineSpacing;
    
    /// <summary>
    /// Pending language index into GM.L.Languages; it differs from the current language only until
    /// ClickBack applies it.
    /// </summary>
    int _languageInd;
    /// <summary>
    /// True during the one-second window after the first reset click.
    /// </summary>
    bool _resetConfirm;
    
    public bool Visible {
    	set {
    	    settingsPanel.gameObject.SetActive(value);
    	    boardSelectPanel.gameObject.SetActive(!value);
    	}
    }

    public void Awake() {
        _languageInd = GM.L.Languages.IndexOf(GM.L.Language);
    	_origLangFont = languageButtonText.font;
    	_origLangFontSize = languageButtonText.fontSize;
    	_origLangLineSpacing = languageButtonText.lineSpacing;
    	
    	LocalizeTextFont.Localize(languageButtonText, GM.L.localizedFontSettings, true);
        languageButtonText.text = GM.L.LanguageNames[_languageInd];
        moreSettingsPanel.SetActive(false);
        achievementsButton.SetActive(false);
        // Moves the button horizontally to x 0 and keeps its vertical position.
        moreGamesButton.anchoredPosition = new Vector2(0f, moreGamesButton.anchoredPosition.y);
    }
    
    public void Update() {
        // handle android back button presses
        if (Input.GetKeyDown(KeyCode.Escape) && backButton.isActiveAndEnabled) {
            ClickBack();
        }
    }

    public void Show() {
        backButton.gameObject.SetActive(true);
        touButton.gameObject.SetActive(true);
    }

    public void Hide() {
        backButton.gameObject.SetActive(false);
        touButton.gameObject.SetActive(false);
    }

    public void ClickBack() {
        // Does nothing unless the title says settings is current and the agreement panel is
        // hidden, so Escape cannot leave while a legal page or the unaccepted agreement is open.
        if (!TitleUI.onSettings || !agreeUI.hidden) return;
        GM.S.PlayClick();

        if (moreSettingsPanel.activeSelf) {
            moreSettingsPanel.SetActive(false);
            if (_languageInd != GM.L.Languages.IndexOf(GM.L.Language)) {
                GM.L.Language = GM.L.Languages[_languageInd];
                // Voice-over is turned on only for "EN" and off for every other language.
                SoundManager.VOEnabled = GM.L.Language == "EN";
                // Static fields survive a level load, so TitleUI.onSettings is still set after
                // this reload and the settings screen reopens.
                GM.AM.ReloadLevel();
            }
        }
        else {
            Hide();
            titleUI.Show();
        }
    }

    public void ClickTermsOfUse() {
        GM.S.PlayClick();

        agreeUI.ShowToU();
    }

    public void ClickPrivacyPolicy() {
        GM.S.PlayClick();

        agreeUI.ShowPP();
    }

    public void ClickCredits() {
        GM.S.PlayClick();

        Application.LoadLevel("Credits");
    }
    
    public void ClickAchievements() {
        GM.S.PlayClick();
    }

    public void ClickSettings() {
        GM.S.PlayClick();
        
        // set settings icons
        musicButtonIcon.sprite = SoundManager.MusicVolume > 0f ? musicOnSprite : musicOffSprite;
        soundButtonIcon.sprite = SoundManager.EffectVolume > 0f ? soundOnSprite : soundOffSprite;
        voButtonIcon.sprite = SoundManager.VOEnabled ? voOnSprite : voOffSprite;

        // show more settings
        moreSettingsPanel.SetActive(true);
    }

    public void ClickMoreGames() {
        GM.S.PlayClick();
    	Upsight.sendContentRequest("game_moregames", true, true, null);
    }

    public void ClickMusic() {
        GM.S.PlayClick();
        if (SoundManager.MusicVolume > 0f) {
            SoundManager.MusicVolume = 0f;
            musicButtonIcon.sprite = musicOffSprite;
        }
        else {
            SoundManager.MusicVolume = 1f;
            musicButtonIcon.sprite = musicOnSprite;
        }
    }

    public void ClickSound() {
        // The click plays before muting and after unmuting, so it is heard in both directions.
        if(SoundManager.EffectVolume > 0f) {
            GM.S.PlayClick();
            SoundManager.EffectVolume = 0f;
            soundButtonIcon.sprite = soundOffSprite;
        }
        else {
            SoundManager.EffectVolume = 1f;
            soundButtonIcon.sprite = soundOnSprite;
            GM.S.PlayClick();
        }
    }
    
    public void ClickVo() {
        GM.S.PlayClick();
        if (SoundManager.VOEnabled) {
            SoundManager.VOEnabled = false;
            voButtonIcon.sprite = voOffSprite;
        }
        else {
            SoundManager.VOEnabled = true;
            voButtonIcon.sprite = voOnSprite;
        }
    }

    public void ClickLanguage() {
        GM.S.PlayClick();

        // change to new language
        _languageInd += 1;
        // Wraps to 1, not 0. With four languages the index runs 1, 2, 3, 1, so index 0 is only
        // reached as the starting language.
        if (_languageInd >= GM.L.Languages.Count) {
            _languageInd = 1;
        }
        
        // respect size and line spacing differences
        languageButtonText.text = GM.L.LanguageNames[_languageInd];
        // Size and spacing are reset first so one language's adjustments do not carry into the
        // next.
        languageButtonText.fontSize = _origLangFontSize;
        languageButtonText.lineSpacing = _origLangLineSpacing;
        LanguageManager.FontSettings newFontSettings = GM.L.LoadLocalizedFontSettings(GM.L.Languages[_languageInd]);
        // Languages without their own font keep the original button font.
        newFontSettings.font = (newFontSettings.font != null ? newFontSettings.font : _origLangFont);
        LocalizeTextFont.Localize(languageButtonText, newFontSettings, true);
    }

    public void ClickResetSave() {
        GM.S.PlayClick();

        // reset game state
        if (_resetConfirm) {
            GM.SG.Reset();
            moreSettingsPanel.SetActive(false);
            GM.AM.ReloadLevel();
        }
        // confirm reset
        else {
            resetSaveButtonText.color = Color.red;
            // ResetConfirmClear removes this suffix after one second.
            resetSaveButtonText.text += "?";
            _resetConfirm = true;
            StartCoroutine(ResetConfirmClear());
        }
    }

    IEnumerator ResetConfirmClear () {
        yield return new WaitForSeconds(1f);
        GM.S.PlayClick();
        resetSaveButtonText.color = Color.white;
        // TrimEnd strips all trailing '?' characters.
        resetSaveButtonText.text = resetSaveButtonText.text.TrimEnd('?');
        _resetConfirm = false;
    }
}
