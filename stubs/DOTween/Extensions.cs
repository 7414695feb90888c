// Stand-in for DOTween's extension methods: the shortcut tweens on Transform, Material and the UI
// (each with its component or material as target) and the settings chained on tweens and sequences.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening;

/// <summary>
/// Only Fast is defined in this stub; DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and
/// LocalAxisAdd.
/// </summary>
public enum RotateMode { Fast }

/// <summary>
/// Only None is defined here, so DOText never scrambles; DOTween's ScrambleMode also offers All,
/// Uppercase, Lowercase, Numerals and Custom.
/// </summary>
public enum ScrambleMode { None }

public static class ShortcutExtensions
{
    public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
    {
        return DOTween.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
    }

    public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
    {
        return DOTween.Float(target, () => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration, snapping);
    }

    public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
    {
        return DOTween.Float(target, () => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration, snapping);
    }

    public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
    {
        return DOTween.Float(target, () => target.localPosition.z, v => { Vector3 p = target.localPosition; p.z = v; target.localPosition = p; }, endValue, duration, snapping);
    }

    /// <summary>Tweens the local Euler angles, each axis the short way round (under 180 degrees).</summary>
    public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
    {
        return new Tweener(target, duration, () =>
        {
            Vector3 a = target.localRotation.eulerAngles;
            Vector3 d = new Vector3(Short(endValue.x - a.x), Short(endValue.y - a.y), Short(endValue.z - a.z));
            return p => target.localRotation = Quaternion.Euler(p == 1f ? endValue : a + d * p);
        });
    }

    static float Short(float angle)
    {
        angle %= 360f;
        return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
    }

    public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
    {
        return DOTween.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
    }

    public static Tweener DOScaleY(this Transform target, float endValue, float duration)
    {
        return DOTween.Float(target, () => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration);
    }

    public static Tweener DOColor(this Material target, Color endValue, float duration)
    {
        return DOTween.Colour(target, () => target.color, c => target.color = c, endValue, duration);
    }
}

public static class DOTweenModuleUI
{
    public static Tweener DOColor(this Image target, Color endValue, float duration) => Colour(target, endValue, duration);

    public static Tweener DOColor(this Text target, Color endValue, float duration) => Colour(target, endValue, duration);

    public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
    {
        return DOTween.Float(target, () => target.alpha, v => target.alpha = v, endValue, duration);
    }

    public static Tweener DOFade(this Image target, float endValue, float duration) => Fade(target, endValue, duration);

    public static Tweener DOFade(this Text target, float endValue, float duration) => Fade(target, endValue, duration);

    /// <summary>Types endValue in over the duration: the text shows its first characters, more
    /// each update, all of it at the end. With richTextEnabled a tag like &lt;color=#fff&gt; comes
    /// in whole and counts as no character.</summary>
    public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
    {
        endValue ??= "";
        int visible = endValue.Length;
        if (richTextEnabled) Typed(endValue, 0, out visible);
        // Each update rewrites the whole text as a prefix of endValue, so typing starts from an
        // empty text whatever the Text held before. DOTween's DOText instead starts from the
        // current text and changes it into endValue.
        return new Tweener(target, duration, () => p =>
        {
            int n = p == 1f ? visible : Math.Clamp((int)MathF.Round(visible * p), 0, visible);
            target.text = richTextEnabled ? Typed(endValue, n, out _) : endValue.Substring(0, n);
        });
    }

    /// <summary>The first n visible characters of s with all its rich-text tags; visible = how
    /// many characters s shows in all.</summary>
    static string Typed(string s, int n, out int visible)
    {
        StringBuilder b = new StringBuilder();
        visible = 0;
        for (int i = 0; i < s.Length; i++)
        {
            int close = s[i] == '<' ? s.IndexOf('>', i) : -1;
            if (close > 0)
            {
                b.Append(s, i, close - i + 1);
                i = close;
            }
            else if (visible++ < n)
            {
                b.Append(s[i]);
            }
        }
        return b.ToString();
    }

    static Tweener Colour(Graphic target, Color endValue, float duration)
    {
        return DOTween.Colour(target, () => target.color, c => target.color = c, endValue, duration);
    }

    /// <summary>Tweens only the alpha: the colour's other channels stay as they are each update.</summary>
    static Tweener Fade(Graphic target, float endValue, float duration)
    {
        return DOTween.Float(target, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration);
    }
}

public static class TweenSettingsExtensions
{
    public static Sequence Append(this Sequence s, Tween t)
    {
        s.Add(s.duration, t, null);
        return s;
    }

    public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
    {
        s.Add(s.duration, null, callback);
        return s;
    }

    public static Sequence Insert(this Sequence s, float atPosition, Tween t)
    {
        s.Add(atPosition, t, null);
        return s;
    }

    public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
    {
        s.Add(atPosition, null, callback);
        return s;
    }

    public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
    {
        t.onComplete = action;
        return t;
    }

    public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
    {
        t.onUpdate = action;
        return t;
    }

    public static T SetEase<T>(this T t, Ease ease) where T : Tween
    {
        t.ease = ease;
        return t;
    }

    public static T SetId<T>(this T t, object objectId) where T : Tween
    {
        t.id = objectId;
        return t;
    }
}
