using System;
using System.Linq;
using EpPathFinding.cs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;
using static ClassUtils;
using N = MapNode.Type;

public class PartsTests {
	static void Run(Action b) { Player.Register("T", b); Game.Start("T"); }
	static Func<Vector3, Component> Pool(bool c) {
		Func<Vector3, Component> f = null;
		Run(() => {
			if (c) { var p = Make<GoldCoinPool>("P", null); p.poolSize = 3; p.goldCoinPrefab = Make<BattleGoldCoin>("C", null); f = p.SpawnNext; }
			else { var p = Make<BattleGemPool>("P", null); p.poolSize = 3; p.battleGemPrefab = Make<BattleGem>("C", null); f = p.SpawnNext; }
			Player.Prefab(Player.Find("C"));
		});
		return f;
	}
	[Theory, InlineData(false), InlineData(true)]
	public void Pools(bool c) {
		var a = Pool(c)(Vector3.one);
		Assert.Equal(1, Player.Find("P").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		Assert.True(a.gameObject.activeSelf && a.transform.position == Vector3.one);
	}
	[Theory, InlineData(false), InlineData(true)]
	public void Reuse(bool c) {
		var f = Pool(c);
		var v = Vector3.up;
		var a = f(v); f(v); var b = f(v);
		Assert.Same(a, f(-v));
		Assert.True(a.gameObject.activeSelf && a.transform.position == -v);
		b.gameObject.SetActive(false);
		Assert.Same(b, f(v));
	}
	[Fact]
	public void Effects() {
		GameObject p = null, s = null, k = null;
		Run(() => {
			(p = Obj("P", null)).AddComponent<AutodestructParticleSystem>();
			(s = Obj("S", null)).AddComponent<SkeletonAnimation>().AnimationName = "Hit";
			(k = Obj("K", null)).AddComponent<AutodestructTK2DAnim>();
			var a = k.GetComponent<tk2dSpriteAnimator>();
			a.playAutomatically = true;
			a.DefaultClip = new tk2dSpriteAnimationClip { frames = 20 };
			s.AddComponent<AutodestructSpineAnim>();
		});
		Player.Wait(.5f);
		Assert.True(p && s && k);
		Player.Wait(1.5f);
		Assert.False(p || s || k);
	}
	[Fact]
	public void OnlyDeactivate() {
		GameObject g = null;
		Run(() => (g = Obj("P", null)).AddComponent<AutodestructParticleSystem>().OnlyDeactivate = true);
		Player.Wait(2);
		Assert.True(g && !g.activeSelf);
		g.SetActive(true);
		Player.Wait(2);
		Assert.False(g.activeSelf);
	}
	[Fact]
	public void Scene() {
		Animation n = null; Renderer r = null; Transform t = null;
		Run(() => {
			n = Make<Animation>("W", null); n["Wave"].length = 2; n.gameObject.AddComponent<Animation_Offset>();
			var s = Make<ParticleSystemSortingLayer>("S", null); s.sortingLayerName = "FX"; s.sortingOrder = 5; r = s.renderer;
			t = Make<PositionUIHack>("H", null).transform; t.position = Vector3.one;
		});
		var w = n["Wave"];
		Assert.True(w.time > 0 && w.time <= 2 && w.speed >= .8f && w.speed <= 1.4f && w.speed != 1);
		Assert.True(r.sortingLayerName == "FX" && r.sortingOrder == 5 && t.position == Vector3.zero);
	}
	[Fact]
	public void Texts() {
		Text a = null, b = null; ChangeHeightIfNotEnglish d = null; var f = new Font();
		Run(() => {
			GM.L.Language = "DE";
			GM.L.localizedFontSettings = new LanguageManager.FontSettings { font = f, fontSize = 1.2f, lineSpacing = 1.5f };
			var c = Make<LocalizeTextFont>("C", null).transform;
			a = Txt("A", c, "x");
			b = Txt("LanguageButtonText", Obj("O", c).transform, "y");
			a.fontSize = b.fontSize = 20;
			b.supportRichText = false;
			b.transform.parent.gameObject.SetActive(false);
			(d = Make<ChangeHeightIfNotEnglish>("D", c)).newHeight = 40;
			Txt("G", null, "").gameObject.AddComponent<DebugText>();
		});
		Assert.True(a.font == f && b.font == f && a.fontSize == 26 && b.fontSize == 24 && b.lineSpacing == 1.5f);
		Assert.Null(Player.Find("C").GetComponent<LocalizeTextFont>());
		Assert.Equal(48, ((RectTransform)d.transform).sizeDelta.y, 3);
		DebugText.Log("a"); DebugText.Log(7);
		Assert.True(Game.Shows("G: 7"));
	}
	[Fact]
	public void TitleFont() {
		Game.Start("Title");
		var f = new Font();
		GM.L.localizedFontSettings = new LanguageManager.FontSettings { font = f };
		var c = Player.Find("Canvas");
		c.AddComponent<LocalizeTextFont>();
		Assert.Equal("LanguageButtonText", Assert.Single(c.GetComponentsInChildren<Text>(true), t => t.font != f).name);
	}
	[Theory, InlineData(false), InlineData(true)]
	public void ResetFont(bool reset) {
		Text t = null;
		Run(() => t = Txt("T", null, "x"));
		GM.L.localizedFontSettings.needsReset = reset;
		t.font = new Font { characterInfo = new CharacterInfo[1] };
		t.ResetFont();
		Assert.Equal(reset, t.font.characterInfo == null);
	}
	[Theory, InlineData(false, 1), InlineData(true, .5f)]
	public void Outline(bool b, float s) {
		NicerOutline o = null;
		Run(() => {
			var t = Txt("O", null, "x");
			t.resizeTextForBestFit = b; t.resizeTextMaxSize = 61; t.cachedTextGenerator.fontSizeUsedForBestFit = 30;
			o = t.gameObject.AddComponent<NicerOutline>();
		});
		var u = new UIVertex { color = new Color32(9, 9, 9, 255) };
		var v = new[] { u, u }.ToList();
		o.ModifyVertices(v);
		Assert.Equal(18, v.Count);
		Assert.Equal(new[] { u, u }, v.Skip(16));
		Assert.All(v.Take(16), x => Assert.Equal(0, x.color.r));
		Assert.Equal(8, Enumerable.Range(0, 8).Select(i => v[2 * i].position).Distinct().Count(p => Math.Max(Math.Abs(p.x), Math.Abs(p.y)) == s));
	}
	[Theory, InlineData("20;21;22;23", 4, 0, 9), InlineData("10", 1, 1, 2), InlineData("10;01", 4, 4, 0)]
	public void PathFinding(string blocked, int x, int y, int n) {
		var g = new PathFinderHelper(5, 5);
		foreach (var c in blocked.Split(';')) g.grid.SetWalkableAt(c[0] - '0', c[1] - '0', false);
		var p = g.findPath(new Coord(0, 0), new Coord(x, y));
		Assert.Equal(n, p.Count);
		for (int i = 1; i < n; i++) Assert.Equal(1, Math.Max(Math.Abs(p[i].x - p[i - 1].x), Math.Abs(p[i].y - p[i - 1].y)));
		if (n > 0) Assert.Equal(new Coord(x, y), p.Last());
	}
	[Fact]
	public void Utils() {
		int m = SetBitmaskAtIndex(1, 3);
		Assert.True(m == 9 && BitmaskSetAtIndex(m, 3) && !BitmaskSetAtIndex(m, 2));
		var r = new System.Random(1);
		Assert.Equal((float)new System.Random(1).NextDouble() * 3 + 2, r.NextFloat(2, 5));
		var l = Enumerable.Range(0, 20).ToList();
		Assert.True(l.Contains(l.PickRandom()) && l.Contains(l.PickRandom(r)));
		var s = l.ToList(); s.Shuffle();
		var q = l.ToList(); q.Shuffle(r);
		foreach (var x in new[] { s, q }) Assert.True(!l.SequenceEqual(x) && l.SequenceEqual(x.Order()));
		Assert.Equal(N.Shop, ParseEnum<N>("Shop"));
		Assert.Equal(7, GetEnumValues<N>().Count());
		Assert.Equal(Color.red, MakeTex(2, 3, Color.red).GetPixel(1, 2));
		Assert.Equal(19, l.Last1());
	}
	[Fact]
	public void ShuffleRange() {
		var l = Enumerable.Range(0, 10).ToList();
		l.ShuffleRange(3, 5, new System.Random(2));
		Assert.Equal(new[] { 0, 1, 2, 8, 9 }, l.Except(l.GetRange(3, 5)));
		Assert.NotEqual(3, l[3]);
	}
	[Fact]
	public void EnumAndBits() {
		Assert.Equal(N.Boss, ParseEnum<N>("bOSS"));
		Assert.Throws<ArgumentException>(() => ParseEnum<N>("Nope"));
		Assert.False(BitmaskSetAtIndex(SetBitmaskAtIndex(0, 31), 31));
		Assert.True(BitmaskSetAtIndex(SetBitmaskAtIndex(0, 32), 0));
	}
}
