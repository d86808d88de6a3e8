/*
 * Runs the sea-map board game. Start builds one node per path point, places the ship at the saved
 * position and loads the saved hand. DelayedStart then resumes whatever was pending after a
 * battle, shop or reload. Each turn runs MapTurnStart (buy a card or roll), then Roll, ShipMove
 * and an optional CardSelect for one movement card, then ResolveNode, which draws a card that is
 * added to the hand, answered with a response card or resolved, before returning to MapTurnStart
 * or loading another scene. The ship position, pending target, undrawn card and hand are kept in
 * GM.SG so a scene change resumes the same turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapManager : StateMachineBehaviour {

    /// <summary>
    /// Idle is entered whenever a coroutine, dialog, shop prompt or card animation takes over, so
    /// the turn waits until a callback picks another state.
    /// </summary>
    public enum States {
        Idle,
        MapTurnStart,
        BuyCard,
        Roll,
        ShipMove,
        CardSelect,
        ResolveNode
    }

    /// <summary>
    /// Base seconds for one node hop, scaled by _moveTimerMult during movement; also the delay
    /// before DelayedStart runs.
    /// </summary>
    private const float MOVE_NODE_TIME = 0.5f;
    private readonly static WaitForSeconds _wait05F = new WaitForSeconds(0.5f);
    private readonly static WaitForSeconds _wait1F = new WaitForSeconds(1f);
    /// <summary>
    /// The first starting card is always the buyer's guide; the others are random action cards.
    /// </summary>
    private const int NEW_BOARD_START_CARDS = 3;
    /// <summary>
    /// Buying is offered only below this count, and any acquisition that takes the hand above it
    /// forces a discard; the list is sized CARD_LIMIT + 3 = 10 to leave room for that overflow.
    /// </summary>
    private const int CARD_LIMIT = 7;
    /// <summary>
    /// A purchase is refused with a sound when gold is below 50; otherwise exactly 50 is deducted.
    /// </summary>
    private const int BUY_CARD_GOLD_COST = 50;

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before Start has run and after the
    /// scene is torn down.
    /// </summary>
    public static MapManager I;

    /// <summary>
    /// Kept as a save-game skill item so it survives scene loads. The setter also toggles the
    /// matching status icon. While it is above zero, HasMovementCard and HasResponseCards both
    /// return false, and Roll_Enter lowers it by one on each roll.
    /// </summary>
    public int StatusCardsDisabled {
        get { return GM.SG.GetSkillItem("CardsDisabled"); }
        private set {
            GM.SG.SetSkillItem("CardsDisabled", value);
            mapUI.statusManOverboardImage.gameObject.SetActive(value > 0);
        }
    }

    /// <summary>
    /// Stored and counted down like StatusCardsDisabled. While it is above zero, movement cards
    /// move the ship backward and the move_shop card looks for Treasure nodes instead of Shop
    /// nodes.
    /// </summary>
    public int StatusMoveCardsInverted {
        get { return GM.SG.GetSkillItem("MoveCardsReversed"); }
        private set {
            GM.SG.SetSkillItem("MoveCardsReversed", value);
            mapUI.statusSirensImage.gameObject.SetActive(value > 0);
        }
    }

    [HideInInspector]
    public MapPath path;                          // Path to walk nodes along.
    /// <summary>
    /// Provides the music, ambience and battle card deck for the current board.
    /// </summary>
    [HideInInspector]
    public MapBoardSpec mapBoard;
    [HideInInspector]
    public bool newBoard;

    public MapUI mapUI;
    public DiceManager dice;
    public MapCameraFollow mapCam;
    public MapCurrentNodeIndicator currentNodeIndicator;

    public GameObject rainFX;

    public MapShip shipPrefab;
    private MapShip _ship;
    private int _shipPos;                           // Current node index the ship is at.
    /// <summary>
    /// Node the current move began on; ShipMove_Update accelerates while the ship is still here.
    /// </summary>
    private int _startShipPos;
    private int _targetShipPos;                     // Target node index.
    /// <summary>
    /// Remaining-step counter shown in the dice text. It is set from the absolute requested delta
    /// before clamping, so it can exceed the nodes actually travelled.
    /// </summary>
    private int _shipMoveCountdown;

    public MapNode nodePrefab;
    private MapNode[] _nodeList;
    private float _moveTimer;                       // Counts down the timer until the next node is passed for ship movement.
    /// <summary>
    /// Speed factor for the move timer. It starts at 0 for each move so the ship sets off from
    /// rest.
    /// </summary>
    private float _moveTimerMult;
    [Header("Cards")]
    public MapCardSpec cursedDiceCard;
    public MapCardSpec sharksCard;
    public MapCardSpec repairCard;

    public MapCardDeckSpec defaultCardDeck;
    public MapCardDeckSpec treasureCardDeck;

    private List<MapCard> _cards;
    /// <summary>
    /// Event, battle or explore card waiting for the player's response choice. It is set only when
    /// usable response cards exist, and UseCard clears it before resolving.
    /// </summary>
    private MapCard _nodeCard;
    [Header("Sounds")]
    public AudioClip shipMoveSound;
    public AudioClip[] drawSounds;
    public AudioClip[] cardSounds;
    public AudioClip buyCardSound;
    public AudioClip notEnoughGoldSound;

    /// <summary>
    /// False at the start of a turn. It becomes true once the movement-card chance has been used or
    /// skipped, and CardSelect_Exit always sets it. While true, MoveFinished goes straight to
    /// ResolveNode, and CardSelect offers response cards instead of movement cards.
    /// </summary>
    private bool _moveComplete;
    /// <summary>
    /// Keeps the set-sail banner to once per turn. Roll_Enter resets it, so returning to
    /// MapTurnStart after buying a card does not show it again.
    /// </summary>
    private bool _setSailShown;

    /// <summary>
    /// Set when the hand goes over CARD_LIMIT. CardSelect then becomes a discard, and UseCard
    /// removes the chosen card instead of playing it. CardSelect_Exit clears it.
    /// </summary>
    private bool _discarding;
    /// <summary>
    /// Set when the mermaid card is drawn before the ClarenceCard dialog has been shown;
    /// AcquireCardDrawFinished then plays that dialog instead of continuing the turn.
    /// </summary>
    private bool _clarenceCard;

    public void Start() {
        I = this;

        MusicPlayer mp = new GameObject("MusicPlayer").AddComponent<MusicPlayer>();
        mp.music = mapBoard.mapMusic;
        mp.ambient = mapBoard.mapAmbience;
        // Board indices 3 and 5 turn on the rain effect.
        if (GM.SG.mapBoard == 3 || GM.SG.mapBoard == 5) {
            rainFX.SetActive(true);
        }

        // On board 0 before it has been completed, the first 15 nodes are all forced to Normal.
        bool completeMap = (GM.SG.mapBoard == 0 && !GM.SG.BoardCompleted(0));

        Transform nodeParent = new GameObject("MapNodeContainer").transform;
        _nodeList = new MapNode[path.nodes.Length];
        for (int i = 0; i < path.nodes.Length; i++) {
            _nodeList[i] = Instantiate(nodePrefab, Vector3.zero, Quaternion.identity);
            _nodeList[i].transform.SetParent(nodeParent, false);
            _nodeList[i].name = nodePrefab.name + "_" + i;
            // A positive z in a path point marks a land node. The z is then overwritten with -1 in
            // the shared path array, so later reads of path.nodes see -1, not the land flag.
            if (path.nodes[i].z > 0) {
                _nodeList[i].onLand = true;
            }
            path.nodes[i].z = -1f;
            _nodeList[i].transform.position = path.nodes[i];

            // The first matching rule wins. For example, with 40 nodes, node 39 is the Boss and
            // nodes 12, 24 and 36 are shops, but on an uncompleted board 0 node 12 falls under the
            // first-15 rule and stays Normal. Nodes that match no rule are not assigned a type
            // here.
            if (completeMap && i < 15) {
                _nodeList[i].AssignType(MapNode.Type.Normal);
            } else if (i == 0) {
                _nodeList[i].AssignType(MapNode.Type.Normal);
            } else if (i == path.nodes.Length - 1) {
                _nodeList[i].AssignType(MapNode.Type.Boss);
            } else if (i % 12 == 0) {
                _nodeList[i].AssignType(MapNode.Type.Shop);
            }
        }

        _shipPos = GM.SG.mapPos;
        _ship = Instantiate(shipPrefab);
        SnapShipPos(_shipPos);
        // The ship faces the next node, or away from the previous node when it starts on the last
        // one. The second case assumes the path has at least two points.
        if (_shipPos < path.nodes.Length - 1) {
            _ship.FacingDirection = path.nodes[_shipPos + 1] - path.nodes[_shipPos];
        } else {
            _ship.FacingDirection = path.nodes[_shipPos] - path.nodes[_shipPos - 1];
        }
        _ship.name = shipPrefab.name;

        mapCam.followTarget = _ship.transform;
        // Called directly so the camera picks up its new target before the first frame rather than
        // on its own next update.
        mapCam.Update();

        // Counts the nodes left to the boss; for example, 40 nodes with the ship at 10 gives 29.
        mapUI.SetBossDistance(_nodeList.Length - _shipPos - 1);
        // Assigning each status to itself runs the setter, which syncs the status icons with the
        // saved values.
        StatusMoveCardsInverted = StatusMoveCardsInverted;
        StatusCardsDisabled = StatusCardsDisabled;

        _cards = new List<MapCard>(CARD_LIMIT + 3);
        // A starting hand is dealt only on a new board, and only if the Map.Intro tutorial has
        // already been shown.
        LoadCards(newBoard && TutorialUI.DidShow("Map.Intro"));
        mapUI.HideCards();

        Initialize<States>();
        ChangeState(States.Idle);

        StartCoroutine(DelayedStart(MOVE_NODE_TIME));
    }

    /// <summary>
    /// Applies any battle penalty, then takes exactly one resume path, in this order: shipwreck,
    /// retreat after a boss loss, boss battle when already on the last node, the first board
    /// dialog, a card drawn but not yet resolved, a pending move target, or else a fresh turn.
    /// </summary>
    private IEnumerator DelayedStart(float t) {
        yield return new WaitForSeconds(t);

        SaveGame.BattleState lastBattleState = GM.SG.battleState;
        // Battle, BossBattle and Explore store a Lost state before leaving the scene. Clearing it
        // here at once means the penalty below is applied only for this one return.
        GM.SG.battleState = SaveGame.BattleState.None;

        if (lastBattleState == SaveGame.BattleState.BattleLost ||
            lastBattleState == SaveGame.BattleState.BossBattleLost) {
            // A lost battle or boss battle costs one hull point. PuzzleLost from Explore is not
            // penalized here.
            GM.SG.IncSkillItem("Hull", -1);
            StatusUI.I.UpdateStatus();

            _ship.Damage();
            BattleManager.ClearMapCardBonuses();

            yield return _wait05F;
            if (TutorialUI.I.Show("Battle.Lose")) {
                while (GM.paused) {
                    yield return 0;
                }
            }
        }
        // Checked on every load, not only after a loss, so a ship already at zero hull is wrecked
        // at once.
        if (GM.SG.GetSkillItem("Hull") <= 0) {
            StartCoroutine(ShipWrecked());
            yield break;
        }

        if (lastBattleState == SaveGame.BattleState.BossBattleLost) {
            // After losing to the boss, the ship sails back 10 nodes; MoveShip clamps the result
            // at node 0.
            MoveShip(-10);
            yield break;
        }
        if (_shipPos == _nodeList.Length - 1) {
            StartCoroutine(BossBattle());
            yield break;
        }
        if (newBoard) {
            yield return StartCoroutine(ShowMapTween());
        }
        // Dialog ids are the board name plus a stage digit: 1 here, 2 at the map midpoint and 3
        // before the boss.
        string dialogId = GM.BOARDS[GM.SG.mapBoard] + "1";
        if (!DialogUI.DidShow(dialogId)) {
            StartCoroutine(Dialog(dialogId));
            yield break;
        }

        currentNodeIndicator.Show(_nodeList[_shipPos], _ship.FacingDirection);

        // DrawCard saves the drawn card's path, so a card still unresolved when the scene was left
        // is drawn again. _moveComplete is set so that any CardSelect that follows offers response
        // cards.
        if (GM.SG.mapUnresolvedCard != string.Empty) {
            MapCardSpec unresolvedCard = Resources.Load<MapCardSpec>(GM.SG.mapUnresolvedCard);
            _moveComplete = true;
            DrawCard(new MapCard(unresolvedCard), NodeCardDrawFinished);
        } else if (GM.SG.mapTargetPos >= 0) {
            if (_shipPos != GM.SG.mapTargetPos) {
                MoveShip(GM.SG.mapTargetPos - _shipPos);
            } else {
                _moveComplete = true;
                MoveFinished();
            }
        } else {
            ChangeState(States.MapTurnStart);
        }
    }

    /// <summary>
    /// GM.paused is held for the whole flyover, which blocks buying, card use and node resolution.
    /// The camera pans node by node to the end of the path, pauses one second, then zooms back and
    /// glides to the ship over one second before following it again.
    /// </summary>
    private IEnumerator ShowMapTween() {
        GM.paused = true;

        yield return _wait05F;
        mapCam.followTarget = null; // Don't follow the ship while panning over the map.
        float startZoom = mapCam.ZoomFactor;
        // Zooms out to 0.5 over one second while the pan runs.
        DOTween.To(() => mapCam.ZoomFactor, value => mapCam.ZoomFactor = value, 0.5f, 1f);

        int nodeInd = 0;
        Vector3 nodePos;
        float tweenTimer = 0f;
        while (nodeInd < _nodeList.Length - 2) {
            nodeInd++;
            nodePos = path.GetPoint(nodeInd, 1f);
            // Each node adds 0.05 s of panning, and frame time is subtracted until it runs out, so
            // any overshoot carries into the next node; at 60 fps that is about three frames per
            // node.
            tweenTimer += 0.05f;
            while (tweenTimer > 0f) {
                mapCam.transform.position = Vector3.Lerp(mapCam.transform.position, nodePos, Time.deltaTime * 2f);
                tweenTimer -= Time.deltaTime;
                yield return 0;
            }
        }
        nodePos = path.nodes.Last();
        // Lerps toward the last node until the camera is within one unit of it.
        while (Vector3.Distance(mapCam.transform.position, nodePos) > 1f) {
            mapCam.transform.position = Vector3.Lerp(mapCam.transform.position, nodePos, Time.deltaTime * 3f);
            yield return 0;
        }

        yield return _wait1F;

        DOTween.To(() => mapCam.ZoomFactor, value => mapCam.ZoomFactor = value, startZoom, 1f);
        var mapCamTween = mapCam.transform.DOMove(_ship.transform.position, 1f);
        yield return mapCamTween.WaitForCompletion();
        mapCam.followTarget = _ship.transform;

        GM.paused = false;
    }

    public void MapTurnStart_Enter() {
        _moveComplete = false;

        string dialogId = GM.BOARDS[GM.SG.mapBoard] + "2";
        // The midpoint dialog plays once, when the ship is past half the path; with 40 nodes that
        // is from node 21 onward.
        if (_shipPos > _nodeList.Length / 2 && !DialogUI.DidShow(dialogId)) {
            StartCoroutine(Dialog(dialogId));
            return;
        }

        // The hand and save file are written at the start of every turn, so a reload resumes at a
        // turn boundary.
        SaveCards();
        GM.SG.SaveToDisk();

        if (_cards.Count < CARD_LIMIT) {
            mapUI.ShowBuy();
        }

        if (!_setSailShown) {
            mapUI.bannerUI.Show(GM.L._("Map.SetSailU"));
            _setSailShown = true;
        }

        mapUI.diceUI.ShowDiceAnimated();

        TutorialUI.I.Show("Map.Intro");
    }

    // Dev function for tuts.
    public void MapTutorialIntroGiveCards() {
        CreateCard(new MapCard(defaultCardDeck.cards.Find((spec) => { return spec.cardName == "MapCard.Rope"; })));
        CreateCard(new MapCard(defaultCardDeck.cards.Find((spec) => { return spec.cardName == "MapCard.SaltedBeef"; })));
        CreateCard(new MapCard(defaultCardDeck.cards.Find((spec) => { return spec.cardName == "MapCard.TakeTheWheel"; })));
        SaveCards();
        mapUI.RepositionCards();
    }

    public void MapTurnStart_Update() {
        // A new touch that is not over a UI element rolls the dice; only the first such touch per
        // frame counts.
        for (int i = 0; i < Input.touchCount; i++) {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began && 
                !EventSystem.current.IsPointerOverGameObject(touch.fingerId)) {
                mapUI.diceUI.ClickDice();
                break;
            }
        }
    }

    public void MapTurnStart_Exit() {
        mapUI.HideBuy();
    }

    public void ClickDice() {
        // Dice clicks are ignored in every state except MapTurnStart.
        if ((States)StateMachine.GetState() == States.MapTurnStart) {
            TutorialUI.Event_ClickDice();
            ChangeState(States.Roll);
        }
    }

    private bool ActionCardFilter(MapCardSpec cardSpec) {
        // Used as the deck filter, so only action cards can be bought or dealt as random starting
        // cards.
        return cardSpec.IsActionCard;
    }

    public void BuyCard() {
        // Ignored while the game is paused, for example during tutorials or the flyover.
        if (GM.paused) {
            return;
        }
        if (GM.SG.gold < BUY_CARD_GOLD_COST) {
            GM.S.PlayEffectOnce(notEnoughGoldSound);
            return;
        }

        GM.S.PlayEffectOnce(buyCardSound);
        GM.SG.gold -= BUY_CARD_GOLD_COST;
        StatusUI.I.UpdateGold(false);
        ChangeState(States.BuyCard);
        mapUI.CardsInteractable = false;
        // The state moves to BuyCard and the hand is locked while the bought card animates in;
        // AcquireCardDrawFinished unlocks it.
        DrawCard(new MapCard(defaultCardDeck.PickRandom(ActionCardFilter)), AcquireCardDrawFinished);
    }

    private void AcquireCardDrawFinished(MapCard card) {
        // Clears the save's pending card, which DrawCard set, so a reload does not draw it again.
        GM.SG.mapUnresolvedCard = string.Empty;
        mapUI.CardsInteractable = true;
        AddCard(card, true);
        mapUI.RepositionCards();

        // Cards drawn from nodes also come here, so the hand can reach 8 and trigger the discard
        // even though buying stops at 7.
        if (_clarenceCard) {
            StartCoroutine(Dialog("ClarenceCard"));
            _clarenceCard = false;
        } else if (_cards.Count > CARD_LIMIT) {
            _discarding = true;
            ChangeState(States.CardSelect);
        } else {
            ChangeState(States.MapTurnStart);
        }
    }

    public void Roll_Enter() {
        // Each roll lowers both status counters by one. For example, an event with intParam 2 sets
        // a counter to 3 (see ResolveEventCard), so it reaches 0 on the third roll afterward.
        mapUI.HideCards();
        _setSailShown = false;
        dice.StartRoll(GotRollResult, true);
        if (StatusCardsDisabled > 0) {
            StatusCardsDisabled--;
        }
        if (StatusMoveCardsInverted > 0) {
            StatusMoveCardsInverted--;
        }
    }

    private void GotRollResult(int d1, int d2) {
        // d1 and d2 are die faces; the UI shows the faces, and movement uses the values they map
        // to in MAP_DICE_VALUE_MAP.
        int v1 = DiceManager.MAP_DICE_VALUE_MAP[d1];
        int v2 = DiceManager.MAP_DICE_VALUE_MAP[d2];
        mapUI.ShowDiceValues(d1, d2);
        mapUI.diceResultText.text = (v1 + v2).ToString();
        // Between the event-card tutorial and the battle-space tutorial, the landing node is made
        // a Battle node so that tutorial is shown.
        if (TutorialUI.DidShow("Map.EventCard") && !TutorialUI.DidShow("Map.BattleSpace")) {
            _nodeList[_shipPos + v1 + v2].AssignType(MapNode.Type.Battle);
        }
        MoveShip(v1 + v2);
    }

    public IEnumerator Roll_Exit() {
        // Dice and result stay visible for one second before the cards come back.
        yield return _wait1F;
        dice.HideDice();
        mapUI.ShowCards();
    }

    private void MoveShip(int deltaPos) {
        currentNodeIndicator.Hide();

        // Example: at node 5 with deltaPos -10, the target is clamped to 0 while the countdown
        // shows 10.
        _shipMoveCountdown = Math.Abs(deltaPos);
        _startShipPos = _shipPos;
        _targetShipPos = _shipPos + deltaPos;
        if (_targetShipPos < 0) {
            _targetShipPos = 0;
        } else if (_targetShipPos > _nodeList.Length - 1) {
            _targetShipPos = _nodeList.Length - 1;
        }
        // Saved so DelayedStart can finish this move after a reload.
        GM.SG.mapTargetPos = _targetShipPos;
        ChangeState(States.ShipMove);
    }

    private void MoveNextNode() {
        // Steps one node toward the target and updates the countdown text, leaving it blank at
        // zero.
        _shipMoveCountdown--;
        mapUI.diceResultText.text = _shipMoveCountdown > 0 ? _shipMoveCountdown.ToString() : string.Empty;
        if (_shipPos < _targetShipPos) {
            _shipPos++;
        } else if (_shipPos > _targetShipPos) {
            _shipPos--;
        }

        mapUI.SetBossDistance(_nodeList.Length - _shipPos - 1);
        // Reaching the last node starts the boss battle immediately and saves that position;
        // MoveShip clamps every target to the last node, so this is also the end of the move.
        if (_shipPos >= _nodeList.Length - 1) {
            _moveTimer = 0f;
            GM.SG.mapPos = _nodeList.Length - 1;
            StartCoroutine(BossBattle());
            return;
        }
        if (_shipPos < 0) {
            _shipPos = 0;
            _targetShipPos = 0;
        }
        // Called on every node entered, including the final one.
        _nodeList[_shipPos].ShipPassedThrough();
        if (_shipPos != _targetShipPos) {
            // The hop time is added rather than assigned, so the time the timer went below zero
            // carries into the next hop.
            _moveTimer += MOVE_NODE_TIME;
        } else {
            _moveTimer = 0f;
            SnapShipPos(_shipPos);
            // The saved position changes only when a move ends, so a reload during a move starts
            // from the old node and replays the move toward mapTargetPos.
            GM.SG.mapPos = _shipPos;
            MoveFinished();
        }
    }

    private void SnapShipPos(int pos) {
        // Uses the stored path point, whose z Start set to -1, while movement sets z to 0.
        _ship.Position = path.nodes[pos];
    }

    public void ShipMove_Enter() {
        mapUI.HideCards();
        GM.S.PlayEffectOnce(shipMoveSound);
        _moveTimer = MOVE_NODE_TIME;
        _moveTimerMult = 0f;
    }

    public void ShipMove_Update() {
        // Example: with the multiplier at 1 and the timer at 0.25, t is 0.5, so a forward move
        // places the ship halfway along its segment.
        _moveTimer -= Time.deltaTime * _moveTimerMult;

        // The speed profile: the ship speeds up from rest while still on its start node, slows
        // down on the last hop, and moves at full speed in between. A one-node move counts as
        // still on the start node, so it only speeds up.
        if (_shipPos == _startShipPos) {
            _moveTimerMult += Time.deltaTime;
        } else if (Mathf.Abs(_targetShipPos - _shipPos) == 1) {
            _moveTimerMult -= Time.deltaTime;
        } else {
            _moveTimerMult = 1f;
        }

        Vector3 p;
        if (_shipPos < _targetShipPos) {
            if (_shipPos == _nodeList.Length - 1) {
                _moveTimer = 0f;
            } else {
                // Forward moves follow segment _shipPos, with t rising from 0 to 1 as the timer
                // falls.
                float t = 1f - _moveTimer / MOVE_NODE_TIME;
                p = path.GetPoint(_shipPos, t);
                p.z = 0f;
                _ship.Position = p;
                // Facing samples 0.1 further along the segment, so it follows the path's own
                // direction.
                _ship.FacingDirection = path.GetPoint(_shipPos, t + 0.1f) - p;
            }
        } else if (_shipPos > _targetShipPos) {
            if (_shipPos == 0) {
                _moveTimer = 0f;
            } else {
                // Backward moves follow segment _shipPos - 1 in reverse, with t falling from 1 to
                // 0.
                float t = _moveTimer / MOVE_NODE_TIME;
                p = path.GetPoint(_shipPos - 1, t);
                p.z = 0f;
                _ship.Position = p;
                _ship.FacingDirection = path.GetPoint(_shipPos - 1, t + 0.1f) - p;
            }
        }

        // Every frame that the timer reaches zero ends a hop, and the target check in MoveNextNode
        // ends the move.
        if (_moveTimer <= 0f) {
            MoveNextNode();
        }
    }

    private void MoveFinished() {
        currentNodeIndicator.Show(_nodeList[_shipPos], _ship.FacingDirection);

        // Only the first arrival in a turn offers movement cards. CardSelect_Exit sets
        // _moveComplete, so the arrival after a played movement card goes straight to ResolveNode;
        // this limits play to one movement card per turn.
        if (!_moveComplete) {
            bool moveTutorialShown = TutorialUI.I.Show("Map.Move");
            // If the movement tutorial was just shown and no movement card is held, one is given
            // so the tutorial can be followed.
            if (moveTutorialShown && !HasMovementCard()) {
                CreateCard(new MapCard(defaultCardDeck.cards.Find((spec) => { return spec.cardName == "MapCard.TakeTheWheel"; })));
                mapUI.RepositionCards();
            }

            if (HasMovementCard()) {
                ChangeState(States.CardSelect);
                return;
            } else {
                _moveComplete = true;
            }
        }
        TutorialUI.Event_FinishMove();
        ChangeState(States.ResolveNode);
    }

    public void ShipMove_Exit() {
        mapUI.diceUI.HideDice();
        mapUI.ShowCards();
    }

    private bool HasMovementCard() {
        // Returns false while cards are disabled, even if movement cards are held.
        return StatusCardsDisabled == 0 && GetMovementCard().Any();
    }

    private IEnumerable<MapCard> GetMovementCard() {
        // Lazily filters the current hand to movement cards.
        foreach (MapCard card in _cards) {
            if (card.spec.type == MapCard.Type.Movement) {
                yield return card;
            }
        }
    }

    private void CreateCard(MapCard card) {
        // Used for loaded or given cards; the UI receives the MapCard itself.
        _cards.Add(card);
        mapUI.AddCardUI(card);
    }

    private void AddCard(MapCard card, bool uiWorldPosStays = false) {
        // Used for drawn cards; the UI receives the card's existing ui, optionally keeping its
        // world position from the draw animation.
        _cards.Add(card);
        mapUI.AddCardUI(card.ui, uiWorldPosStays);
    }

    private void RemoveCard(MapCard card) {
        _cards.Remove(card);
        mapUI.RemoveCardUI(card.ui);
    }

    private void RemoveAllCards() {
        _cards.Clear();
        mapUI.RemoveAllCardUIs();
    }

    // Given null means they just want to finish movement
    public void UseCard(MapCard card) {
        // While paused, a card can be played only when the tutorial is waiting for a map card, and
        // that play is reported to the tutorial. A null skip is always ignored while paused.
        if (GM.paused) {
            if (card == null) {
                return;
            }
            if (TutorialUI.CheckWaitFor("mapcard")) {
                TutorialUI.Event_PlayMapCard();
            } else {
                return;
            }
        }

        GM.S.PlayEffectOnce(cardSounds);

        // In discard mode the chosen card is simply removed, and the turn restarts without playing
        // it.
        if (_discarding) {
            RemoveCard(card);
            ChangeState(States.MapTurnStart);
            return;
        }

        if (card == null) {
            // Skipping a pending response resolves the event card without a response. Otherwise
            // the skip gives up the movement card and resolves the landed node.
            if (_nodeCard != null) {
                MapCard drawCard = _nodeCard;
                _nodeCard = null;
                // The state leaves CardSelect before resolving, so the selection UI is torn down
                // before resolution starts its own state changes.
                ChangeState(States.Idle);
                ResolveEventCard(drawCard);
            } else {
                ChangeState(States.ResolveNode);
            }
            return;
        }

        RemoveCard(card);
        switch (card.spec.type) {
        case MapCard.Type.Movement:
            if (card.spec.stringParam == "move_shop") {
                // Searches up to 20 nodes each way; with no match (offset 0) the card is spent
                // without moving, and the landed node is resolved instead.
                int nearestShopMove = FindNearestNode(StatusMoveCardsInverted > 0 ? MapNode.Type.Treasure : MapNode.Type.Shop, 20);
                if (nearestShopMove != 0) {
                    MoveShip(nearestShopMove);
                } else {
                    ChangeState(States.ResolveNode);
                }
            } else if (StatusMoveCardsInverted > 0) {
                // Inverted movement sends the ship back by the card's value.
                MoveShip(-card.spec.intParam);
            } else {
                MoveShip(card.spec.intParam);
            }
            break;
        case MapCard.Type.ResponseBattle:
        case MapCard.Type.ResponseSingle:
        case MapCard.Type.ResponseAny:
            // _nodeCard is cleared before resolving so a later skip cannot resolve the same event
            // twice.
            if (_nodeCard != null) {
                MapCard drawCard = _nodeCard;
                _nodeCard = null;
                ResolveResponseCard(drawCard, card);
            } else {
                Debug.LogError("Error: Picked a response card when no event card was drawn. Should never happen.");
            }
            break;
        }
    }

    public void CardSelect_Enter() {
        // There are three selection modes: discard, where every card is selectable and there is no
        // skip button; response, where only cards matching _nodeCard are selectable; and movement,
        // where only movement cards are.
        if (_discarding) {
            mapUI.SetStatus(GM.L._("Map.Status.TooManyCards") + "\n" + GM.L._("Map.Status.DiscardCard"));
            mapUI.CardsSelectable = true;
            mapUI.StartCardSelect();
            TutorialUI.I.Show("Map.FullHand");
        } else {
            if (_moveComplete) {
                mapUI.SetStatus(GM.L._("Map.Status.ResponseCard"));
                foreach (MapCard card in GetResponseCards(_nodeCard)) {
                    card.ui.Selectable = true;
                }
            } else {
                mapUI.SetStatus(GM.L._("Map.Status.MovementCard"));
                mapUI.SetCardsSelectableByType(MapCard.Type.Movement, true);
            }
            mapUI.StartCardSelect();
            mapUI.ShowSkip();
        }
    }

    public void CardSelect_Exit() {
        mapUI.HideSkip();
        mapUI.HideStatus();
        // Every exit marks movement as done and ends discard mode, whichever mode was active.
        _moveComplete = true;
        _discarding = false;
        mapUI.EndCardSelect();
        mapUI.CardsSelectable = false;
    }

    private bool HasResponseCards(MapCard drawCard) {
        // Returns false while cards are disabled, even if matching cards are held.
        return StatusCardsDisabled == 0 && GetResponseCards(drawCard).Any();
    }

    /// <summary>
    /// A held card matches if it is a ResponseAny card, a ResponseBattle card against a Battle
    /// card, or a ResponseSingle card whose stringParam equals the drawn spec's name. The three
    /// tests need different card types, so each card is yielded at most once.
    /// </summary>
    private IEnumerable<MapCard> GetResponseCards(MapCard drawCard) {
        // No response cards for beneficial hull, gold or xp cards
        if ((drawCard.spec.stringParam == "hull" || drawCard.spec.stringParam == "gold" || drawCard.spec.stringParam == "xp" )
            && drawCard.spec.intParam > 0) {
            // Cards that grant hull, gold or xp cannot be answered, while negative ones of the
            // same kinds can.
            yield break;
        }

        foreach (MapCard card in _cards) {
            if (card.spec.type == MapCard.Type.ResponseAny) {
                yield return card;
            }
            if (drawCard.spec.type == MapCard.Type.Battle && card.spec.type == MapCard.Type.ResponseBattle) {
                yield return card;
            }
            if (card.spec.type == MapCard.Type.ResponseSingle && card.spec.stringParam == drawCard.spec.name) {
                yield return card;
            }
        }
    }

    public void ResolveNode_Update() {
        // Waits while paused; when a node tutorial returns true, the step returns and is retried
        // on a later update.
        if (GM.paused) {
            return;
        }
        MapNode node = _nodeList[_shipPos];
        switch (node.type) {
        case MapNode.Type.Normal:
            if (TutorialUI.I.Show("Map.BlankSpace")) {
                return;
            }
            break;
        case MapNode.Type.Treasure:
            if (TutorialUI.I.Show("Map.TreasureSpace")) {
                return;
            }
            break;
        case MapNode.Type.Battle:
            if (TutorialUI.I.Show("Map.BattleSpace")) {
                return;
            }
            break;
        }
        // Cleared once the node is handled, so a reload does not resolve it again.
        GM.SG.mapTargetPos = -1;
        if (node.type == MapNode.Type.Shop) {
            mapUI.ShopConfirm(ShopConfirmCallback);
        } else {
            // Every type other than Shop draws a card, including Boss, which DrawNodeCard handles
            // in its default branch.
            DrawNodeCard(node.type);
        }

        ChangeState(States.Idle);
    }

    private void ShopConfirmCallback(bool enterShop) {
        // Declining the shop starts the next turn; accepting it shows a banner and loads the shop
        // scene.
        if (enterShop) {
            StartCoroutine(Shop());
        } else {
            ChangeState(States.MapTurnStart);
        }
    }

    private void DrawCard(MapCard drawCard, MapUI.DrawCardAnimCallback callback = null) {
        GM.S.PlayEffectOnce(drawSounds);
        // The card is recorded before the animation, so leaving mid-draw redraws it on the next
        // load.
        GM.SG.mapUnresolvedCard = drawCard.spec.path;
        mapUI.DrawCardAnim(drawCard, callback);
    }

    private void DrawNodeCard(MapNode.Type type) {
        // The counter grows with every node card drawn and resets only on Battle nodes.
        GM.SG.mapTurnsSinceBattle++;
        MapCard card;
        switch (type) {
        case MapNode.Type.Battle:
            GM.SG.mapTurnsSinceBattle = 0;
            card = new MapCard(mapBoard.battleCardsDeck.PickRandom());
            break;
        case MapNode.Type.Treasure:
            card = new MapCard(treasureCardDeck.PickRandom());
            break;
        case MapNode.Type.Shark:
            card = new MapCard(sharksCard);
            break;
        case MapNode.Type.Repair:
            card = new MapCard(repairCard);
            break;
        default:
            // The default branch shows the man-overboard tutorial card, with a rope given if no
            // answer is held; then the mermaid card until the ClarenceCard dialog has been shown;
            // and only after that random cards.
            if (TutorialUI.I.Show("Map.EventCard")) {
                card = new MapCard(defaultCardDeck.cards.Find((spec) => { return spec.cardName == "MapCard.ManOverboard"; }));
                if (!HasResponseCards(card)) {
                    CreateCard(new MapCard(defaultCardDeck.cards.Find((spec) => { return spec.cardName == "MapCard.Rope"; })));
                    mapUI.RepositionCards();
                }
            } else if (!DialogUI.DidShow("ClarenceCard")) {
                card = new MapCard(defaultCardDeck.cards.Find((spec) => { return spec.cardName == "MapCard.MysticalMermaid"; }));
                _clarenceCard = true;
            } else {
                const float FIRST_BATTLE_FREE_CHANCE = 0.06f;
                // The cursed dice chance is 0.06 × (turns since battle − 1). For example, a
                // counter of 5 after the increment gives 0.24, a counter of 1 gives 0, and from 18
                // upward it is certain.
                if (UnityEngine.Random.value < FIRST_BATTLE_FREE_CHANCE * (GM.SG.mapTurnsSinceBattle - 1)) {
                    card = new MapCard(cursedDiceCard);
                } else {
                    card = new MapCard(defaultCardDeck.PickRandom());
                }
            }
            break;
        }
        DrawCard(card, NodeCardDrawFinished);
    }

    private void NodeCardDrawFinished(MapCard drawCard) {
        // Movement and response cards go to the hand after a tap. Event, battle and explore cards
        // wait in _nodeCard for a response choice when one is possible; otherwise they resolve
        // after a tap.
        mapUI.CardsInteractable = true;

        switch (drawCard.spec.type) {
        case MapCard.Type.Movement:
        case MapCard.Type.ResponseBattle:
        case MapCard.Type.ResponseSingle:
        case MapCard.Type.ResponseAny:
            StartCoroutine(WaitForClick(() => { AcquireCardDrawFinished(drawCard); }));
            return;
        case MapCard.Type.Event:
        case MapCard.Type.Battle:
        case MapCard.Type.Explore:
            if (HasResponseCards(drawCard)) {
                _nodeCard = drawCard;
                ChangeState(States.CardSelect);
                return;
            }
            break;
        }
        StartCoroutine(WaitForClick(() => { ResolveEventCard(drawCard); }));
    }

    private void ResolveEventCard(MapCard card) {
        // Clears the pending card first, so every resolution path stops it from being redrawn.
        GM.SG.mapUnresolvedCard = string.Empty;
        card.ui.Fade();
        switch (card.spec.type) {
        case MapCard.Type.Event:
            switch (card.spec.stringParam) {
            case "gold":
                GM.SG.gold += card.spec.intParam;
                // Gold is clamped at zero, so losses cannot go negative.
                if (GM.SG.gold < 0) {
                    GM.SG.gold = 0;
                }
                StatusUI.I.UpdateGold(true);
                break;
            case "xp":
                StartCoroutine(ResolveXPCard(card.spec.intParam));
                return;
            case "discard_random":
                // Removes up to intParam random cards, fewer if the hand runs out.
                for (int i = 0; i < card.spec.intParam; i++) {
                    if (_cards.Count > 0) {
                        RemoveCard(_cards.PickRandom());
                    }
                }
                break;
            case "hull":
                const string HULL_ITEM_NAME = "Hull";
                int newHull = GM.SG.GetSkillItem(HULL_ITEM_NAME) + card.spec.intParam;
                // The change is applied only if the new total stays at or below the item maximum;
                // a gain past the cap is dropped, not capped. For example, at hull 4 with a max of
                // 5, +2 leaves hull at 4.
                if (newHull <= GM.ITEM_MAX[HULL_ITEM_NAME]) {
                    GM.SG.SetSkillItem(HULL_ITEM_NAME, newHull);
                    StatusUI.I.UpdateStatus();
                }
                if (card.spec.intParam < 0) {
                    _ship.Damage();
                }
                // Uses the computed total whether or not it was stored.
                if (newHull <= 0) {
                    StartCoroutine(ShipWrecked());
                    return;
                }
                break;
            case "disablecards":
                // Adds one extra because Roll_Enter lowers the counter on the next roll.
                StatusCardsDisabled += (card.spec.intParam + 1);
                break;
            case "invertmovecards":
                StatusMoveCardsInverted += (card.spec.intParam + 1);
                break;
            case "move":
                // Returns early because MoveShip has already changed the state.
                MoveShip(card.spec.intParam);
                return;
            case "move_treasure":
                // Searches up to 20 nodes; with no match the card does nothing and the turn
                // continues.
                int nearestTreasure = FindNearestNode(MapNode.Type.Treasure, 20);
                if (nearestTreasure != 0) {
                    MoveShip(nearestTreasure);
                    return;
                }
                break;
            case "move_battle":
                int nearestBattle = FindNearestNode(MapNode.Type.Battle, 20);
                if (nearestBattle != 0) {
                    MoveShip(nearestBattle);
                    return;
                }
                break;
            case "discard_all":
                RemoveAllCards();
                break;
            default:
                Debug.LogError("Error: Unknown event card string param: " + card.spec.stringParam);
                break;
            }
            // Every Event card that does not return early ends in a new turn.
            ChangeState(States.MapTurnStart);
            break;
        case MapCard.Type.Battle:
            StartCoroutine(Battle(card.spec.boardIdParam, card.spec.stringParam));
            break;
        case MapCard.Type.Explore:
            StartCoroutine(Explore(card.spec.boardIdParam));
            break;
        }
    }

    private IEnumerator ResolveXPCard(int xp) {
        // Pauses input during the XP animation, then starts the next turn.
        GM.paused = true;
        yield return StartCoroutine(MapAddXP(xp));
        GM.paused = false;
        ChangeState(States.MapTurnStart);
    }

    private void ResolveResponseCard(MapCard drawCard, MapCard responseCard) {
        GM.SG.mapUnresolvedCard = string.Empty;
        drawCard.ui.Fade();
        // A skip response cancels the event entirely.
        if (responseCard.spec.stringParam == "skip") {
            ChangeState(States.MapTurnStart);
            return;
        }

        switch (responseCard.spec.type) {
        case MapCard.Type.ResponseAny:
            Debug.LogError("Error: Unknown response card string param. " + responseCard.spec.stringParam);
            break;
        case MapCard.Type.ResponseBattle:
            // The battle bonus is stored in the shared battle parameters, then the battle card is
            // resolved, which loads the battle scene with that bonus.
            BattleManager.battleParams.mapCardBonus = responseCard.spec.stringParam;
            BattleManager.battleParams.mapCardBonusParam = responseCard.spec.intParam;
            BattleManager.battleParams.mapCardBonusSound = responseCard.spec.sound;
            ResolveEventCard(drawCard);
            break;
        case MapCard.Type.ResponseSingle:
            // Against a battle, the single-target card grants a kill_random bonus of intParam;
            // against any other card, it cancels the event.
            if (responseCard.spec.stringParam == drawCard.spec.name) {
                if (drawCard.spec.type == MapCard.Type.Battle) {
                    BattleManager.battleParams.mapCardBonus = "kill_random";
                    BattleManager.battleParams.mapCardBonusParam = responseCard.spec.intParam;
                    BattleManager.battleParams.mapCardBonusSound = responseCard.spec.sound;
                    ResolveEventCard(drawCard);
                } else {
                    ChangeState(States.MapTurnStart);
                }
            } else {
                Debug.LogError("Error: Single response card string param didn't match drawn card name. Should never happen. " + drawCard.spec.name + " " + responseCard.spec.stringParam);
            }
            break;
        }
    }

    private IEnumerator BossBattle() {
        ChangeState(States.Idle);
        mapUI.bannerUI.Show(GM.L._("Map.BossBattleU"));
        // BossBattleLost is stored before leaving, so DelayedStart applies the hull loss and the
        // 10-node retreat on return unless the battle scene changes it.
        GM.SG.battleState = SaveGame.BattleState.BossBattleLost;
        yield return _wait1F;
        if (GM.SG.mapBoard == 5) {
            // Board 5 fights on the ShipWreck_Kraken board instead of its own.
            BattleManager.battleParams.boardId = Array.IndexOf(GM.BOARDS, "ShipWreck_Kraken");
        } else {
            BattleManager.battleParams.boardId = GM.SG.mapBoard;
        }
        BattleManager.battleParams.levelId = GM.BOSS_LEVELS[GM.SG.mapBoard];
        BattleManager.battleParams.enemySetId = "";

        string dialogId = GM.BOARDS[GM.SG.mapBoard] + "3";
        if (!DialogUI.DidShow(dialogId)) {
            // The boss dialog is shown once, passing the battle scene name, and later visits load
            // the battle directly.
            DialogUI.ShowDialog(dialogId, "Battle");
        } else {
            GM.AM.LoadLevel("Battle");
        }
    }

    private IEnumerator Battle(string battleBoard, string enemySet) {
        ChangeState(States.Idle);
        mapUI.bannerUI.Show(GM.L._("Map.BattleU"));
        GM.SG.battleState = SaveGame.BattleState.BattleLost;
        yield return _wait1F;
        BattleManager.battleParams.levelId = string.Empty;
        BattleManager.battleParams.isExplore = false;
        // An empty board name means the current map board; otherwise it is looked up by name, and
        // IndexOf gives -1 when the name is absent.
        if (battleBoard == string.Empty) {
            BattleManager.battleParams.boardId = GM.SG.mapBoard;
        } else {
            BattleManager.battleParams.boardId = Array.IndexOf(GM.BOARDS, battleBoard);
        }
        BattleManager.battleParams.enemySetId = enemySet;
        GM.AM.LoadLevel("Battle");
    }

    private IEnumerator Explore(string battleBoard) {
        ChangeState(States.Idle);
        mapUI.bannerUI.Show(GM.L._("Map.ExploreU"));
        // PuzzleLost is not one of the states DelayedStart penalizes, so a lost explore costs no
        // hull here.
        GM.SG.battleState = SaveGame.BattleState.PuzzleLost;
        yield return _wait1F;
        BattleManager.battleParams.levelId = string.Empty;
        BattleManager.battleParams.isExplore = true;
        BattleManager.battleParams.levelType = Level.Type.PuzzlePlatforms;
        if (battleBoard == string.Empty) {
            BattleManager.battleParams.boardId = GM.SG.mapBoard;
        } else {
            BattleManager.battleParams.boardId = Array.IndexOf(GM.BOARDS, battleBoard);
        }
        BattleManager.battleParams.enemySetId = string.Empty;
        GM.AM.LoadLevel("Battle");
    }

    private IEnumerator Shop() {
        ChangeState(States.Idle);
        mapUI.bannerUI.Show(GM.L._("Shop.Title"));
        yield return _wait1F;
        GM.AM.LoadLevel("Shop");
    }

    private IEnumerator Dialog(string dialogId) {
        ChangeState(States.Idle);
        yield return _wait05F;
        DialogUI.ShowDialog(dialogId, "Map");
    }

    private IEnumerator ShipWrecked() {
        ChangeState(States.Idle);
        mapUI.bannerUI.Show(GM.L._("Map.WreckedU"));
        // The hand is emptied so the SaveCards call in OnDestroy writes no cards.
        _cards.Clear();
        GM.SG.ResetBoard();
        yield return _wait1F;
        GM.AM.LoadLevel("Title");
    }

    private void LoadCards(bool newBoardCards) {
        // Starting cards are added only when the save holds no cards, so a reload of a new board
        // does not deal twice.
        if (newBoardCards && GM.SG.mapCards.Count == 0) {
            for (int i = 0; i < NEW_BOARD_START_CARDS; i++) {
                if (i == 0) {
                    GM.SG.mapCards.Add(defaultCardDeck.cards.Find((spec) => { return spec.cardName == "MapCard.BuyersGuide"; }).path);
                } else {
                    GM.SG.mapCards.Add(defaultCardDeck.PickRandom(ActionCardFilter).path);
                }
            }
        }

        foreach (string path in GM.SG.mapCards) {
            MapCardSpec spec = Resources.Load<MapCardSpec>(path);
            // Specs that fail to load are logged and left out of the hand, so the next SaveCards
            // drops them from the save.
            if (spec != null) {
                CreateCard(new MapCard(spec));
            } else {
                Debug.LogError("Error: Could not load card spec from save at path: " + path);
            }
        }
        mapUI.RepositionCards();
    }

    public void SaveCards() {
        GM.SG.mapCards.Clear();
        // _cards is null if the object is destroyed before Start runs.
        if (_cards != null) {
            foreach (MapCard card in _cards) {
                GM.SG.mapCards.Add(card.spec.path);
            }
        }
    }

    public void OnDestroy() {
        SaveCards();
        I = null;
    }

    private int FindNearestNode(MapNode.Type type, int maxDistance) {
        int nearestDistance = 0;
        MapNode node;
        // Checks i steps ahead before i steps behind, so ahead wins ties and the current node is
        // never checked; the result is a signed offset, or 0 when nothing is found. For example,
        // from node 10 with shops at 13 and 7, it returns +3.
        for (int i = 1; i <= maxDistance; i++) {
            if (_shipPos + i < _nodeList.Length) {
                node = _nodeList[_shipPos + i];
                if (node.type == type) {
                    nearestDistance = i;
                    break;
                }
            }
            // The strict > 0 means node 0 is never found behind.
            if (_shipPos - i > 0) {
                node = _nodeList[_shipPos - i];
                if (node.type == type) {
                    nearestDistance = -i;
                    break;
                }
            }
        }

        return nearestDistance;
    }

    public IEnumerator MapAddXP(int xp) {
        yield return StartCoroutine(StatusUI.I.ShowCharacterStatus());
        // Adds the XP to each character in turn, waiting for each character's XP animation before
        // the next.
        foreach (var character in GM.SG.characters.Values) {
            int oldXP = character.xp;
            character.xp += xp;
            yield return StartCoroutine(StatusUI.I.UpdateXP(character, oldXP));
        }
        yield return _wait05F;
        yield return StartCoroutine(StatusUI.I.HideCharacterStatus());
    }

    private IEnumerator WaitForClick(Action callback) {
        mapUI.SetStatus(GM.L._("Map.Status.TapDismiss"));
        // Polls the primary mouse button each frame; the status prompt stays up until it is
        // pressed.
        while (!Input.GetMouseButtonDown(0)) {
            yield return 0;
        }
        mapUI.HideStatus();
        callback();
    }

    // Debug stuff.
    public void DebugShop() {
        StartCoroutine(Shop());
    }

    public void DebugBattle() {
        // Starts a battle on the current board using a random enemy set from its battle deck.
        StartCoroutine(Battle(string.Empty, mapBoard.battleCardsDeck.PickRandom().stringParam));
    }

    public void DebugExplore() {
        string[] battleBoards = { "AncientRuins", "PirateTomb", "ShipWreck" };
        // Picks one of three boards for the explore level.
        StartCoroutine(Explore(battleBoards.PickRandom()));
    }

    public void DebugSkipToBoss() {
        // Moves the saved position three nodes before the end and reloads, so Start places the
        // ship there.
        GM.SG.mapPos = _nodeList.Length - 3;
        GM.AM.ReloadLevel();
    }
}
