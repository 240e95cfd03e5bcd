// Stand-in for the tween library: value tweens, moved linearly over game time.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal Action<float> update;
    internal Action complete;
    internal float from, to, start, duration;

    public LTDescr setOnComplete(Action onComplete)
    {
        complete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    /// <summary>
    /// Calls back each frame with the value moved from from to to over time seconds, last with to.
    /// </summary>
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        var tween = new LTDescr { update = callOnUpdate, from = from, to = to, start = Time.time, duration = time };
        tweens.Add(tween);
        return tween;
    }

    internal static void Tick()
    {
        foreach (var tween in tweens.ToArray())
        {
            float done = tween.duration > 0 ? Math.Min(1, (Time.time - tween.start) / tween.duration) : 1;
            Host.Try(() => tween.update(done < 1 ? tween.from + (tween.to - tween.from) * done : tween.to));
            if (done >= 1)
            {
                tweens.Remove(tween);
                if (tween.complete != null)
                    Host.Try(tween.complete);
            }
        }
    }

    internal static void Reset() => tweens.Clear();
}
