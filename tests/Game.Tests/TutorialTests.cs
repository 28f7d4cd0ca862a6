/*
 * Plays the tutorial level and checks that its numbered steps appear and close in order, including
 * after a restart. Small helpers find the tutorial manager, test whether a step object exists,
 * move the player onto a step's trigger, and wait for a step to close. A second test covers the
 * weapon selection toggle and zombie damage.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>
    /// Fetched again on each access, so it reflects the currently loaded scene after a restart.
    /// </summary>
    static TutorialManager Tutorial => Get<TutorialManager>("TutorialManager");

    static bool Shown(int step) => Find("TutorialStep" + step) != null;

    /// <summary>
    /// Moves the player onto the trigger object named Tutorial plus the step number.
    /// </summary>
    static void Enter(int step) => Teleport(Find("Tutorial" + step).transform.position);

    static void CloseStep(int step)
    {
        Do("wait 1.5");
        Assert.False(Shown(step));
    }

    [Fact]
    public void StepsOpenAndClearInOrderAgainAfterARestartAndLeavingWithTheKeyFinishesTheTutorial()
    {
        Play("Level-tutorial");
        Do("wait 4");
        Assert.True(Shown(0));
        Assert.Equal(0, Time.timeScale);
        // Step 2's trigger is entered while step 0 is still open, so step 2 must not show out of
        // order.
        Enter(2);
        Assert.False(Shown(2));
        Do("hold W");
        Do("wait 0.1");
        Do("release W");
        // Step 0 pauses time, and moving with W resumes it.
        Assert.Equal(1, Time.timeScale);
        CloseStep(0);

        Teleport(Vector3.zero);
        Do("key Escape");
        Do("click Restart RestartGame");
        Do("key Escape");
        Do("wait 4");
        Assert.True(Shown(0));
        Assert.Equal(1, Get<Text>("TutorialStep0").color.a);
        Do("hold W");
        Do("wait 0.1");
        Do("release W");
        CloseStep(0);

        Enter(1);
        Assert.True(Shown(1));
        var yaw = Player.transform.eulerAngles.y;
        Do("key D");
        // The modulo handles wraparound: a yaw of 359 turning to 1 gives (1 - 359 + 360) % 360 =
        // 2.
        Assert.Equal(2, (Player.transform.eulerAngles.y - yaw + 360) % 360, 3);
        CloseStep(1);

        Enter(2);
        Assert.True(Shown(2));
        CloseStep(2);
        Do("wait 4");

        Enter(3);
        Assert.True(Shown(3));
        Teleport(Tutorial.listItems[0].transform.position);
        CloseStep(3);

        Enter(4);
        Assert.True(Shown(4));
        // Reaching the second list item is what gives the player the key.
        Teleport(Tutorial.listItems[1].transform.position);
        Assert.True(Tutorial.playerHasKey);
        CloseStep(4);

        Enter(5);
        Assert.True(Shown(5));
        Teleport(Tutorial.exitDoor.transform.position);
        // Reaching the exit with the key finishes the tutorial, unlocks stage 1 and opens the
        // finish panel.
        Do("wait 2.5");
        Assert.False(Shown(5));
        Assert.NotNull(Find("GameFinishPanel"));
        Assert.Equal(1, PlayerPrefs.GetInt(Consts.TUTORIAL_DONE, 0));
        Assert.Equal(1, PlayerPrefs.GetInt("Stage-1Unlocked", 0));
    }

    [Fact]
    public void WeaponButtonTogglesTheSelectionAndZombieAttacksHurtThePlayer()
    {
        Play("Level-tutorial");
        Do("wait 4");
        Do("hold W");
        Do("wait 0.1");
        Do("release W");
        Do("click WeaponButton ShowWeaponSelection");
        Assert.NotNull(Find("HandgunSelect"));
        Assert.Null(Find("RifleSelect"));
        Do("click WeaponButton ShowWeaponSelection");
        Assert.Null(Find("WeaponSelectionPanel"));

        Find("PlayerFOV").SetActive(false);
        Teleport(new Vector3(0, 0, 20));
        // Steps up to 200 frames, stopping at the first frame where health changes, so the check
        // below sees a single hit.
        for (int frame = 0; frame < 200 && Player.currHealth == 100; frame++) Engine.Step();
        Assert.Equal(95, Player.currHealth);
        Assert.NotNull(Find("BloodEffect"));
        Do("wait 0.5");
        Assert.True(Player.healthBar.fillAmount < 1);
    }
}
