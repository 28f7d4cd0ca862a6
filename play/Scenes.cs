// The host's scenes: built in code the way the Unity scenes wire them (no scene files), with blank
// placeholder sprites and materials. "MainMenu" is the first; "Level-1" to "Level-5" share one layout;
// "Level-tutorial" is that layout with the TutorialManager, fixed items, step areas and a few zombies.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Layer 2 is Unity's built-in Ignore Raycast layer. The exits, the player's view box, the
    /// tutorial areas and the items go on it.
    /// </summary>
    const int IgnoreRaycast = 2;

    /// <summary>
    /// Each scene name maps to a builder that creates its objects when the scene loads. The
    /// tutorial is Stage(0).
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("MainMenu", MainMenu);
        SceneManager.Register("Level-tutorial", () => Stage(0));
        for (int i = 1; i <= 5; i++)
        {
            // A for-loop variable is shared across iterations, so each lambda needs its own copy.
            // Without it, every level would be built with the loop's final value, 6.
            int stage = i;
            SceneManager.Register("Level-" + stage, () => Stage(stage));
        }
    }

    // ---- pieces ----

    static GameObject Go(string name, Transform parent = null, Vector3 position = default, string tag = null, int layer = 0)
    {
        // With no parent the object is a root, so localPosition is also its world position.
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        // When no tag is given, the object keeps its default tag.
        go.tag = tag ?? go.tag;
        go.layer = layer;
        return go;
    }

    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 40, bool active = true)
    {
        // Created with a RectTransform so Show prints its anchored position and the cast below
        // succeeds.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        var rect = (RectTransform)go.transform;
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        // Panels pass false here so they start hidden until a manager shows them.
        go.SetActive(active);
        return go;
    }

    static Image Img(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 40, float alpha = 1)
    {
        var image = Ui(name, parent, x, y, width, height).AddComponent<Image>();
        // The sprite is named after its object, so Show leaves the sprite out until the sprite is
        // replaced.
        image.sprite = Blank(name);
        image.color = new Color(1, 1, 1, alpha);
        return image;
    }

    static Text Txt(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        // Every label has a fixed 300 by 40 size.
        var label = Ui(name, parent, x, y, 300, 40).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A button: an Image, a Button, the script its clicks reach, and a label.</summary>
    static GameObject Btn(string name, Transform parent, string label, Type script, float x = 0, float y = 0)
    {
        // The label made below is the button's first child, index 0. MainMenu relies on this when
        // it reads GetChild(0).
        var go = Img(name, parent, x, y, 160, 50).gameObject;
        go.AddComponent<Button>();
        // A null script adds nothing, which lets a caller attach and configure the component
        // itself with With.
        if (script != null) go.AddComponent(script);
        Txt(name + "Label", go.transform, label);
        return go;
    }

    /// <summary>
    /// A sprite that carries only a name and no image data.
    /// </summary>
    static Sprite Blank(string name) => new Sprite { name = name };

    static AudioSource Sound(string name, Transform parent) => Go(name, parent).AddComponent<AudioSource>();

    /// <summary>
    /// Adds the component and runs the setter at once, before returning. Values that lambdas
    /// capture are therefore read immediately, not later.
    /// </summary>
    static T With<T>(GameObject go, Action<T> set) where T : Component
    {
        var c = go.AddComponent<T>();
        set(c);
        return c;
    }

    /// <summary>
    /// The size callback is optional; the player's CharacterController is added without one.
    /// </summary>
    static T Collide<T>(GameObject go, Vector3 center, bool trigger, Action<T> size = null) where T : Collider
    {
        var c = go.AddComponent<T>();
        c.center = center;
        c.isTrigger = trigger;
        size?.Invoke(c);
        return c;
    }

    // ---- the main menu ----

    static void MainMenu()
    {
        var sound = Go("SoundManager").AddComponent<SoundManager>();
        // Reflection gives every public AudioSource field of SoundManager its own child
        // AudioSource, named after the field. A new field gets a source without any change here.
        foreach (var f in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
            f.SetValue(sound, Sound(f.Name, sound.transform));
        Go("DataManager").AddComponent<DataManager>();
        Go("EventSystem").AddComponent<EventSystem>();

        // The canvas is a root object sized to the screen, and all menu panels hang under it.
        var canvas = Ui("Canvas", null, 0, 0, Screen.width, Screen.height).transform;
        // One object carries the menu, splash and level-select scripts, so they are enabled and
        // destroyed together.
        var menuObject = Go("MenuManager");
        var menu = menuObject.AddComponent<MenuManager>();
        var splash = menuObject.AddComponent<SplashScreen>();
        var select = menuObject.AddComponent<LevelSelectManager>();

        var main = Ui("MainMenuPanel", canvas).transform;
        // The studio logo sits directly under the canvas, outside MainMenuPanel, so hiding that
        // panel does not hide it.
        splash.logoWelrorix = Img("StudioLogo", canvas, 0, 0, 400, 200);
        splash.logoGame = Img("GameLogo", main, 0, 200, 500, 200);
        splash.divider = Img("Divider", main, -300, 0, 4, 300).rectTransform;
        var play = Btn("Play", main, "PLAY", typeof(MenuButton), -450, 60);
        var settings = Btn("Settings", main, "SETTINGS", typeof(MenuButton), -450, 0);
        Btn("Armory", main, "ARMORY", typeof(MenuButton), -450, -60);
        var quit = Btn("Quit", main, "QUIT", typeof(MenuButton), -450, -120);
        splash.playButton = play.GetComponent<Image>();
        splash.settingsButton = settings.GetComponent<Image>();
        splash.quitButton = quit.GetComponent<Image>();
        // GetChild(0) is the label that Btn created for each button.
        splash.playText = play.transform.GetChild(0).GetComponent<Text>();
        splash.settingsText = settings.transform.GetChild(0).GetComponent<Text>();
        splash.quitText = quit.transform.GetChild(0).GetComponent<Text>();
        // The menu and the splash screen both hold this same image object.
        menu.cyclingTextContainer = Img("CyclingText", main, 200, -250, 600, 60);
        splash.cyclingText = menu.cyclingTextContainer.gameObject;
        menu.listCyclingText = new List<Sprite> { Blank("Hint1"), Blank("Hint2"), Blank("Hint3") };
        menu.delayText = 8;

        var levels = Ui("LevelSelectionPanel", canvas, active: false).transform;
        // The scroll area is 3300 wide so the six 500-wide cards fit at 550 spacing.
        select.scrollArea = (RectTransform)Ui("ScrollArea", levels, 0, 0, 3300, 400).transform;
        // The tutorial card sits at x -725 and the stage cards at -725 + 550 * i: stage 1 at -175,
        // stage 5 at 1475.
        var tutorialCard = Ui("TutorialCard", select.scrollArea, -725, 0, 500, 400).transform;
        Txt("TutorialTitle", tutorialCard, "TUTORIAL");
        // The tutorial's start button has no script from Btn, so LevelButton is added here with
        // index 0.
        With<LevelButton>(Btn("TutorialStart", tutorialCard, "START", null, 0, -150), b => b.index = 0);
        for (int i = 1; i <= 5; i++)
        {
            var card = Ui("Stage" + i, select.scrollArea, -725 + 550 * i, 0, 500, 400);
            var stage = card.AddComponent<StageSelection>();
            stage.stageIndex = i;
            // The three stars sit at x -60, 0 and 60 across the top of each card.
            stage.stars = Enumerable.Range(1, 3).Select(s => Img("Stage" + i + "Star" + s, card.transform, -60 + 60 * (s - 1), 150, 50, 50)).ToArray();
            stage.starState = new[] { Blank("StarEmpty"), Blank("StarFull") };
            stage.stageDescription = "STAGE " + i + ": find the key and reach the exit";
            // The kill count 5 * i + 5 gives 10 for stage 1 and 30 for stage 5. It matches
            // killCountObjective, which Stage computes the same way.
            stage.stageObjectives = "Kill " + (5 * i + 5) + " zombies, find the exit, keep full health";
            stage.description = Txt("Stage" + i + "Description", card.transform, "", 0, 60);
            stage.objectives = Txt("Stage" + i + "Objectives", card.transform, "", 0, 0);
            stage.startMissionButton = Btn("Stage" + i + "Start", card.transform, "START", typeof(LevelButton), 0, -150);
            // Btn already added the LevelButton through typeof, so only its index is set here.
            stage.startMissionButton.GetComponent<LevelButton>().index = i;
        }
        Btn("LevelSelectBack", levels, "BACK", typeof(MenuButton), -550, 300);
        select.loadingScreen = Txt("LoadingScreen", levels, "LOADING...").gameObject;

        var settingsPanel = Ui("SettingsPanel", canvas, active: false);
        // The vibrate checkbox starts interactable. Its indicator image is a child of the
        // checkbox, and SettingsManager holds the checkbox.
        var vibrate = Ui("VibrateCB", settingsPanel.transform, 0, 100).AddComponent<CB>();
        vibrate.interactable = true;
        vibrate.indicator = Img("VibrateOn", vibrate.transform, 0, 0, 30, 30).gameObject;
        settingsPanel.AddComponent<SettingsManager>().checkBoxVibrate = vibrate;
        // Each tuple gives a slider's name, its audio type and its y position.
        foreach (var (name, type, y) in new[] { ("MusicSlider", Enums.SliderType.BGM, 0f), ("EffectsSlider", Enums.SliderType.SFX, -100f) })
        {
            var slider = Ui(name, settingsPanel.transform, 0, y, 300, 30).AddComponent<Slider>();
            var custom = slider.gameObject.AddComponent<SliderCustom>();
            custom.type = type;
            // The new value is ignored; the handler is only told that the slider changed.
            slider.onValueChanged += _ => custom.OnSliderChange();
        }
        Btn("SettingsBack", settingsPanel.transform, "BACK", typeof(MenuButton), -550, 300);

        var armory = Ui("ArmoryPanel", canvas, active: false).transform;
        var coins = Ui("CoinContainer", armory, 500, 300).AddComponent<CoinContainer>();
        coins.playerCoinContainer = Txt("Coins", coins.transform, "0");
        // The store labels show the SKU constants so each entry can be matched to its product.
        Txt("StoreVector", armory, "Criss Fector (" + Consts.KEY_VECTOR + ")", -300, 0);
        Txt("StoreMZA9", armory, "MZA9 (" + Consts.KEY_MZA9 + ")", 0, 0);
        Txt("Store441Z", armory, "44-1Z (" + Consts.KEY_441Z + ")", 300, 0);
        Btn("ArmoryBack", armory, "BACK", typeof(MenuButton), -550, 300);

        // The four panels are handed to the menu last, after all of them exist.
        menu.mainMenuPanel = main.gameObject;
        menu.levelSelectionPanel = levels.gameObject;
        menu.settingsPanel = settingsPanel;
        menu.armoryPanel = armory.gameObject;
    }

    // ---- a level (stage 0 is the tutorial) ----

    static readonly Vector3[] starts = { new Vector3(-40, 0, -40), new Vector3(40, 0, -40), new Vector3(0, 0, 35) };
    /// <summary>
    /// Paired with starts by index: start i leads to finish i, for example from (-40,0,-40) to
    /// (40,0,40).
    /// </summary>
    static readonly Vector3[] finishes = { new Vector3(40, 0, 40), new Vector3(-40, 0, 40), new Vector3(0, 0, -45) };
    /// <summary>
    /// Twelve positions; GameManager gets one ItemPosition object for each.
    /// </summary>
    static readonly Vector3[] itemSpots =
    {
        new Vector3(-30, 0, -20), new Vector3(30, 0, -20), new Vector3(-25, 0, 10), new Vector3(20, 0, 10),
        new Vector3(0, 0, 0), new Vector3(-50, 0, 0), new Vector3(50, 0, 0), new Vector3(0, 0, -25),
        new Vector3(-15, 0, 50), new Vector3(15, 0, 50), new Vector3(-60, 0, -60), new Vector3(60, 0, 60),
    };

    static void Stage(int stage)
    {
        // Exactly one of game and tuto is non-null. Every later use of one of them is guarded by
        // the tutorial flag.
        bool tutorial = stage == 0;
        // HUD buttons get the tutorial or the game button script, to match the manager.
        Type button = tutorial ? typeof(TutorialButton) : typeof(GameButton);
        var managerObject = Go(tutorial ? "TutorialManager" : "GameManager");
        GameManager game = tutorial ? null : managerObject.AddComponent<GameManager>();
        TutorialManager tuto = tutorial ? managerObject.AddComponent<TutorialManager>() : null;

        // the world: floor, walls, player, cameras
        Collide<BoxCollider>(Go("Floor", tag: "Floor"), new Vector3(0, -0.51f, 0), false, c => c.size = new Vector3(200, 1, 200));
        // Each tuple is a name, a position and a collider size. The collider's center at y 1.5 is
        // half the walls' height of 3, so each wall rests on the floor.
        var walls = new[] { ("Wall1", new Vector3(-20, 0, 0), new Vector3(1, 3, 30)), ("Wall2", new Vector3(25, 0, -30), new Vector3(20, 3, 1)),
                            ("Wall3", new Vector3(-40, 0, 10), new Vector3(10, 3, 1)), ("Wall4", new Vector3(30, 0, 25), new Vector3(1, 3, 20)) }
            .Select(w =>
            {
                var wall = Go(w.Item1, null, w.Item2, "Wall");
                Collide<BoxCollider>(wall, new Vector3(0, 1.5f, 0), false, c => c.size = w.Item3);
                wall.AddComponent<MeshRenderer>().materials = new[] { new Material { name = "WallMaterial" } };
                return wall;
            }).ToArray();
        // Only the first wall gets InvisibleWall and only the second gets AnimatedUVs.
        walls[0].AddComponent<InvisibleWall>();
        walls[1].AddComponent<AnimatedUVs>();

        var hud = Ui("HUD", null, 0, 0, Screen.width, Screen.height).transform;
        // The player is built against the HUD and hands back its PlayerControl, which the manager
        // needs later.
        var player = Player(hud, tutorial, out var playerControl);
        var camera = Go("MainCamera", null, new Vector3(0, 12, -6), "MainCamera");
        camera.AddComponent<Camera>();
        // The camera holds offsets of 8 up and 6 back with a 45 degree tilt.
        With<ChasingCamera>(camera, c => { c.targetPlayer = player; c.varY = 8; c.varZ = 6; c.rotateX = 45; c.isTutorial = tutorial; });
        var minimapCam = Go("MiniMapCamera", null, new Vector3(0, 60, 0)).AddComponent<Camera>();
        // The minimap UI sits in the HUD's top-left area and uses the camera placed 60 units above
        // the origin.
        With<MiniMap>(Ui("MiniMap", hud, -540, 260, 200, 200), m => { m.minimapCam = minimapCam; m.minimapSize = 1.5f; m.offsetX = 10; m.offsetY = 10; });

        // the HUD
        Btn("RunButton", hud, "RUN", button, 500, -250);
        // The same button script serves every HUD and panel button in this scene.
        Btn("ReloadButton", hud, "RELOAD", button, 500, -150);
        Btn("PauseButton", hud, "II", button, 580, 320);
        var weaponButton = Btn("WeaponButton", hud, "WEAPON", button, 500, -50);
        var weaponIcon = Img("WeaponIcon", weaponButton.transform, 0, 0, 60, 40);
        var weaponPanel = Ui("WeaponSelectionPanel", hud, 400, 0, 300, 200).transform;
        // The index sets each entry's y position: handgun at 60, rifle at 0, shotgun at -60.
        var selects = new[] { Gun.Type.HANDGUN, Gun.Type.RIFLE, Gun.Type.SHOTGUN }.Select((type, i) =>
        {
            string name = type == Gun.Type.HANDGUN ? "HandgunSelect" : type == Gun.Type.RIFLE ? "RifleSelect" : "ShotgunSelect";
            var entry = Img(name, weaponPanel, 0, 60 - 60 * i, 200, 50);
            entry.gameObject.AddComponent<Button>();
            return With<WeaponSelection>(entry.gameObject, w =>
            {
                w.rectTransform = entry.rectTransform; w.background = entry; w.type = type; w.isTutorial = tutorial;
                // The equipped background is named by swapping the suffix, so RifleSelect gets
                // RifleEquipped.
                w.equippedBG = Img(name.Replace("Select", "Equipped"), entry.transform, 0, 0, 200, 50);
            });
        }).ToArray();
        var keyIndicator = Img("KeyIndicator", hud, -300, 320, 40, 40).gameObject;
        var notif = Ui("ObjectiveNotif", hud, 0, 150, 600, 60);
        With<ObjectiveNotif>(notif, n => n.objectiveText = Txt("ObjectiveNotifText", notif.transform, ""));
        var title = Txt("GameTitle", hud, tutorial ? "TUTORIAL" : "STAGE " + stage, 0, 100);
        With<GameTitle>(title.gameObject, t => t.underline = Img("GameTitleUnderline", title.transform, 0, -30, 300, 4).rectTransform);
        var initScreen = Img("InitScreen", hud, 0, 0, Screen.width, Screen.height);
        // The init screen replaces Img's white color with opaque black, covering the screen at
        // start.
        initScreen.color = new Color(0, 0, 0, 1);
        var exitBar = Ui("ExitLoadingBar", hud, 0, -200, 300, 20);
        // The exit loading bar and its fill are shared by every exit, through the Exit function
        // below.
        var exitFill = Img("ExitFill", exitBar.transform, 0, 0, 300, 20);
        Txt("ExitLoadingText", exitBar.transform, "LEAVING...", 0, 25);

        // the panels
        var pause = Ui("PausePanel", hud, active: false).transform;
        // Pause panel buttons: resume, restart, level select and main menu.
        Btn("Resume", pause, "RESUME", button, 0, 100);
        Btn("Restart", pause, "RESTART", button, 0, 40);
        Btn("PauseLevels", pause, "LEVELS", button, 0, -20);
        Btn("PauseMenu", pause, "MAIN MENU", button, 0, -80);
        var miniMap = Img("MiniMapImage", pause, -350, 0, 350, 350);
        var playerMarker = Img("PlayerMarker", miniMap.transform, 0, 0, 16, 16);
        var exitMarker = Img("ExitMarker", miniMap.transform, 0, 0, 16, 16);
        // Eight markers on the pause-panel map. Each gets a MapObject with nothing configured.
        var markers = Enumerable.Range(1, 8).Select(i => With<MapObject>(Img("ItemMarker" + i, miniMap.transform, 0, 0, 10, 10).gameObject, m => { })).ToList();
        // Both end panels come from Panel, which adds a PanelCustom, and each gets two buttons
        // below.
        var finish = Panel("GameFinishPanel", hud, "STAGE CLEARED");
        Btn("FinishLevels", finish.transform, "LEVELS", button, -100, -150);
        Btn("FinishMenu", finish.transform, "MAIN MENU", button, 100, -150);
        var over = Panel("GameOverPanel", hud, "YOU DIED");
        Btn("Retry", over.transform, "RETRY", button, -100, -150);
        Btn("OverMenu", over.transform, "MAIN MENU", button, 100, -150);

        // The icon order matches the selects order: handgun, rifle, shotgun.
        Sprite[] icons = { Blank("HandgunIcon"), Blank("RifleIcon"), Blank("ShotgunIcon") }, buttonBG = { Blank("WeaponButtonBG"), Blank("WeaponButtonOpen") };
        // A local function so every exit shares the loading bar, the fill and the tutorial flag.
        // Each exit is a 4 by 2 by 4 trigger on the Ignore Raycast layer.
        GameObject Exit(string name, Vector3 at)
        {
            var exit = Go(name, null, at, layer: IgnoreRaycast);
            Collide<BoxCollider>(exit, new Vector3(0, 1, 0), true, c => c.size = new Vector3(4, 2, 4));
            With<FinishPoint>(exit, f => { f.loadingBar = exitBar; f.fillBar = exitFill; f.isTutorial = tutorial; });
            return exit;
        }
        // Skipped for the tutorial; the loop also needs game to be non-null.
        for (int i = 0; !tutorial && i < starts.Length; i++)
        {
            // Each start faces the origin. For example, (-40,0,-40) looks toward +x and +z.
            var facing = Quaternion.LookRotation(-starts[i]);
            var start = Go("StartPoint" + (i + 1), null, starts[i]);
            start.transform.rotation = facing;
            game.listStartPoints.Add(start);
            game.listFinishPoints.Add(Exit("FinishPoint" + (i + 1), finishes[i]));
            // The spawn point sits 11 units ahead along the start's facing. For example, start
            // (0,0,35) faces -z, so its spawn is at (0,0,24).
            var spawn = Go("SpawnPoint" + (i + 1), null, starts[i] + facing * new Vector3(0, 0, 11));
            Collide<SphereCollider>(spawn, Vector3.zero, true, c => c.radius = 25);
            // Each spawn point is a trigger with radius 25, set to 3 zombies and a delay of 20.
            With<SpawnPoint>(spawn, s => { s.zombieCount = 3; s.delaySpawn = 20; s.levelStage = 1; });
        }

        if (tutorial)
        {
            // Overrides the starts[0] position that Player gave, so the tutorial begins at the
            // origin.
            player.transform.position = Vector3.zero;
            var exitDoor = Exit("ExitDoor", new Vector3(0, 0, 52));
            // Area z positions and step texts pair by index, and the exit door lies beyond the
            // last area at z 52.
            float[] areaAt = { -6, 7, 12, 24, 34, 46 };
            string[] steps = { "Move with W and S", "Turn with A and D", "Zombies in view are shot for you", "Pick up the medical kit", "Pick up the exit key", "Stand at the exit to leave" };
            for (int i = 0; i < steps.Length; i++)
            {
                // Each step area is a 12 by 2 by 3 trigger spanning the corridor at its z.
                var area = Go("Tutorial" + i, null, new Vector3(0, 0, areaAt[i]), layer: IgnoreRaycast);
                Collide<BoxCollider>(area, new Vector3(0, 1, 0), true, c => c.size = new Vector3(12, 2, 3));
                var text = Txt("TutorialStep" + i, hud, steps[i], 0, 250);
                var bg = Img("TutorialStep" + i + "BG", text.transform, 0, 0, 500, 60);
                // With runs the setter at once, so tutorialIndex receives the current i and not
                // the value after the loop.
                tuto.listTutorial.Add(With<Tutorial>(area, t => { t.tutorialUI = text; t.tutorialBG = bg; t.tutorialIndex = i; }));
            }
            // The medical kit at z 28 lies between the areas at 24 and 34. The key at 38 lies
            // between 34 and 46.
            foreach (var (type, z) in new[] { (Enums.ItemType.HEALTH, 28f), (Enums.ItemType.KEY, 38f) })
            {
                var item = Item(type, true);
                item.transform.position = new Vector3(0, 0, z);
                tuto.listItems.Add(item.GetComponent<Collectibles>());
            }
            foreach (var x in new[] { -3f, 3f })
            {
                // Two idle zombies at x -3 and 3, z 22, just before the area at 24.
                var zombie = Zombie(true);
                zombie.transform.position = new Vector3(x, 0, 22);
                var control = zombie.GetComponent<ZombieControl>();
                // Both health and its initial value are set to 50, and the power to 5.
                control.initHealth = control.health = 50;
                control.power = 5;
                control.state = ZombieControl.ZombieState.IDLE;
            }
            tuto.gameFinishPanel = finish; tuto.gameOverPanel = over; tuto.gamePausePanel = pause.gameObject;
            tuto.weaponSelectionPanel = weaponPanel.gameObject; tuto.initScreen = initScreen;
            tuto.miniMap = miniMap; tuto.playerOnMiniMap = playerMarker; tuto.exitOnMiniMap = exitMarker; tuto.listMapObject = markers;
            tuto.playerController = playerControl;
            tuto.currWeaponStatusIcon = weaponIcon; tuto.currWeaponBG = weaponButton.GetComponent<Image>();
            tuto.weaponStatusIcon = icons; tuto.weaponButtonBG = buttonBG; tuto.keyIndicator = keyIndicator;
            (tuto.handgunSelect, tuto.rifleSelect, tuto.shotgunSelect) = (selects[0], selects[1], selects[2]);
            tuto.objectiveNotif = notif.GetComponent<ObjectiveNotif>(); tuto.gameTitle = title.GetComponent<GameTitle>();
            tuto.exitDoor = exitDoor;
            tuto.stageIndex = 0;
            // Returning here leaves the game-only wiring below for the numbered stages.
            return;
        }

        game.gameFinishPanel = finish; game.gameOverPanel = over; game.gamePausePanel = pause.gameObject;
        game.weaponSelectionPanel = weaponPanel.gameObject; game.initScreen = initScreen;
        // Three empty objective lines at y 40, 0 and -40 in the top-right hint.
        game.objectiveHint = With<ObjectiveHint>(Ui("ObjectiveHint", hud, 120, 200, 240, 120), h =>
        {
            h.objective1 = Txt("Objective1Hint", h.transform, "", 0, 40);
            h.objective2 = Txt("Objective2Hint", h.transform, "", 0, 0);
            h.objective3 = Txt("Objective3Hint", h.transform, "", 0, -40);
        });
        game.playerController = playerControl;
        // One marker object per spot, named ItemPosition1 to ItemPosition12.
        foreach (var (spot, i) in itemSpots.Select((s, i) => (s, i))) game.listItemPositions.Add(Go("ItemPosition" + (i + 1), null, spot));
        // Each prefab is made from an object built with the tutorial flag false.
        game.zombiePrefab = Engine.MakePrefab(Zombie(false));
        game.keyPrefab = Engine.MakePrefab(Item(Enums.ItemType.KEY, false));
        game.healthPrefab = Engine.MakePrefab(Item(Enums.ItemType.HEALTH, false));
        game.ammoRiflePrefab = Engine.MakePrefab(Item(Enums.ItemType.AMMO_RIFLE, false));
        game.ammoShotgunPrefab = Engine.MakePrefab(Item(Enums.ItemType.AMMO_SHOTGUN, false));
        game.zombieContainer = Go("Zombies");
        game.itemContainer = Go("Items");
        (game.healthCount, game.rifleAmmoCount, game.shotgunAmmoCount) = (3, 2, 2);
        // The same map and markers as the tutorial. Items use the markers' RectTransforms instead
        // of their MapObject components.
        game.miniMap = miniMap; game.playerOnMiniMap = playerMarker; game.exitOnMiniMap = exitMarker;
        game.listItemOnMiniMap = markers.Select(m => (RectTransform)m.transform).ToList();
        game.currWeaponStatusIcon = weaponIcon; game.currWeaponBG = weaponButton.GetComponent<Image>();
        game.weaponStatusIcon = icons; game.weaponButtonBG = buttonBG; game.keyIndicator = keyIndicator;
        (game.handgunSelect, game.rifleSelect, game.shotgunSelect) = (selects[0], selects[1], selects[2]);
        game.objectiveNotif = notif.GetComponent<ObjectiveNotif>(); game.gameTitle = title.GetComponent<GameTitle>();
        // Three stars on the finish panel at x -120, 0 and 120, each with a fill child.
        game.starIndicators = Enumerable.Range(1, 3).Select(i =>
        {
            var star = Img("Star" + i, finish.transform, -120 + 120 * (i - 1), 50, 80, 80);
            return With<StarIndicator>(star.gameObject, s => s.fill = Img("Star" + i + "Fill", star.transform, 0, 0, 80, 80).rectTransform);
        }).ToList();
        // For example, stage 3 needs 20 kills. The same formula is used for the card text in
        // MainMenu.
        game.killCountObjective = 5 * stage + 5;
        game.healthObjective = 100;
        game.listObjectivesDesc = new List<string> { "Kill " + game.killCountObjective + " zombies", "Find the exit", "Finish with full health" };
        // Each description becomes a checkbox label on the finish panel, at y -30, -60 and -90,
        // with its indicator at x -170.
        game.listObjectives = game.listObjectivesDesc.Select((d, i) =>
        {
            var cb = Txt("Objective" + (i + 1), finish.transform, d, 0, -30 - 30 * i).gameObject.AddComponent<CB>();
            cb.indicator = Img("Objective" + (i + 1) + "Done", cb.transform, -170, 0, 20, 20).gameObject;
            return cb;
        }).ToList();
        game.stageIndex = stage;
    }

    /// <summary>
    /// A 600 by 400 panel with its caption near the top. Its RectTransform is handed to
    /// PanelCustom.
    /// </summary>
    static PanelCustom Panel(string name, Transform hud, string caption)
    {
        var panel = Ui(name, hud, 0, 0, 600, 400);
        Txt(name + "Title", panel.transform, caption, 0, 150);
        return With<PanelCustom>(panel, p => p.rectTransform = (RectTransform)panel.transform);
    }

    static GameObject Player(Transform hud, bool tutorial, out PlayerControl control)
    {
        // The player starts at starts[0]. The tutorial moves it to the origin afterwards.
        var player = Go("Player", null, starts[0], "Player");
        Collide<CharacterController>(player, new Vector3(0, 1, 0), false);
        player.AddComponent<Rigidbody>();
        var anim = player.AddComponent<Animator>();
        var root = Go("PlayerRoot", player.transform);
        // The view box reaches from the player to 14 units ahead: its center is at z 7 and its
        // depth is 14, and it is 10 wide.
        var fov = Go("PlayerFOV", player.transform, new Vector3(0, 0, 0), layer: IgnoreRaycast);
        Collide<BoxCollider>(fov, new Vector3(0, 1, 7), true, c => c.size = new Vector3(10, 2, 14));
        // One Gun per WeaponName value. The type comes from the name's prefix: Rifle, Shotgun, or
        // else handgun.
        var guns = Enum.GetValues<Enums.WeaponName>().Select(name =>
        {
            var gun = Go(name.ToString(), root.transform);
            gun.AddComponent<AudioSource>();
            return With<Gun>(gun, g =>
            {
                g.weaponName = name;
                g.gunType = name.ToString().StartsWith("Rifle") ? Gun.Type.RIFLE : name.ToString().StartsWith("Shotgun") ? Gun.Type.SHOTGUN : Gun.Type.HANDGUN;
            });
        }).ToList();
        // One flare per weapon type, all at the same muzzle offset under the root.
        var flares = new[] { Enums.FlareType.BERETTA, Enums.FlareType.RIFLE, Enums.FlareType.SHOTGUN }
            .Select(type => With<GunFlare>(Go(type + "Flare", root.transform, new Vector3(0, 1.2f, 1)), f => f.type = type)).ToList();
        control = player.AddComponent<PlayerControl>();
        var c = control;
        // The root script and the view box both reach back to the same PlayerControl.
        root.AddComponent<PlayerRootScript>().playerController = c;
        fov.AddComponent<PlayerFOV>().playerController = c;
        c.listWeapon = guns;
        c.listFlare = flares;
        c.rotationSpeed = 60;
        c.healthBar = Img("HealthBar", hud, -400, 320, 300, 20);
        c.staminaBar = Img("StaminaBar", hud, -400, 290, 300, 10);
        c.bulletCountText = Txt("BulletCount", hud, "", 420, -320);
        c.totalBulletCountText = Txt("TotalBullets", hud, "", 520, -320);
        c.inifiniteBullet = Img("InfiniteBullets", hud, 520, -320, 40, 20).gameObject;
        var blood = Img("BloodEffect", hud, 0, 0, Screen.width, Screen.height);
        c.bloodEffect = blood.gameObject.AddComponent<BloodEffect>();
        c.leftStep = Sound("LeftStep", player.transform);
        c.rightStep = Sound("RightStep", player.transform);
        // Only the Default layer is in the mask, so objects on the Ignore Raycast layer are left
        // out.
        c.layerMask = LayerMask.GetMask("Default");
        c.playerRoot = root;
        c.isTutorial = tutorial;
        c.staminaDrain = 2;
        anim.AddClip("Reload", 1.5f, "Reseting", root);
        anim.AddClip("Move", 0.8f, "PlayLeftStepSFX", null, 0.4f);
        anim.AddClip("Move", 0.8f, "PlayRightStepSFX");
        return player;
    }

    static GameObject Zombie(bool tutorial)
    {
        // The zombie has the Enemy tag and a trigger capsule collider.
        var zombie = Go("Zombie", null, Vector3.zero, "Enemy");
        Collide<CapsuleCollider>(zombie, new Vector3(0, 1, 0), true);
        zombie.AddComponent<NavMeshAgent>();
        var anim = zombie.AddComponent<Animator>();
        anim.AddClip("Attack", 1.5f, "ResetAttack");
        anim.AddClip("Hit", 0.5f, "ResetHit");
        anim.AddClip(null, 3f, "ResetToIdle");
        var body = Go("ZombieBody", zombie.transform);
        var z = zombie.AddComponent<ZombieControl>();
        z.meshRenderer = body.AddComponent<SkinnedMeshRenderer>();
        // Three skin materials and three money-drop amounts.
        z.listMaterial = new List<Material> { new Material { name = "ZombieSkin1" }, new Material { name = "ZombieSkin2" }, new Material { name = "ZombieSkin3" } };
        z.listDropMoney = new List<int> { 5, 10, 15 };
        z.headRigidBody = Go("ZombieHead", zombie.transform).AddComponent<Rigidbody>();
        // The head's Rigidbody is in listRigid as well as headRigidBody.
        z.listRigid = new List<Rigidbody> { z.headRigidBody, body.AddComponent<Rigidbody>() };
        z.bloodParticle = Go("ZombieBlood", zombie.transform).AddComponent<EllipsoidParticleEmitter>();
        z.listVoices = new List<AudioSource> { Sound("ZombieVoice1", zombie.transform), Sound("ZombieVoice2", zombie.transform) };
        z.attackSFX = Sound("ZombieAttack", zombie.transform);
        (z.radiusChasing, z.radiusRandomWalk, z.radiusAttack) = (8f, 4f, 1.5f);
        // The same Default-layer mask is used for the floor search and for attacks.
        z.floorSearch = z.attackMask = LayerMask.GetMask("Default");
        z.delayDie = 3;
        z.runPercentage = 30;
        z.IDLE_WALKING_CHANCE = 50;
        z.isTutorial = tutorial;
        return zombie;
    }

    static GameObject Item(Enums.ItemType type, bool tutorial)
    {
        // Every item is named after its type, sits on the Ignore Raycast layer, and has a trigger
        // box that Collectibles reads.
        var item = Go(type.ToString(), null, Vector3.zero, layer: IgnoreRaycast);
        Collide<BoxCollider>(item, new Vector3(0, 0.5f, 0), true);
        With<Collectibles>(item, c => { c.type = type; c.isTutorial = tutorial; });
        return item;
    }
}
