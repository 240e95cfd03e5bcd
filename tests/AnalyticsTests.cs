/*
 * Tests for analytics. They drive the check screen through typed commands and call the analytics
 * manager directly, then compare the [analytics] lines that each step prints.
 */
using Syvalia.FirebaseAnalytics;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    [Fact]
    public void TheCheckScreenSendsWhatIsTyped()
    {
        var game = new Session("demo");
        Assert.Equal("[analytics] StringsEvent String=hello\n", game.Do("type stringInput hello", "click stringEvent"));
        Assert.Equal("[analytics] FloatEvent Float=2.5\n", game.Do("type floatInput 2.5", "click floatEvent"));
        // An empty string and a float that does not parse ("two") are expected to send no event at
        // all.
        Assert.Equal("", game.Do("type stringInput", "click stringEvent", "type floatInput two", "click floatEvent"));
    }

    [Fact]
    public void ManagerInitialisesOnceAndFollowsEnableLogging()
    {
        var game = new Session("demo");
        var manager = new GameObject("manager").AddComponent<FirebaseAnalyticsManager>();
        Host.Run(Host.Step);
        // Only "Once" is expected below, so the manager's start-up must already have turned
        // collection off. That drops "Off"; collection is then turned back on directly in the
        // service.
        FirebaseAnalyticsManager.LogEvent("Off", "p", "x");
        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        FirebaseAnalyticsManager.LogEvent("Once", "p", "y");
        Assert.Equal("[analytics] Once p=y\n", game.Do());

        // Setting the flag on and then off must leave collection off, so the int event that
        // follows prints nothing.
        manager.enableLogging = true;
        manager.enableLogging = false;
        FirebaseAnalyticsManager.LogEvent("Off", "p", 1);
        Assert.Equal("", game.Do());
        manager.enableLogging = true;
        FirebaseAnalyticsManager.LogEvent("String", "p", "s");
        FirebaseAnalyticsManager.LogEvent("Float", "p", 2.5f);
        FirebaseAnalyticsManager.LogEvent("Long", "p", 5L);
        FirebaseAnalyticsManager.LogEvent("Int", "p", 6);
        // Each overload's value is printed in invariant form, so 2.5f prints as 2.5 and 5L prints
        // as 5.
        Assert.Equal("[analytics] String p=s\n[analytics] Float p=2.5\n[analytics] Long p=5\n[analytics] Int p=6\n", game.Do());
    }
}
