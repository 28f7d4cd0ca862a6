/*
 * Plays the level scenes through GameTest: each test seeds PlayerPrefs, calls Play (with spawn
 * points optionally switched off), then moves the player with Do commands or Teleport. It then
 * checks GameManager, PlayerControl, zombie and item state and the saved prefs. Teleport runs a
 * frame itself, so trigger pickups and exits take effect before the next assert.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Must run before Play, since the level loads with these prefs. Each weapon key is the enum
    /// name plus _equipped, e.g. Rifle_MA41_equipped.
    /// </summary>
    static void OwnRifleAndShotgun()
    {
        PlayerPrefs.SetInt(Consts.HAVE_SECONDARY_WEAPON, 1);
        PlayerPrefs.SetInt(Consts.HAVE_THIRD_WEAPON, 1);
        // The handgun is left to the first launch's default.
        foreach (var w in new[] { Enums.WeaponName.Rifle_MA41, Enums.WeaponName.Shotgun_Belleni_MA })
            PlayerPrefs.SetInt(w + "_equipped", 1);
    }

    /// <summary>
    /// Read anew on every access, so each call sees the item container's children as they are at
    /// that moment; children without Collectibles are skipped.
    /// </summary>
    static Collectibles[] Items => Game.itemContainer.GetComponent<Transform>() is var t
        ? Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponent<Collectibles>()).Where(c => c != null).ToArray() : null;

    /// <summary>
    /// Distance on the ground plane, ignoring height: (0,5,0) and (3,0,4) come out 5 apart.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) => Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));

    [Fact]
    public void LevelStartPoolsZombiesPlacesItemsApartAndTurnsHardAfterAClear()
    {
        OwnRifleAndShotgun();
        // zombies: false switches off every SpawnPoint object after the level loads, so the pool
        // is checked before any zombie comes out.
        Play("Level-1", zombies: false);
        Assert.Equal(30, Game.zombiePool.Count);
        Assert.All(Game.zombiePool.Keys, z => Assert.False(z.gameObject.activeSelf));
        var items = Items;
        Assert.Equal(8, items.Length);
        Assert.Equal(8, items.Select(i => i.transform.position.ToString()).Distinct().Count());
        var key = items.Single(i => i.type == Enums.ItemType.KEY);
        Assert.True(Flat(key.transform.position, Player.transform.position) >= 20);
        Assert.False(Game.exitOnMiniMap.gameObject.activeSelf);
        Assert.Equal(1, Game.listFinishPoints.Count(f => f.activeSelf));
        Assert.False(Game.hardMode);
        Assert.Equal(50, Game.zombiePool.Keys.First().initHealth);

        // Between the two Plays only this pref and the scene change; the second Play expects hard
        // mode and zombies at 130 health instead of 50.
        PlayerPrefs.SetInt("Stage-2Star", 1);
        Play("Level-2", zombies: false);
        Assert.True(Game.hardMode);
        Assert.Equal(130, Game.zombiePool.Keys.First().initHealth);
    }

    [Fact]
    public void PlayerWalksRunsUntilStaminaEndsAndTheCameraFollowsAndHidesAWall()
    {
        Play("Level-1", zombies: false);
        var start = Player.transform.position;
        // One second of W is expected to cover about 2 units. The run button then adds roughly 4
        // to 4.5 more in the next second (6 to 6.6 in all). Five more seconds end the run.
        Do("hold W");
        Do("wait 1");
        Assert.InRange(Flat(start, Player.transform.position), 1.9f, 2.1f);
        Do("click RunButton SetPlayerRun");
        Do("wait 1");
        Assert.True(Player.isRunning);
        Assert.InRange(Flat(start, Player.transform.position), 6f, 6.6f);
        Do("wait 5");
        Assert.False(Player.isRunning);
        Do("release W");
        var cam = Find("MainCamera").transform.position;
        Assert.InRange(Flat(cam, Player.transform.position), 4f, 4.5f);

        var wall = Get<MeshRenderer>("Wall3");
        // Identity rotation faces +z. From (-40,0,11.5) Wall3 is expected to be hidden, and from
        // (-40,0,0) shown again, each checked one frame after Teleport's own frame.
        Player.transform.rotation = Quaternion.identity;
        Teleport(new Vector3(-40, 0, 11.5f));
        Engine.Step();
        Assert.False(wall.enabled);
        Teleport(new Vector3(-40, 0, 0));
        Engine.Step();
        Assert.True(wall.enabled);
    }

    [Fact]
    public void ZombiesInViewAreShotAndPayThenTheGunReloadsAndTheRifleCanBeChosen()
    {
        OwnRifleAndShotgun();
        PlayerPrefs.SetInt(Consts.PLAYER_COIN, 7);
        Play("Level-1");
        // Lowered to 2 so the first objective can be met within the 12 s of waiting, which is also
        // expected to pay coins above the 7 set before play.
        Game.killCountObjective = 2;
        Do("wait 4");
        var handgun = Player.weapon;
        Assert.Equal(Enums.WeaponName.Handgun_Berreta, handgun.weaponName);
        Assert.True(handgun.currAmmo < handgun.bulletCapacity);
        Do("wait 8");
        Assert.True(PlayerPrefs.GetInt(Consts.PLAYER_COIN, 0) > 7);
        Assert.True(Game.listObjectives[0].state);

        // PlayerFOV is switched off before the magazine is emptied. The next frame is expected to
        // start a reload that ends within 2 s at full bulletCapacity.
        Find("PlayerFOV").SetActive(false);
        handgun.currAmmo = 0;
        Engine.Step();
        Assert.True(Player.reloading);
        Do("wait 2");
        Assert.False(Player.reloading);
        Assert.Equal(handgun.bulletCapacity, handgun.currAmmo);

        Do("click WeaponButton ShowWeaponSelection");
        Assert.NotNull(Find("ShotgunSelect"));
        Do("click RifleSelect EquipWeapon");
        Assert.Equal(Enums.WeaponName.Rifle_MA41, Player.weapon.weaponName);
        Assert.Equal(Game.weaponStatusIcon[1], Game.currWeaponStatusIcon.sprite);
        Assert.Null(Find("WeaponSelectionPanel"));

        Engine.Step();
        // With 10 loaded and only 5 in reserve, the reload can take just the reserve: (15, 0) is
        // 10 + 5 loaded and nothing left.
        Player.weapon.currAmmo = 10;
        Player.weapon.totalAmmo = 5;
        Do("click ReloadButton ReloadWeapon");
        Do("wait 2");
        Assert.Equal((15, 0), (Player.weapon.currAmmo, Player.weapon.totalAmmo));
    }

    [Fact]
    public void AWallBetweenPlayerAndZombieStopsTheShots()
    {
        Play("Level-1", zombies: false);
        Do("wait 4");
        var zombie = Game.GetAvailableZombie();
        // Player at z 7 facing +z and the zombie at z 16, nine units straight ahead past Wall3. No
        // bullet may be spent and no health lost until the wall is switched off.
        Player.transform.rotation = Quaternion.identity;
        Teleport(new Vector3(-40, 0, 7));
        zombie.transform.position = new Vector3(-40, 0, 16);
        zombie.state = ZombieControl.ZombieState.IDLE;
        zombie.gameObject.SetActive(true);
        Do("wait 2");
        Assert.Equal(Player.weapon.bulletCapacity, Player.weapon.currAmmo);
        Assert.Equal(zombie.initHealth, zombie.health);
        Find("Wall3").SetActive(false);
        Do("wait 2");
        Assert.True(Player.weapon.currAmmo < Player.weapon.bulletCapacity);
    }

    [Fact]
    public void ZombiesComeOutNearThePlayerChaseAttackAndGoBackWhenHeLeaves()
    {
        Play("Level-1");
        // With PlayerFOV off, the three zombies already out are expected to stand 8 to 14 flat
        // units away, and to pursue once the player steps 5 units forward.
        Find("PlayerFOV").SetActive(false);
        var near = Game.zombiePool.Keys.Where(z => z.gameObject.activeInHierarchy).ToList();
        Assert.Equal(3, near.Count);
        Assert.All(near, z => Assert.InRange(Flat(z.transform.position, Player.transform.position), 8, 14));
        Teleport(Player.transform.position + Player.transform.forward * 5);
        Do("wait 0.5");
        Assert.All(near, z => Assert.Equal(ZombieControl.ZombieState.PURSUE, z.state));
        // Steps frame by frame, at most 200 times, until the first hit, which must take exactly 10
        // health; three more seconds must take at least 20 more.
        for (int frame = 0; frame < 200 && Player.currHealth == 100; frame++) Engine.Step();
        Assert.Equal(90, Player.currHealth);
        Assert.NotNull(Find("BloodEffect"));
        Assert.Contains(near, z => Flat(z.transform.position, Player.transform.position) <= 1.5f);
        Do("wait 3");
        Assert.True(Player.currHealth <= 70);

        // Far from all three, which are expected to be switched off and taken off the stage within
        // 1 s.
        Teleport(new Vector3(60, 0, 60));
        Do("wait 1");
        Assert.All(near, z => Assert.False(z.gameObject.activeSelf));
        Assert.All(near, z => Assert.False(Game.IsZombieOnStage(z)));
    }

    [Fact]
    public void ItemsHealUpToAHundredAddRifleAmmoAndTheKeyLightsItsIndicator()
    {
        OwnRifleAndShotgun();
        Play("Level-1", zombies: false);
        Player.currHealth = 50;
        var rifle = Player.listActiveWeapon[1];
        int rifleAmmo = rifle.totalAmmo;
        // Each health item is expected to add 20 but stop at 100: 50 becomes 70, then 90, then 100
        // rather than 110.
        foreach (var (type, health) in new[] { (Enums.ItemType.HEALTH, 70), (Enums.ItemType.HEALTH, 90), (Enums.ItemType.HEALTH, 100) })
        {
            Teleport(Items.First(i => i.type == type).transform.position);
            Assert.Equal(health, Player.currHealth);
        }
        var ammo = Items.First(i => i.type == Enums.ItemType.AMMO_RIFLE);
        var toward = ammo.transform.position - Player.transform.position;
        // The ammo item is reached by walking instead: the player starts 2 units behind it, facing
        // it, and 1.5 s of W carries him over it, expected to add 30 to the rifle's reserve.
        Player.transform.rotation = Quaternion.LookRotation(new Vector3(toward.x, 0, toward.z));
        Player.transform.position = ammo.transform.position - Player.transform.forward * 2;
        Do("hold W");
        Do("wait 1.5");
        Do("release W");
        Assert.Equal(rifleAmmo + 30, rifle.totalAmmo);
        Assert.Null(Find("KeyIndicator"));
        Teleport(Items.First(i => i.type == Enums.ItemType.KEY).transform.position);
        Assert.True(Game.playerHasKey);
        Assert.NotNull(Find("KeyIndicator"));
    }

    [Fact]
    public void TheExitIsSeenNeedsTheKeyAndThenClearsTheStage()
    {
        Play("Level-1", zombies: false);
        var exit = Game.listFinishPoints.Single(f => f.activeSelf).transform.position;
        var toExit = (exit - Player.transform.position).normalized;
        Teleport(exit - toExit * 10);
        Do("wait 5");
        Assert.True(Game.listObjectives[1].state);
        Assert.True(Game.exitOnMiniMap.gameObject.activeSelf);

        // Without the key, the exit only shows the notice. The next Teleport moves away first so
        // that returning makes a new overlap, since the physics step sends OnTriggerEnter only for
        // pairs that did not overlap the step before.
        Teleport(exit);
        Do("wait 0.5");
        Assert.Equal("You have to find the key first", Game.objectiveNotif.objectiveText.text);
        Assert.Null(Find("ExitLoadingBar"));
        Teleport(exit + new Vector3(10, 0, 10));
        Game.playerHasKey = true;
        Teleport(exit);
        Do("wait 1");
        // The loading bar is expected within 1 s and the finish panel 1.5 s later. The stage earns
        // 2 stars, shown as fills 1, 1, 0, and unlocks stage 2.
        Assert.NotNull(Find("ExitLoadingBar"));
        Do("wait 1.5");
        Assert.NotNull(Find("GameFinishPanel"));
        Assert.Equal(2, PlayerPrefs.GetInt("Stage-1Star", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("Stage-2Unlocked", 0));
        Assert.True(Game.listObjectives[2].state);
        Assert.Equal(new[] { 1f, 1f, 0f }, Game.starIndicators.Select(s => s.fill.localScale.x).ToArray());
    }

    [Fact]
    public void DeathShowsTheGameOverPanelAndRestartPlacesItemsAgainAtFullHealth()
    {
        Play("Level-1", zombies: false);
        // Kept so that after RestartGame the old items can be checked to compare equal to null, as
        // destroyed objects do. The restart expects 4 fresh items with one key and full health.
        var before = Items.Select(i => i.gameObject).ToList();
        Teleport(Items.First(i => i.type == Enums.ItemType.KEY).transform.position);
        Player.PlayerDamage(100);
        Do("wait 1");
        Assert.NotNull(Find("GameOverPanel"));
        Assert.True(Game.isGameOver);

        Do("click Retry RestartGame");
        Assert.All(before, i => Assert.True(i == null));
        Assert.Equal(4, Items.Length);
        Assert.Single(Items, i => i.type == Enums.ItemType.KEY);
        Assert.False(Game.playerHasKey);
        Assert.Equal(100, Player.currHealth);
        Assert.False(Game.isGameOver);
        Do("wait 1");
        Assert.Equal(1f, Player.healthBar.fillAmount);
        Assert.Null(Find("GameOverPanel"));
    }

    [Fact]
    public void EscapePausesAndResumesAndTheMenuButtonGoesBackToTheMenu()
    {
        Play("Level-1", zombies: false);
        Do("key Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Find("PausePanel"));
        Do("key Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Find("PausePanel"));

        // Going back to the menu from pause is expected to set timeScale back to 1, record
        // MENU_FROM_GAME and leave exactly one SoundManager.
        Do("key Escape");
        Do("click PauseMenu BackToMainMenu");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt(Consts.MENU_FROM_GAME, 0));
        Assert.Equal(1, Time.timeScale);
        Assert.Single(Engine.Objects, o => o.name == "SoundManager");
    }

    [Fact]
    public void GameOverSavesOnceAndLastLevelOnlyRises()
    {
        PlayerPrefs.SetInt(Consts.LAST_LEVEL, 3);
        Play("Level-2", zombies: false);
        // Called twice, yet the star count must read 2. LAST_LEVEL only rises: it stays 3 after
        // Level-2 and becomes 4 after Level-4.
        Game.GameOver();
        Game.GameOver();
        Assert.Equal(2, PlayerPrefs.GetInt("Stage-2Star", 0));
        Assert.Equal(3, PlayerPrefs.GetInt(Consts.LAST_LEVEL, 0));

        Play("Level-4", zombies: false);
        Game.GameOver();
        Assert.Equal(4, PlayerPrefs.GetInt(Consts.LAST_LEVEL, 0));
    }
}
