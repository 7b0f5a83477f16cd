// Stand-in for DOTween (DG.Tweening): enums, delegates and plugin option types.
namespace DG.Tweening {
    /// <summary>
    /// Only type declarations, with no tweening behind them; each option struct's Reset puts its
    /// fields back to defaults, such as snapping false, no axis constraint and no scrambled
    /// characters.
    /// </summary>
    public enum Ease {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }
    public enum UpdateType { Normal, Late, Fixed, Manual }
    public enum AutoPlay { None, AutoPlaySequences, AutoPlayTweeners, All }
    public enum LinkBehaviour { PauseOnDisable, PauseOnDisablePlayOnEnable, PauseOnDisableRestartOnEnable, PlayOnEnable, RestartOnEnable, KillOnDisable, KillOnDestroy, CompleteOnDisable, CompleteAndKillOnDisable, RewindOnDisable, RewindAndKillOnDisable }

    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
}

namespace DG.Tweening.Core {
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Core.Enums {
    public enum UpdateMode { Update, Goto, IgnoreOnUpdate, IgnoreOnComplete }
}

namespace DG.Tweening.Plugins.Options {
    public interface IPlugOptions { void Reset(); }
    public struct NoOptions : IPlugOptions { public void Reset() { } }
    public struct FloatOptions : IPlugOptions { public bool snapping; public void Reset() => snapping = false; }
    public struct VectorOptions : IPlugOptions { public AxisConstraint axisConstraint; public bool snapping; public void Reset() { axisConstraint = AxisConstraint.None; snapping = false; } }
    public struct ColorOptions : IPlugOptions { public bool alphaOnly; public void Reset() => alphaOnly = false; }
    public struct QuaternionOptions : IPlugOptions { public RotateMode rotateMode; public AxisConstraint axisConstraint; public void Reset() { rotateMode = RotateMode.Fast; axisConstraint = AxisConstraint.None; } }
    public struct StringOptions : IPlugOptions { public bool richTextEnabled; public ScrambleMode scrambleMode; public char[] scrambledChars; public void Reset() { richTextEnabled = false; scrambleMode = ScrambleMode.None; scrambledChars = null; } }
    public struct Vector3ArrayOptions : IPlugOptions { public AxisConstraint axisConstraint; public bool snapping; public void Reset() { axisConstraint = AxisConstraint.None; snapping = false; } }
}

namespace DG.Tweening {
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }
}
