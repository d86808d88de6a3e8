/*
 * Tests of the map level, played through the Player host. Each test builds a save with StartMap or
 * Game.Start and advances whole frames with Wait, Step or the StepUntil poll. It feeds clicks,
 * taps, touches and keys, then checks the text screen, the save reached through GM.SG, the
 * MapManager state machine and the lines in Game.printed. BattleManager.battleParams and the
 * player's state are static and shared between tests, so StartMap replaces the battle parameters
 * before each start. Dispose turns any exception caught in an engine message during a test into a
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using States = MapManager.States;
using BattleState = SaveGame.BattleState;
using NodeType = MapNode.Type;
using LevelType = Level.Type;

public class MapTests : IDisposable {
    /// <summary>
    /// xUnit disposes each test's instance after the test runs. A test whose asserts all pass still
    /// fails if Player.Call caught an exception from Start, Update or another message and counted
    /// it in Player.errors.
    /// </summary>
    public void Dispose() => Assert.Equal(0, Player.errors);

    static string Level => Application.loadedLevelName;
    static bool Shows(string text) => Game.Shows(text);
    static States State => (States)MapManager.I.StateMachine.GetState();
    static SaveGame Save => GM.SG;
    static BattleParams BattleParams => BattleManager.battleParams;

    /// <summary>
    /// Checks done before each one-frame step, so no frame runs when it already holds. After 600
    /// frames (30 seconds at the default 0.05 s step) it gives up without failing, so a stuck wait
    /// shows up in the assert that follows.
    /// </summary>
    static void StepUntil(Func<bool> done) {
        for (int i = 0; i < 600 && !done(); i++) {
            Player.Step();
        }
    }

    /// <summary>
    /// Relies on the map nodes being named MapNode_ followed by their index.
    /// </summary>
    static MapNode Node(int i) => Player.Find("MapNode_" + i).GetComponent<MapNode>();
    static MapNode[] Nodes => Player.Find("MapNodeContainer").GetComponentsInChildren<MapNode>();
    /// <summary>
    /// Joins each node's type, with an L added for nodes on land, into a string such as
    /// Normal,SharkL,Shop that two starts can compare.
    /// </summary>
    static string NodeLayout => string.Join(",", Nodes.Select(n => n.type + (n.onLand ? "L" : "")));

    /// <summary>
    /// The tap comes only after the prompt shows, because the player clears input after every
    /// frame: a tap sent before the screen checks for it is lost.
    /// </summary>
    static void TapToGoOn() {
        StepUntil(() => Shows("Tap to go on"));
        Player.Tap();
    }

    static string StartMap(Action<SaveGame> setup = null) {
        // Replaced first because battleParams is static and would otherwise keep the previous
        // test's values, such as mapCardBonus.
        BattleManager.battleParams = new BattleParams();
        return Game.Start("Map", s => {
            PlayerPrefs.SetInt("DebugSkipTutorials", 1);
            // A fixed map seed gives the same node layout on every start, which
            // NodeTypesFollowRules checks.
            s.mapSeed = 5;
            s.SetEvent("Dialog.ClarenceCard", true);
            if (setup != null) {
                setup(s);
            }
            // Marks intro dialogs 1 and 2 of the save's board as seen. This runs after setup, so a
            // changed mapBoard is honoured. Dialog 3 stays unseen, which BossBattle relies on when
            // it expects the boss dialog on board 0.
            for (int i = 1; i < 3; i++) {
                s.SetEvent("Dialog." + GM.BOARDS[s.mapBoard] + i, true);
            }
        });
    }

    [Fact]
    public void NewGameAndResume() {
        // Skips StartMap's fixed seed on purpose. It checks that a new game picks a nonzero seed
        // itself and that resuming from the returned data rebuilds the same layout and hand.
        string data = Game.Start("Map", s => PlayerPrefs.SetInt("DebugSkipTutorials", 1));
        string layout = NodeLayout;
        // At the default step, Wait(1) runs Ceiling(1 / 0.05) = 20 frames.
        Player.Wait(1);
        Assert.True(GM.paused && Save.mapSeed != 0);
        StepUntil(() => Level == "Dialog");
        Player.Step();
        Assert.True(Shows("DialogText: Welcome to the cove."));
        var cards = Save.mapCards.ToList();
        // A new game starts with three cards, Buyer's Guide first, and all of them action cards.
        Assert.Equal((3, "Cards/BuyersGuide"), (cards.Count, cards[0]));
        Assert.All(cards, path => Assert.True(Resources.Load<MapCardSpec>(path).IsActionCard));
        Player.Tap();
        StepUntil(() => Level == "Map");
        // A null setup leaves the save as it was, so the layout and cards must match the first
        // run.
        Game.Start("Map", null, data);
        Assert.Equal(layout, NodeLayout);
        Player.Wait(1);
        Assert.Equal((States.MapTurnStart, false), (State, GM.paused));
        Assert.Equal(cards, Save.mapCards);
    }

    [Fact]
    public void TurnRollsSailsAndResolvesTheNode() {
        StartMap(s => s.mapCards.Add("Cards/FullSail"));
        // Sharks on nodes 1 to 11 mean the turn always ends on a shark. A roll of 2 to 6 plus Full
        // Sail's two extra nodes ends on node 4 to 8, and the test then expects the hull at 4/5.
        for (int i = 1; i < 12; i++) {
            Node(i).AssignType(NodeType.Shark);
        }
        Player.Wait(1);
        Player.Touch();
        Assert.Equal(States.Roll, State);
        var shown = new List<string>();
        Func<string> dice = () => Player.Find("DiceResult").GetComponent<Text>().text;
        StepUntil(() => dice() != "");
        Assert.DoesNotContain("sound: ShipMove", Game.printed);
        // Records the dice text every frame until card selection. The distinct non-empty values
        // must count down from the roll to 1, so a roll of 3 must show 3, 2, 1 in that order.
        StepUntil(() => {
            shown.Add(dice());
            return State == States.CardSelect;
        });
        int rolled = Save.mapPos;
        Assert.Equal(Enumerable.Range(1, rolled).Reverse().Select(i => i + ""), shown.Where(x => x != "").Distinct());
        Assert.InRange(rolled, 2, 6);
        // The boss distance is 43 minus the position, for example 39 after a roll of 4.
        Assert.True(Shows("Boss in " + (43 - rolled)) && Shows("Card0: * Full Sail"));
        Player.Click("Card0");
        TapToGoOn();
        Assert.True(Save.mapPos == rolled + 2 && Shows("Hull 4/5"));
        Player.Wait(1);
        Assert.Equal(States.MapTurnStart, State);
    }

    /// <summary>
    /// With 60 gold the purchase goes through and leaves 10, so a card costs 50. With 40 it plays
    /// NotEnoughGold and the gold stays.
    /// </summary>
    [Theory, InlineData(60, "BuyCard", 10), InlineData(40, "NotEnoughGold", 40)]
    public void BuyCard(int gold, string sound, int goldLeft) {
        StartMap(s => {
            s.gold = gold;
            s.mapCards.Add("Cards/FullSail");
        });
        Player.Wait(1);
        Player.Click("BuyButton");
        Assert.Contains("sound: " + sound, Game.printed);
        Player.Wait(1);
        Assert.Equal((States.MapTurnStart, goldLeft), (State, Save.gold));
        Assert.True(Shows("Gold " + goldLeft));
        // Card1 appears beside the Full Sail only when a second card was bought.
        Assert.Equal(gold > 50, Shows("Card1: "));
        Assert.Equal(gold > 50 ? 2 : 1, Save.mapCards.Count(path => Resources.Load<MapCardSpec>(path).IsActionCard));
        // The hand can still be played after the purchase.
        Player.Touch();
        StepUntil(() => State == States.CardSelect);
        Assert.True(Player.Click("Card0"));
        Assert.Contains("sound: Card", Game.printed);
    }

    [Fact]
    public void FullHandMustDiscard() {
        StartMap(s => {
            s.mapCards.AddRange(Enumerable.Repeat("Cards/FullSail", 7));
            s.mapUnresolvedCard = "Cards/Rope";
        });
        TapToGoOn();
        Assert.True(Shows("Too many cards!") && Shows("Card0: * ") && Shows("Card7: * Rope") && !Shows("SkipButton"));
        Player.Click("Card7");
        Assert.Equal((States.MapTurnStart, 7), (State, Save.mapCards.Count));
        Assert.False(Shows("BuyButton"));
        Assert.DoesNotContain("Cards/Rope", Save.mapCards);
    }

    /// <summary>
    /// Bounty raises gold from 10 to 40 and Thieves take all 10. Every case must leave the hull at
    /// 5 and no unresolved card.
    /// </summary>
    [Theory, InlineData("Bounty", 10, 40), InlineData("Thieves", 10, 0), InlineData("Repair", 0, 0)]
    public void EventCardOnTap(string card, int gold, int goldAfter) {
        StartMap(s => {
            s.gold = gold;
            s.mapUnresolvedCard = "Cards/" + card;
        });
        StepUntil(() => Shows("DrawnCard: " + card));
        TapToGoOn();
        Player.Wait(1);
        Assert.Equal((goldAfter, 5, "", States.MapTurnStart), (Save.gold, Save.GetSkillItem("Hull"), Save.mapUnresolvedCard, State));
    }

    /// <summary>
    /// A lost battle costs one hull and keeps the position. A lost boss battle also moves the ship
    /// from 43 back to 33. Losing the last hull ends on Title with the seed cleared to 0 and the
    /// hull back at 5.
    /// </summary>
    [Theory]
    [InlineData(BattleState.BattleLost, 3, 20, 2, 20, "Map")]
    [InlineData(BattleState.BossBattleLost, 3, 43, 2, 33, "Map")]
    [InlineData(BattleState.BattleLost, 1, 20, 5, 0, "Title")]
    public void LostBattle(BattleState state, int hull, int pos, int hullAfter, int posAfter, string level) {
        StartMap(s => {
            s.battleState = state;
            s.SetSkillItem("Hull", hull);
            s.mapPos = pos;
        });
        // A marker value that must be cleared to an empty string whatever the outcome.
        BattleParams.mapCardBonus = "x";
        Player.Wait(.6f);
        StepUntil(() => Save.mapPos == posAfter && Level == level);
        Assert.Equal((hullAfter, posAfter, level, ""), (Save.GetSkillItem("Hull"), Save.mapPos, Level, BattleParams.mapCardBonus));
        Assert.Equal(level == "Title", Save.mapSeed == 0);
    }

    [Theory, InlineData(0), InlineData(1)]
    public void NodeTypesFollowRules(int completed) {
        Action<SaveGame> setup = s => s.completedBoards = completed;
        StartMap(setup);
        var types = Nodes.Select(n => n.type).ToList();
        int count = types.Count;
        Assert.Equal(Resources.Load<MapBoardSpec>("Boards/PirateCove").nodes.Length, count);
        for (int i = 0; i < count; i++) {
            // The last node is the boss. The first node is Normal, and so are the first 15 when
            // completedBoards is 0. Every 12th node is a shop, and the rest may be any type
            // declared before Shop. For example, node 12 must be Normal with completed 0 and a
            // shop with completed 1, while node 24 is a shop either way.
            NodeType? expected = i == count - 1 ? NodeType.Boss
                : i == 0 || completed == 0 && i < 15 ? NodeType.Normal
                : i % 12 == 0 ? NodeType.Shop
                : null;
            // The open case compares enum order, so it needs every free node type declared before
            // Shop.
            Assert.True(expected == null ? types[i] < NodeType.Shop : types[i] == expected);
        }
        Assert.Contains(NodeType.Battle, types);
        string layout = NodeLayout;
        // Starting again with the same setup and seed must rebuild the same layout.
        StartMap(setup);
        Assert.Equal(layout, NodeLayout);
    }

    // Hand: SaltedBeef (Card0), Rope (Card1), Cannonade (Card2).
    [Theory]
    [InlineData("Thieves", "Card0", 50, "")]
    [InlineData("Thieves", "SkipButton", 20, "")]
    [InlineData("ManOverboard", "Card1", 50, "")]
    [InlineData("Pirates", "Card2", 50, "damage_all")]
    public void ResponseCard(string card, string clicked, int goldAfter, string bonus) {
        // Only some hand cards are marked as responses with "* ": Salted Beef always, Rope only
        // for Man Overboard, Cannonade only for Pirates.
        StartMap(s => {
            s.gold = 50;
            s.mapCards.AddRange(new[] { "Cards/SaltedBeef", "Cards/Rope", "Cards/Cannonade" });
            s.mapUnresolvedCard = "Cards/" + card;
        });
        StepUntil(() => Shows("SkipButton"));
        Assert.True(Shows("Card0: * "));
        Assert.Equal(card == "ManOverboard", Shows("Card1: * "));
        Assert.Equal(bonus != "", Shows("Card2: * "));
        Player.Click(clicked);
        Player.Wait(1.5f);
        // Skipping Thieves costs 30 of the 50 gold, while answering with Salted Beef costs none. A
        // Cannonade against Pirates stores damage_all for the coming battle, and the save records
        // BattleLost ahead of it.
        Assert.Equal((goldAfter, 0, bonus), (Save.gold, Save.GetSkillItem("CardsDisabled"), BattleParams.mapCardBonus));
        Assert.Equal(bonus == "" ? BattleState.None : BattleState.BattleLost, Save.battleState);
        if (bonus == "") {
            Assert.Equal(States.MapTurnStart, State);
        }
        if (clicked == "Card0") {
            Assert.DoesNotContain("Cards/SaltedBeef", Save.mapCards);
        }
    }

    /// <summary>
    /// The ship starts on node 20 heading for 21. Without sirens, Buyer's Guide takes it on to node
    /// 24, a shop under the every-12th rule. With MoveCardsReversed at 2 it ends on 23 instead.
    /// </summary>
    [Theory, InlineData(0, 24), InlineData(2, 23)]
    public void MoveToShop(int sirens, int target) {
        StartMap(s => {
            s.mapPos = 20;
            s.mapTargetPos = 21;
            s.mapCards.Add("Cards/BuyersGuide");
            s.SetSkillItem("MoveCardsReversed", sirens);
        });
        Node(20).AssignType(NodeType.Normal);
        Node(22).AssignType(NodeType.Normal);
        Node(23).AssignType(NodeType.Treasure);
        var ship = Player.Find("Ship").GetComponent<MapShip>();
        // A ship restored mid-move stands on its saved node and faces the node it is heading for.
        Assert.Equal(Node(20).transform.position, ship.Position);
        Assert.Equal(Node(21).transform.position - Node(20).transform.position, ship.FacingDirection);
        Assert.True(Shows("Boss in 23"));
        // StatusSirens shows only while MoveCardsReversed is above 0.
        Assert.Equal(sirens > 0, Shows("StatusSirens"));
        StepUntil(() => State == States.CardSelect);
        Assert.Equal(21, Save.mapPos);
        Player.Click("Card0");
        StepUntil(() => Save.mapPos != 21);
        Assert.Equal(target, Save.mapPos);
    }

    // Closing the game keeps a move still sailing and then a drawn card for the next start.
    [Fact]
    public void CloseMidTurnAndResume() {
        // Both restarts pass this first start's data, yet they expect position 23 and an empty
        // hand. So the state saved on Close is what the restart reads.
        string data = StartMap(s => {
            s.mapPos = 20;
            s.mapTargetPos = 21;
            s.mapCards.Add("Cards/FullSail");
        });
        StepUntil(() => State == States.CardSelect);
        Player.Click("Card0");
        // Only one frame after the card is played, so the ship is still sailing when the game
        // closes.
        Player.Step();
        Player.Close();
        Game.Start("Map", null, data);
        StepUntil(() => Shows("DrawnCard: "));
        // The drawn card is read from its screen line, so the second restart can be checked to
        // show the same card rather than a new draw.
        string drawn = Player.Screen().Find(line => line.StartsWith("DrawnCard: "));
        Assert.Equal((23, 0), (Save.mapPos, Save.mapCards.Count));
        Player.Close();
        Game.Start("Map", null, data);
        StepUntil(() => Shows("DrawnCard: "));
        Assert.True(Shows(drawn));
        Assert.Equal(23, Save.mapPos);
    }

    /// <summary>
    /// Starting at 23 and heading for the shop at 24: the yes button shows a SHOP banner and loads
    /// the Shop level, while the no button stays on the map.
    /// </summary>
    [Theory, InlineData("ShopYesButton", "Shop"), InlineData("ShopNoButton", "Map")]
    public void ShopNode(string button, string level) {
        StartMap(s => {
            s.mapPos = 23;
            s.mapTargetPos = 24;
        });
        StepUntil(() => Shows("ShopText"));
        Player.Click(button);
        Player.Wait(.5f);
        Assert.Equal(level == "Shop", Shows("BannerText: SHOP"));
        Player.Wait(1.5f);
        Assert.Equal(level, Level);
        if (level != "Shop") {
            Assert.Equal(States.MapTurnStart, State);
        }
    }

    /// <summary>
    /// GhostShip starts a battle on board 4 against the Ghosts set. ExploreRuins starts a platform
    /// puzzle on board 1 with no enemy set. Either way the save records the loss before the Battle
    /// level loads.
    /// </summary>
    [Theory, InlineData("GhostShip", "BATTLE!", 4, false), InlineData("ExploreRuins", "EXPLORE!", 1, true)]
    public void BattleAndExplore(string card, string banner, int boardId, bool explore) {
        StartMap(s => s.mapUnresolvedCard = "Cards/" + card);
        TapToGoOn();
        Player.Wait(.5f);
        Assert.True(Shows("BannerText: " + banner));
        Assert.Equal(explore ? BattleState.PuzzleLost : BattleState.BattleLost, Save.battleState);
        StepUntil(() => Level == "Battle");
        Assert.Equal((boardId, explore, explore ? "" : "Ghosts"), (BattleParams.boardId, BattleParams.isExplore, BattleParams.enemySetId));
        Assert.Equal(explore, BattleParams.levelType == LevelType.PuzzlePlatforms);
    }

    /// <summary>
    /// Board 0 starts at 42, one node before its boss at 43.
    /// </summary>
    [Theory, InlineData(0, 42, 0), InlineData(5, 58, 6)]
    public void BossBattle(int board, int pos, int boardId) {
        StartMap(s => {
            s.mapBoard = board;
            s.mapPos = pos;
            // Only board 0 expects its boss dialog, and its event Dialog.PirateCove3 is set once
            // the dialog has shown.
            s.SetEvent("Dialog.Volcano3", true);
        });
        Player.Wait(1);
        Player.Click("DiceButton");
        StepUntil(() => Shows("BannerText: BOSS BATTLE!"));
        Assert.Equal(BattleState.BossBattleLost, Save.battleState);
        StepUntil(() => Level != "Map");
        Player.Step();
        Assert.Equal((boardId, GM.BOSS_LEVELS[board]), (BattleParams.boardId, BattleParams.levelId));
        Assert.Equal(board == 0, Shows("DialogText: The cove's boss waits."));
        Player.Tap();
        StepUntil(() => Level == "Battle");
        Assert.Equal(board == 0, Save.GetEvent("Dialog.PirateCove3"));
    }

    /// <summary>
    /// Every debug button passes through the Loading level. The explore button sets isExplore, and
    /// skip-to-boss stays on Map two nodes from the boss.
    /// </summary>
    [Theory]
    [InlineData("DebugShopButton", "Shop")]
    [InlineData("DebugBattleButton", "Battle")]
    [InlineData("DebugExploreButton", "Battle")]
    [InlineData("DebugSkipToBossButton", "Map")]
    public void DebugButtons(string button, string level) {
        StartMap();
        Player.Wait(1);
        Player.Click(button);
        Player.Wait(2);
        Assert.Equal((level, button.Contains("Explore")), (Level, BattleParams.isExplore));
        Assert.Contains("level: Loading", Game.printed);
        Assert.Equal(level == "Map", Shows("Boss in 2"));
    }

    /// <summary>
    /// The start banner stays for at least one second and is gone half a second later. A banner
    /// with a dice bonus plays the DiceBonus sound, stays until a tap and is gone half a second
    /// after it.
    /// </summary>
    [Fact]
    public void Banner() {
        StartMap();
        StepUntil(() => Shows("BannerText: SET SAIL!"));
        Player.Wait(1);
        Assert.True(Shows("BannerText: SET SAIL!"));
        Player.Wait(.5f);
        Assert.False(Shows("BannerText"));
        MapManager.I.mapUI.bannerUI.ShowWithDiceBonus("A", "B");
        Player.Wait(3);
        Assert.True(Shows("BannerText: A") && Shows("DiceBonusText: B"));
        Assert.Contains("sound: DiceBonus", Game.printed);
        Player.Tap();
        Player.Wait(.5f);
        Assert.False(Shows("BannerText"));
    }
}
