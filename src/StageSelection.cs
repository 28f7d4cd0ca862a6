/*
 * Fills one stage's info panel from PlayerPrefs at start. A locked stage shows a locked message
 * and hides the start button. An unlocked stage shows its description, its objectives and the
 * stars it has earned.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelection : MonoBehaviour
{
    public Image[] stars;
    public Sprite[] starState;

    public int stageIndex;

    [Header("Container")]
    public Text description;
    public Text objectives;
    public GameObject startMissionButton;

    [Header("Data")]
    public string stageDescription;
    public string stageObjectives;

    void Start()
    {
        // The keys are built from the index; for example, stage 2 reads "Stage-2Unlocked" and
        // "Stage-2Star".
        bool isUnlock = PlayerPrefs.GetInt("Stage-" + stageIndex + "Unlocked", 0) == 1;

        if(isUnlock){
            int star = PlayerPrefs.GetInt("Stage-" + stageIndex + "Star", 0);

            Logger.Log(stageIndex + " : " + star);

            for(int i=0; i<stars.Length; i++){
                // Fills the first star entries with starState[1]; for example, 2 stars out of 3
                // fills stars 0 and 1 and leaves the rest as set in the scene.
                if(i < star){
                    stars[i].sprite = starState[1];
                }
            }

            description.text = stageDescription;
            objectives.text = stageObjectives;

            startMissionButton.SetActive(true);
        }else{
            description.text = "THIS STAGE IS LOCKED";
            objectives.text = "-";
            startMissionButton.SetActive(false);
        }
    }

    void Update()
    {
        
    }
}
