/*
 * Runs the tutorial level. A black overlay fades out, then tutorial step 0 is shown with time
 * frozen, and picking up health or the key clears steps 3 and 4. Minimap markers are placed by
 * scaling world X/Z positions into minimap pixels. Pause and resume work through Time.timeScale,
 * and the weapon-selection panel is driven through three WeaponSelection buttons. Pause, step 0
 * and those buttons all write Time.timeScale, so the order of those writes decides whether the
 * game ends up frozen. Finishing without dying stores the tutorial-done and stage-unlock flags in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {
	#region Properties

	[Header ("Panel")]
	public PanelCustom gameFinishPanel;
	public PanelCustom gameOverPanel;
	public GameObject gamePausePanel;
	public GameObject weaponSelectionPanel;
	public Image initScreen;
	public List<Tutorial> listTutorial = new List<Tutorial> ();

	[Header ("Map")]
	public Image miniMap;
	public Image playerOnMiniMap;
	public Image exitOnMiniMap;
	public List<MapObject> listMapObject = new List<MapObject>();
	public List<Collectibles> listItems = new List<Collectibles> ();
	private int itemOnMapIndex = 0;
	private float miniMapSize = 0;
	/// <summary>
	/// World units mapped onto half the minimap width. For example, a 200-pixel-wide minimap gives
	/// 100 / 50 = 2 pixels per unit, so a player at x = 10 sits 20 pixels from the minimap origin.
	/// </summary>
	private float actualMapSize = 50; // Use this to determine how big the actual map is
	/// <summary>
	/// World X/Z of the exit door, cached in Start and scaled into minimap coordinates on each
	/// pause.
	/// </summary>
	private float exitOnMapPosX, exitOnMapPosZ;

	[Header ("Players")]
	public PlayerControl playerController;

	[Header ("Game Status")]
	public bool playerHasKey;

	[Header ("HUD")]
	public Image currWeaponStatusIcon;
	public Image currWeaponBG;
	public Sprite[] weaponStatusIcon;
	public Sprite[] weaponButtonBG;
	public GameObject keyIndicator;
	public WeaponSelection handgunSelect, rifleSelect, shotgunSelect;
	public ObjectiveNotif objectiveNotif;
	public GameTitle gameTitle;
	public GameObject exitDoor;

	[Header ("Game Variable")]
	public bool isGameOver;
	public int stageIndex;
	public bool isVR;

	// Privates
	private SoundManager soundManager;
	/// <summary>
	/// Step in listTutorial that was last shown. ShowTutorial and ClearedTutorial check it, so only
	/// the step on screen can be cleared.
	/// </summary>
	private int currentTutorialIndex = 0;
	// Step 0's freeze outlasts a pause: resuming goes back to the time scale the pause found.
	private float timeScaleBeforePause = 1;

	#endregion

	#region Methods

	void Start () {
		soundManager = GameObject.Find ("SoundManager").GetComponent<SoundManager> ();
		soundManager.PlayLevelBGM (stageIndex);

		currentTutorialIndex = 0;
		keyIndicator.SetActive (false);
		isGameOver = false;

		// For position of player
		miniMapSize = miniMap.rectTransform.rect.width / 2;

		float mapObjPosX = playerController.transform.position.x * (miniMapSize / actualMapSize);
		float mapObjPosY = playerController.transform.position.z * (miniMapSize / actualMapSize);

		Logger.Log (mapObjPosX.ToString());
		playerOnMiniMap.rectTransform.localPosition = new Vector2 (mapObjPosX, mapObjPosY);

		// Starting on the handgun also sets the HUD icon and highlight and closes the weapon
		// panel.
		ChangeWeapon (Gun.Type.HANDGUN);
		exitOnMapPosX = exitDoor.transform.position.x;
		exitOnMapPosZ = exitDoor.transform.position.z;

		// Items and markers are paired by index, so listMapObject needs at least as many entries
		// as listItems. Each item keeps a reference to its marker.
		for (int i = 0;i < listItems.Count; ++i) {
			listItems [i].indicatorMiniMap = listMapObject [i];
			RepositionMap (listItems [i].gameObject, listMapObject[i].GetComponent<RectTransform>());
		}
	}

	// Update is called once per frame
	void Update () {
		// Paused
		bool escInput = Input.GetKeyDown (KeyCode.Escape);
		if (escInput) {
			if (!gamePausePanel.activeInHierarchy) {
				PauseGame ();
			}
			else {
				ResumeGame ();
			}
		}

		// Intro
		if (initScreen.gameObject.activeInHierarchy) {
			Color initScreenColor = initScreen.color;
			// Alpha drops by 0.3 per second of scaled time, so from 1 the fade takes about 3.3
			// seconds. At 0 the overlay hides and step 0 appears.
			if (initScreenColor.a <= 0) {
				initScreen.gameObject.SetActive (false);
				ShowTutorial (0);
			}
			else {
				float fade = initScreen.color.a - (Time.deltaTime * 0.3f);
				if (fade < 0.5f && !gameTitle.isShowing) {
				}
				initScreen.color = new Color (0, 0, 0, fade);
			}
		}
	}

	public void NotifyNoKey() {
		objectiveNotif.Show ("You have to find the key first", false);
	}

	// Set Player controller to run when joystick dragged
	public void ToggleRun(bool isClick) {
		playerController.ToggleRun(isClick);
	}

	public void ReloadWeapon() {
		if (!playerController.reloading) {
			playerController.Reload ();
		}
	}

	/// <summary>
	/// Rifle ammo adds 30 and shotgun ammo adds 15. Health adds 20 and clears step 3. The key sets
	/// playerHasKey, shows the key icon and clears step 4. Other item types only play the sound.
	/// </summary>
	public void GetItem(Collectibles item) {
		soundManager.PlayUseItemSFX ();

		Logger.Log ("GET");
		switch (item.type) {
		case Enums.ItemType.AMMO_RIFLE:
			playerController.AddAmmo (30, Gun.Type.RIFLE);
			break;
		case Enums.ItemType.AMMO_SHOTGUN:
			playerController.AddAmmo (15, Gun.Type.SHOTGUN);
			break;
		case Enums.ItemType.HEALTH:
			playerController.AddHealth (20);
			ClearedTutorial(3);
			break;
		case Enums.ItemType.KEY:
			playerHasKey = true;
			keyIndicator.SetActive (true);
			ClearedTutorial (4);
			break;
		}
	}

	public void PushZombie(ZombieControl zombie) {
		Logger.Log ("PUSH" + zombie.name);
		zombie.gameObject.SetActive (false);
	}

	public void ShowTutorial(int tutorialIndex) {
		// A new step opens only while the current step's UI is hidden, so calls made while a step
		// is on screen are ignored.
		if (!listTutorial[currentTutorialIndex].tutorialUI.gameObject.activeInHierarchy) {
			currentTutorialIndex = tutorialIndex;
			listTutorial [tutorialIndex].tutorialUI.gameObject.SetActive (true);
			listTutorial[tutorialIndex].tutorialBG.color = new Color (1, 1, 1, 1);
			listTutorial[tutorialIndex].tutorialUI.color = new Color (1, 1, 1, 1);

			Logger.Log ("Show Tuts : " + currentTutorialIndex);
			if (tutorialIndex == 0) {
				Time.timeScale = 0;
			}
		}
	}

	public void ClearedTutorial(int tutorialIndex) {
		// Clearing does nothing unless the index is the step shown and it is still visible, so a
		// repeated or out-of-order clear has no effect. Clearing step 0 unfreezes time.
		if (tutorialIndex == currentTutorialIndex && listTutorial[currentTutorialIndex].tutorialUI.gameObject.activeInHierarchy) {
			listTutorial [currentTutorialIndex].CloseTutorial ();
			if (tutorialIndex == 0) {
				Time.timeScale = 1;
			}
		}
	}

	public void PauseGame() {
		// The panel is closed first because a button's Close can set time scale to 1. The scale is
		// saved only when not already paused, so a second pause does not store 0 as the value to
		// resume to.
		if (weaponSelectionPanel.activeInHierarchy) {
			CloseWeaponSelection ();
		}
		RepositionMap ();
		if (!gamePausePanel.activeInHierarchy) {
			timeScaleBeforePause = Time.timeScale;
		}
		gamePausePanel.SetActive (true);
		Time.timeScale = 0;
	}

	/// <summary>
	/// The arrow's UI rotation is 360 minus the player's yaw. For example, yaw 90 gives 270,
	/// turning the arrow the opposite way to the UI's Z rotation so it matches the view from above.
	/// </summary>
	private void RepositionMap() {
		// For position of player
		miniMapSize = miniMap.rectTransform.rect.width / 2;

		float posX = playerController.transform.position.x * (miniMapSize / actualMapSize);
		float posY = playerController.transform.position.z * (miniMapSize / actualMapSize);

		// For position of exit door
		float exitPosX = exitOnMapPosX * (miniMapSize / actualMapSize);
		float exitPosY = exitOnMapPosZ * (miniMapSize / actualMapSize);

		playerOnMiniMap.rectTransform.localPosition = new Vector2 (posX, posY);
		playerOnMiniMap.rectTransform.localEulerAngles = new Vector3 (0, 0, 360 - playerController.transform.eulerAngles.y);
		exitOnMiniMap.rectTransform.localPosition = new Vector2 (exitPosX, exitPosY);
	}

	/// <summary>
	/// Uses the same scale as the player marker. The image is set fully opaque while keeping its
	/// RGB, and its MapObject state is set to true.
	/// </summary>
	private void RepositionMap(GameObject obj, RectTransform indicatorOnMap) {
		miniMapSize = miniMap.rectTransform.rect.width / 2;

		float posX = obj.transform.position.x * (miniMapSize / actualMapSize);
		float posY = obj.transform.position.z * (miniMapSize / actualMapSize);
		indicatorOnMap.localPosition = new Vector2 (posX, posY);
		indicatorOnMap.gameObject.GetComponent<Image> ().color = new Color (indicatorOnMap.gameObject.GetComponent<Image> ().color.r, indicatorOnMap.gameObject.GetComponent<Image> ().color.g, indicatorOnMap.gameObject.GetComponent<Image> ().color.b, 1);
		indicatorOnMap.GetComponent<MapObject> ().SetState (true);
	}

	public void ResumeGame() {
		Time.timeScale = timeScaleBeforePause;
		gamePausePanel.SetActive (false);
	}

	/// <summary>
	/// Acts once until RestartGame clears isGameOver. A death only sets the flag. A finish unlocks
	/// the stage after stageIndex; for example, stageIndex 0 writes Stage-1 and Stage-1Unlocked.
	/// </summary>
	public void GameOver(bool isDead = false) {
		if (!isGameOver) {
			if (!isDead) {
				PlayerPrefs.SetInt (Consts.TUTORIAL_DONE, 1);
				PlayerPrefs.SetInt ("Stage-" + (stageIndex+1), 1); // Save First level so player can play after Go Back To Main Menu
				PlayerPrefs.SetInt ("Stage-" + (stageIndex+1) + "Unlocked", 1);
				gameFinishPanel.ShowPanel ();
				Logger.Log ("Unlock level 1");
			}
			isGameOver = true;
		}
	}

	/// <summary>
	/// Resets state in place without reloading the scene. Restoring the opaque overlay makes Update
	/// replay the fade and show step 0 again.
	/// </summary>
	public void RestartGame() {
		playerHasKey = false;
		exitOnMiniMap.gameObject.SetActive (false);

		isGameOver = false;
		weaponSelectionPanel.SetActive (false);
		ChangeWeapon (Gun.Type.HANDGUN);
		playerController.ResetState ();
		gameOverPanel.gameObject.SetActive (false);
		Time.timeScale = 1;
		initScreen.color = new Color (0, 0, 0, 1);
		initScreen.gameObject.SetActive (true);
	}

	/// <summary>
	/// Called by the scene-leaving buttons just before a new scene loads. After this, anything
	/// using soundManager would hit a destroyed object.
	/// </summary>
	public void RemoveSoundManager() {
		Destroy (soundManager.gameObject);
	}

	public void ChangeWeapon(Gun.Type gunType) {
		// Nothing happens while reloading. weaponStatusIcon is indexed handgun 0, rifle 1, shotgun
		// 2. The panel always closes at the end, which may set time scale back to 1.
		if (!playerController.reloading) {
			handgunSelect.SetEquipped (false);
			rifleSelect.SetEquipped (false);
			shotgunSelect.SetEquipped (false);
			playerController.ChangeWeapon (gunType);
			switch (gunType) {
			case Gun.Type.HANDGUN:
				currWeaponStatusIcon.sprite = weaponStatusIcon [0];
				handgunSelect.SetEquipped ();
				break;
			case Gun.Type.RIFLE:
				currWeaponStatusIcon.sprite = weaponStatusIcon [1];
				rifleSelect.SetEquipped ();
				break;
			case Gun.Type.SHOTGUN:
				currWeaponStatusIcon.sprite = weaponStatusIcon [2];
				shotgunSelect.SetEquipped ();
				break;
			default:
				break;
			}

			CloseWeaponSelection ();
		}

	}

	public void FindExitDoor() {
	}

	public void AddZombieKill() {

	}

	// A toggle: a second call closes the menu. The rifle and shotgun entries appear only once those
	// weapons are saved as owned.
	public void ShowWeaponSelection() {
		if (!weaponSelectionPanel.activeInHierarchy) {
			if (!playerController.reloading) {
				// Sprite 1 shows the menu as open; CloseWeaponSelection sets sprite 0.
				currWeaponBG.sprite = weaponButtonBG [1];
				handgunSelect.SetEquipped (false);
				rifleSelect.SetEquipped (false);
				shotgunSelect.SetEquipped (false);
				switch (playerController.weapon.gunType) {
				case Gun.Type.HANDGUN:
					handgunSelect.SetEquipped ();
					break;
				case Gun.Type.RIFLE:
					rifleSelect.SetEquipped ();
					break;
				case Gun.Type.SHOTGUN:
					shotgunSelect.SetEquipped ();
					break;
				}
				handgunSelect.Show ();
				if (PlayerPrefs.GetInt (Consts.HAVE_SECONDARY_WEAPON, 0) == 1) {
					rifleSelect.Show ();
				}
				if (PlayerPrefs.GetInt (Consts.HAVE_THIRD_WEAPON, 0) == 1) {
					shotgunSelect.Show ();
				}
				weaponSelectionPanel.SetActive (true);
			}
			else {
				// While reloading the menu stays closed and only this notice appears.
				objectiveNotif.Show ("Reloading..", false);
			}
		}
		else {
			CloseWeaponSelection ();
		}
	}

	/// <summary>
	/// Each button's Close restores time scale only if it is the last owned weapon's button.
	/// </summary>
	public void CloseWeaponSelection() {
		currWeaponBG.sprite = weaponButtonBG [0];
		handgunSelect.Close ();
		rifleSelect.Close ();
		shotgunSelect.Close ();
		weaponSelectionPanel.SetActive (false);
	}
	#endregion
}
