/*
 * Tests for the opening scenes: the splash movie, the menu pages and their click sound, the
 * portrait and landscape layouts, the warning notice, and the parental gate in front of each
 * outside link. The gate's sum is read back from its TextMeshPro texts and answered with the
 * helpers at the end.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SplashPlaysTheMovieThenTheMenuWithItsMusicOnce()
    {
        var game = new Session();
        // Started holds what was printed at start-up: the movie line comes first and the menu
        // music line last.
        Assert.StartsWith("[movie] ", game.Started);
        Assert.EndsWith("[audio] PAULABGM\n", game.Started);
        Assert.StartsWith("Bootstrap\nlandscapeMain\n  Play\n", game.Screen());
        Assert.NotNull(GameObject.Find("WarningButton"));
        // The music does not start again on later trips between the menu and the camera scenes.
        Assert.DoesNotContain("PAULABGM", game.Do("click Play", "click backBtn", "click Play", "click changeCameraBtn"));
    }

    [Fact]
    public void MenuPagesOpenWithTheClickSoundAndPlayLoadsBack()
    {
        var game = new Session();
        Assert.Equal("[audio] GAMECLICK\n", game.Do("click Credits"));
        Assert.Contains("landscapeOthers\n  Back\n  CreditsPanel\nparentalGate", game.Screen());
        Assert.Equal("[audio] GAMECLICK\n", game.Do("click Back"));
        // A second Back finds nothing active to click. A wait whose argument is not a number makes
        // the session print its command list.
        Assert.Equal("nothing active is named Back\n", game.Do("click Back"));
        Assert.StartsWith("commands: ", game.Do("wait soon"));
        game.Do("click Terms");
        Assert.Contains("landscapeOthers\n  Back\n  TermsPanel\n    TermsText: Terms of use.", game.Screen());
        game.Do("click Back");
        Assert.True(Session.Shown("landscapeMain"));
        Assert.StartsWith("[audio] GAMECLICK\n", game.Do("click Play"));
        Assert.StartsWith("BackMain\n", game.Screen());
    }

    [Fact]
    public void TurningShowsTheOtherLayoutOfTheOpenPageAndTheNoticeUntilDismissed()
    {
        var game = new Session();
        game.Do("rotate portrait");
        Assert.StartsWith("Bootstrap\nportraitMain\n", game.Screen());
        Assert.NotNull(GameObject.Find("WarningButton"));
        // Turning the device shows the other layout of whichever page is open. A dismissed warning
        // stays gone after turning, and after a trip to the camera scene and back.
        game.Do("click Terms", "rotate landscape");
        Assert.Contains("landscapeOthers\n  Back\n  TermsPanel\n", game.Screen());
        game.Do("click Back", "click WarningButton", "rotate portrait");
        Assert.StartsWith("Bootstrap\nportraitMain\n", game.Screen());
        Assert.Null(GameObject.Find("WarningPanel"));
        game.Do("click Play", "click backBtn");
        Assert.Null(GameObject.Find("WarningPanel"));
    }

    [Fact]
    public void EachLinkOpensOnlyBehindTheRightAnswer()
    {
        var game = new Session();
        foreach (var (button, site) in new[] { ("Facebook", "facebook.com"), ("Youtube", "youtube.com"), ("Website", "sampleapp.example") })
        {
            game.Do("click " + button);
            // The correct answer prints a url containing the link's site and closes the landscape
            // gate panel.
            var printed = game.Do("type input " + Answer(), "click continueBtn");
            Assert.Contains("[url] ", printed);
            Assert.Contains(site, printed);
            Assert.False(Session.Shown("LPanel"));
        }
    }

    [Fact]
    public void AWrongOrEmptyAnswerSetsANewSumAndTheGateTurnsAndCloses()
    {
        var game = new Session();
        // Seeds the generator so that the sums in this test repeat from run to run.
        UnityEngine.Random.InitState(1);
        game.Do("click Facebook");
        var sum = Sum();
        // Neither a wrong answer nor a second click with the now-empty input opens a url. The
        // input is cleared and a new sum is set.
        Assert.DoesNotContain("[url]", game.Do("type input " + (Answer() + 1), "click continueBtn", "click continueBtn"));
        Assert.Equal("", Input().text);
        Assert.NotEqual(sum, Sum());
        // Typed text survives turning the device. The landscape panel closes, and closeBtn then
        // closes the portrait one.
        game.Do("type input 42", "rotate portrait");
        Assert.False(Session.Shown("LPanel"));
        Assert.Equal("42", Input().text);
        game.Do("click closeBtn");
        Assert.False(Session.Shown("PPanel"));
    }

    /// <summary>
    /// Single throws unless exactly one input field exists.
    /// </summary>
    static InputField Input() => Object.FindObjectsOfType<InputField>().Single();

    static string Text(string name) => Object.FindObjectsOfType<TextMeshProUGUI>().Single(t => t.name == name).text;

    static string Sum() => Text("leftEqn") + Text("oper") + Text("rightEqn");

    static int Answer()
    {
        int left = int.Parse(Text("leftEqn")), right = int.Parse(Text("rightEqn"));
        // Any operator text other than "+", "-" or "x" is treated as integer division, so 7 and 2
        // give 3.
        return Text("oper") switch { "+" => left + right, "-" => left - right, "x" => left * right, _ => left / right };
    }
}
