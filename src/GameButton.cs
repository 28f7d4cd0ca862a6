/*
 * Click handlers for in-game UI buttons that forward to GameManager, most playing the SoundManager
 * button sound first. The two exits restore Time.timeScale to 1 and write PlayerPrefs flags before
 * loading the MainMenu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameButton : MonoBehaviour 
{
	private GameManager 		gameManager;
	private SoundManager 		soundManager;

	// Use this for initialization
	void Start()
	{
		// Both objects are found by exact name; if either is missing, GetComponent on the null
		// result throws.
		gameManager 		= GameObject.Find ("GameManager").GetComponent<GameManager> ();
		soundManager 		= GameObject.Find("SoundManager").GetComponent<SoundManager>();
	}

	// Update is called once per frame
	void Update () 
	{
		
	}

	public void SetPlayerRun()
	{
		Logger.Log("RUN");
		gameManager.ToggleRun (true);
	}

	public void StopPlayerRun()
	{
		gameManager.ToggleRun (false);
	}

	public void ReloadWeapon()
	{
		gameManager.ReloadWeapon ();
	}

	public void PauseGame()
	{
		soundManager.PlayButtonSFX();
		gameManager.PauseGame ();
	}

	public void ResumeGame()
	{
		soundManager.PlayButtonSFX();
		gameManager.ResumeGame ();
	}

	public void RestartGame()
	{
		soundManager.PlayButtonSFX();
		gameManager.RestartGame ();
	}

	public void BackToMainMenu()
	{
		soundManager.PlayButtonSFX();
		Time.timeScale 			    = 1;
		gameManager.RemoveSoundManager ();
		PlayerPrefs.SetInt(Consts.IS_LEVEL_SELECT, 0);
		PlayerPrefs.SetInt(Consts.MENU_FROM_GAME, 1);
		SceneManager.LoadScene ("MainMenu");
	}

	public void BackToLevelSelection()
	{
		soundManager.PlayButtonSFX();
		Time.timeScale 			    = 1;
		gameManager.RemoveSoundManager ();
		// Unlike BackToMainMenu, this leaves Consts.MENU_FROM_GAME at its previous value.
		PlayerPrefs.SetInt(Consts.IS_LEVEL_SELECT, 1);
		SceneManager.LoadScene ("MainMenu");
	}

	public void ShowWeaponSelection()
	{
		soundManager.PlayButtonSFX();
		gameManager.ShowWeaponSelection ();
	}
}
