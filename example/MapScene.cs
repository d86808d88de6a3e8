// The Map scene, built in code as its scene file would be.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class MapScene {
    /// <summary>
    /// Pairs the name "Map" with the Build method through Player.Register; no objects are created
    /// by this call.
    /// </summary>
    public static void Register() {
        Player.Register("Map", Build);
    }

    /// <summary>
    /// Inside MapScene the name Build means the method below, so the static helper class has to be
    /// reached as global::Build; the active flag lets objects start hidden.
    /// </summary>
    static GameObject Go(string name, Transform parent, bool active = true) {
        GameObject go = global::Build.Obj(name, parent);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component {
        return Go(name, parent, active).AddComponent<T>();
    }

    static Text Txt(string name, Transform parent, string text = "", bool active = true) {
        Text t = Add<Text>(name, parent, active);
        t.text = text;
        return t;
    }

    /// <summary>
    /// The Button sits on the same GameObject as its label Text, so hiding the label hides the
    /// button too.
    /// </summary>
    static Button Btn(string name, Transform parent, string text, bool active = true) {
        return Txt(name, parent, text, active).gameObject.AddComponent<Button>();
    }

    /// <summary>
    /// All sounds come from the Map folder of Resources, e.g. Snd("BuyCard") loads "Map/BuyCard".
    /// </summary>
    static AudioClip Snd(string name) {
        return Resources.Load<AudioClip>("Map/" + name);
    }

    /// <summary>
    /// Images start inactive, and "Status" is cut from the name to find the sprite: "StatusSirens"
    /// loads "Map/Sirens".
    /// </summary>
    static Image Img(string name, Transform parent) {
        Image i = Add<Image>(name, parent, false);
        i.sprite = Resources.Load<Sprite>("Map/" + name.Replace("Status", ""));
        return i;
    }

    /// <summary>
    /// Creates the objects in a fixed order and sets each reference right after its target exists;
    /// camera, rain, indicator, prefabs and managers are root objects, while the UI widgets hang
    /// under MapUI.
    /// </summary>
    static void Build() {
        GameObject mapGo = Go("Map", null);
        mapGo.AddComponent<MapBoardLoader>();
        MapManager map = mapGo.AddComponent<MapManager>();
        map.mapCam = Add<MapCameraFollow>("MapCamera", null);
        map.rainFX = Go("RainFX", null, false);
        map.currentNodeIndicator = Add<MapCurrentNodeIndicator>("CurrentNode", null, false);
        map.currentNodeIndicator.gameObject.AddComponent<Text>();

        map.shipPrefab = Add<MapShip>("Ship", null);
        Player.Prefab(map.shipPrefab.gameObject);
        map.nodePrefab = Add<MapNode>("MapNode", null);
        // Gives the node prefab one child per MapNode.Type value, each named exactly as that enum
        // value.
        foreach (string look in Enum.GetNames(typeof(MapNode.Type))) Go(look, map.nodePrefab.transform);
        Player.Prefab(map.nodePrefab.gameObject);

        // These assets are loaded by path from Resources; a path with no asset leaves the field
        // null.
        map.cursedDiceCard = Resources.Load<MapCardSpec>("Cards/CursedDice");
        map.sharksCard = Resources.Load<MapCardSpec>("Cards/Sharks");
        map.repairCard = Resources.Load<MapCardSpec>("Cards/Repair");
        map.defaultCardDeck = Resources.Load<MapCardDeckSpec>("Decks/Default");
        map.treasureCardDeck = Resources.Load<MapCardDeckSpec>("Decks/Treasure");
        map.shipMoveSound = Snd("ShipMove");
        // Single-element arrays fill fields that take several clips.
        map.drawSounds = new[] { Snd("Draw") };
        map.cardSounds = new[] { Snd("Card") };
        map.buyCardSound = Snd("BuyCard");
        map.notEnoughGoldSound = Snd("NotEnoughGold");

        map.dice = Add<DiceManager>("DiceManager", null);
        // The dice text lives under the DiceManager object and starts hidden.
        map.dice.diceText = Txt("Dice", map.dice.transform, "", false);

        // The UI.
        MapUI ui = Add<MapUI>("MapUI", null);
        Transform t = ui.transform;
        map.mapUI = ui;
        BannerUI banner = Add<BannerUI>("BannerUI", t);
        banner.bannerPanel = Add<CanvasGroup>("BannerPanel", banner.transform);
        banner.bannerText = Txt("BannerText", banner.bannerPanel.transform);
        banner.diceBonusPanel = Go("DiceBonusPanel", banner.bannerPanel.transform);
        banner.diceBonusText = Txt("DiceBonusText", banner.diceBonusPanel.transform);
        banner.bannerAlertSnd = Snd("BannerAlert");
        banner.diceBonusSnd = Snd("DiceBonus");
        ui.bannerUI = banner;

        ui.diceUI = Add<DiceUI>("DiceUI", t);
        // The roll button starts hidden; its click goes straight to DiceUI.ClickDice.
        Button diceButton = Btn("DiceButton", ui.diceUI.transform, GM.L._("Map.Roll"), false);
        diceButton.onClick.AddListener(ui.diceUI.ClickDice);
        ui.diceUI.diceButton = diceButton.gameObject;
        ui.diceUI.valuesText = Txt("DiceValues", ui.diceUI.transform, "", false);
        ui.diceResultText = Txt("DiceResult", t);
        ui.statusManOverboardImage = Img("StatusManOverboard", t);
        ui.statusSirensImage = Img("StatusSirens", t);
        ui.bossDistanceText = Txt("BossDistanceText", t);
        ui.hand = Add<CanvasGroup>("Hand", t);
        ui.drawnCardParent = Go("DrawnCardSpot", t).transform;
        ui.buyButton = Btn("BuyButton", t, GM.L._("Map.BuyCard"));
        ui.skipButton = Btn("SkipButton", t, GM.L._("Map.Skip"));
        ui.statusText = Txt("StatusText", t);
        ui.shopPanel = Go("ShopPanel", t);
        Txt("ShopText", ui.shopPanel.transform, GM.L._("Map.ShopConfirm"));
        ui.shopYesButton = Btn("ShopYesButton", ui.shopPanel.transform, GM.L._("Shared.Yes"));
        ui.shopNoButton = Btn("ShopNoButton", ui.shopPanel.transform, GM.L._("Shared.No"));
        // The card prefab is a root object with a Text added; MapUI copies it for every card view
        // it creates.
        ui.cardPrefab = Add<MapCardUI>("MapCardUI", null);
        ui.cardPrefab.gameObject.AddComponent<Text>();
        Player.Prefab(ui.cardPrefab.gameObject);

        Transform debug = Go("DebugPanel", t).transform;
        // Debug buttons call MapManager's debug methods directly.
        Btn("DebugShopButton", debug, "Shop").onClick.AddListener(map.DebugShop);
        Btn("DebugBattleButton", debug, "Battle").onClick.AddListener(map.DebugBattle);
        Btn("DebugExploreButton", debug, "Explore").onClick.AddListener(map.DebugExplore);
        Btn("DebugSkipToBossButton", debug, "Boss").onClick.AddListener(map.DebugSkipToBoss);

        StatusUI status = Add<StatusUI>("StatusUI", null);
        status.hullText = Txt("HullText", status.transform);
        status.goldText = Txt("GoldText", status.transform);
        // The crew panel starts hidden; StatusUI.ShowCharacterStatus turns it on.
        status.characterPanel = Go("CharacterStatus", status.transform, false);
        status.xpText = Txt("XPText", status.characterPanel.transform);

        TutorialUI tut = Add<TutorialUI>("TutorialUI", null);
        tut.gameObject.AddComponent<CanvasGroup>();
        tut.tutorialBubble = (RectTransform)Go("TutorialBubble", tut.transform).transform;
        tut.tutorialText = Txt("TutorialText", tut.tutorialBubble);
        tut.tutorialArrowPrefab = Add<TutorialArrow>("TutorialArrow", null);
        tut.tutorialArrowPrefab.gameObject.AddComponent<Text>();
        Player.Prefab(tut.tutorialArrowPrefab.gameObject);
    }
}
