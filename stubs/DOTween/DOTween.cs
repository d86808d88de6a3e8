// Stand-in for DOTween (DG.Tweening): tweens and sequences run over game time by a hidden driver.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    /// <summary>
    /// Only five of DOTween's many eases exist here; any other ease name cannot be set.
    /// </summary>
    public enum Ease { Linear, InOutSine, OutQuad, OutCubic, InCubic }

    public class Tween {
        internal static List<Tween> all = new List<Tween>();
        static GameObject _driver;
        internal float dur, pos, at;
        internal bool playing = true, back, autoKill = true;
        internal Ease ease = Ease.OutQuad;
        internal Action onComplete, onRewind, init;
        internal Action<float> apply;
        internal List<Tween> kids;

        internal Tween(float d) {
            dur = d;
            if (_driver == null) {
                all.Clear();
                UnityEngine.Object.DontDestroyOnLoad(_driver = new GameObject("[DOTween]"));
                _driver.AddComponent<Driver>();
            }
            all.Add(this);
        }

        bool Alive { get { return all.Contains(this); } }

        float Eval(float t) {
            t /= dur;
            if (ease == Ease.InOutSine) t = 0.5f - 0.5f * (float)Math.Cos(Math.PI * t);
            else if (ease == Ease.OutQuad) t = t * (2 - t);
            else if (ease == Ease.OutCubic) t = 1 + (t - 1) * (t - 1) * (t - 1);
            else if (ease == Ease.InCubic) t = t * t * t;
            return dur * t;
        }

        // As DOTween: start values taken on first use; children the (eased) time crossed follow in order.
        internal void Goto(float to) {
            to = to < 1e-4f ? 0 : to > dur - 1e-4f ? dur : to;
            float from = pos, a = Eval(from), b = Eval(to);
            pos = to;
            if (init != null) {
                init();
                init = null;
            }
            if (kids == null) {
                apply(b / dur);
            } else {
                for (int i = 0; i < kids.Count; i++) {
                    var k = kids[b < a ? kids.Count - 1 - i : i];
                    if (k.at <= Math.Max(a, b) && k.at + k.dur >= Math.Min(a, b)) k.Goto(b - k.at);
                }
            }
            if (back ? to <= 0 : to >= dur) playing = false;
            if (to <= 0 && from > 0 && onRewind != null) onRewind();
            if (to >= dur && from < dur) {
                if (onComplete != null) onComplete();
                if (autoKill) all.Remove(this);
            }
        }

        /// <summary>
        /// Returns nothing, whereas DOTween's Pause returns the tween so calls can chain.
        /// </summary>
        public void Pause() { playing = false; }
        public void PlayForward() {
            back = false;
            playing |= Alive && pos < dur;
        }
        public void PlayBackwards() {
            back = true;
            playing |= Alive && pos > 0;
        }
        /// <summary>
        /// includeDelay is ignored because tweens here have no delay, while DOTween replays a set
        /// delay when it is true.
        /// </summary>
        public void Restart(bool includeDelay = true) {
            back = false;
            if (pos > 0 || init != null) Goto(0);
            playing = Alive;
        }
        public void Complete() {
            if (pos < dur) Goto(dur);
            playing = false;
        }
        public bool IsPlaying() { return playing && Alive; }
        public CustomYieldInstruction WaitForCompletion() { return new Wait { f = () => Alive && pos < dur }; }
        public CustomYieldInstruction WaitForRewind() { return new Wait { f = () => Alive && pos > 0 }; }

        class Wait : CustomYieldInstruction {
            internal Func<bool> f;
            public override bool keepWaiting { get { return f(); } }
        }

        class Driver : MonoBehaviour {
            void Update() {
                foreach (var t in all.ToArray()) if (t.playing) t.Goto(t.pos + (t.back ? -1 : 1) * Time.deltaTime);
            }
        }
    }

    public class Sequence : Tween {
        internal Sequence() : base(0) {
            kids = new List<Tween>();
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t) { return Insert(dur, t); }
        public Sequence AppendInterval(float d) {
            dur += d;
            return this;
        }
        public Sequence Insert(float at, Tween t) {
            all.Remove(t);
            kids.Add(t);
            t.at = at;
            t.playing = t.autoKill = false;
            dur = Math.Max(dur, at + t.dur);
            return this;
        }
    }

    public static class DOTween {
        public static Sequence Sequence() { return new Sequence(); }
        public static Tween To(Func<float> get, Action<float> set, float end, float d) {
            return To(() => new Vector3(get(), 0, 0), v => set(v.x), Vector3.right * end, d);
        }
        internal static Tween To(Func<Vector3> get, Action<Vector3> set, Vector3 end, float d) {
            var s = end;
            return new Tween(d) { init = () => s = get(), apply = e => set(s + (end - s) * e) };
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetAutoKill<T>(this T t, bool b) where T : Tween {
            t.autoKill = b;
            return t;
        }
        public static T SetEase<T>(this T t, Ease e) where T : Tween {
            t.ease = e;
            return t;
        }
        public static T OnComplete<T>(this T t, Action a) where T : Tween {
            t.onComplete = a;
            return t;
        }
        public static T OnRewind<T>(this T t, Action a) where T : Tween {
            t.onRewind = a;
            return t;
        }
    }

    public static class ShortcutExtensions {
        public static Tween DOFade(this CanvasGroup c, float end, float d) { return DOTween.To(() => c.alpha, v => c.alpha = v, end, d); }
        public static Tween DOAnchorPos(this RectTransform t, Vector2 end, float d) { return DOTween.To(() => t.anchoredPosition, v => t.anchoredPosition = v, end, d); }
        public static Tween DOScale(this Transform t, Vector3 end, float d) { return DOTween.To(() => t.localScale, v => t.localScale = v, end, d); }
        public static Tween DOMove(this Transform t, Vector3 end, float d) { return DOTween.To(() => t.position, v => t.position = v, end, d); }
        // Starts from the equivalent angles nearest the end: the short way round.
        public static Tween DORotate(this Transform t, Vector3 end, float d) {
            return DOTween.To(() => {
                var s = t.eulerAngles - end;
                return end + new Vector3(W(s.x), W(s.y), W(s.z));
            }, v => t.eulerAngles = v, end, d);
        }
        static float W(float a) {
            a %= 360;
            return a > 180 ? a - 360 : a < -180 ? a + 360 : a;
        }
    }
}
