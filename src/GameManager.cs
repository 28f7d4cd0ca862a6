/*
 * Runs one stage of a zombie shooter: it lays out the level, tracks objectives and stars, and
 * drives the pause, minimap and weapon-selection HUD. Start and RestartGame follow the same setup
 * path. They scatter health, ammo and key pickups over unused item positions, pick a start point
 * and a different exit index, teleport the player, and place minimap markers by scaling world X/Z.
 * A fixed pool of 30 zombies is shared with other scripts through GetAvailableZombie, PopZombie
 * and PushZombie, with a flag per zombie marking it as on stage. Kills, finding the exit and
 * finishing at full health feed starCount. GameOver reads starCount and saves progress to
 * PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene-level controller: inspector fields supply the panels, spawn points, prefabs and HUD
/// pieces, and the private fields hold the per-run state that RestartGame resets.
/// </summary>
public class GameManager : MonoBehaviour
{
    [Header("Panel")]
    public PanelCustom gameFinishPanel;
    public PanelCustom gameOverPanel;
    public GameObject gamePausePanel;
    public GameObject weaponSelectionPanel;
    public Image initScreen;
    public ObjectiveHint objectiveHint;

    [Header("Players")]
    public PlayerControl playerController;
    [Header("Points")]
    public List<GameObject> listFinishPoints = new List<GameObject>();
    public List<GameObject> listStartPoints = new List<GameObject>();
    /// <summary>
    /// Candidate spawn spots for pickups and the key; each run uses each index at most once,
    /// tracked through usedIndex.
    /// </summary>
    public List<GameObject> listItemPositions = new List<GameObject>();

    [Header("Game Status")]
    public bool playerHasKey;
    public bool hardMode;

    [Header("Prefabs")]
    public GameObject zombiePrefab;
    public GameObject keyPrefab;
    public GameObject healthPrefab;
    public GameObject ammoRiflePrefab;
    public GameObject ammoShotgunPrefab;

    [Header("Container")]
    public GameObject zombieContainer;
    public GameObject itemContainer;

    [Header("Item Count")]
    public int healthCount;
    public int rifleAmmoCount;
    public int shotgunAmmoCount;

    [Header("Map")]
    public Image miniMap;
    public Image playerOnMiniMap;
    public Image exitOnMiniMap;
    /// <summary>
    /// Minimap markers handed out in order, one per placed item plus one for the key, so this list
    /// needs at least healthCount plus any ammo counts plus one entries.
    /// </summary>
    public List<RectTransform> listItemOnMiniMap;

    /// <summary>
    /// Next free entry in listItemOnMiniMap; reset to 0 before each layout.
    /// </summary>
    private int itemOnMapIndex;

    /// <summary>
    /// Indices into listItemPositions already taken this run, so no two pickups share a spot.
    /// </summary>
    private List<int> usedIndex = new List<int>();
    private List<GameObject> listItemsOnMap = new List<GameObject>();
    /// <summary>
    /// World distance that maps onto half the minimap width; every marker position is world
    /// coordinate times (miniMapSize / actualMapSize).
    /// </summary>
    private float actualMapSize = 87.5f;
    /// <summary>
    /// Half of the minimap image width, recomputed on every reposition so a resized minimap still
    /// scales correctly.
    /// </summary>
    private float miniMapSize;
    private float exitOnMapPosX, exitOnMapPosZ;

    [Header("HUD")]
    public Image currWeaponStatusIcon;
    public Image currWeaponBG;
    public Sprite[] weaponStatusIcon;
    public Sprite[] weaponButtonBG;
    public GameObject keyIndicator;
    public WeaponSelection handgunSelect;
    public WeaponSelection rifleSelect;
    public WeaponSelection shotgunSelect;
    public ObjectiveNotif objectiveNotif;
    public GameTitle gameTitle;
    public List<StarIndicator> starIndicators;

    [Header("Game Var")]
    public List<CB> listObjectives = new List<CB>();
    public List<string> listObjectivesDesc = new List<string>();
    /// <summary>
    /// Value true means the zombie is on stage, false means it is free to be handed out by
    /// GetAvailableZombie.
    /// </summary>
    public Dictionary<ZombieControl, bool> zombiePool = new Dictionary<ZombieControl, bool>();

    public bool isGameOver;
    public int stageIndex;
    public int killCountObjective;
    public int healthObjective;

    public bool isVR;

    private int zombieKill;
    private float timeSpent;
    private int itemFound;
    /// <summary>
    /// Stars earned this run: one for reaching killCountObjective, one for finishing, one for
    /// finishing at exactly 100 health, so at most 3.
    /// </summary>
    private int starCount;

    private SoundManager soundManager;
    private DataManager dataManager;


    /// <summary>
    /// Sets up the first run; RestartGame repeats most of these steps for later runs.
    /// </summary>
    void Start()
    {
        soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
        dataManager = GameObject.Find("DataManager").GetComponent<DataManager>();
        soundManager.PlayLevelBGM(stageIndex);
        playerHasKey = false;
        exitOnMiniMap.gameObject.SetActive(false);
        starCount = 0;
        // Any saved star count for this stage turns on hard mode, and GameOver saves at least one
        // star on every win.
        if(PlayerPrefs.GetInt("Stage-" + stageIndex + "Star", 0) > 0 )
        {
            hardMode = true;
        }
        else
        {
            hardMode = false;
        }

        // Extra zombie health per stage past the first, e.g. stage 3 gives (3 - 1) * 30 = 60, so
        // 160 health in hard mode or 110 in normal mode.
        var bonusHealth = (stageIndex - 1) * 30;

        for (var i=0; i<30; i++)
        {
            var zombie = Instantiate(zombiePrefab);
            var zombieCtrl = zombie.GetComponent<ZombieControl>();
            if (hardMode)
            {
                zombieCtrl.initHealth = 100 + bonusHealth;
                zombieCtrl.health = 100 + bonusHealth;
            }
            else
            {
                zombieCtrl.initHealth = 50 + bonusHealth;
                zombieCtrl.health = 50 + bonusHealth;
            }
            zombieCtrl.state = ZombieControl.ZombieState.INACTIVE;
            zombie.name = "Zombie-" + i;
            // The zombie is added to the pool before PushZombie, which then re-sets it to free,
            // parents it under the container and hides it.
            zombiePool.Add(zombieCtrl, false);
            PushZombie(zombieCtrl);
        }

        itemOnMapIndex = 0;

        foreach (var item in listItemOnMiniMap)
        {
            // Hide every minimap marker first; RepositionMap(obj, marker) switches back on only
            // the ones that get an item.
            item.gameObject.GetComponent<MapObject>().SetState(false);
        }

        for(int i=0; i<healthCount; i++)
        {
            var index = 0;
            // Draws random positions until it finds one not in usedIndex; the loop only ends when
            // an unused index exists, so listItemPositions must be larger than the number of
            // pickups placed.
            do
            {
                index = Random.Range(0, listItemPositions.Count);
            } while (usedIndex.Contains(index));

            var item = Instantiate(healthPrefab);
            item.transform.position = listItemPositions[index].transform.position;
            item.transform.SetParent(itemContainer.transform);
            usedIndex.Add(index);
            listItemsOnMap.Add(item);
            // The pickup keeps a reference to its minimap marker, and itemOnMapIndex then advances
            // so the next item gets its own marker.
            item.GetComponent<Collectibles>().indicatorMiniMap = listItemOnMiniMap[itemOnMapIndex].GetComponent<MapObject>();
            RepositionMap(item, listItemOnMiniMap[itemOnMapIndex]);
            itemOnMapIndex++;
        }

        // Rifle ammo is only scattered when the player has unlocked the second weapon.
        if (PlayerPrefs.GetInt(Consts.HAVE_SECONDARY_WEAPON, 0) == 1)
        {
            for (int i = 0; i < rifleAmmoCount; i++)
            {
                var index = 0;
                do
                {
                    index = Random.Range(0, listItemPositions.Count);
                } while (usedIndex.Contains(index));

                var item = Instantiate(ammoRiflePrefab);
                item.transform.position = listItemPositions[index].transform.position;
                item.transform.SetParent(itemContainer.transform);
                usedIndex.Add(index);
                listItemsOnMap.Add(item);
                item.GetComponent<Collectibles>().indicatorMiniMap = listItemOnMiniMap[itemOnMapIndex].GetComponent<MapObject>();
                RepositionMap(item, listItemOnMiniMap[itemOnMapIndex]);
                itemOnMapIndex++;
            }
        }

        // Shotgun ammo is only scattered when the player has unlocked the third weapon.
        if (PlayerPrefs.GetInt(Consts.HAVE_THIRD_WEAPON, 0) == 1)
        {
            for (int i = 0; i < shotgunAmmoCount; i++)
            {
                var index = 0;
                do
                {
                    index = Random.Range(0, listItemPositions.Count);
                } while (usedIndex.Contains(index));

                var item = Instantiate(ammoShotgunPrefab);
                item.transform.position = listItemPositions[index].transform.position;
                item.transform.SetParent(itemContainer.transform);
                usedIndex.Add(index);
                listItemsOnMap.Add(item);
                item.GetComponent<Collectibles>().indicatorMiniMap = listItemOnMiniMap[itemOnMapIndex].GetComponent<MapObject>();
                RepositionMap(item, listItemOnMiniMap[itemOnMapIndex]);
                itemOnMapIndex++;
            }
        }

        //in-game variables resetting
        itemFound = 0;
        zombieKill = 0;
        timeSpent = 0;
        isGameOver = false;
        weaponSelectionPanel.SetActive(false);
        foreach(var obj in listObjectives)
        {
            obj.SetState(false);
        }

        //find starting point & exit point
        int startPointIndex = Random.Range(0, listStartPoints.Count);
        // The exit index is redrawn until it differs from the start index. Only the numbers are
        // compared, since the two lists are separate, so listFinishPoints needs an index other
        // than the one drawn for the start.
        int finishPointIndex = -1;
        do
        {
            finishPointIndex = Random.Range(0, listFinishPoints.Count);
        } while (finishPointIndex == startPointIndex);

        exitOnMapPosX = listFinishPoints[finishPointIndex].transform.position.x;
        exitOnMapPosZ = listFinishPoints[finishPointIndex].transform.position.z;

        //teleporting
        playerController.transform.position = new Vector3(listStartPoints[startPointIndex].transform.position.x, 0, listStartPoints[startPointIndex].transform.position.z);
        playerController.transform.rotation = listStartPoints[startPointIndex].transform.rotation;

        //put the key
        var keyIndex = 0;
        // The key needs a free position at least 20 units from the player on the ground plane,
        // with height ignored; like the loops above, this retries until such a position exists.
        do
        {
            keyIndex = Random.Range(0, listItemPositions.Count);
        } while (Vector3.Distance(
            new Vector3(listItemPositions[keyIndex].transform.position.x, 0, listItemPositions[keyIndex].transform.position.z), 
            new Vector3(playerController.transform.position.x, 0, playerController.transform.position.z)) < 20
            || usedIndex.Contains(keyIndex));

        var key = Instantiate(keyPrefab);
        key.transform.position = listItemPositions[keyIndex].transform.position;
        key.transform.SetParent(itemContainer.transform);
        usedIndex.Add(keyIndex);
        keyIndicator.SetActive(false);
        listItemsOnMap.Add(key);
        key.GetComponent<Collectibles>().indicatorMiniMap = listItemOnMiniMap[itemOnMapIndex].GetComponent<MapObject>();
        RepositionMap(key, listItemOnMiniMap[itemOnMapIndex]);
        itemOnMapIndex++;

        //teleporting exit point
        for(int i=0; i<listFinishPoints.Count; i++)
        {
            if(i != finishPointIndex)
            {
                listFinishPoints[i].SetActive(false);
            }
            else
            {
                listFinishPoints[i].SetActive(true);
            }
        }

        // Initial player marker placement, e.g. a 350-wide minimap gives miniMapSize 175 and a
        // scale of 175 / 87.5 = 2, so world x = 40 draws at local x = 80.
        miniMapSize = miniMap.rectTransform.rect.width / 2;
        var xPos = playerController.transform.position.x * (miniMapSize / actualMapSize);
        var yPos = playerController.transform.position.z * (miniMapSize / actualMapSize);
        Logger.Log(xPos.ToString());
        playerOnMiniMap.rectTransform.localPosition = new Vector2(xPos, yPos);

    }

    /// <summary>
    /// Handles the pause key every frame and plays the opening fade that starts each run.
    /// </summary>
    void Update()
    {
        bool pausePressed = Input.GetKeyDown(KeyCode.Escape);

        if (pausePressed)
        {
            // Escape toggles pause; which branch runs depends on whether the pause panel is
            // currently shown.
            if (gamePausePanel.activeInHierarchy == false)
            {
                PauseGame();
            }
            else
            {
                ResumeGame();
            }
        }

        if(initScreen.gameObject.activeInHierarchy)
        {
            var alpha = initScreen.color.a;
            if(alpha <= 0)
            {
                // The fade is done: the player gets the handgun and the objective hints appear,
                // both once per run because the screen is then hidden.
                initScreen.gameObject.SetActive(false);
                playerController.ChangeWeapon(Gun.Type.HANDGUN);
                objectiveHint.Show(listObjectivesDesc.ToArray());
            }
            else
            {
                // Alpha drops 0.3 per second, so a fade from 1 takes about 3.3 seconds and the
                // title appears after about 1.3 seconds, when alpha falls below 0.6.
                // Time.deltaTime is scaled, so the fade stops while paused at timeScale 0.
                var fade = initScreen.color.a - (Time.deltaTime * 0.3f);
                if(fade < 0.6f && !gameTitle.isShowing)
                {
                    gameTitle.Show();
                }
                initScreen.color = new Color(0, 0, 0, fade);
            }
            
        }
    }

    public void ToggleRun(bool isClick)
    {
        playerController.ToggleRun(isClick);
    }

    /// <summary>
    /// Ignored while a reload is already in progress.
    /// </summary>
    public void ReloadWeapon()
    {
        if (!playerController.reloading)
        {
            playerController.Reload();
        }
    }

    /// <summary>
    /// Applies a collected pickup by its type: rifle ammo +30, shotgun ammo +15, health +20, or the
    /// exit key. Every pickup, including the key, counts toward itemFound.
    /// </summary>
    public void GetItem(Collectibles item)
    {
        itemFound++;
        soundManager.PlayUseItemSFX();
        switch (item.type)
        {
            case Enums.ItemType.AMMO_RIFLE:
                playerController.AddAmmo(30, Gun.Type.RIFLE);
                NotifyMessage("Got 30 Rifle Ammo");
                break;
            case Enums.ItemType.AMMO_SHOTGUN:
                playerController.AddAmmo(15, Gun.Type.SHOTGUN);
                NotifyMessage("Got 15 Shotgun Ammo");
                break;
            case Enums.ItemType.HEALTH:
                playerController.AddHealth(20);
                NotifyMessage("Got Medical Kit");
                break;
            case Enums.ItemType.KEY:
                // playerHasKey is what the exit checks; NotifyNoKey is the message shown when it
                // is still false.
                playerHasKey = true;
                keyIndicator.SetActive(true);
                NotifyMessage("Got Exit Key");
                break;
        }
    }

    public void NotifyNoKey()
    {
        objectiveNotif.Show("You have to find the key first", false);
    }

    public void NotifyMessage(string message)
    {
        objectiveNotif.Show(message, false);
    }

    /// <summary>
    /// Frees every pooled zombie whose own state is INACTIVE so GetAvailableZombie can hand it out
    /// again.
    /// </summary>
    void CheckZombieState()
    {
        foreach (var zombie in zombiePool.Keys)
        {
            if (zombie.state == ZombieControl.ZombieState.INACTIVE)
            {
                zombiePool[zombie] = false;
            }
        }
    }

    /// <summary>
    /// Returns the first pooled zombie not flagged as on stage, or null when all 30 are in use. It
    /// only reads the flag; the caller must call PopZombie to claim it.
    /// </summary>
    public ZombieControl GetAvailableZombie()
    {
        foreach (var z in zombiePool.Keys)
        {
            if (!zombiePool[z])
            {
                return z;
            }
        }

        return null;
    }

    public bool IsZombieOnStage(ZombieControl zombie)
    {
        // The dictionary indexer throws KeyNotFoundException for a zombie that is not in the pool.
        return zombiePool[zombie];
    }

    /// <summary>
    /// Only flags the zombie as on stage; activating and positioning it is left to the caller.
    /// </summary>
    public void PopZombie(ZombieControl zombie)
    {
        zombiePool[zombie] = true;
    }

    /// <summary>
    /// Returns a zombie to the pool: marks it free, moves it under zombieContainer and deactivates
    /// it.
    /// </summary>
    public void PushZombie(ZombieControl zombie)
    {
        Logger.Log("PUSH" + zombie.name);
        zombiePool[zombie] = false;
        zombie.gameObject.transform.SetParent(zombieContainer.transform);
        zombie.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears overlapping HUD first, so the title, notification and weapon picker are not left over
    /// the pause panel, then refreshes the minimap before freezing time.
    /// </summary>
    public void PauseGame()
    {
        if (gameTitle.gameObject.activeInHierarchy)
        {
            gameTitle.Hide();
        }

        if (objectiveNotif.gameObject.activeInHierarchy)
        {
            objectiveNotif.gameObject.SetActive(false);
        }

        if(weaponSelectionPanel.activeInHierarchy)
        {
            CloseWeaponSelection();
        }

        RepositionMap();

        gamePausePanel.SetActive(true);
        Time.timeScale = 0;
    }

    /// <summary>
    /// Places the player marker and the exit marker from their world X/Z. The exit marker is moved
    /// even while hidden, so it is already in place when FindExitDoor reveals it.
    /// </summary>
    void RepositionMap()
    {
        miniMapSize = miniMap.rectTransform.rect.width / 2;
        var xPos = playerController.transform.position.x * (miniMapSize / actualMapSize);
        var yPos = playerController.transform.position.z * (miniMapSize / actualMapSize);
        var exitXPos = exitOnMapPosX * (miniMapSize / actualMapSize);
        var exitYPos = exitOnMapPosZ * (miniMapSize / actualMapSize);
        playerOnMiniMap.rectTransform.localPosition = new Vector2(xPos, yPos);
        // UI rotation about Z runs counterclockwise while world yaw runs clockwise seen from
        // above, so it is mirrored: a yaw of 90 gives a Z angle of 270.
        playerOnMiniMap.rectTransform.localEulerAngles = new Vector3(0, 0, 360 - playerController.transform.eulerAngles.y);

        exitOnMiniMap.rectTransform.localPosition = new Vector2(exitXPos, exitYPos);
    }

    /// <summary>
    /// Puts one item's minimap marker at the item's scaled world X/Z, forces its alpha to 1 while
    /// keeping its colour, and switches it on.
    /// </summary>
    void RepositionMap(GameObject obj, RectTransform indicatorOnMap)
    {
        miniMapSize = miniMap.rectTransform.rect.width / 2;
        var xPos = obj.transform.position.x * (miniMapSize / actualMapSize);
        var yPos = obj.transform.position.z * (miniMapSize / actualMapSize);
        indicatorOnMap.localPosition = new Vector2(xPos, yPos);
        indicatorOnMap.gameObject.GetComponent<Image>().color = new Color(indicatorOnMap.gameObject.GetComponent<Image>().color.r, indicatorOnMap.gameObject.GetComponent<Image>().color.g, indicatorOnMap.gameObject.GetComponent<Image>().color.b, 1);
        indicatorOnMap.gameObject.GetComponent<MapObject>().SetState(true);
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
        gamePausePanel.SetActive(false);
    }

    /// <summary>
    /// The isGameOver guard makes only the first call count, so a death after winning, or a second
    /// win, is ignored until RestartGame clears the flag.
    /// </summary>
    public void GameOver(bool isDead = false)
    {
        if (!isGameOver)
        {
            if (isDead)
            {
                gameOverPanel.ShowPanel();
            }
            else
            {
                // Finishing alone is worth one star; the kill star may already have been added by
                // AddZombieKill.
                starCount++;

                // LAST_LEVEL only moves forward, so replaying an earlier stage does not lower it.
                if(stageIndex > PlayerPrefs.GetInt(Consts.LAST_LEVEL, 1))
                {
                    PlayerPrefs.SetInt(Consts.LAST_LEVEL, stageIndex);
                }

                //additional star for full health
                if(playerController.currHealth == 100)
                {
                    starCount++;
                    listObjectives[2].SetState(true);
                }

                //show stars on screen
                for(int i=0; i<starCount; i++)
                {
                    starIndicators[i].Show();
                }

                // Unlocks the next stage under two keys, the plain stage key and the Unlocked key.
                PlayerPrefs.SetInt("Stage-" + (stageIndex + 1), 1);
                // Saving a nonzero star count here is what turns on hard mode for this stage on
                // the next Start. A replay keeps the best count.
                PlayerPrefs.SetInt("Stage-" + stageIndex + "Star", Mathf.Max(starCount, PlayerPrefs.GetInt("Stage-" + stageIndex + "Star", 0)));
                PlayerPrefs.SetInt("Stage-" + (stageIndex + 1) + "Unlocked", 1);
                gameFinishPanel.ShowPanel();
            }
            isGameOver = true;
        }
    }

    /// <summary>
    /// Starts a new run without reloading the scene. It destroys the old pickups, including the
    /// key, re-rolls every position, and resets objectives, weapon, player and time.
    /// </summary>
    public void RestartGame()
    {
        foreach(var item in listItemsOnMap)
        {
            Destroy(item);
        }

        listItemsOnMap.Clear();
        // Clearing usedIndex is needed before re-placing, or the old indices would block positions
        // and could leave no free spot.
        usedIndex.Clear();

        playerHasKey = false;
        keyIndicator.SetActive(false);
        exitOnMiniMap.gameObject.SetActive(false);
        starCount = 0;
        foreach (var zombie in zombiePool.Keys)
        {
            // Zombies are switched to IDLE here, while their pool flags are left as they are.
            zombie.state = ZombieControl.ZombieState.IDLE;
        }

        itemOnMapIndex = 0;

        foreach (var item in listItemOnMiniMap)
        {
            item.gameObject.GetComponent<MapObject>().SetState(false);
        }

        for (int i = 0; i < healthCount; i++)
        {
            var index = 0;
            do
            {
                index = Random.Range(0, listItemPositions.Count);
            } while (usedIndex.Contains(index));

            var item = Instantiate(healthPrefab);
            item.transform.position = listItemPositions[index].transform.position;
            item.transform.SetParent(itemContainer.transform);
            usedIndex.Add(index);
            listItemsOnMap.Add(item);
            item.GetComponent<Collectibles>().indicatorMiniMap = listItemOnMiniMap[itemOnMapIndex].GetComponent<MapObject>();
            RepositionMap(item, listItemOnMiniMap[itemOnMapIndex]);
            itemOnMapIndex++;
        }

        if (PlayerPrefs.GetInt(Consts.HAVE_SECONDARY_WEAPON, 0) == 1)
        {
            for (int i = 0; i < rifleAmmoCount; i++)
            {
                var index = 0;
                do
                {
                    index = Random.Range(0, listItemPositions.Count);
                } while (usedIndex.Contains(index));

                var item = Instantiate(ammoRiflePrefab);
                item.transform.position = listItemPositions[index].transform.position;
                item.transform.SetParent(itemContainer.transform);
                usedIndex.Add(index);
                listItemsOnMap.Add(item);
                item.GetComponent<Collectibles>().indicatorMiniMap = listItemOnMiniMap[itemOnMapIndex].GetComponent<MapObject>();
                RepositionMap(item, listItemOnMiniMap[itemOnMapIndex]);
                itemOnMapIndex++;
            }
        }

        if (PlayerPrefs.GetInt(Consts.HAVE_THIRD_WEAPON, 0) == 1)
        {
            for (int i = 0; i < shotgunAmmoCount; i++)
            {
                var index = 0;
                do
                {
                    index = Random.Range(0, listItemPositions.Count);
                } while (usedIndex.Contains(index));

                var item = Instantiate(ammoShotgunPrefab);
                item.transform.position = listItemPositions[index].transform.position;
                item.transform.SetParent(itemContainer.transform);
                usedIndex.Add(index);
                listItemsOnMap.Add(item);
                item.GetComponent<Collectibles>().indicatorMiniMap = listItemOnMiniMap[itemOnMapIndex].GetComponent<MapObject>();
                RepositionMap(item, listItemOnMiniMap[itemOnMapIndex]);
                itemOnMapIndex++;
            }
        }

        //in-game variables resetting
        itemFound = 0;
        zombieKill = 0;
        timeSpent = 0;
        isGameOver = false;
        weaponSelectionPanel.SetActive(false);

        //find starting point & exit point
        int startPointIndex = Random.Range(0, listStartPoints.Count);
        int finishPointIndex = -1;
        do
        {
            finishPointIndex = Random.Range(0, listFinishPoints.Count);
        } while (finishPointIndex == startPointIndex);

        exitOnMapPosX = listFinishPoints[finishPointIndex].transform.position.x;
        exitOnMapPosZ = listFinishPoints[finishPointIndex].transform.position.z;

        //teleporting
        playerController.transform.position = new Vector3(listStartPoints[startPointIndex].transform.position.x, 0, listStartPoints[startPointIndex].transform.position.z);
        playerController.transform.rotation = listStartPoints[startPointIndex].transform.rotation;

        //put the key
        var keyIndex = 0;
        do
        {
            keyIndex = Random.Range(0, listItemPositions.Count);
        } while (Vector3.Distance(
            new Vector3(listItemPositions[keyIndex].transform.position.x, 0, listItemPositions[keyIndex].transform.position.z),
            new Vector3(playerController.transform.position.x, 0, playerController.transform.position.z)) < 20
            || usedIndex.Contains(keyIndex));

        var key = Instantiate(keyPrefab);
        key.transform.position = listItemPositions[keyIndex].transform.position;
        key.transform.SetParent(itemContainer.transform);
        usedIndex.Add(keyIndex);
        keyIndicator.SetActive(false);
        listItemsOnMap.Add(key);
        key.GetComponent<Collectibles>().indicatorMiniMap = listItemOnMiniMap[itemOnMapIndex].GetComponent<MapObject>();
        RepositionMap(key, listItemOnMiniMap[itemOnMapIndex]);
        itemOnMapIndex++;

        // Turns every minimap marker GameObject back on, including ones without an item this run;
        // a marker's MapObject state stays as set above.
        for (var i = 0; i < listItemOnMiniMap.Count; i++)
        {
            listItemOnMiniMap[i].gameObject.SetActive(true);
        }

        //teleporting exit point
        for (int i = 0; i < listFinishPoints.Count; i++)
        {
            if (i != finishPointIndex)
            {
                listFinishPoints[i].SetActive(false);
            }
            else
            {
                listFinishPoints[i].SetActive(true);
            }
        }

        foreach (var obj in listObjectives)
        {
            obj.SetState(false);
        }

        // Re-equips the handgun through the HUD path, so the selection icons update and the picker
        // closes.
        ChangeWeapon(Gun.Type.HANDGUN);
        playerController.ResetState();

        gameOverPanel.gameObject.SetActive(false);

        // Restores normal time in case the run ended while paused.
        Time.timeScale = 1;

        // Resetting the black overlay to full alpha makes Update replay the fade, title, handgun
        // equip and objective hints.
        initScreen.color = new Color(0, 0, 0, 1);
        initScreen.gameObject.SetActive(true);
    }

    public void RemoveSoundManager()
    {
        Destroy(soundManager.gameObject);
        Destroy(dataManager.gameObject);
    }

    /// <summary>
    /// Refused while reloading. Otherwise it clears all three equipped marks, switches the gun,
    /// shows the matching status icon (0 handgun, 1 rifle, 2 shotgun) and closes the picker.
    /// </summary>
    public void ChangeWeapon(Gun.Type gunType)
    {
        if (!playerController.reloading)
        {
            handgunSelect.SetEquipped(false);
            rifleSelect.SetEquipped(false);
            shotgunSelect.SetEquipped(false);

            playerController.ChangeWeapon(gunType);
            switch (gunType)
            {
                case Gun.Type.HANDGUN:
                    currWeaponStatusIcon.sprite = weaponStatusIcon[0];
                    handgunSelect.SetEquipped(true);
                    break;
                case Gun.Type.RIFLE:
                    currWeaponStatusIcon.sprite = weaponStatusIcon[1];
                    rifleSelect.SetEquipped(true);
                    break;
                case Gun.Type.SHOTGUN:
                    currWeaponStatusIcon.sprite = weaponStatusIcon[2];
                    shotgunSelect.SetEquipped(true);
                    break;
            }
            CloseWeaponSelection();
        }
    }

    /// <summary>
    /// Counts only the first time the exit is found: it ticks objective 1, shows its text and
    /// reveals the exit marker. It adds no star.
    /// </summary>
    public void FindExitDoor()
    {
        if (!listObjectives[1].state)
        {
            listObjectives[1].SetState(true);
            objectiveNotif.Show(listObjectivesDesc[1], true);
            exitOnMiniMap.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The star is awarded only when the count equals killCountObjective exactly, so it is given
    /// once: with a goal of 10, the 10th kill earns it and later kills do nothing. A goal of 0 is
    /// never met.
    /// </summary>
    public void AddZombieKill()
    {
        zombieKill++;
        if(zombieKill == killCountObjective)
        {
            starCount++;
            listObjectives[0].SetState(true);
            objectiveNotif.Show(listObjectivesDesc[0], true);
        }
    }

    /// <summary>
    /// Toggles the weapon picker. Opening it is refused while reloading, marks the current gun and
    /// only shows weapons unlocked in PlayerPrefs.
    /// </summary>
    public void ShowWeaponSelection()
    {
        if(!weaponSelectionPanel.activeInHierarchy)
        {
            if (!playerController.reloading)
            {
                // Button background 1 marks the picker as open; CloseWeaponSelection restores
                // background 0.
                currWeaponBG.sprite = weaponButtonBG[1];
                handgunSelect.SetEquipped(false);
                rifleSelect.SetEquipped(false);
                shotgunSelect.SetEquipped(false);
                switch (playerController.weapon.gunType)
                {
                    case Gun.Type.HANDGUN:
                        handgunSelect.SetEquipped(true);
                        break;
                    case Gun.Type.RIFLE:
                        rifleSelect.SetEquipped(true);
                        break;
                    case Gun.Type.SHOTGUN:
                        shotgunSelect.SetEquipped(true);
                        break;
                }
                handgunSelect.Show();
                if (PlayerPrefs.GetInt(Consts.HAVE_SECONDARY_WEAPON, 0) == 1)
                {
                    rifleSelect.Show();
                }
                if (PlayerPrefs.GetInt(Consts.HAVE_THIRD_WEAPON, 0) == 1)
                {
                    shotgunSelect.Show();
                }
                weaponSelectionPanel.SetActive(true);
            }
            else
            {
                NotifyMessage("Reloading..");
            }
        }else
        {
            CloseWeaponSelection();
        }
    }
    
    public void CloseWeaponSelection()
    {
        currWeaponBG.sprite = weaponButtonBG[0];
        handgunSelect.Close();
        rifleSelect.Close();
        shotgunSelect.Close();
        weaponSelectionPanel.SetActive(false);
    }
}
