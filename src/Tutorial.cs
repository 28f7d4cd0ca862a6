using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A trigger area that shows one tutorial hint and fades it out once closed; each area shows its hint
/// only once, and a hint reopened by the manager closes again.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public Text tutorialUI;
    public Image tutorialBG;
    public int tutorialIndex;

    TutorialManager tutorialManager;
    bool isEnable;
    float lerp;

    bool isClosing;

    // Use this for initialization
    void Start()
    {
        tutorialManager = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        isEnable = true;
        isClosing = false;

        tutorialUI.gameObject.SetActive (false);
    }

    // Update is called once per frame
    void Update()
    {
        if (isClosing)
        {
            if (lerp >= 1f)
            {
                isClosing = false;
                tutorialUI.gameObject.SetActive (false);
            }
            else
            {
                // The fade lasts about 1.25 seconds at speed 0.8.
                lerp += Time.deltaTime * 0.8f;
                float alpha = Mathf.Lerp(1f, 0f, lerp);
                tutorialBG.color = new Color(1, 1, 1, alpha);
                tutorialUI.color = new Color(1, 1, 1, alpha);
            }
        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        Logger.Log(isEnable.ToString());

        // After CloseTutorial, entering the area again shows nothing.
        if (coll.tag == "Player" && isEnable)
        {
            tutorialManager.ShowTutorial(tutorialIndex);
        }
    }

    public void CloseTutorial()
    {
        if (!isClosing)
        {
            isEnable = false;
            isClosing = true;
            lerp = 0f;
        }
    }
}
