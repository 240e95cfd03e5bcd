/*
 * Tests for the back, front and main camera scenes, driven by Session commands. Each "card"
 * command places a numbered card at a given place, and the order of those places decides how the
 * sum is read. As the expected rows show, cards 100, 200 and 300 act as plus, minus and equals;
 * "tap" answers the question, and "hide" takes a card out of view. Shown, Children and Get are
 * Session's static helpers, brought in by the static using.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Session;

public class BackCameraTests
{
    /// <summary>
    /// Clicking Play on the menu loads BackMain, as the menu tests show.
    /// </summary>
    static Session InBack()
    {
        var game = new Session();
        game.Do("click Play");
        return game;
    }

    [Fact]
    public void CardsInOrderAndATapBuildTheSum()
    {
        var game = InBack();
        // This lays out 7 + 5 = from left to right. The half-second wait lets the game see the
        // cards before the question panel is checked.
        game.Do("card 7 0", "card 100 1", "card 5 2", "card 300 3", "wait 0.5");
        Assert.Contains("  questionPanel\n", game.Screen());
        Assert.Contains("[particles] m_Red\n[particles] m_Green\n[particles] m_Yellow\n[audio] CHEER\n[analytics] EquationComplete param_name=1\n",
            game.Do("tap", "wait 0.5"));
        // The answer 12 is shown as one child per digit, after the equals sign.
        Assert.Contains("  equalSign\n  resultGO\n    1\n    2\n", game.Screen());
    }

    [Fact]
    public void MinusBuildsTheSignAndALostCardClearsTheResult()
    {
        var game = InBack();
        game.Do("card 3 0", "card 200 1", "card 8 2", "card 300 3", "wait 0.5", "tap", "wait 0.5");
        // 3 − 8 = −5 is shown as the word "negative" followed by the digit 5.
        Assert.Equal("negative 5", Children("resultGO"));
        game.Do("hide 8");
        // On the back camera, losing any card of the sum hides the result and empties it.
        Assert.False(Shown("resultGO"));
        Assert.Equal("", Children("resultGO"));
    }

    [Fact]
    public void OneNumberOrEqualsBeforeTheRightNumberOpensNothing()
    {
        var game = InBack();
        game.Do("card 7 0", "card 100 1", "card 300 3", "wait 0.5");
        // A sum with only one number does not open the question. Neither does a number placed
        // after the equals sign (place 4 after place 3). A second equals at place 5, after the
        // right number, does open it.
        Assert.False(Shown("questionPanel"));
        game.Do("card 5 4", "wait 0.5");
        Assert.False(Shown("questionPanel"));
        game.Do("card 300 5", "wait 0.5");
        Assert.True(Shown("questionPanel"));
    }

    [Fact]
    public void TurningSetsTheCanvasMatchAndTheButtonsLeave()
    {
        var game = InBack();
        var scaler = Get("canvasScaler").GetComponent<CanvasScaler>();
        // The canvas matches height (1) in landscape and width (0) once the device turns to
        // portrait.
        Assert.Equal(1, scaler.matchWidthOrHeight);
        game.Do("rotate portrait");
        Assert.Equal(0, scaler.matchWidthOrHeight);
        game.Do("click changeCameraBtn");
        Assert.StartsWith("FrontMain\n", game.Screen());
        // In the front scene the button is named changeCamera and leads back to BackMain; backBtn
        // there returns to the menu.
        game.Do("click changeCamera", "click backBtn");
        Assert.StartsWith("Bootstrap\n", game.Screen());
    }
}

public class ModelTests
{
    [Fact]
    public void NumberModelsFaceUpOrTowardsTheCameraAndAnimate()
    {
        var game = new Session();
        game.Do("click Play", "wait 0.3");
        var back = Get("7");
        // Rounding to 3 places: on the back camera the model's forward points along +y and its up
        // along +z, so it lies face up.
        Assert.Equal(1, (back.rotation * Vector3.forward).y, 3);
        Assert.Equal(1, (back.rotation * Vector3.up).z, 3);
        Assert.True(back.GetComponent<Animator>().enabled);

        game.Do("click changeCameraBtn", "wait 0.3");
        var front = Get("7");
        Assert.Equal(-1, (front.rotation * Vector3.up).y, 3);
        var animator = front.GetComponent<Animator>();
        Assert.True(animator.enabled);
        // The test expects that deactivating the model also turns its animator off.
        front.gameObject.SetActive(false);
        Assert.False(animator.enabled);
    }
}

public class FrontCameraTests
{
    static Session InFront()
    {
        var game = new Session();
        game.Do("click Play", "click changeCameraBtn");
        return game;
    }

    [Fact]
    public void CardsInOrderAndATapBuildTheMirroredRowUntilReset()
    {
        var game = InFront();
        // On the front camera the whole equation becomes one row under resultGO. The row is
        // mirrored with an x scale of −1 and moved to x = −1.95, and the card's own model (7) is
        // hidden.
        game.Do("card 7 0", "card 100 1", "card 5 2", "card 300 3", "wait 0.5");
        Assert.True(Shown("questionPanel"));
        Assert.Contains("[particles] m_Red\n[particles] m_Green\n[particles] m_Yellow\n[audio] CHEER\n", game.Do("tap", "wait 0.5"));
        Assert.Contains("resultGO\n  7\n  plus\n  5\n  equal\n  1\n  2\n", game.Screen());
        Assert.Equal(-1, Get("resultGO").localScale.x);
        Assert.Equal(-1.95f, Get("resultGO").position.x, 3);
        Assert.False(Shown("7"));
        Assert.True(Shown("resetBtn"));

        // Reset brings the models back, empties the row and returns it to x = 0. Because the cards
        // are still in view, the question opens again after the wait.
        game.Do("click resetBtn");
        Assert.True(Shown("7"));
        Assert.False(Shown("resetPanel"));
        Assert.Equal("", Children("resultGO"));
        Assert.Equal(0, Get("resultGO").position.x);
        game.Do("wait 0.5");
        Assert.True(Shown("questionPanel"));
    }

    [Fact]
    public void MinusGoesBeforeTheDigitAndAHiddenCardLeavesTheRowUp()
    {
        var game = InFront();
        game.Do("card 3 0", "card 200 1", "card 8 2", "card 300 3", "wait 0.5", "tap", "wait 0.5", "hide 8");
        Assert.True(Shown("resultGO"));
        // On the front camera a minus result puts "negative" before the digit. Hiding the card 8
        // leaves the finished row in place.
        Assert.Equal("3 minus 8 equal negative 5", Children("resultGO"));
    }

    [Fact]
    public void EqualsBeforeTheRightNumberOpensNothingAndTheButtonsLeave()
    {
        var game = InFront();
        // Here equals sits at place 2, before the right number at place 3, so no question opens.
        game.Do("card 7 0", "card 100 1", "card 5 3", "card 300 2", "wait 0.5");
        Assert.False(Shown("questionPanel"));
        game.Do("click changeCamera");
        Assert.StartsWith("BackMain\n", game.Screen());
        game.Do("click changeCameraBtn", "click backBtn");
        Assert.StartsWith("Bootstrap\n", game.Screen());
    }
}

public class MainCameraTests
{
    /// <summary>
    /// Split on '|' into the commands that lay out 7 + 5 = from left to right.
    /// </summary>
    const string Layout = "card 7 0|card 100 1|card 5 2|card 300 3|wait 0.5";

    [Fact]
    public void MainShowsTheBackAnswerLateAndBuildsTheFrontRow()
    {
        var game = new Session("main");
        game.Do("click Play");
        game.Do(Layout.Split('|'));
        Assert.True(Shown("m_AnswerPanel"));
        Assert.Contains("[particles] m_Red\n[particles] m_Green\n[particles] m_Yellow\n[audio] CHEER\n", game.Do("tap", "wait 0.5"));
        // In the main scene the back-camera answer appears late. It is still hidden 0.5 s after
        // the tap and shown by 2 s.
        Assert.False(Shown("m_Result"));
        game.Do("wait 1.5");
        Assert.Contains("  m_Equals\n  m_Result\n    1\n    2\n", game.Screen());
        game.Do("click clearBtn");
        Assert.False(Shown("m_Result"));

        game.Do("click changeCameraBtn");
        // In the main scene, changing camera stays in the same scene and adds RotateBehaviour
        // objects. Changing back removes them again.
        Assert.NotEmpty(Object.FindObjectsOfType<RotateBehaviour>());
        game.Do(Layout.Split('|'));
        game.Do("tap", "wait 0.5");
        Assert.Equal("7 plus 5 equal 1 2", Children("onCamera_Result"));
        Assert.False(Shown("7"));
        game.Do("click resetBtn");
        Assert.True(Shown("7"));
        Assert.Equal("", Children("onCamera_Result"));
        game.Do("click changeCameraBtn");
        Assert.Empty(Object.FindObjectsOfType<RotateBehaviour>());
    }

    [Fact]
    public void MainHoldsTheFirstOperatorAndALostCardClearsAll()
    {
        var game = new Session("main");
        // A minus card at place 1.5 falls between plus and 5. The first operator is kept, so the
        // sum is still 7 + 5 = 12.
        game.Do("click Play", "card 7 0", "card 100 1", "card 200 1.5", "card 5 2", "card 300 3", "wait 0.5", "tap", "wait 2");
        Assert.Equal("1 2", Children("m_Result"));
        game.Do("hide 5");
        Assert.False(Shown("m_Result"));
        Assert.Equal("", Children("m_Result"));
    }

    [Fact]
    public void OnAndroidTheFrontCameraReadsRightToLeft()
    {
        var game = new Session("main");
        // The cards are placed in reverse (7 at place 3 down to equals at place 0). On the native
        // platform nothing opens. Once the platform is set to Android, the same cards read right
        // to left as 7 + 5 =.
        game.Do("click Play", "click changeCameraBtn", "card 7 3", "card 100 2", "card 5 1", "card 300 0", "wait 0.5");
        Assert.False(Shown("m_AnswerPanel"));
        Application.platform = RuntimePlatform.Android;
        game.Do("wait 0.5");
        Assert.True(Shown("m_AnswerPanel"));
        game.Do("tap", "wait 0.5");
        Assert.Equal("7 plus 5 equal 1 2", Children("onCamera_Result"));
    }
}
