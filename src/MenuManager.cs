/*
 * Switches between four menu panels so that exactly one is active, and runs a cycling banner that
 * fades each sprite in while sliding it 10 units right, holds it, fades it out and then moves to
 * the next. Start picks the entry route from the IS_LEVEL_SELECT preference: 0 enables
 * SplashScreen for the intro animation, and any other value jumps straight to level select. The
 * banner only animates once isReady is true, which is set here or by SplashScreen when its intro
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MenuManager : MonoBehaviour {

	public enum MenuPanel {MENU, LEVEL_SELECT, SETTINGS, ARMORY};

	public GameObject mainMenuPanel;
	public GameObject levelSelectionPanel;
	public GameObject settingsPanel;
	public GameObject armoryPanel;

	[Header("Cycling Text")]
	public Image cyclingTextContainer;
	public float delayText;

	private float countDown;
	private float lerp;
	private float initPosX;
	private int currIndex;
	private bool isChanging;

	public List<Sprite> listCyclingText = new List<Sprite>();

	private MenuPanel currPanel;

	public bool isReady;

	void Start () {
		// Disabled first, so SplashScreen is only active if the branch below re-enables it.
		GetComponent<SplashScreen>().enabled = false;
		currPanel = MenuPanel.MENU;

		initPosX = cyclingTextContainer.rectTransform.anchoredPosition.x;
		countDown = delayText;
		// listCyclingText must hold at least one sprite; the int overload of Random.Range excludes
		// the upper bound, so the index is always in range.
		currIndex = Random.Range(0, listCyclingText.Count);
		cyclingTextContainer.color = new Color(1, 1, 1, 0);
		cyclingTextContainer.sprite = listCyclingText[currIndex];
		isChanging = false;
		lerp = 0;

		//Determine Animation level
		if (PlayerPrefs.GetInt(Consts.IS_LEVEL_SELECT, 0) == 0) {
			isReady = false;
			GetComponent<SplashScreen>().enabled = true;
			GoToPanel(MenuPanel.MENU);
		} else {
			isReady = true;
			GoToPanel(MenuPanel.LEVEL_SELECT);
		}
	}

	void Update () {

		if (Input.GetKeyDown(KeyCode.Escape)){
			if(currPanel != MenuPanel.MENU){
				GoToPanel(MenuPanel.MENU);
			} else {
				Application.Quit();
			}
		}

		if (isReady) {
			// Fade-out phase: alpha goes from 1 to 0 at 0.2 per second, about 5 seconds, and then
			// the next sprite is loaded, wrapping to 0 after the last.
			if(isChanging){
				if(lerp >= 1){
					lerp = 0;
					countDown = delayText;
					currIndex++;
					if (currIndex >= listCyclingText.Count){
						currIndex = 0;
					}
					cyclingTextContainer.sprite = listCyclingText[currIndex];

					isChanging = false;
				} else {
					lerp += Time.deltaTime * 0.2f;

					float a = Mathf.Lerp(1,0,lerp);
					cyclingTextContainer.color = new Color(1,1,1,a);
				}
			} else {
				// Fade-in phase: over about 5 seconds alpha rises and x moves from initPosX - 10
				// to initPosX. The hold countdown runs during the fade, so with delayText 8 the
				// fade-out starts 8 seconds after the fade-in began.
				if(lerp < 1) {
					lerp += Time.deltaTime * 0.2f;
					
					float a = Mathf.Lerp(0,1,lerp);
					float x = Mathf.Lerp(initPosX - 10,initPosX, lerp);
					cyclingTextContainer.color = new Color(1,1,1,a);
					cyclingTextContainer.rectTransform.anchoredPosition = new Vector2(x,cyclingTextContainer.rectTransform.anchoredPosition.y);
				}

				countDown -= Time.deltaTime;
				if(countDown <= 0) {
					isChanging = true;
					lerp = 0;
				}
			}
		}

	}

	public void GoToPanel(MenuPanel panel) {
		switch(panel) {
			case MenuPanel.MENU:
				mainMenuPanel.gameObject.SetActive(true);
				levelSelectionPanel.gameObject.SetActive(false);
				settingsPanel.gameObject.SetActive(false);
				armoryPanel.gameObject.SetActive(false);
				currPanel = MenuPanel.MENU;
				break;
			case MenuPanel.LEVEL_SELECT:
				mainMenuPanel.gameObject.SetActive(false);
				levelSelectionPanel.gameObject.SetActive(true);
				settingsPanel.gameObject.SetActive(false);
				armoryPanel.gameObject.SetActive(false);
				currPanel = MenuPanel.LEVEL_SELECT;
				// Cleared, so a later menu load with no new flag plays the splash intro.
				PlayerPrefs.SetInt(Consts.IS_LEVEL_SELECT, 0);
				break;
			case MenuPanel.SETTINGS:
				mainMenuPanel.gameObject.SetActive(false);
				levelSelectionPanel.gameObject.SetActive(false);
				settingsPanel.gameObject.SetActive(true);
				armoryPanel.gameObject.SetActive(false);
				currPanel = MenuPanel.SETTINGS;
				break;	
			case MenuPanel.ARMORY:
				mainMenuPanel.gameObject.SetActive(false);
				levelSelectionPanel.gameObject.SetActive(false);
				settingsPanel.gameObject.SetActive(false);
				armoryPanel.gameObject.SetActive(true);
				currPanel = MenuPanel.ARMORY;
				break;
		}
	}
}
