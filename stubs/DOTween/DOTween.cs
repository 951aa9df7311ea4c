// Stand-in for DOTween (DG.Tweening): the called tweens run over game time with their eases and delays,
// each ticked by the engine (Engine.AddTicker) unless a sequence owns it; each ends on its exact end value.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening;

public enum Ease { Linear, OutQuad, InCubic, OutCubic, OutBack }

public enum RotateMode { Fast, LocalAxisAdd }

// Waits its delay, then start() takes the start value and gives the update for an eased t in 0..1.
public class Tween
{
    internal float duration, delay, time, elapsed, overshoot = 1.70158f;
    internal Ease ease = Ease.OutQuad;
    internal Object target;
    internal bool killed, paused, owned;
    internal Action complete;
    readonly Func<Action<float>> start;
    Action<float> apply;

    internal Tween(float duration, Object target, Func<Action<float>> start)
    {
        this.duration = duration;
        this.target = target;
        this.start = start;
        if (target != null)
        {
            DOTween.live.RemoveAll(t => t.killed || t.target == null);
            DOTween.live.Add(this);
        }
        Engine.AddTicker(() => !owned && Step(Time.deltaTime));
    }

    public void Kill() => killed = true;
    public void Pause() => paused = true;

    // Whether it still runs; killed, or its target destroyed, it stops where it is. Times count from
    // 0.1 ms early, so that a whole number of frames reaches them despite rounding.
    internal bool Step(float dt)
    {
        if (killed || target is Object o && o == null)
            return false;
        if (paused)
            return true;
        time += dt;
        elapsed = time - delay + 1e-4f;
        if (elapsed < 0)
            return true;
        float t = duration > 0 ? Math.Min(elapsed / duration, 1) : 1;
        Apply(t);
        if (t < 1)
            return true;
        killed = true;
        complete?.Invoke();
        return false;
    }

    internal virtual void Apply(float t)
    {
        apply ??= start();
        float s = overshoot, u = t - 1;
        apply(t == 1 ? 1 : ease switch
        {
            Ease.OutQuad => 1 - u * u,
            Ease.InCubic => t * t * t,
            Ease.OutCubic => 1 + u * u * u,
            Ease.OutBack => 1 + u * u * ((s + 1) * u + s),
            _ => t
        });
    }
}

// Steps each of its tweens from the time it was put at.
public class Sequence : Tween
{
    readonly List<(Tween tween, float at)> items = new List<(Tween, float)>();
    float last;

    internal Sequence() : base(0, null, null) { }

    public Sequence Append(Tween t) { last = duration; return Join(t); }

    public Sequence Join(Tween t)
    {
        t.owned = true;
        items.Add((t, last));
        duration = Math.Max(duration, last + t.delay + t.duration);
        return this;
    }

    public Sequence AppendInterval(float d) { last = duration; duration += d; return this; }

    public Sequence AppendCallback(Action callback) => Append(new Tween(0, null, () => k => { }) { complete = callback });

    internal override void Apply(float t)
    {
        foreach ((Tween tween, float at) in items)
            if (elapsed >= at || t == 1)
                tween.Step(t < 1 ? elapsed - at - tween.time : float.PositiveInfinity);
    }
}

public static class DOTween
{
    internal static readonly List<Tween> live = new List<Tween>();

    public static Sequence Sequence() => new Sequence();

    public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
        new Tween(duration, null, () => { float a = getter(); return k => setter(L(a, endValue, k)); });

    internal static float L(float a, float b, float k) => k == 1 ? b : a + (b - a) * k;
}

public static class TweenExtensions
{
    public static T SetEase<T>(this T t, Ease ease, float overshoot = 1.70158f) where T : Tween { t.ease = ease; t.overshoot = overshoot; return t; }
    public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    public static T OnComplete<T>(this T t, Action action) where T : Tween { t.complete = action; return t; }

    // Kills the running tweens of this target (a transform, an image, a text...).
    public static void DOKill(this Object target)
    {
        foreach (Tween t in DOTween.live)
            if (t.target == target)
                t.killed = true;
    }

    // Moves one axis (x, or y), leaving the others as they are.
    static Tween Move(Transform tr, float v, float d, bool local, bool y) => new Tween(d, tr, () =>
    {
        Vector3 a = local ? tr.localPosition : tr.position;
        return k =>
        {
            Vector3 p = local ? tr.localPosition : tr.position;
            if (y) p.y = DOTween.L(a.y, v, k); else p.x = DOTween.L(a.x, v, k);
            if (local) tr.localPosition = p; else tr.position = p;
        };
    });

    public static Tween DOMoveX(this Transform t, float x, float d) => Move(t, x, d, false, false);
    public static Tween DOMoveY(this Transform t, float y, float d) => Move(t, y, d, false, true);
    public static Tween DOLocalMoveX(this Transform t, float x, float d) => Move(t, x, d, true, false);
    public static Tween DOLocalMoveY(this Transform t, float y, float d) => Move(t, y, d, true, true);

    public static Tween DOScale(this Transform t, float v, float d) =>
        new Tween(d, t, () => { Vector3 a = t.localScale; return k => t.localScale = k == 1 ? Vector3.one * v : Vector3.LerpUnclamped(a, Vector3.one * v, k); });

    public static Tween DOLocalRotate(this Transform t, Vector3 v, float d, RotateMode mode = RotateMode.Fast) => new Tween(d, t, () =>
    {
        Vector3 a = t.localEulerAngles, b = mode == RotateMode.LocalAxisAdd ? a + v : v;
        return k => t.localEulerAngles = k == 1 ? b : Vector3.LerpUnclamped(a, b, k);
    });

    // A fading oscillation around the start scale, on it again at the end.
    public static Tween DOPunchScale(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1) =>
        new Tween(d, t, () => { Vector3 a = t.localScale; return k => t.localScale = a + punch * (float)(Math.Sin(k * vibrato * Math.PI) * (1 - k)); }).SetEase(Ease.Linear);

    // Random offsets in x and y, fading out, on the start again at the end.
    public static Tween DOShakePosition(this Transform t, float d, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) => new Tween(d, t, () =>
    {
        Vector3 a = t.localPosition;
        return k => t.localPosition = k == 1 ? a : a + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * strength * (fadeOut ? 1 - k : 1);
    }).SetEase(Ease.Linear);

    public static Tween DOColor(this Graphic g, Color c, float d) =>
        new Tween(d, g, () => { Color a = g.color; return k => g.color = k == 1 ? c : Color.LerpUnclamped(a, c, k); });

    public static Tween DOFade(this Graphic g, float alpha, float d) =>
        new Tween(d, g, () => { float a = g.color.a; return k => g.color.a = DOTween.L(a, alpha, k); });
}
