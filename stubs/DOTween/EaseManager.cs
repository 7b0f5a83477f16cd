// Stand-in for DOTween (DG.Tweening): the ease functions (Penner's curves, DOTween's Flash family).
using System;

namespace DG.Tweening.Core.Easing {
    public static class EaseManager {
        const float HalfPi = (float)(Math.PI / 2), TwoPi = (float)(Math.PI * 2);

        // time in [0, duration]; returns the eased ratio (can leave [0,1] for Back/Elastic)
        public static float Evaluate(Ease ease, float time, float duration, float overshootOrAmplitude, float period) {
            if (duration <= 0) return 1;
            float t = time / duration;
            if (t < 0) t = 0; else if (t > 1) t = 1;
            float s = overshootOrAmplitude;
            switch (ease) {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - MathF.Cos(t * HalfPi);
                case Ease.OutSine: return MathF.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * (MathF.Cos(MathF.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1; return u * u * u + 1; }
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 + 4 * (t - 1) * (t - 1) * (t - 1);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: { float u = t - 1; return 1 - u * u * u * u; }
                case Ease.InOutQuart: { if (t < 0.5f) return 8 * t * t * t * t; float u = t - 1; return 1 - 8 * u * u * u * u; }
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: { float u = t - 1; return 1 + u * u * u * u * u; }
                case Ease.InOutQuint: { if (t < 0.5f) return 16 * t * t * t * t * t; float u = t - 1; return 1 + 16 * u * u * u * u * u; }
                case Ease.InExpo: return t == 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t == 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0 || t == 1) return t;
                    return t < 0.5f ? 0.5f * MathF.Pow(2, 20 * t - 10) : 1 - 0.5f * MathF.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1 - MathF.Sqrt(1 - t * t);
                case Ease.OutCirc: { float u = t - 1; return MathF.Sqrt(1 - u * u); }
                case Ease.InOutCirc:
                    if (t < 0.5f) return 0.5f * (1 - MathF.Sqrt(1 - 4 * t * t));
                    { float u = 2 * t - 2; return 0.5f * (MathF.Sqrt(1 - u * u) + 1); }
                case Ease.InElastic: return 1 - OutElastic(1 - t, s, period, duration);
                case Ease.OutElastic: return OutElastic(t, s, period, duration);
                case Ease.InOutElastic:
                    return t < 0.5f ? 0.5f * (1 - OutElastic(1 - 2 * t, s, period, duration))
                                    : 0.5f * OutElastic(2 * t - 1, s, period, duration) + 0.5f;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: { float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                case Ease.InOutBack: {
                    float k = s * 1.525f;
                    if (t < 0.5f) { float u = 2 * t; return 0.5f * (u * u * ((k + 1) * u - k)); }
                    { float u = 2 * t - 2; return 0.5f * (u * u * ((k + 1) * u + k) + 2); }
                }
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1 - OutBounce(1 - 2 * t)) : 0.5f * OutBounce(2 * t - 1) + 0.5f;
                case Ease.Flash: case Ease.InFlash: case Ease.OutFlash: case Ease.InOutFlash:
                    return Flash(ease, t, s, period);
                case Ease.INTERNAL_Zero: return 1;
                default: return t * (2 - t);
            }
        }

        /// <summary>
        /// In this stub the duration argument is unused, and the period is measured on the 0..1
        /// ratio, with a zero period becoming 0.3; in DOTween, the elastic period is in time units
        /// and a zero period becomes 0.3 times the duration.
        /// </summary>
        static float OutElastic(float t, float a, float p, float duration) {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            if (p == 0) p = 0.3f;
            float s;
            if (a < 1) { a = 1; s = p / 4; } else s = p / TwoPi * MathF.Asin(1 / a);
            return a * MathF.Pow(2, -10 * t) * MathF.Sin((t - s) * TwoPi / p) + 1;
        }

        static float OutBounce(float t) {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }

        // The Flash family: the value runs back and forth between start and end, "flashes" times
        // (the overshoot parameter); an even count ends on the start value. Period > 0 damps later flashes.
        static float Flash(Ease ease, float t, float flashes, float period) {
            if (flashes <= 0) flashes = 1;
            int step = Math.Max(1, (int)MathF.Ceiling(t * flashes));
            float stepLen = 1 / flashes;
            float local = (t - stepLen * (step - 1)) / stepLen;
            bool forward = step % 2 != 0;
            if (local > 1) local = 1;
            switch (ease) {
                case Ease.InFlash: local = local * local; break;
                case Ease.OutFlash: local = 1 - (1 - local) * (1 - local); break;
                case Ease.InOutFlash: local = local < 0.5f ? 2 * local * local : 1 - 2 * (1 - local) * (1 - local); break;
            }
            float res = forward ? local : 1 - local;
            if (period != 0) {
                float damp = MathF.Abs(period) * (step - 1) / flashes;
                res *= Math.Max(0, 1 - damp);
            }
            return res;
        }
    }
}
