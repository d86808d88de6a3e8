/*
 * Runs the board selection screen. It builds six board selector buttons in a horizontally
 * scrolling container, loops a scroll sound whose volume follows scroll speed, and returns to the
 * title on the back button or Escape. TitleUI drives it through Visible, Show and Hide. Visible
 * swaps it with the settings panel and starts or stops the scroll loop, while Show and Hide toggle
 * the back button and whether the boards accept input.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardSelectUI : MonoBehaviour
{
    public TitleUI titleUI;
    public ConfirmUI confirmUIPrefab;
    ConfirmUI _confirmUI;

    public GameObject boardSelectPanel;
    ScrollRect boardSelectScrollRect;
    public GameObject settingsPanel;
    public Button backButton;
    public RectTransform boardContainer;
    CanvasGroup boardContainerGroup;
    public BoardSelectorUI boardSelectorPrefab;

    AudioSource _scrollSoundSrc;
    AudioClip _scrollSound;

    float _scrollMaxVolume;
    
    public bool Visible {
        set {
            boardSelectPanel.SetActive(value);
            settingsPanel.SetActive(!value);
            
            if (value) {
                // The effect volume is sampled once per showing, so changing it while the screen
                // is open does not affect the scroll sound until it is shown again.
                _scrollMaxVolume = SoundManager.EffectVolume;
                // Starts muted; Update raises the volume only while the list is moving.
                _scrollSoundSrc.volume = 0f;
                _scrollSoundSrc.Play();
            }
            else {
                _scrollSoundSrc.Stop();
            }
        }
    }
    
    public void Awake()
    {
    	// set misc properties
        boardContainerGroup = boardContainer.GetComponent<CanvasGroup>();
        boardSelectScrollRect = boardSelectPanel.GetComponent<ScrollRect>();
        _scrollSound = Resources.Load<AudioClip>("Effects/UI_scroll_LP1");
        // Visible and Update both use this source, so Visible must not be set before Awake has
        // run.
        _scrollSoundSrc = gameObject.AddComponent<AudioSource>();
        _scrollSoundSrc.clip = _scrollSound;
        _scrollSoundSrc.loop = true;
        _scrollSoundSrc.playOnAwake = false;
        _scrollSoundSrc.volume = 0f;
        
        // instantiate confirm
        _confirmUI = Instantiate(confirmUIPrefab);
        _confirmUI.transform.SetParent(transform, false);

        // generate board selectors
        float boardSpacing = boardContainer.GetComponent<HorizontalLayoutGroup>().spacing;
        // The container width fits exactly six selectors plus spacing; for example, width 300 and
        // spacing 20 give 6 × 320 = 1920.
        boardContainer.sizeDelta = new Vector2(6f * (boardSelectorPrefab.rectTransform.sizeDelta.x + boardSpacing), boardContainer.sizeDelta.y);
        for (int i = 0; i < 6; i++) {
            BoardSelectorUI boardSelector;
            boardSelector = Instantiate(boardSelectorPrefab);
            boardSelector.name = "Board_" + GM.BOARDS[i];
            boardSelector.transform.SetParent(boardContainer, false);
            // All selectors share the single confirm dialog created above.
            boardSelector.SetBoard(i, _confirmUI);
            boardSelector.gameObject.AddComponent<LocalizeTextFont>();
        }
    }

    public void Update()
    {
        // handle scroll scroll sound
        float scrollVelocity = Mathf.Abs(boardSelectScrollRect.velocity.x);
        if (scrollVelocity > 100f) {
            // Volume scales linearly with speed up to 2000: speed 500 gives a quarter of the
            // cached maximum, and 3000 gives the full maximum. Speeds of 100 or less are silent.
            _scrollSoundSrc.volume = Mathf.Min(scrollVelocity / 2000f, 1f) * _scrollMaxVolume;
        }
        else {
            _scrollSoundSrc.volume = 0f;
        }

        // handle android back button presses
        if (Input.GetKeyDown(KeyCode.Escape) && backButton.isActiveAndEnabled) {
            ClickBack();
        }
    }

    public void Show() {
        backButton.gameObject.SetActive(true);
        boardContainerGroup.interactable = true;
    }

    public void Hide() {
        backButton.gameObject.SetActive(false);
        boardContainerGroup.interactable = false;
    }

    public void ClickBack() {
        // Ignored unless TitleUI's flag says the board select screen is current.
        if (!TitleUI.onBoardSelect) return;
        GM.S.PlayClick();

        Hide();
        titleUI.Show();
    }
}
