/*
 * Routes tutorial-scene button presses to the TutorialManager, playing the button sound first for
 * the menu actions. Both managers are found by scene object name in Start, so every handler relies
 * on Start having run.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour {
	#region Properties

	private TutorialManager tutorialManager;
	private SoundManager soundManager;

	#endregion

	#region Methods

	void Start () {
		tutorialManager = GameObject.Find ("TutorialManager").GetComponent<TutorialManager> ();
		soundManager = GameObject.Find ("SoundManager").GetComponent<SoundManager>();
	}

	// Update is called once per frame
	void Update () {

	}

	public void SetPlayerRun() {
		Logger.Log ("RUN");
		tutorialManager.ToggleRun (true);
	}

	public void StopPlayerRun() {
		tutorialManager.ToggleRun (false);
	}

	public void ReloadWeapon() {
		tutorialManager.ReloadWeapon ();
	}

	public void PauseGame() {
		soundManager.PlayButtonSFX ();
		tutorialManager.PauseGame ();
	}

	public void ResumeGame() {
		soundManager.PlayButtonSFX ();
		tutorialManager.ResumeGame ();
	}

	public void RestartGame() {
		soundManager.PlayButtonSFX ();
		tutorialManager.RestartGame ();
	}

	/// <summary>
	/// Time scale is reset to 1 before loading because pause or weapon selection may have left it
	/// at 0. The sound object is destroyed, and the menu is told it is entered from a game and not
	/// from level select.
	/// </summary>
	public void BackToMainMenu() {
		soundManager.PlayButtonSFX ();
		Time.timeScale = 1.0f;
		tutorialManager.RemoveSoundManager ();
		PlayerPrefs.SetInt (Consts.IS_LEVEL_SELECT, 0);
		PlayerPrefs.SetInt (Consts.MENU_FROM_GAME, 1);
		UnityEngine.SceneManagement.SceneManager.LoadScene ("MainMenu");
	}

	/// <summary>
	/// Same as BackToMainMenu, except it sets the level-select flag to 1 and does not write the
	/// from-game flag.
	/// </summary>
	public void BackToLevelSelection() {
		soundManager.PlayButtonSFX ();
		Time.timeScale = 1.0f;
		tutorialManager.RemoveSoundManager ();
		PlayerPrefs.SetInt (Consts.IS_LEVEL_SELECT, 1);
		UnityEngine.SceneManagement.SceneManager.LoadScene ("MainMenu");
	}

	public void ShowWeaponSelection() {
		soundManager.PlayButtonSFX ();
		tutorialManager.ShowWeaponSelection ();
	}
	#endregion
}
