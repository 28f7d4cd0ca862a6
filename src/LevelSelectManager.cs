/*
 * Scrolls the level list to a default level and loads level scenes by index. The levels and posX
 * arrays are parallel: posX[i] is the scroll X used for levels[i].
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelectManager : MonoBehaviour
{
    public RectTransform scrollArea;
    private string[] levels = {"Level-tutorial", "Level-1", "Level-2", "Level-3", "Level-4", "Level-5"};
    private float[] posX = {725, 175, -375, -925, -1475, -2025};
    public int currIndex;
    private float toPosX;
    public GameObject loadingScreen;

    private bool isHighlighting;
    private float lerp;

    void Start(){
        loadingScreen.SetActive(false);
        
        // Until the tutorial is marked done, the default is the tutorial at index 0; after that it
        // is Level-1.
        if(PlayerPrefs.GetInt(Consts.TUTORIAL_DONE, 0) == 0){
            currIndex = 0;
        }else{
            currIndex = 1;
        }
        
        toPosX = posX[currIndex];
        isHighlighting = true;
    }

    void Update()
    {
        if(isHighlighting){
            if(lerp >= 1f){
                lerp = 0;
                isHighlighting = false;
            }else{
                lerp += Time.deltaTime * 5f;
                // Each frame interpolates from the current position with a growing t, so the move
                // eases out and ends within about 0.2 s.
                float scrollX = Mathf.Lerp(scrollArea.anchoredPosition.x, toPosX, lerp);
                scrollArea.anchoredPosition = new Vector2(scrollX, 0);
            }
        }
    }

    public void GoToLevel(int index){
        loadingScreen.SetActive(true);
        // index must be 0 to 5 to match an entry in levels.
        SceneManager.LoadScene(levels[index]);
    }
}
