/*
 * Animates a muzzle flare. Show switches it on, and it then shrinks to nothing and hides itself.
 * The flare type sets the start scale and the speed: each frame lerp grows by deltaTime times a
 * rate, and the scale is interpolated from the start size down to zero.
 */
using UnityEngine;

public class GunFlare : MonoBehaviour
{

    public Enums.FlareType type;
    private bool isFading;
    private float lerp;

    void Start()
    {
        // The flare stays hidden until Show is first called.
        gameObject.SetActive(false);
    }

    void Update()
    {
        switch(type){
            case Enums.FlareType.BERETTA:
            if(isFading){
                // Once lerp reaches 1, the fade ends, lerp is cleared and the object is
                // deactivated, which also stops Update.
                if(lerp >= 1f){
                    isFading = false;
                    lerp = 0;
                    gameObject.SetActive(false);
                }else{
                    // A rate of 10 fades the flare from 0.8 to zero in about 0.1 s.
                    lerp += Time.deltaTime * 10f;
                    float scale = Mathf.Lerp(0.8f, 0, lerp);
                    transform.localScale = new Vector3(scale, scale, 1f);
                }
            }
            break;

            case Enums.FlareType.RIFLE:
            if(isFading){
                if(lerp >= 1f){
                    isFading = false;
                    lerp = 0;
                    gameObject.SetActive(false);
                }else{
                    lerp += Time.deltaTime * 20f;
                    float scale = Mathf.Lerp(4, 0, lerp);
                    transform.localScale = new Vector3(scale, scale, 1f);
                }
            }

            // While active, the flare spins around Z at 500 degrees per second, whether or not it
            // is fading.
            transform.Rotate(new Vector3(0f, 0f, Time.deltaTime * 500));
            break;

            case Enums.FlareType.SHOTGUN:
            if(isFading){
                if(lerp >= 1f){
                    isFading = false;
                    lerp = 0;
                    gameObject.SetActive(false);
                }else{
                    lerp += Time.deltaTime * 8f;
                    float scale = Mathf.Lerp(5, 0, lerp);
                    // The Y scale is one less than X, so the flare starts at 5 by 4.
                    transform.localScale = new Vector3(scale, scale - 1, 1f);
                }
            }
            break;
        }
        
    }

    public void Show(){
        lerp = 0f;
        isFading = true;
        gameObject.SetActive(true);
    }
}
