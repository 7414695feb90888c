// Stand-in for DOTween's eases: the Ease names the game uses (plus OutQuad, the default) and their
// curves, each going from 0 at the start to exactly 1 at the end.
using System;

namespace DG.Tweening;

public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, OutCirc, InBack, OutBack, OutBounce }

internal static class EaseCurve
{
    const float Back = 1.70158f;

    /// <summary>Eased progress for a linear progress p in [0, 1].</summary>
    internal static float Evaluate(Ease ease, float p)
    {
        if (p <= 0f) return 0f;
        if (p >= 1f) return 1f;
        switch (ease)
        {
            case Ease.Linear: return p;
            case Ease.InSine: return 1f - MathF.Cos(p * MathF.PI / 2f);
            case Ease.OutSine: return MathF.Sin(p * MathF.PI / 2f);
            case Ease.InOutSine: return (1f - MathF.Cos(p * MathF.PI)) / 2f;
            case Ease.OutCirc: return MathF.Sqrt(1f - (p - 1f) * (p - 1f));
            case Ease.InBack: return p * p * ((Back + 1f) * p - Back);
            case Ease.OutBack: p -= 1f; return 1f + p * p * ((Back + 1f) * p + Back);
            case Ease.OutBounce: return Bounce(p);
            default: return 1f - (1f - p) * (1f - p);
        }
    }

    /// <summary>Four falling parabolas whose peaks shrink, touching 1 at each bounce.</summary>
    static float Bounce(float p)
    {
        const float k = 7.5625f, d = 2.75f;
        if (p < 1f / d) return k * p * p;
        if (p < 2f / d) { p -= 1.5f / d; return k * p * p + 0.75f; }
        if (p < 2.5f / d) { p -= 2.25f / d; return k * p * p + 0.9375f; }
        p -= 2.625f / d;
        return k * p * p + 0.984375f;
    }
}
