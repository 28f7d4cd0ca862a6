/*
 * Animates one weapon button in the selection menu and sends its choice to TutorialManager or
 * GameManager, depending on isTutorial. Show slides the button from a fixed offset to its layout
 * position while fading it in. The button for the last owned weapon freezes time when its slide
 * ends, and its Close sets time back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelection : MonoBehaviour {
	#region Properties
	public RectTransform rectTransform;
	public Image background;
	public Image equippedBG;
	public Gun.Type type;
	public bool isTutorial;

	private GameManager gameManager;
	private TutorialManager tutorialManager;
	private float lerp;
	private bool isShowing;
	private float initPosX, initPosY;

	/// <summary>
	/// Anchored start point of the slide-in; the end point is the layout position read in Start.
	/// </summary>
	private float fromPosX = 72, fromPosY = -15;

	private int lastOwnedIndex;
	#endregion

	#region Methods
	// Use this for initialization
	void Start () {
		if (isTutorial) {
			tutorialManager = GameObject.Find ("TutorialManager").GetComponent<TutorialManager> ();
		} else {
			gameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		}
		initPosX = rectTransform.anchoredPosition.x;
		initPosY = rectTransform.anchoredPosition.y;

		// Highest owned slot: 2 if the third weapon is owned, otherwise 1 if the secondary is
		// owned, otherwise 0. Only the button whose type matches this slot changes time scale.
		lastOwnedIndex = PlayerPrefs.GetInt (Consts.HAVE_THIRD_WEAPON, 0) == 1 ? 2 : (PlayerPrefs.GetInt (Consts.HAVE_SECONDARY_WEAPON, 0) == 1 ? 1 : 0);
	}
	
	// Update is called once per frame
	void Update () {
		if (isShowing) {
			// lerp grows by 8 per second of scaled time, so the slide takes about 0.125 s. The
			// freeze waits until the slide ends because at time scale 0 lerp would stop growing.
			if (lerp >= 1) {
				isShowing = false;
				switch (lastOwnedIndex) {
				case 0:
					if (type == Gun.Type.HANDGUN) {
						Time.timeScale = 0;
					}
					break;
					case 1:
					if (type == Gun.Type.RIFLE) {
						Time.timeScale = 0;
					}
					break;
					case 2:
					if (type == Gun.Type.SHOTGUN) {
						Time.timeScale = 0;
					}
					break;
				}
			} else {
				lerp += Time.deltaTime * 8;
				float bgAlpha = Mathf.Lerp (0, 1, lerp);
				float newPosX = Mathf.Lerp (fromPosX, initPosX, lerp);
				float newPosY = Mathf.Lerp (fromPosY, initPosY, lerp);
				rectTransform.anchoredPosition = new Vector2 (newPosX, newPosY);
				background.color = new Color (1, 1, 1, bgAlpha);
				if (equippedBG.gameObject.activeInHierarchy) {
					equippedBG.color = new Color (1, 1, 1, bgAlpha);
				}
			}
				
		}
	}

	void OnDisable() {
		Logger.Log ("DISABLE");
	}


	/// <summary>
	/// Both backgrounds turn transparent and lerp restarts before activation, so every Show replays
	/// the slide from the beginning.
	/// </summary>
	public void Show() {
		background.color = new Color (1, 1, 1, 0);
		equippedBG.color = new Color (1, 1, 1, 0);
		lerp = 0;
		isShowing = true;
		Logger.Log (gameObject.name + " SHOW : " + lerp);
		gameObject.SetActive (true);
	}
		

	public void Close() {
		switch (lastOwnedIndex) {
		case 0:
			if (type == Gun.Type.HANDGUN) {
				Time.timeScale = 1;
			}
			break;
		case 1:
			if (type == Gun.Type.RIFLE) {
				Time.timeScale = 1;
			}
			break;
		case 2:
			if (type == Gun.Type.SHOTGUN) {
				Time.timeScale = 1;
			}
			break;
		}
		isShowing = false;
		gameObject.SetActive (false);
	}

	public void SetEquipped(bool isEquipped = true) {
		Logger.Log (gameObject.name + " SET");
		if (isEquipped) {
			equippedBG.gameObject.SetActive (true);
		} else {
			equippedBG.gameObject.SetActive (false);
		}
	}

	public void EquipWeapon() {
		if (isTutorial) {
			tutorialManager.ChangeWeapon (type);
		} else {
			gameManager.ChangeWeapon (type);
		}
	}
	#endregion
}
