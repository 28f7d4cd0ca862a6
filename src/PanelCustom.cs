/*
 * Pops a panel open by scaling it from 0 to 1 over about 0.2 seconds, and shrinks it over about
 * 0.1 seconds before deactivating it. Both animations share lerp, and each call to ShowPanel or
 * ClosePanel cancels the other.
 */
using UnityEngine;

public class PanelCustom : MonoBehaviour {

	public RectTransform rectTransform;
	private bool isShowing;
	private bool isClosing;

	private float lerp;

	void Start () {
		isShowing = false;
		gameObject.SetActive(false);
	}

	void Update () {
		if(isShowing){
			if(lerp >= 1){
				isShowing = false;
				lerp = 0;
			} else {
				lerp += Time.deltaTime*5;
				float a = Mathfx.Berp(0,1,lerp);
				rectTransform.localScale = new Vector3(a,a,1);
			}
		}

		if (isClosing) {
			if(lerp >= 1){
				isClosing = false;
				lerp = 0;
				gameObject.SetActive(false);
			} else {
				lerp += Time.deltaTime*10f;
				float a = Mathfx.Sinerp(1,0,lerp);
				rectTransform.localScale = new Vector3(a,a,1);
			}
		}
	}

	public void ShowPanel() {
		if(!isShowing){
			Logger.Log("Show");
			isShowing = true;
			isClosing = false;
			// Starting at zero scale keeps the panel invisible on the frame it is activated.
			rectTransform.localScale = new Vector3(0,0,0);
			lerp = 0;
			gameObject.SetActive(true);
		}
	}

	public void ClosePanel() {
		if(!isClosing){
			isClosing = true;
			isShowing = false;
			lerp = 0;
		}
	}

}
