/*
 * One board tile in the board selector. SetBoard reads the unlock, completion and current-board
 * state for its index and sets the tile's images and name. A click then opens the map for that
 * board, or asks through the shared ConfirmUI before switching away from a board in progress, or
 * does nothing when the board is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BoardSelectorUI : MonoBehaviour, IPointerClickHandler {
	public RectTransform rectTransform;
    public Image completedImage;
    public Image lockImage;
    public Image selectedImage;
    public Image boardImage;
    public Text boardNameText;
    public Sprite lockedBoardSprite;
    public Sprite[] boardSprites;

    ConfirmUI _confirmUI;

    bool _locked;
    bool _completed;
    /// <summary>
    /// Stays -1 until SetBoard is called.
    /// </summary>
    int _boardInd = -1;

    public void SetBoard(int boardInd, ConfirmUI confirmUI) {
    	_boardInd = boardInd;
    	_confirmUI = confirmUI;
        _locked = !GM.SG.BoardUnlocked(boardInd);
        _completed = GM.SG.BoardCompleted(boardInd);

        // setup board image and text
        if (_locked) {
            boardImage.sprite = lockedBoardSprite;
            boardNameText.text = string.Empty;
        }
        else {
            boardImage.sprite = boardSprites[boardInd];
            boardNameText.text = GM.L._("Map." + GM.BOARDS[boardInd]);
        }

        // set state images
        completedImage.gameObject.SetActive(_completed);
        lockImage.gameObject.SetActive(_locked);
        // Marked selected only when this is the current board and mapSeed is positive.
        bool iAmSelected = (_boardInd == GM.SG.mapBoard) && GM.SG.mapSeed > 0;
        selectedImage.gameObject.SetActive(iAmSelected);
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (!_locked) {
            GM.S.PlayClick();
            
            // switch boards?
            if (_boardInd != GM.SG.mapBoard && GM.SG.mapSeed > 0) {
            	_confirmUI.Show(GM.L._("Shared.SwitchBoardsU"), GM.L._("Shared.SwitchBoardsDesc"), SwitchBoardConfirm, false);
            }
            // go to map
            else {                
                GM.SG.mapBoard = _boardInd;
            	if (DialogUI.DidShow("Intro")) {
					GM.AM.LoadLevel("Map");
				}
				// show intro dialog (first time only);
				else {
					DialogUI.ShowDialog("Intro", "Map");
				}
            }
        }
    }
    
    void SwitchBoardConfirm(bool confirm) {
    	if (!confirm)  return;
    	
		GM.SG.mapBoard = _boardInd;
    	// Confirmed switches reset the board and load the map directly, without the first-time
    	// intro dialog check.
    	GM.SG.ResetBoard();
    	GM.AM.LoadLevel("Map");
    }
}
