/*
 * Animates a title and its underline. Show activates the object, and Update then fades the text in
 * while stretching the underline from zero width, holds both for one second, and fades the text
 * and the underline image out. Once faded, it calls Hide to deactivate the object. lerp runs from
 * 0 to 1 once per phase, and isShowing picks the phase, so each appearance needs a new Show call.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTitle : MonoBehaviour
{
    public RectTransform underline;

    private Text title;
    private float lerp;
    public bool isShowing;
    private float delay = 1;
    // Start is called before the first frame update
    void Start()
    {
        title = GetComponent<Text>();
        title.color = new Color(1, 1, 1, 0);
        underline.localScale = new Vector3(0, 1, 1);
        // Starts hidden; only Show reactivates it, since an inactive object gets no Update.
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
        if (isShowing)
        {
            if(lerp >= 1)
            {
                delay -= Time.deltaTime;
                if(delay <= 0)
                {
                    isShowing = false;
                    lerp = 0;
                }
            }
            else
            {
                // At 0.8 per second each phase lasts 1.25 seconds; at 60 frames per second lerp
                // grows about 0.013 a frame.
                lerp += Time.deltaTime * .8f;

                float alpha = Mathf.Lerp(0, 1, lerp);
                float scale = Mathf.Lerp(0, 1, lerp);

                title.color = new Color(1, 1, 1, alpha);
                underline.localScale = new Vector3(scale, 1, 1);
            }
        }
        else
        {
            if(lerp >= 1)
            {
                Hide();
            }
            else
            {
                lerp += Time.deltaTime * .8f;

                float scale = Mathf.Lerp(1, 0, lerp);

                title.color = new Color(title.color.r, title.color.g, title.color.b, scale);
                // The underline is faded through its Image colour, not its scale. Show and Hide
                // restore that alpha to 1.
                underline.gameObject.GetComponent<Image>().color = new Color(title.color.r, title.color.g, title.color.b, scale);
            }
        }
    }

    public void Show()
    {
        title.color = new Color(1, 1, 1, 0);
        underline.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        underline.gameObject.SetActive(true);
        underline.localScale = new Vector3(0, 1, 1);
        lerp = 0;
        isShowing = true;
        delay = 1;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Leaves the title at alpha 0 and the underline at zero width with an opaque image colour,
        // the state Show starts from.
        title.color = new Color(1, 1, 1, 0);
        underline.gameObject.GetComponent<Image>().color = new Color(title.color.r, title.color.g, title.color.b, 1);
        underline.localScale = new Vector3(0, 1, 1);
        lerp = 0;
        gameObject.SetActive(false);
    }
}
