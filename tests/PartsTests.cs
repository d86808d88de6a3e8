/*
 * Exercises small scene components and static helpers in isolation: RunScene registers a throwaway
 * scene named "T", and starting it runs the build lambda, so the built objects are captured in
 * local variables before any assertion reads them. The pool tests share MakePool, which builds
 * either a coin pool or a gem pool of size three under the object "P" and hands back its SpawnNext
 * delegate. The other tests cover self-destroying effects, font localization, outline vertex
 * generation, grid path finding and the bit, random, list and enum helpers.
 */
using System;
using System.Linq;
using EpPathFinding.cs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;
using static ClassUtils;

public class PartsTests {
    /// <summary>
    /// Game.Start runs the build action, so callers read what it built through closure variables
    /// once this returns. Every test uses the same scene name.
    /// </summary>
    static void RunScene(Action build) {
        Player.Register("T", build);
        Game.Start("T");
    }

    /// <summary>
    /// The returned delegate is assigned inside the build lambda, so it is null until RunScene has
    /// run. Both branches use poolSize 3, which PoolReuses depends on to force reuse on the fourth
    /// spawn.
    /// </summary>
    static Func<Vector3, Component> MakePool(bool coins) {
        Func<Vector3, Component> spawnNext = null;
        RunScene(() => {
            if (coins) {
                var pool = Make<GoldCoinPool>("P", null);
                pool.poolSize = 3;
                pool.goldCoinPrefab = Make<BattleGoldCoin>("C", null);
                spawnNext = pool.SpawnNext;
            } else {
                var pool = Make<BattleGemPool>("P", null);
                pool.poolSize = 3;
                pool.battleGemPrefab = Make<BattleGem>("C", null);
                spawnNext = pool.SpawnNext;
            }
            Player.Prefab(Player.Find("C"));
        });
        return spawnNext;
    }

