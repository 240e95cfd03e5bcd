using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NewScript;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class UtilitiesTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts from a freshly reset host.
    /// </summary>
    public UtilitiesTests() => Host.Reset();

    [Fact]
    public void ListHelpersSwapShuffleAndPickAnotherIndex()
    {
        var list = new List<int> { 1, 2, 3, 4, 5 };
        Utilities.ListItemSwap(list, 0, 4);
        Assert.Equal(new[] { 5, 2, 3, 4, 1 }, list);
        // A fixed seed keeps the shuffle repeatable; the test checks only that the result is a
        // permutation of 1 to 5.
        UnityEngine.Random.InitState(3);
        Utilities.ListShuffle(ref list);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, list.OrderBy(i => i));
        for (int i = 0; i < 50; i++)
            Assert.Contains(Utilities.ListRandExcludeSelf(list, 2), new[] { 0, 1, 3, 4 });
        // A one-item list has no other index to pick, so the result is -1.
        Assert.Equal(-1, Utilities.ListRandExcludeSelf(new List<int> { 1 }, 0));
    }

    [Fact]
    public void HierarchyHelpersWalkParentFirstAndDestroyAtTheEndOfTheFrame()
    {
        var root = new GameObject("root");
        var a = Child("a", root);
        Child("a1", a);
        Child("b", root);
        var seen = new List<string>();
        Utilities.ExecuteOnSelfAndChildren(root, go => seen.Add(go.name));
        Utilities.ExecuteOnAllChildren(root, go => seen.Add(go.name));
        // The first walk visits root, then a, a1 and b, each parent before its children; the
        // second walk repeats the order without root.
        Assert.Equal("root a a1 b a a1 b", string.Join(" ", seen));

        Utilities.DestroyChildren(root);
        // Destruction waits for the end of the frame, so both children are still attached here.
        Assert.Equal(2, root.transform.childCount);
        Host.Run(Host.Step);
        Assert.Equal(0, root.transform.childCount);
        // After one host step, the destroyed child compares equal to null through Unity's
        // overloaded equality, while root survives.
        Assert.True(a == null);
        Assert.False(root == null);
    }

    [Fact]
    public void AddTriggerCallsBackOnItsPointerEventOnlyAndReusesTheTrigger()
    {
        var button = new GameObject("button");
        int clicks = 0, downs = 0;
        Utilities.AddTrigger(button, EventTriggerType.PointerClick, () => clicks++);
        Utilities.AddTrigger(button, EventTriggerType.PointerDown, () => downs++);
        // Both AddTrigger calls share one EventTrigger component.
        var trigger = Assert.Single(button.GetComponentsInChildren<EventTrigger>());
        trigger.OnPointerClick(null);
        Assert.Equal((1, 0), (clicks, downs));
    }

    [Fact]
    public void TextHelpersFormatTimesAndCoins()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // 59.6 s shows as 1:00 and 2.5 s as 0:02, while a negative time gives empty text.
        Assert.Equal("1:00", Utilities.TimeToString(59.6f));
        Assert.Equal("0:02", Utilities.TimeToString(2.5f));
        Assert.Equal("", Utilities.TimeToString(-1));
        // 3,725,000 ms is 3725 s, which is 1 h 2 min 5 s.
        long ticks = 3725000 * TimeSpan.TicksPerMillisecond;
        Assert.Equal("01:02:05", Utilities.TickTimeToString(ticks));
        Assert.Equal("01h 02m 05s", Utilities.TickTimeToString(ticks, true));
        Assert.Equal("01:00:05", Utilities.TickTimeToString(3605000 * TimeSpan.TicksPerMillisecond));
        // With no hours, the hour field is dropped: 120 s gives 02:00, and zero ticks give empty
        // text.
        Assert.Equal("02:00", Utilities.TickTimeToString(120000 * TimeSpan.TicksPerMillisecond));
        Assert.Equal("", Utilities.TickTimeToString(0));
        // The invariant culture groups digits with commas, and a count of zero or less shows as 0.
        Assert.Equal("1,234,567", Utilities.FormatCoins(1234567));
        Assert.Equal("0", Utilities.FormatCoins(0));
        Assert.Equal("0", Utilities.FormatCoins(-5));
    }

    [Fact]
    public void WaitingFollowsTheAnimatorAndGameTime()
    {
        var go = new GameObject("animated");
        var animator = go.AddComponent<Animator>();
        var runner = go.AddComponent<Utilities>();
        bool complete = false, invoked = false;
        Host.Run(0.4);
        runner.StartCoroutine(Then(Utilities.WaitForAnimComplete(animator), () => complete = true));
        runner.StartCoroutine(Utilities.InvokeAfter(1, () => invoked = true));
        Host.Run(0.5);
        Assert.True(Utilities.IsAnimatorPlaying(animator));
        Assert.False(complete);
        // The animator is still playing 0.5 s after the coroutines start and has stopped by 0.7 s,
        // which ends the wait.
        Host.Run(0.2);
        Assert.False(Utilities.IsAnimatorPlaying(animator));
        Assert.True(complete);
        Assert.False(invoked);
        // InvokeAfter(1) has not fired at 0.7 s but has fired by 1.1 s.
        Host.Run(0.4);
        Assert.True(invoked);
    }

    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Forwards each value yielded by wait, so the runner keeps honouring it, and calls done only
    /// once wait has finished.
    /// </summary>
    static IEnumerator Then(IEnumerator wait, Action done)
    {
        while (wait.MoveNext())
            yield return wait.Current;
        done();
    }
}
