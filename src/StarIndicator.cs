/*
 * Pops a star fill in from zero scale. Show restarts the animation, which Update runs over about
 * 0.2 s through Mathfx.Berp.
 */
using UnityEngine;

public class StarIndicator: MonoBehaviour
{
    public RectTransform fill;

    float lerp;
    bool isShowing;

    // Use this for initialization
    void Start()
    {
        // The fill stays hidden until Show is called.
        fill.localScale = new Vector3 (0f, 0f, 1f);
    }

    void Update()
    {
        if (isShowing)
        {
            if (lerp >= 1)
            {
                isShowing = false;
            }
            else
            {
                lerp += Time.deltaTime * 5;
                float scale = Mathfx.Berp (0f, 1f, lerp);

                fill.localScale = new Vector3 (scale, scale, 1f);
            }
        }
    }

    public void Show()
    {
        lerp = 0f;
        isShowing = true;
    }
}
