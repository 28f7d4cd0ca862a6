/*
 * Slides an objective panel in from x 120 to -120 over a third of a second, holds it for three
 * seconds, then slides it back out in a fifth of a second. Show fills the three texts and restarts
 * the cycle, and Update moves only the anchored x.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveHint : MonoBehaviour
{
    public Text objective1;
    public Text objective2;
    public Text objective3;

    private RectTransform rectTransform;

    private float lerp;
    private bool isShowing;
    private float timer;
    // Start is called before the first frame update
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();

        // lerp at 1 keeps the slide-out branch idle until the first Show.
        lerp = 1;
        isShowing = false;

        rectTransform.anchoredPosition = new Vector2(120, rectTransform.anchoredPosition.y);
    }

    // Update is called once per frame
    void Update()
    {
        if (isShowing)
        {
            if (lerp >= 1)
            {
                timer -= Time.deltaTime;

                if(timer <= 0)
                {
                    lerp = 0;
                    isShowing = false;
                }
            }
            else
            {
                lerp += (Time.deltaTime * 3f);

                float x = Mathf.Lerp(120, -120, lerp);

                rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
            }
        }
        else
        {
            if(lerp < 1)
            {
                lerp += (Time.deltaTime * 5f);

                // Mathf.Lerp clamps, so lerp passing 1 still ends exactly at 120.
                float x = Mathf.Lerp(-120, 120, lerp);

                rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
            }
        }
    }

    public void Show(string [] objectives)
    {
        // objectives needs at least three entries; fewer throw an index exception.
        objective1.text = objectives[0];
        objective2.text = objectives[1];
        objective3.text = objectives[2];

        lerp = 0;
        timer = 3;
        isShowing = true;
    }
}
