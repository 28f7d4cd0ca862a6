/*
 * Handlers for menu buttons. Each one plays the button sound through the SoundManager, then either
 * switches the MenuManager to a panel or quits the application. Both managers are found by object
 * name in Start, so the handlers depend on Start having run first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuButton : MonoBehaviour
{
    private MenuManager menuManager;
    private SoundManager soundManager;

    void Start()
    {
        menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
        soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
    }

    public void GoToMenu(){
        soundManager.PlayButtonSFX();
        menuManager.GoToPanel(MenuManager.MenuPanel.MENU);
    }

    public void GoToLevelSelection(){
        soundManager.PlayButtonSFX();
        menuManager.GoToPanel(MenuManager.MenuPanel.LEVEL_SELECT);
    }

    public void GoToArmory(){
        soundManager.PlayButtonSFX();
        menuManager.GoToPanel(MenuManager.MenuPanel.ARMORY);
    }

    public void GoToSettings(){
        soundManager.PlayButtonSFX();
        menuManager.GoToPanel(MenuManager.MenuPanel.SETTINGS);
    }

    public void QuitGame(){
        soundManager.PlayButtonSFX();
        Application.Quit();
    }
}
