/*
 * Plays the main menu intro as a small state machine held in animIndex: 0 fades the first logo in,
 * holds it and fades it out; 1 does the same for the game logo; 2 fades in the buttons, divider
 * and labels; 3 is idle. OnEnable picks the starting state from preferences. When the intro
 * finishes it enables the buttons, shows the cycling text and sets MenuManager.isReady so the
 * banner starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreen : MonoBehaviour {

	public Image logoWelrorix;
	public Image logoGame;
	public RectTransform divider;

	public Image playButton;
	public Image settingsButton;
	public Image quitButton;

	public Text playText;
	public Text settingsText;
	public Text quitText;

	public GameObject cyclingText;

	private bool isShowing;
	private float lerp;
	private float delay;

	private int animIndex;

	private MenuManager menuManager;
	private SoundManager soundManager;

	void OnEnable(){
		menuManager = GetComponent<MenuManager>();
		// Needs a scene object named exactly SoundManager that carries that component, or this
		// line throws.
		soundManager = GameObject.Find ("SoundManager").GetComponent<SoundManager>();
		// A value of 0 means a normal menu entry with the intro; otherwise everything is shown at
		// once and animIndex 3 leaves Update idle.
		if(PlayerPrefs.GetInt(Consts.IS_LEVEL_SELECT, 0) == 0){

			logoWelrorix.color = new Color(1,1,1,0);
			logoGame.color = new Color(1,1,1,0);
			playButton.color = new Color(1,1,1,0);
			settingsButton.color = new Color(1,1,1,0);
			quitButton.color = new Color(1,1,1,0);
			playText.color = new Color(playText.color.r, playText.color.g, playText.color.b, 0);
			// The settings and quit labels take playText's RGB with alpha 0, so all three labels
			// end up sharing its colour.
			settingsText.color = new Color(playText.color.r, playText.color.g, playText.color.b, 0);
			quitText.color = new Color(playText.color.r, playText.color.g, playText.color.b, 0);
			divider.gameObject.GetComponent<Image>().color = new Color(1,1,1,0);
			cyclingText.SetActive(false);

			playButton.gameObject.GetComponent<Button>().interactable = false;
			settingsButton.gameObject.GetComponent<Button>().interactable = false;
			quitButton.gameObject.GetComponent<Button>().interactable = false;

			// Returning from a game skips the first logo and starts at the game logo, which then
			// holds for 2 seconds, the delay set below.
			if(PlayerPrefs.GetInt(Consts.MENU_FROM_GAME, 0) == 1){
				animIndex = 1;
			} else {
				animIndex = 0;
			}

			Logger.Log(animIndex.ToString());

			lerp = 0;
			isShowing = true;
			delay = 2;
		} else {
			logoWelrorix.color = new Color(1,1,1,0);
			logoGame.color = new Color(1,1,1,0);
			playButton.color = new Color(1,1,1,1);
			settingsButton.color = new Color(1,1,1,1);
			quitButton.color = new Color(1,1,1,1);
			playText.color = new Color(playText.color.r, playText.color.g, playText.color.b, 1);
			settingsText.color = new Color(playText.color.r, playText.color.g, playText.color.b, 1);
			quitText.color = new Color(playText.color.r, playText.color.g, playText.color.b, 1);
			divider.localScale = new Vector3(1,1,1);
			cyclingText.SetActive(true);
			menuManager.isReady = true;
			animIndex = 3;
		}	
	}

	void Update () {
		switch(animIndex) {
			case 0:
				if(isShowing) {
					// At 0.5 per second the logo fades in over about 2 seconds, then holds for
					// delay seconds (2 here) before the fade-out.
					if(lerp >= 1){
						delay -= Time.deltaTime;
						if(delay <= 0){
							isShowing = false;
							lerp = 0;					
						}

					} else {
						lerp += Time.deltaTime * 0.5f;
						
						float a = Mathf.Lerp(0,1,lerp);
						logoWelrorix.color = new Color(1,1,1,a);
					}

				} else {
					if(lerp >= 1){
						animIndex++;
						isShowing = true;
						lerp = 0;
						// The game logo holds for 3 seconds when it is reached from state 0.
						delay = 3f;
					}else {
						lerp += Time.deltaTime* 0.5f;
						
						float a = Mathf.Lerp(1,0,lerp);
						logoWelrorix.color = new Color(1,1,1,a);
					}
				}
				break;
			case 1:
				if(isShowing) {
					if(lerp >= 1){
						delay -= Time.deltaTime;
						if(delay <= 0){
							isShowing = false;
							lerp = 0;					
						}

					} else {
						// At 1 per second, each game-logo fade takes about 1 second.
						lerp += Time.deltaTime *1f;
						
						float a = Mathf.Lerp(0,1,lerp);
						logoGame.color = new Color(1,1,1,a);
					}

				} else {
					if(lerp >= 1){
						animIndex++;
						lerp = 0;
					}else {
						lerp += Time.deltaTime*1f;
						
						float a = Mathf.Lerp(1,0,lerp);
						logoGame.color = new Color(1,1,1,a);
					}
				}
				break;
			case 2:
				// At 5 per second the buttons fade in over about 0.2 seconds, and they only become
				// interactable after that.
				if (lerp  >= 1){
					animIndex++;
					playButton.gameObject.GetComponent<Button>().interactable = true;
					settingsButton.gameObject.GetComponent<Button>().interactable = true;
					quitButton.gameObject.GetComponent<Button>().interactable = true;
					cyclingText.SetActive(true);
					// Cleared, so the next plain menu entry shows the full intro from state 0
					// again.
					PlayerPrefs.SetInt(Consts.MENU_FROM_GAME,0);
					menuManager.isReady = true;
				}else {
					lerp += Time.deltaTime*5f;
					
					float a = Mathf.Lerp(0,1,lerp);
					playButton.color = new Color(1,1,1,a);
					settingsButton.color = new Color(1,1,1,a);
					quitButton.color = new Color(1,1,1,a);
					divider.gameObject.GetComponent<Image>().color = new Color(1,1,1,a);
					playText.color = new Color(playText.color.r, playText.color.g, playText.color.b, a);
					settingsText.color = new Color(playText.color.r, playText.color.g, playText.color.b, a);
					quitText.color = new Color(playText.color.r, playText.color.g, playText.color.b, a);
				}
				break;
		}
	}
}
