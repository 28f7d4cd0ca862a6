/*
 * Checks the main menu scene end to end by driving it through text commands, waiting game time and
 * then inspecting buttons, panels, PlayerPrefs, audio and the log. The tests cover the intro
 * timing, panel switching and Escape handling, level selection, settings, and armory purchases.
 * Some tests set PlayerPrefs before loading a scene so the menu starts in a given saved state.
 */
using OnePF;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void IntroMakesTheButtonsClickableAndFromAGameSkipsTheStudioLogo()
    {
        Load("MainMenu");
        Do("wait 5");
        Assert.False(Get<Button>("Play").interactable);
        // The Play button is still not interactable here, so this click must not open the level
        // selection panel.
        Do("click Play GoToLevelSelection");
        Assert.Null(Find("LevelSelectionPanel"));
        Do("wait 7");
        Assert.True(Get<Button>("Quit").interactable);

        // Setting the flag and resetting the engine makes the second load take the path for
        // returning from a game.
        PlayerPrefs.SetInt(Consts.MENU_FROM_GAME, 1);
        Engine.Reset();
        Load("MainMenu");
        Do("wait 5");
        Assert.Equal(0f, Get<Image>("StudioLogo").color.a);
        Assert.True(Get<Button>("Play").interactable);
        // The default of 1 means this passes only if the menu wrote 0 back, not if the key was
        // simply missing.
        Assert.Equal(0, PlayerPrefs.GetInt(Consts.MENU_FROM_GAME, 1));
    }

    [Fact]
    public void ButtonsSwitchPanelsAndEscapeGoesBackThenQuits()
    {
        Load("MainMenu");
        Do("wait 12");
        // Each tuple pairs a button, the handler its click invokes, and the panel that handler
        // should show.
        foreach (var (button, method, panel) in new[] { ("Play", "GoToLevelSelection", "LevelSelectionPanel"), ("Settings", "GoToSettings", "SettingsPanel"), ("Armory", "GoToArmory", "ArmoryPanel") })
        {
            Do($"click {button} {method}");
            Assert.NotNull(Find(panel));
            Assert.Null(Find("MainMenuPanel"));
            // Escape from an open panel must hide it and bring the main menu panel back before the
            // next tuple runs.
            Do("key Escape");
            Assert.Null(Find(panel));
            Assert.NotNull(Find("MainMenuPanel"));
        }
        bool quit = false;
        // The handler is kept in a variable so the same delegate can be removed from the static
        // quitting event and not leak into later tests.
        System.Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        // With every sub-panel closed, Escape on the main menu panel quits the application.
        Do("key Escape");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void LevelSelectionShowsLocksAndStarsSlidesToTheCurrentLevelAndLoadsIt()
    {
        PlayerPrefs.SetInt(Consts.TUTORIAL_DONE, 1);
        // Stage 1 is unlocked with 2 stars and stage 2 has no keys, so the two stages show the two
        // display states.
        PlayerPrefs.SetInt("Stage-1Unlocked", 1);
        PlayerPrefs.SetInt("Stage-1Star", 2);
        Load("MainMenu");
        Do("wait 12");
        Do("click Play GoToLevelSelection");
        Do("wait 0.1");
        Assert.Equal(175f, ((RectTransform)Find("ScrollArea").transform).anchoredPosition.x);

        Assert.Equal("THIS STAGE IS LOCKED", Get<Text>("Stage2Description").text);
        Assert.Equal("-", Get<Text>("Stage2Objectives").text);
        Assert.Null(Find("Stage2Start"));
        var stage1 = Get<StageSelection>("Stage1");
        // A star counts as earned when its sprite is starState[1], so 2 saved stars give true,
        // true, false across the three stars.
        Assert.Equal(new[] { true, true, false }, System.Array.ConvertAll(stage1.stars, s => s.sprite == stage1.starState[1]));
        Assert.Equal(stage1.stageDescription, stage1.description.text);
        Assert.Equal(stage1.stageObjectives, stage1.objectives.text);

        Do("click Stage1Start OnClick");
        Assert.Equal("Level-1", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find("GameManager"));
        Assert.NotNull(Find("SoundManager"));
    }

    [Fact]
    public void SettingsSaveVolumesAndTheVibrateBoxDecidesWhetherDamageVibrates()
    {
        Load("MainMenu");
        Do("wait 12");
        Do("click Settings GoToSettings");
        Do("slide MusicSlider 0.25");
        Do("slide EffectsSlider 0.5");
        Assert.Equal(0.25f, PlayerPrefs.GetFloat(Consts.BGM_VOLUME, 1));
        Assert.Equal(0.25f, Get<AudioSource>("BGM_MENU").volume);
        // The third argument compares to 3 decimal places.
        Assert.Equal(0.2f, Get<AudioSource>("BUTTON_SFX").volume, 3);

        Assert.True(Find("VibrateOn").activeSelf);
        Do("click VibrateCB SetState");
        Assert.Equal(0, PlayerPrefs.GetInt(Consts.IS_VIBRATE, 1));
        Assert.Null(Find("VibrateOn"));

        Load("Level-1");
        Engine.Step();
        // With IS_VIBRATE at 0, damage must not add a vibration line to the log; setting it back
        // to 1 makes the next hit do so.
        Player.PlayerDamage(10);
        Assert.DoesNotContain("vibrates", log.ToString());
        PlayerPrefs.SetInt(Consts.IS_VIBRATE, 1);
        Player.PlayerDamage(10);
        Assert.Contains("(the phone vibrates)", log.ToString());
    }

    [Fact]
    public void ArmoryShowsCoinsAndOnlyAPaidPurchaseOwnsTheWeapon()
    {
        PlayerPrefs.SetInt(Consts.PLAYER_COIN, 120);
        Load("MainMenu");
        Do("wait 12");
        Do("click Armory GoToArmory");
        Do("wait 0.1");
        Assert.Equal("120", Get<Text>("Coins").text);

        // The purchase is started without the payment completing, so the failed event is logged
        // and ownership stays unset.
        Do("click DataManager BuyItem " + Consts.KEY_MZA9);
        Do("wait 0.1");
        Assert.Contains("purchaseFailedEvent", log.ToString());
        // The default of 0 treats a missing key as not owned.
        Assert.Equal(0, PlayerPrefs.GetInt(Enums.WeaponName.Rifle_MZA9 + "_owned", 0));

        OpenIAB.CompletePurchase(Consts.KEY_MZA9);
        Assert.Equal(1, PlayerPrefs.GetInt(Enums.WeaponName.Rifle_MZA9 + "_owned", 0));
        // Completing the MZA9 purchase must mark only that weapon as owned.
        Assert.Equal(0, PlayerPrefs.GetInt(Enums.WeaponName.Handgun_Vector + "_owned", 0));
    }
}
