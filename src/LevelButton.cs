/*
 * Button for one level. On click it plays the button sound and asks the LevelSelectManager on the
 * MenuManager object to load the level at index.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    public int index;

    private LevelSelectManager levelSelectManager;
    private SoundManager soundManager;

    void Start()
    {
        levelSelectManager = GameObject.Find("MenuManager").GetComponent<LevelSelectManager>();
        soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
    }

    public void OnClick(){
        soundManager.PlayButtonSFX();
        levelSelectManager.GoToLevel(index);
    }

    public void PlaySFX(){
        soundManager.PlayButtonSFX();
    }
}
