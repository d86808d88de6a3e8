/*
 * Keeps the list of card views in the hand and lays them out; buy and skip clicks go to
 * MapManager.I. NewCardUI copies cardPrefab and links card and view both ways, either in the hand
 * or at the drawn-card spot, where DrawCardAnim grows a fresh card and then hands it to a
 * callback; the AddCardUI overload taking a view can later move such a card into the hand. The
 * shop panel asks a yes/no question and sends the answer to the callback given to ShopConfirm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// The map's UI: the hand of cards, the drawn card, buttons, status line and shop question.
public class MapUI : MonoBehaviour {

    public delegate void DrawCardAnimCallback(MapCard card);

    public BannerUI bannerUI;
    public DiceUI diceUI;
    public Text diceResultText;
    public Image statusManOverboardImage;
    public Image statusSirensImage;

    public MapCardUI cardPrefab;
    public CanvasGroup hand;                        // Parent of the hand's cards.
    public Transform drawnCardParent;
    public Button buyButton;
    public Button skipButton;
    public Text statusText;
    public GameObject shopPanel;
    public Button shopYesButton;
    public Button shopNoButton;
    public Text bossDistanceText;

    private List<MapCardUI> _cards = new List<MapCardUI>();
    private Action<bool> _shopCallback;

    /// <summary>
    /// Buttons are wired once here, and buy, skip, status and shop start hidden.
    /// </summary>
    public void Awake() {
        buyButton.onClick.AddListener(() => MapManager.I.BuyCard());
        skipButton.onClick.AddListener(() => MapManager.I.UseCard(null));
        shopYesButton.onClick.AddListener(() => ShopAnswer(true));
        shopNoButton.onClick.AddListener(() => ShopAnswer(false));
        HideBuy();
        HideSkip();
        HideStatus();
        shopPanel.SetActive(false);
    }

    /// <summary>
    /// New views start not selectable; callers turn selection on through CardsSelectable or
    /// SetCardsSelectableByType.
    /// </summary>
    private MapCardUI NewCardUI(MapCard card, Transform parent) {
        MapCardUI ui = Instantiate(cardPrefab);
        ui.transform.SetParent(parent, false);
        ui.card = card;
        ui.Selectable = false;
        card.ui = ui;
        return ui;
    }

    public void AddCardUI(MapCard card) {
        _cards.Add(NewCardUI(card, hand.transform));
    }

    /// <summary>
    /// Reparents a view that already exists; with worldPosStays true it stays where it is on screen
    /// until the next Layout.
    /// </summary>
    public void AddCardUI(MapCardUI ui, bool worldPosStays) {
        ui.transform.SetParent(hand.transform, worldPosStays);
        _cards.Add(ui);
    }

    /// <summary>
    /// The view leaves the list before fading, and the remaining cards close up at once.
    /// </summary>
    public void RemoveCardUI(MapCardUI ui) {
        _cards.Remove(ui);
        ui.Fade();
        Layout();
    }

    /// <summary>
    /// Unlike RemoveCardUI, no layout follows, since the hand is left empty.
    /// </summary>
    public void RemoveAllCardUIs() {
        foreach (MapCardUI ui in _cards) {
            ui.Fade();
        }
        _cards.Clear();
    }

    // Lays the cards out in the hand, which shows.
    public void RepositionCards() {
        Layout();
        ShowCards();
    }

    // Cards are named Card0, Card1, ... in hand order.
    private void Layout() {
        for (int i = 0; i < _cards.Count; i++) {
            _cards[i].name = "Card" + i;
            // Cards are centred on the hand, 110 units apart: with 3 cards, i = 0, 1, 2 give x =
            // -110, 0, 110; with 4, x = -165, -55, 55, 165.
            _cards[i].transform.localPosition = new Vector3((i - (_cards.Count - 1) * 0.5f) * 110f, 0f, 0f);
        }
    }

    public void ShowCards() {
        hand.gameObject.SetActive(true);
    }

    public void HideCards() {
        hand.gameObject.SetActive(false);
    }

    public bool CardsInteractable {
        set { hand.interactable = value; }
    }

    public bool CardsSelectable {
        set {
            foreach (MapCardUI ui in _cards) {
                ui.Selectable = value;
            }
        }
    }

    public void SetCardsSelectableByType(MapCard.Type type, bool selectable) {
        foreach (MapCardUI ui in _cards) {
            // Matches on the card spec's type; views of other types keep their current state.
            if (ui.card.spec.type == type) {
                ui.Selectable = selectable;
            }
        }
    }

    // The hand rises while a card is to be chosen.
    public void StartCardSelect() {
        ShowCards();
        // Raises the hand 40 units; EndCardSelect puts it back at zero.
        hand.transform.localPosition = new Vector3(0f, 40f, 0f);
    }

    public void EndCardSelect() {
        hand.transform.localPosition = Vector3.zero;
    }

    public void ShowBuy() {
        buyButton.gameObject.SetActive(true);
    }

    public void HideBuy() {
        buyButton.gameObject.SetActive(false);
    }

    public void ShowSkip() {
        skipButton.gameObject.SetActive(true);
    }

    public void HideSkip() {
        skipButton.gameObject.SetActive(false);
    }

    public void SetStatus(string status) {
        statusText.gameObject.SetActive(true);
        statusText.text = status;
    }

    public void HideStatus() {
        statusText.gameObject.SetActive(false);
    }

    public void ShopConfirm(Action<bool> callback) {
        _shopCallback = callback;
        shopPanel.SetActive(true);
    }

    private void ShopAnswer(bool enter) {
        // The panel hides before the callback, so the callback can open it again.
        shopPanel.SetActive(false);
        _shopCallback(enter);
    }

    public void SetBossDistance(int distance) {
        bossDistanceText.text = string.Format(GM.L._("Map.BossDistance"), distance);
    }

    public void ShowDiceValues(int d1, int d2) {
        diceUI.valuesText.gameObject.SetActive(true);
        // d1 and d2 are used as indexes into DiceManager.MAP_DICE_VALUE_MAP.
        diceUI.valuesText.text = DiceManager.MAP_DICE_VALUE_MAP[d1] + " + " + DiceManager.MAP_DICE_VALUE_MAP[d2];
    }

    // The drawn card appears large on the table, then goes to the callback.
    public void DrawCardAnim(MapCard card, DrawCardAnimCallback callback) {
        StartCoroutine(DrawAnim(card, callback));
    }

    /// <summary>
    /// The view is not added to the hand list here; it grows from scale 0 to 1.5 over 0.4 s with
    /// DOTween, stays 0.3 s, snaps back to scale 1 and only then goes to the callback, if one was
    /// given.
    /// </summary>
    private IEnumerator DrawAnim(MapCard card, DrawCardAnimCallback callback) {
        MapCardUI ui = NewCardUI(card, drawnCardParent);
        ui.name = "DrawnCard";
        ui.transform.localScale = Vector3.zero;
        yield return ui.transform.DOScale(Vector3.one * 1.5f, 0.4f).WaitForCompletion();
        yield return new WaitForSeconds(0.3f);
        ui.transform.localScale = Vector3.one;
        if (callback != null) {
            callback(card);
        }
    }
}
