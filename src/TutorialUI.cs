/*
 * Shows tutorial text in a bubble that slides in and pauses the game, advancing line by line
 * through localized strings keyed by tutorial name and line number. One scene instance is
 * reachable through the static field I. Show starts a coroutine that rewinds the slide tween, then
 * NextLine fetches each line and, for certain tutorials and lines, points an arrow, hands out map
 * cards or sets a static wait key. While a key is set, clicks no longer advance; a matching static
 * Event_ method clears it and either advances or restores the faded bubble.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System;

public class TutorialUI : MonoBehaviour {
	public static TutorialUI I;

	public static bool DEBUG_SKIPTUTORIALS;

	public RectTransform tutorialBubble;
	public Text tutorialText;

	public TutorialArrow tutorialArrowPrefab;
	TutorialArrow _tutorialArrow;

	CanvasGroup _group;
	Sequence _tutorialTween;
	string _currentTutorial = string.Empty;
	bool _hidden;
	Action _tutorialCompleteCallback;
	int _currentTutorialLine;
	float _delayTimer;

	static bool _waiting = false;
	static string _waitFor = string.Empty;
	static string WaitFor {
		get {
			return _waitFor;
		}
		set {
			_waiting = value != string.Empty;
			_waitFor = value;
		}
	}
	/// <summary>
	/// True only while a wait is active and its key equals waitForEvent exactly.
	/// </summary>
	public static bool CheckWaitFor(string waitForEvent) {
		if(!_waiting)
			return false;
		return WaitFor == waitForEvent;
	}

	public void Awake() {
		I = this;

		_group = GetComponent<CanvasGroup>();

		// Reads the saved flag, defaulting to DebugUI.DEBUG, then writes it back so the key is
		// stored.
		DEBUG_SKIPTUTORIALS = PlayerPrefs.GetInt("DebugSkipTutorials", DebugUI.DEBUG ? 1 : 0) == 1;
		PlayerPrefs.SetInt("DebugSkipTutorials", DEBUG_SKIPTUTORIALS ? 1 : 0);

		WaitFor = string.Empty;

		_tutorialArrow = Instantiate(tutorialArrowPrefab);
		_tutorialArrow.name = tutorialArrowPrefab.name;
		_tutorialArrow.Hide();

		_hidden = true;
		gameObject.SetActive(false);

		// Auto-kill is off so the tween can be replayed; Complete then Pause parks the bubble at y
		// = 600, so the first PlayBackwards slides it to its start. OnComplete is attached after
		// Complete, so that initial Complete does not call TutorialComplete.
		_tutorialTween = DOTween.Sequence().SetAutoKill(false);
		_tutorialTween.Append(tutorialBubble.DOAnchorPos(new Vector2(tutorialBubble.anchoredPosition.x, 600), 0.2f));
		_tutorialTween.Complete();
		_tutorialTween.Pause();
		_tutorialTween.OnComplete(TutorialComplete);
	}

	/// <summary>
	/// A seen tutorial is stored as the event "Tutorial." plus its name; the debug flag makes every
	/// tutorial count as seen.
	/// </summary>
	public static bool DidShow(string tutorial) {
		return DEBUG_SKIPTUTORIALS || GM.SG.GetEvent("Tutorial."+tutorial);
	}

	/// <summary>
	/// Returns false and shows nothing when the tutorial was already seen.
	/// </summary>
	public bool Show(string tutorial, Action tutorialCompleteCallback = null) {
		if(DidShow(tutorial))
			return false;
		
		_hidden = false;
		gameObject.SetActive(true);
		StartCoroutine(ShowTutorial(tutorial, tutorialCompleteCallback));
		return true;
	}

	IEnumerator ShowTutorial(string tutorial, Action tutorialCompleteCallback = null) {
		_currentTutorial = tutorial;
		_currentTutorialLine = 0;
		_tutorialCompleteCallback = tutorialCompleteCallback;
		GM.paused = true;
		_delayTimer = 5;

		tutorialText.text = string.Empty;
		_tutorialTween.PlayBackwards();
		yield return _tutorialTween.WaitForRewind();

		NextLine();
	}

	void NextLine() {
		// Lines are 1-based: the first call for "Map.Move" looks up "Tutorial.Map.Move.Line1".
		_currentTutorialLine++;
		string text = GM.L._("Tutorial."+_currentTutorial+".Line"+_currentTutorialLine);

		_tutorialArrow.Hide();

		// An empty lookup ends the tutorial, so the localization data decides how many lines there
		// are.
		if(string.IsNullOrEmpty(text)) {
			Hide();
		} else {
			tutorialText.text = text;
			ClassUtils.ResetFont(tutorialText);
			_delayTimer = 0.2f;

			switch(_currentTutorial) {
				case "Map.Intro":
					switch(_currentTutorialLine) {
						case 3:
							MapManager.I.MapTutorialIntroGiveCards();
							GM.SG.SetEvent("Tutorial."+_currentTutorial, true);
							break;
						case 5:
							_tutorialArrow.Focus("BossDistanceText", Vector3.up);
							WaitFor = "clickdice";
							break;
					}
					break;
			
				case "Map.Move":
					switch(_currentTutorialLine) {
						case 2:
							WaitFor = "mapcard";
							break;
						case 3:
							TempHide();
							WaitFor = "finishmove";
							break;
					}
					break;
			
				case "Map.EventCard":
					switch(_currentTutorialLine) {
						case 3:
							WaitFor = "mapcard";
							break;
					}
					break;

				case "Battle.Roll":
					_tutorialArrow.Focus("DiceWindow", Vector3.up);
					break;

				case "Battle.RollResult":
					switch(_currentTutorialLine) {
						case 2:
							_tutorialArrow.Focus("Jeff", Vector3.up);
							TempHide();
							WaitFor = "jeffselect";
							break;
						case 5:
							_tutorialArrow.Focus("BattleTile_2_3", Vector3.up);
							TempHide();
							WaitFor = "jeffmove";
							break;
						case 7:
							_tutorialArrow.Focus("Jeff_Basic_UI", Vector3.up);
							TempHide();
							WaitFor = "jeffskillselect";
							break;
					}
					break;
			}
		}
	}

	void Update() {
		if(_delayTimer > 0)
			_delayTimer -= Time.deltaTime;

		//If we are waiting for something we don't want to allow clicking to let you skip it
		if(!_hidden && WaitFor == string.Empty) {
			if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape)) {
				// The short delay set by NextLine and the playing tween keep one click from
				// skipping a line just shown.
				if(_delayTimer <= 0 && !_tutorialTween.IsPlaying()) {
					NextLine();
				}
			}
		}
	}

	void Hide() {
		GM.SG.SetEvent("Tutorial."+_currentTutorial, true);
		_currentTutorial = string.Empty;
		_delayTimer = 5;
		// Playing forward slides the bubble away; its completion fires TutorialComplete.
		_tutorialTween.PlayForward();
	}

	void TutorialComplete() {
		GM.paused = false;
		_currentTutorial = null;
		_hidden = true;
		this.gameObject.SetActive(false);
		if(_tutorialCompleteCallback != null) {
			// Cleared before the call, so a callback that starts another tutorial keeps that
			// tutorial's own callback.
			Action callback = _tutorialCompleteCallback;
			_tutorialCompleteCallback = null;
			callback();
		}
	}

	/// <summary>
	/// Fades with alpha only; Update keeps running, but the wait key set alongside blocks clicks.
	/// </summary>
	public void TempHide() {
		_group.alpha = 0;
	}
	public void TempShow() {
		_tutorialArrow.Hide();
		_group.alpha = 1;
	}

	public void OnDestroy() {
		WaitFor = string.Empty;
		I = null;
	}

	public static void Event_ClickDice() {
		if(I != null && CheckWaitFor("clickdice")) {
			WaitFor = string.Empty;
			I.NextLine();
		}
	}

	public static void Event_PlayMapCard() {
		if(I != null && CheckWaitFor("mapcard")) {
			WaitFor = string.Empty;
			I.NextLine();
		}
	}

	public static void Event_FinishMove() {
		if(I != null && CheckWaitFor("finishmove")) {
			WaitFor = string.Empty;
			// Restores the bubble without advancing; the next click moves to the following line.
			I.TempShow();
		}
	}

	public static void Event_JeffSelect() {
		if(I != null && CheckWaitFor("jeffselect")) {
			WaitFor = string.Empty;
			I.TempShow();
			BattleManager.I.ShowCharMoves("Jeff");
		}
	}

	public static void Event_JeffMove() {
		if(I != null && CheckWaitFor("jeffmove")) {
			WaitFor = string.Empty;
			I.TempShow();
		}
	}

	public static void Event_JeffSkillSelect() {
		if(I != null && CheckWaitFor("jeffskillselect")) {
			WaitFor = string.Empty;
			I.TempShow();
			// Chains straight into a second wait, with the arrow pointing down at the target tile.
			I._tutorialArrow.Focus("BattleTile_4_3", Vector3.down);
			WaitFor = "jeffattack";
		}
	}

	public static void Event_JeffAttack() {
		if(I != null && CheckWaitFor("jeffattack")) {
			WaitFor = string.Empty;
			I.NextLine();
		}
	}
}