    [Theory, InlineData(false), InlineData(true)]
    public void PoolSpawnsOne(bool coins) {
        // Spawning at (1,1,1) must leave exactly one active child under "P", so the pool's other
        // slots must start inactive.
        var spawned = MakePool(coins)(Vector3.one);
        Assert.Equal(1, Player.Find("P").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        Assert.True(spawned.gameObject.activeSelf);
        Assert.Equal(Vector3.one, spawned.transform.position);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void PoolReuses(bool coins) {
        var spawn = MakePool(coins);
        var up = Vector3.up;
        // Three spawns fill all three slots. The fourth, at -up, must hand back the first object
        // and move it while it stays active.
        var first = spawn(up);
        spawn(up);
        var third = spawn(up);
        Assert.Same(first, spawn(-up));
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal(-up, first.transform.position);
        // After that wrap, plain rotation would pick the second object next. Getting the third
        // back shows that an inactive slot is chosen before rotation order.
        third.gameObject.SetActive(false);
        Assert.Same(third, spawn(up));
    }

    [Fact]
    public void Autodestruct() {
        // Unity's bool conversion on a destroyed GameObject gives false. So the && check means all
        // three objects are still alive at 0.5 s, and the || check means all three are gone by 2
        // s.
        GameObject particles = null, spine = null, tk2d = null;
        RunScene(() => {
            particles = Obj("P", null);
            particles.AddComponent<AutodestructParticleSystem>();
            spine = Obj("S", null);
            spine.AddComponent<SkeletonAnimation>().AnimationName = "Hit";
            tk2d = Obj("K", null);
            tk2d.AddComponent<AutodestructTK2DAnim>();
            var animator = tk2d.GetComponent<tk2dSpriteAnimator>();
            animator.playAutomatically = true;
            animator.DefaultClip = new tk2dSpriteAnimationClip { frames = 20 };
            spine.AddComponent<AutodestructSpineAnim>();
        });
        Player.Wait(.5f);
        Assert.True(particles && spine && tk2d);
        Player.Wait(1.5f);
        Assert.False(particles || spine || tk2d);
    }

    [Fact]
    public void OnlyDeactivate() {
        GameObject effect = null;
        RunScene(() => {
            effect = Obj("P", null);
            // With OnlyDeactivate the object must survive but end up inactive. Reactivating it
            // checks that the same thing happens again on every enable.
            effect.AddComponent<AutodestructParticleSystem>().OnlyDeactivate = true;
        });
        Player.Wait(2);
        Assert.True(effect && !effect.activeSelf);
        effect.SetActive(true);
        Player.Wait(2);
        Assert.False(effect.activeSelf);
    }

    [Fact]
    public void SceneHelpers() {
        Animation animation = null;
        Renderer renderer = null;
        Transform hacked = null;
        RunScene(() => {
            animation = Make<Animation>("W", null);
            // The clip is 2 s long. The assertions below expect Animation_Offset to start it at a
            // time in (0, 2] and at a speed in [0.8, 1.4] other than exactly 1.
            animation["Wave"].length = 2;
            animation.gameObject.AddComponent<Animation_Offset>();
            var sorting = Make<ParticleSystemSortingLayer>("S", null);
            sorting.sortingLayerName = "FX";
            sorting.sortingOrder = 5;
            renderer = sorting.renderer;
            hacked = Make<PositionUIHack>("H", null).transform;
            // This position is set during build. The test expects PositionUIHack to have put it
            // back to the origin by the time the scene has started.
            hacked.position = Vector3.one;
        });
        var wave = animation["Wave"];
        Assert.True(wave.time > 0 && wave.time <= 2);
        Assert.InRange(wave.speed, .8f, 1.4f);
        Assert.NotEqual(1f, wave.speed);
        Assert.Equal(("FX", 5), (renderer.sortingLayerName, renderer.sortingOrder));
        Assert.Equal(Vector3.zero, hacked.position);
    }

    [Fact]
    public void TextFonts() {
        Text text = null, language = null;
        ChangeHeightIfNotEnglish changer = null;
        var font = new Font();
        RunScene(() => {
            GM.L.Language = "DE";
            // German with a size factor of 1.2 and line spacing 1.5. The font sizes below are
            // checked against these numbers.
            GM.L.localizedFontSettings = new LanguageManager.FontSettings { font = font, fontSize = 1.2f, lineSpacing = 1.5f };
            var canvas = Make<LocalizeTextFont>("C", null).transform;
            text = Txt("A", canvas, "x");
            language = Txt("LanguageButtonText", Obj("O", canvas).transform, "y");
            language.fontSize = 20;
            text.fontSize = 20;
            language.supportRichText = false;
            // The language button text sits under an inactive parent, but it must still receive
            // the font, so the component reaches inactive children.
            language.transform.parent.gameObject.SetActive(false);
            changer = Make<ChangeHeightIfNotEnglish>("D", canvas);
            changer.newHeight = 40;
            Txt("G", null, "").gameObject.AddComponent<DebugText>();
        });
        Assert.True(text.font == font && language.font == font);
        // The language button goes from 20 to 24, which is 20 × 1.2, and gets line spacing 1.5.
        // The ordinary text is expected at 26.
        Assert.Equal((26, 24, 1.5f), (text.fontSize, language.fontSize, language.lineSpacing));
        // LocalizeTextFont must remove itself from "C" once it has applied the fonts.
        Assert.Null(Player.Find("C").GetComponent<LocalizeTextFont>());
        // The new height of 40 scaled by 1.2 gives 48, compared to three decimal places.
        Assert.Equal(48, ((RectTransform)changer.transform).sizeDelta.y, 3);
        DebugText.Log("a");
        DebugText.Log(7);
        // After two logs, only the latest value shows, prefixed with the object's name "G".
        Assert.True(Game.Shows("G: 7"));
    }

    [Fact]
    public void TitleFont() {
        Game.Start("Title");
        var font = new Font();
        GM.L.localizedFontSettings = new LanguageManager.FontSettings { font = font };
        var canvas = Player.Find("Canvas");
        canvas.AddComponent<LocalizeTextFont>();
        // Added at run time on the real Title canvas, the component must change every Text,
        // inactive ones included, except exactly one, which must be LanguageButtonText.
        var skipped = Assert.Single(canvas.GetComponentsInChildren<Text>(true), t => t.font != font);
        Assert.Equal("LanguageButtonText", skipped.name);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void ResetFont(bool reset) {
        Text text = null;
        RunScene(() => text = Txt("T", null, "x"));
        GM.L.localizedFontSettings.needsReset = reset;
        // A non-null characterInfo array marks the font. ResetFont must null it only when
        // needsReset is set.
        text.font = new Font { characterInfo = new CharacterInfo[1] };
        text.ResetFont();
        Assert.Equal(reset, text.font.characterInfo == null);
    }

    [Theory, InlineData(false, 1), InlineData(true, 1.25f)]
    public void Outline(bool bestFit, float offset) {
        NicerOutline outline = null;
        RunScene(() => {
            var text = Txt("O", null, "x");
            text.resizeTextForBestFit = bestFit;
            text.resizeTextMaxSize = 5;
            outline = text.gameObject.AddComponent<NicerOutline>();
        });
        // Two identical input vertices must become 18. The first 16 are eight shadow copies of the
        // pair, with a red channel of 0, and the two originals follow unchanged.
        var vertex = new UIVertex { color = new Color32(9, 9, 9, 255) };
        var vertices = new[] { vertex, vertex }.ToList();
        outline.ModifyVertices(vertices);
        Assert.Equal(18, vertices.Count);
        Assert.Equal(new[] { vertex, vertex }, vertices.Skip(16));
        Assert.All(vertices.Take(16), v => Assert.Equal(0, v.color.r));
        // Taking every even index picks the first vertex of each copied pair, so there is one
        // position per shadow. All eight must be distinct and lie on the square ring at the
        // expected offset: 1 normally, 1.25 with best fit.
        var shadows = Enumerable.Range(0, 8).Select(i => vertices[2 * i].position);
        Assert.Equal(8, shadows.Distinct().Count(p => Math.Max(Math.Abs(p.x), Math.Abs(p.y)) == offset));
    }

    /// <summary>
    /// Blocked cells are written as two digits, x then y, on a 5×5 grid starting from (0,0). A wall
    /// at x=2 for y 0..3 forces the path (0,0),(1,1),(1,2),(1,3),(2,4),(3,3),(3,2),(3,1),(4,0),
    /// which is 9 nodes. Reaching (1,1) takes 2 nodes, so the start is included. Blocking (1,0) and
    /// (0,1) must give an empty path, so a diagonal step between two blocked neighbours is refused.
    /// </summary>
    [Theory, InlineData("20;21;22;23", 4, 0, 9), InlineData("10", 1, 1, 2), InlineData("10;01", 4, 4, 0)]
    public void PathFinding(string blocked, int x, int y, int length) {
        var finder = new PathFinderHelper(5, 5);
        foreach (string cell in blocked.Split(';')) {
            finder.grid.SetWalkableAt(cell[0] - '0', cell[1] - '0', false);
        }
        var path = finder.findPath(new Coord(0, 0), new Coord(x, y));
        Assert.Equal(length, path.Count);
        // Consecutive nodes must be exactly one king move apart, which allows diagonal steps.
        for (int i = 1; i < length; i++) {
            Assert.Equal(1, Math.Max(Math.Abs(path[i].x - path[i - 1].x), Math.Abs(path[i].y - path[i - 1].y)));
        }
        if (length > 0) {
            Assert.Equal(new Coord(x, y), path.Last());
        }
    }

    [Fact]
    public void Utils() {
        // Setting bit 3 on 1 gives 1 | 8 = 9.
        int mask = SetBitmaskAtIndex(1, 3);
        Assert.Equal((9, true, false), (mask, BitmaskSetAtIndex(mask, 3), BitmaskSetAtIndex(mask, 2)));
        var random = new System.Random(1);
        // Both generators use seed 1, so NextFloat(2, 5) must equal the first NextDouble scaled by
        // 3 and shifted by 2.
        Assert.Equal((float)new System.Random(1).NextDouble() * 3 + 2, random.NextFloat(2, 5));
        var list = Enumerable.Range(0, 20).ToList();
        Assert.Contains(list.PickRandom(), list);
        Assert.Contains(list.PickRandom(random), list);
        var shuffled = list.ToList();
        shuffled.Shuffle();
        var seeded = list.ToList();
        seeded.Shuffle(random);
        // For 20 elements, both shuffles must change the order while keeping exactly the same
        // values.
        foreach (var result in new[] { shuffled, seeded }) {
            Assert.NotEqual(list, result);
            Assert.Equal(list, result.Order());
        }
        Assert.Equal(MapNode.Type.Shop, ParseEnum<MapNode.Type>("Shop"));
        Assert.Equal(7, GetEnumValues<MapNode.Type>().Count());
        // Pixel (1, 2) is the last pixel of a 2×3 texture, so it checks that the whole texture is
        // filled.
        Assert.Equal(Color.red, MakeTex(2, 3, Color.red).GetPixel(1, 2));
        Assert.Equal(19, list.Last1());
    }

    [Fact]
    public void ShuffleRange() {
        var list = Enumerable.Range(0, 10).ToList();
        // Only the five elements from index 3 (values 3..7) may move. With seed 2 the first of
        // them must end up different.
        list.ShuffleRange(3, 5, new System.Random(2));
        Assert.Equal(new[] { 0, 1, 2, 8, 9 }, list.Except(list.GetRange(3, 5)));
        Assert.NotEqual(3, list[3]);
    }

    [Fact]
    public void EnumAndBits() {
        Assert.Equal(MapNode.Type.Boss, ParseEnum<MapNode.Type>("bOSS"));
        // Parsing ignores case, and an unknown name throws ArgumentException.
        Assert.Throws<ArgumentException>(() => ParseEnum<MapNode.Type>("Nope"));
        Assert.True(BitmaskSetAtIndex(SetBitmaskAtIndex(0, 31), 31));
        // Index 32 is expected to land on bit 0, which matches C# masking an int shift count to
        // its low five bits.
        Assert.True(BitmaskSetAtIndex(SetBitmaskAtIndex(0, 32), 0));
    }
}
