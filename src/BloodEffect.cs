/*
 * Fades a white-tinted UI Image after ShowBloodSplat. Lerp climbs by Time.deltaTime for about one
 * second while alpha goes from 1 - startAlpha toward 0 through Mathfx.Lerp, then the object
 * deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class BloodEffect : MonoBehaviour 
{
	private Image bloodSplat;
	private float lerp;
	private float startAlpha;
	
	// Use this for initialization
	void Start () 
	{
		bloodSplat 			    = GetComponent<Image> ();
		bloodSplat.color 	    = new Color (1f, 1f, 1f, 0f);
		// Starting at 1 hides the object on its first Update, and it stays hidden until
		// ShowBloodSplat resets lerp.
		lerp 				    = 1f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (lerp >= 1f)
        {
			this.gameObject.SetActive(false);
		}
		else
        {
			lerp 				    += Time.deltaTime;
			
			float alpha 		    = Mathfx.Lerp(1f - startAlpha, 0f, lerp);
			bloodSplat.color 	    = new Color (1f, 1f, 1f, alpha);
		}
	}
	
	public void ShowBloodSplat (float startAlpha)
	{
		lerp 				    = 0f;
		bloodSplat.color 	    = new Color (1f, 1f, 1f, 0f);
		this.startAlpha 	    = startAlpha;
		this.gameObject.SetActive(true);
	}
}
