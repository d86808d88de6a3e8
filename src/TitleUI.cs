/*
 * Runs the title screen: a DOTween sequence moves the cover away to reveal the board select or
 * settings screen, and rewinding it brings the cover back. Static onBoardSelect and onSettings
 * flags record which sub-screen is open. ClickPlay and ClickSettings set them before hiding the
 * cover, FinishedHide shows the matching screen, and FinishedShow clears them once the cover
 * returns. Because the flags are static they survive a level reload, so Start reopens the same
 * sub-screen without animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TitleUI : MonoBehaviour
{
    public BoardSelectUI boardSelectUI;
    public SettingsUI settingsUI;
    public AgreementUI agreeUI;

    public RectTransform cover;
    public Button playButton;
    public Button settingsButton;
    public Button ppButton;
    public Image gameLogo;

    public AudioClip coverOpen;
    public AudioClip coverClose;
    public AudioClip[] titleVO;
    
    /// <summary>
    /// BoardSelectUI and SettingsUI read these flags to ignore back presses when their screen is
    /// not current.
    /// </summary>
    public static bool onBoardSelect;
    public static bool onSettings;
    
    Sequence _titleHideSequence;
    
    public void Awake()
    {
    	// load correct logo
        gameLogo.sprite = Resources.Load<Sprite>("Logo_" + GM.L.Language);

        // setup title hide sequence tween
        _titleHideSequence = DOTween.Sequence().SetAutoKill(false);
        // For 0.5 s the cover shifts to (0, 85) and grows to 1.4×; then from 0.6 s to 1.6 s it
        // slides to (1650, 1050) while tilting -15 degrees.
        _titleHideSequence.Insert(0, cover.DOAnchorPos(new Vector2(0, 85), 0.5f).SetEase(Ease.InOutSine));
        _titleHideSequence.Insert(0, cover.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.5f).SetEase(Ease.InOutSine));
        _titleHideSequence.Insert(0.6f, cover.DOAnchorPos(new Vector2(1650, 1050), 1.0f).SetEase(Ease.InOutSine));
        _titleHideSequence.Insert(0.6f, cover.DORotate(new Vector3(0, 0, -15), 1.0f).SetEase(Ease.InOutSine));
        // Completion fires after playing forward, and rewind fires after playing backwards to the
        // start.
        _titleHideSequence.OnComplete(FinishedHide);
        _titleHideSequence.OnRewind(FinishedShow);
        _titleHideSequence.Pause();        
    }
    
    public void Start()
    {
        // show board or settings
        if (onBoardSelect) boardSelectUI.Visible = true;
        else boardSelectUI.Hide();
        if (onSettings) settingsUI.Visible = true;
        else settingsUI.Hide();

        // if on board select or settings, hide title cover immediately
        if (onBoardSelect || onSettings)
        {
            Hide(false);
            // Complete jumps to the end, so the cover is already off screen on the first frame.
            _titleHideSequence.Complete();
        }
        // or, play title VO
        else
        {
            StartCoroutine(GM.S.PlayDelayedEffectOnce(titleVO, 1f, true, 1.0f));
        }
        
        // show ending dialog if game is complete
        if (GM.SG.BoardCompleted(5) && !DialogUI.DidShow("GameEnding"))
		{
			DialogUI.ShowDialog("GameEnding", "Title");
		}
    }
    
    public void Update()
    {
        // handle android back button presses
        if (onBoardSelect || onSettings) return;
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }
    
    void Hide(bool playSound = true)
    {
        playButton.gameObject.SetActive(false);
        settingsButton.gameObject.SetActive(false);
        ppButton.gameObject.SetActive(false);

        // The ease is set on the whole sequence before each play: OutCubic going forward here,
        // InCubic going backwards in Show.
        _titleHideSequence.SetEase(Ease.OutCubic);
        _titleHideSequence.PlayForward();
        
        if (playSound) GM.S.PlayEffectOnce(coverOpen);
    }
    
    void FinishedHide() {
    	if (onBoardSelect) boardSelectUI.Show();
    	if (onSettings) settingsUI.Show();
    }
    
    public void Show()
	{
        _titleHideSequence.SetEase(Ease.InCubic);
        _titleHideSequence.PlayBackwards();

        GM.S.PlayEffectOnce(coverClose);
	}
	
	void FinishedShow() {
        onBoardSelect = false;
        onSettings = false;
	    playButton.gameObject.SetActive(true);
        settingsButton.gameObject.SetActive(true);
        ppButton.gameObject.SetActive(true);
    }

    public void ClickPlay()
    {
        GM.S.PlayClick();
        
        // Set before Hide so FinishedHide knows which screen to show when the cover animation
        // completes.
        onBoardSelect = true;
        boardSelectUI.Visible = true;
        Hide(true);
        
        Upsight.sendContentRequest("game_play", false, true, null);
    }

    public void ClickSettings()
    {
        GM.S.PlayClick();

        onSettings = true;
        settingsUI.Visible = true;
        Hide(true);
    }
}
