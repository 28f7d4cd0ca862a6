/*
 * Shows a short notice. Show sets the text and activates the object, and Update then fades the
 * text in while moving it down 20 units to its resting height over half a second. It holds for a
 * second, then fades the text out while moving it another 20 units down, and deactivates the
 * object. The same lerp drives each phase from 0 to 1 at two per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveNotif : MonoBehaviour
{
    public Text objectiveText;

    private bool isShowing;
    private float lerp;
    private float initPosY;
    private float delay = 1;
    // Start is called before the first frame update
    void Start()
    {
        isShowing = false;
        lerp = 0;
        // The resting height is read once; each animated frame sets y relative to it and x to 0.
        initPosY = objectiveText.rectTransform.anchoredPosition.y;
        objectiveText.color = new Color(1, 1, 1, 0);
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (isShowing)
        {
            if (lerp >= 1)
            {
                delay -= Time.deltaTime;
                if (delay <= 0)
                {
                    isShowing = false;
                    lerp = 0;
                    // delay is reset here, since Show does not reset it.
                    delay = 1;
                }
            }
            else
            {
                lerp += Time.deltaTime * 2;

                float alpha = Mathf.Lerp(0, 1, lerp);
                float pos = Mathf.Lerp(initPosY + 20, initPosY, lerp);

                objectiveText.color = new Color(1, 1, 1, alpha);
                objectiveText.rectTransform.anchoredPosition = new Vector2(0, pos);
            }
        }
        else
        {
            if (lerp >= 1)
            {
                gameObject.SetActive(false);
            }
            else
            {
                lerp += Time.deltaTime * 2;

                float alpha = Mathf.Lerp(1, 0, lerp);
                float pos = Mathf.Lerp(initPosY, initPosY - 20, lerp);

                objectiveText.color = new Color(1, 1, 1, alpha);
                objectiveText.rectTransform.anchoredPosition = new Vector2(0, pos);
            }
        }
    }

    public void Show(string notif, bool isObjective = true)
    {
        if (isObjective)
            objectiveText.text = notif + "\n CLEARED";
        else
            objectiveText.text = notif;
        lerp = 0;
        isShowing = true;
        gameObject.SetActive(true);
    }
}
