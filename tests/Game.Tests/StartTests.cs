/*
 * Opens the menu and flight scenes by index and checks that the launch, liftoff and menu buttons
 * move between them and start a climb. Application.loadedLevel confirms each scene change. The
 * second test also checks that MenuManager.Instance is replaced after the menu scene is opened a
 * second time.
 */
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The start: each scene opens through its builder, the launch button and the flight's menu button change scenes, liftoff starts a run.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void MenuLaunchesTheFlightWhereLiftoffStartsTheClimb()
    {
        Open(0);
        Assert.Contains("LaunchLabel: LAUNCH", Screen());
        Do("wait 2", "tap LaunchButton", "wait 5");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Contains("LiftoffLabel: LIFTOFF", Screen());

        Do("tap LiftoffButton", "wait 3");
        Assert.Equal(GameManager.GAMESTATES.flyingNormal, GameManager.GameState);
        // The ship must be more than 500 units above the pad three seconds after liftoff.
        Assert.True(GameManager.StarShipHeight > FlightScene.PadHeight + 500f);
        // The pattern accepts leading zeros but needs a non-zero digit, so a speed of 0 fails.
        Assert.Matches(@"Speed: 0*[1-9]\d*", Screen());
        Assert.Contains("Temperature: 1000 K", Screen());
    }

    [Fact]
    public void FlightMenuButtonBringsTheMenuBackAndItsSingletonIsTheNewOne()
    {
        Open(1);
        Do("wait 1");
        // The click block on the menu button must be off after the flight scene has loaded.
        Assert.False(GameObject.Find("MenuButton").GetComponent<ChangeLevelButton>().clickPrevention.enabled, "the first load-in lifts the click block");
        Do("tap MenuButton", "wait 2");
        Assert.Equal(0, Application.loadedLevel);
        MenuManager first = MenuManager.Instance;
        Assert.NotNull(first);

        Do("wait 2", "tap LaunchButton", "wait 5", "tap MenuButton", "wait 2");
        Assert.Equal(0, Application.loadedLevel);
        // Unity overloads == so that a destroyed object equals null, which is why the test
        // compares with == instead of Assert.Null.
        Assert.True(first == null, "the old menu manager is destroyed with its scene");
        Assert.NotNull(MenuManager.Instance);
        Assert.Contains("LaunchLabel: LAUNCH", Screen());
        NoErrors();
    }
}
