// Stand-in for DOTween (DG.Tweening): the DO... shortcuts on Transform, RectTransform, Material, SpriteRenderer, Image and TMP_Text.
using System;
using System.Globalization;
using System.Text;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public static class ShortcutExtensions {
        /// <summary>
        /// A fixed seed makes every shake repeat the same offsets from one run to the next, unlike
        /// DOTween, whose shakes vary between runs.
        /// </summary>
        static readonly System.Random rng = new System.Random(1234);

        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, Func<Vector3> read, Action<Vector3> write, Vector3 end, float duration) =>
            DOTween.Create<Vector3, Vector3, VectorOptions>(target, read, write, Ops.V3, end, duration);

        // A writer that only changes one axis (0 = x, 1 = y, 2 = z) of a Vector3 property.
        internal static Action<Vector3> Axis(Func<Vector3> get, Action<Vector3> set, int axis) => v => {
            var p = get();
            if (axis == 0) p.x = v.x; else if (axis == 1) p.y = v.y; else p.z = v.z;
            set(p);
        };
        static Vector3 On(int axis, float f) => axis == 0 ? new Vector3(f, 0, 0) : axis == 1 ? new Vector3(0, f, 0) : new Vector3(0, 0, f);

        static TweenerCore<Vector3, Vector3, VectorOptions> Move(Transform t, bool local, int axis, Vector3 end, float duration) {
            Func<Vector3> get = local ? () => t.localPosition : () => t.position;
            Action<Vector3> set = local ? v => t.localPosition = v : v => t.position = v;
            return V3(t, get, axis < 0 ? set : Axis(get, set, axis), end, duration);
        }

        /// <summary>
        /// The snapping flag is ignored here and in every other shortcut in this stub that takes
        /// it, unlike DOTween, which rounds the tweened values to whole numbers when the flag is
        /// true.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, false, -1, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) => Move(target, false, 0, On(0, endValue), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) => Move(target, false, 1, On(1, endValue), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false) => Move(target, false, 2, On(2, endValue), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, true, -1, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) => Move(target, true, 0, On(0, endValue), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) => Move(target, true, 1, On(1, endValue), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) => Move(target, true, 2, On(2, endValue), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration) =>
            V3(target, () => target.localScale, Axis(() => target.localScale, v => target.localScale = v, 0), On(0, endValue), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration) =>
            V3(target, () => target.localScale, Axis(() => target.localScale, v => target.localScale = v, 1), On(1, endValue), duration);

        // Euler changes taken the short way round on each axis (RotateMode.Fast).
        static readonly Ops<Vector3> ShortEuler = new Ops<Vector3> {
            Add = (a, b) => a + b, Mul = (a, f) => a * f, Dist = (a, b) => (a - b).magnitude,
            Sub = (a, b) => new Vector3(Wrap(a.x - b.x), Wrap(a.y - b.y), Wrap(a.z - b.z)),
        };
        static float Wrap(float d) { d %= 360; if (d > 180) d -= 360; else if (d < -180) d += 360; return d; }

        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(Transform t, bool local, Vector3 end, float duration, RotateMode mode) {
            Func<Quaternion> get = local ? () => t.localRotation : () => t.rotation;
            Action<Quaternion> set = local ? q => t.localRotation = q : q => t.rotation = q;
            TweenerCore<Quaternion, Vector3, QuaternionOptions> tw;
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd) {
                Quaternion from = Quaternion.identity;
                bool world = mode == RotateMode.WorldAxisAdd;
                tw = DOTween.Create<Quaternion, Vector3, QuaternionOptions>(t, () => Vector3.zero,
                    v => set(world ? Quaternion.Euler(v) * from : from * Quaternion.Euler(v)), Ops.V3, end, duration);
                tw.onStartup = () => from = get();
                tw.isRelative = true;
            } else {
                tw = DOTween.Create<Quaternion, Vector3, QuaternionOptions>(t, () => get().eulerAngles, v => set(Quaternion.Euler(v)),
                    mode == RotateMode.Fast ? ShortEuler : Ops.V3, end, duration);
            }
            tw.getter = () => get();
            tw.setter = q => set(q);
            tw.plugOptions.rotateMode = mode;
            return tw;
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, false, endValue, duration, mode);
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, true, endValue, duration, mode);

        // Punch and shake: a path of offsets around the start value that ends back on it.
        static Tweener Path(Transform t, Func<Vector3> get, Action<Vector3> set, Func<Vector3[]> makePath, float duration) {
            Vector3[] path = null;
            var tw = V3(t, get, set, Vector3.zero, duration);
            tw.ops = new Ops<Vector3> { Add = (a, b) => a + b, Sub = (a, b) => Vector3.zero, Mul = (a, f) => a * f, Dist = (a, b) => 0 };
            tw.onStartup = () => path = makePath();
            tw.custom = (start, eased) => path == null ? start : start + PathAt(path, eased);
            return tw;
        }

        static Vector3 PathAt(Vector3[] p, float t) {
            int segs = p.Length - 1;
            if (t <= 0) return p[0];
            if (t >= 1) return p[segs];
            float f = t * segs;
            int i = Math.Min((int)f, segs - 1);
            return p[i] + (p[i + 1] - p[i]) * (f - i);
        }

        static Func<Vector3[]> PunchPath(Vector3 punch, float duration, int vibrato, float elasticity) => () => {
            int n = Math.Max(2, (int)(vibrato * duration));
            if (elasticity < 0) elasticity = 0; else if (elasticity > 1) elasticity = 1;
            var p = new Vector3[n + 1];
            p[0] = Vector3.zero;
            for (int i = 1; i < n; i++) {
                float amp = 1 - (float)(i - 1) / n;
                p[i] = i % 2 == 1 ? punch * amp : punch * (-amp * elasticity);
            }
            p[n] = Vector3.zero;
            return p;
        };

        static Func<Vector3[]> ShakePath(Vector3 strength, float duration, int vibrato, float randomness, bool fadeOut) => () => {
            int n = Math.Max(2, (int)(vibrato * duration));
            var p = new Vector3[n + 1];
            p[0] = Vector3.zero;
            double angle = rng.NextDouble() * 360;
            for (int i = 1; i < n; i++) {
                float amp = fadeOut ? 1 - (float)(i - 1) / n : 1;
                if (i > 1) angle += 180 + (rng.NextDouble() * 2 - 1) * randomness;
                double r = angle * Math.PI / 180;
                float zr = (float)(rng.NextDouble() * 2 - 1);
                p[i] = new Vector3(strength.x * (float)Math.Cos(r), strength.y * (float)Math.Sin(r), strength.z * zr) * amp;
            }
            p[n] = Vector3.zero;
            return p;
        };

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false) =>
            Path(target, () => target.localPosition, v => target.localPosition = v, PunchPath(punch, duration, vibrato, elasticity), duration);
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Path(target, () => target.localScale, v => target.localScale = v, PunchPath(punch, duration, vibrato, elasticity), duration);
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Path(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), PunchPath(punch, duration, vibrato, elasticity), duration);

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            target.DOShakePosition(duration, new Vector3(strength, strength, 0), vibrato, randomness, snapping, fadeOut);
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            Path(target, () => target.localPosition, v => target.localPosition = v, ShakePath(strength, duration, vibrato, randomness, fadeOut), duration);
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Path(target, () => target.localScale, v => target.localScale = v, ShakePath(new Vector3(strength, strength, strength), duration, vibrato, randomness, fadeOut), duration);
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Path(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), ShakePath(new Vector3(strength, strength, strength), duration, vibrato, randomness, fadeOut), duration);

        // Colors: a fade changes only the alpha of the property.
        internal static TweenerCore<Color, Color, ColorOptions> ColorTo(object target, Func<Color> get, Action<Color> set, Color end, float duration) =>
            DOTween.Create<Color, Color, ColorOptions>(target, get, set, Ops.C, end, duration);
        internal static TweenerCore<Color, Color, ColorOptions> FadeTo(object target, Func<Color> get, Action<Color> set, float endAlpha, float duration) {
            var t = ColorTo(target, get, c => { var cur = get(); cur.a = c.a; set(cur); }, new Color(0, 0, 0, endAlpha), duration);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration) =>
            ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, string property, float duration) =>
            ColorTo(target, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material target, float endValue, float duration) =>
            FadeTo(target, () => target.color, c => target.color = c, endValue, duration);
        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration) =>
            DOTween.Create<float, float, FloatOptions>(target, () => target.GetFloat(property), v => target.SetFloat(property, v), Ops.F, endValue, duration);

        // Control shortcuts: act on every tween whose target (or id) is the given object.
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);
        public static int DOPause(this Component target) => DOTween.Pause(target);
        public static int DOPlay(this Component target) => DOTween.Play(target);
        public static int DORestart(this Component target, bool includeDelay = true) => DOTween.Restart(target, includeDelay);
        public static int DORewind(this Component target, bool includeDelay = true) => DOTween.Rewind(target, includeDelay);
        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOComplete(this Material target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);
        public static int DOPause(this Material target) => DOTween.Pause(target);
        public static int DOPlay(this Material target) => DOTween.Play(target);
        public static int DORestart(this Material target, bool includeDelay = true) => DOTween.Restart(target, includeDelay);
        public static int DORewind(this Material target, bool includeDelay = true) => DOTween.Rewind(target, includeDelay);

        // Typewriter text: the first part of the end text, then scrambled characters or what is left of the start text.
        internal static string TextAt(string start, string end, float eased, StringOptions o) {
            start ??= "";
            end ??= "";
            int len = VisibleLength(end, o.richTextEnabled);
            int n = (int)Math.Round(len * eased);
            if (n >= len) return end;
            if (n < 0) n = 0;
            var sb = new StringBuilder(Prefix(end, n, o.richTextEnabled));
            if (o.scrambleMode != ScrambleMode.None) {
                string pool = ScramblePool(o);
                for (int i = n; i < len; i++) sb.Append(pool[rng.Next(pool.Length)]);
            } else if (start.Length > n) {
                int keep = (int)Math.Round((start.Length - n) * (1 - eased));
                sb.Append(start, n, Math.Min(keep, start.Length - n));
            }
            return sb.ToString();
        }

        static int VisibleLength(string s, bool rich) {
            if (!rich) return s.Length;
            int n = 0;
            for (int i = 0; i < s.Length; i++) {
                int close = s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close > 0) i = close; else n++;
            }
            return n;
        }

        static string Prefix(string s, int visible, bool rich) {
            if (!rich) return s.Substring(0, Math.Min(visible, s.Length));
            int n = 0, i = 0;
            for (; i < s.Length; i++) {
                int close = s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close > 0) { i = close; continue; }
                if (n == visible) break;
                n++;
            }
            return s.Substring(0, i);
        }

        static string ScramblePool(StringOptions o) {
            const string upper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ", lower = "abcdefghijklmnopqrstuvwxyz", digits = "0123456789";
            switch (o.scrambleMode) {
                case ScrambleMode.Uppercase: return upper;
                case ScrambleMode.Lowercase: return lower;
                case ScrambleMode.Numerals: return digits;
                case ScrambleMode.Custom when o.scrambledChars != null && o.scrambledChars.Length > 0: return new string(o.scrambledChars);
                default: return upper + lower + digits;
            }
        }

        internal static TweenerCore<string, string, StringOptions> TextTo(object target, Func<string> get, Action<string> set, string endValue, float duration,
            bool richTextEnabled, ScrambleMode scrambleMode, string scrambleChars) {
            var t = DOTween.Create<string, string, StringOptions>(target, get, set, Ops.S, endValue ?? "", duration);
            t.plugOptions.richTextEnabled = richTextEnabled;
            t.plugOptions.scrambleMode = scrambleMode;
            t.plugOptions.scrambledChars = scrambleChars?.ToCharArray();
            t.custom = (start, eased) => TextAt(start, t.endValue, eased, t.plugOptions);
            return t;
        }

        internal static TweenerCore<int, int, NoOptions> CounterTo(object target, Action<string> set, int fromValue, int endValue, float duration,
            bool addThousandsSeparator, CultureInfo culture) {
            var ci = culture ?? CultureInfo.InvariantCulture;
            return DOTween.Create<int, int, NoOptions>(target, () => fromValue,
                v => set(addThousandsSeparator ? v.ToString("N0", ci) : v.ToString()), Ops.I, endValue, duration);
        }
    }

    public static class DOTweenModuleSprite {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            ShortcutExtensions.ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration) =>
            ShortcutExtensions.FadeTo(target, () => target.color, c => target.color = c, endValue, duration);
    }

    public static class DOTweenModuleUI {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration) =>
            ShortcutExtensions.ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) =>
            ShortcutExtensions.FadeTo(target, () => target.color, c => target.color = c, endValue, duration);

        static TweenerCore<Vector2, Vector2, VectorOptions> Anchor(RectTransform t, int axis, Vector2 end, float duration) {
            Action<Vector2> set = axis < 0 ? v => t.anchoredPosition = v
                : v => { var p = t.anchoredPosition; if (axis == 0) p.x = v.x; else p.y = v.y; t.anchoredPosition = p; };
            return DOTween.Create<Vector2, Vector2, VectorOptions>(t, () => t.anchoredPosition, set, Ops.V2, end, duration);
        }
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Anchor(target, -1, endValue, duration);
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Anchor(target, 0, new Vector2(endValue, 0), duration);
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Anchor(target, 1, new Vector2(0, endValue), duration);
    }

    public static class ShortcutExtensionsTMPText {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this TMP_Text target, Color endValue, float duration) =>
            ShortcutExtensions.ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMP_Text target, float endValue, float duration) =>
            ShortcutExtensions.FadeTo(target, () => target.color, c => target.color = c, endValue, duration);
        public static TweenerCore<int, int, NoOptions> DOCounter(this TMP_Text target, int fromValue, int endValue, float duration,
            bool addThousandsSeparator = true, CultureInfo culture = null) =>
            ShortcutExtensions.CounterTo(target, s => target.text = s, fromValue, endValue, duration, addThousandsSeparator, culture);
        public static TweenerCore<string, string, StringOptions> DOText(this TMP_Text target, string endValue, float duration,
            bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null) =>
            ShortcutExtensions.TextTo(target, () => target.text, s => target.text = s, endValue, duration, richTextEnabled, scrambleMode, scrambleChars);
    }
}

namespace DG.Tweening {
    // DOTween Pro's per-character TMP animator: the game only creates one around a text.
    public class DOTweenTMPAnimator : IDisposable {
        public TMP_Text target { get; private set; }
        public DOTweenTMPAnimator(TMP_Text target) { this.target = target; }
        /// <summary>
        /// Reset does nothing in this stub, unlike DOTween Pro, which puts every character back to
        /// its original state.
        /// </summary>
        public void Reset() { }
        public void Dispose() { target = null; }
    }
}
