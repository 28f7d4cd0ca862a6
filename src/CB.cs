/*
 * Drives a checkbox indicator tied to the vibrate setting in PlayerPrefs, which reads as on when
 * the key is missing.
 */
using UnityEngine;

public class CB : MonoBehaviour {

	public bool interactable;
	public GameObject indicator;
	public bool state;

	void OnEnable(){
		if(interactable){
			GetState();
		}
	}

	/// <summary>
	/// Writes the value it just read back, so a missing key ends up stored as 1.
	/// </summary>
	public void GetState(){
		bool isOn = PlayerPrefs.GetInt(Consts.IS_VIBRATE, 1) == 1;
		if(isOn){
			PlayerPrefs.SetInt(Consts.IS_VIBRATE, 1);
			indicator.SetActive(true);
		}else{
			PlayerPrefs.SetInt(Consts.IS_VIBRATE, 0);
			indicator.SetActive(false);
		}
	}

	public void SetState(){
		if(interactable){
			bool isOn = PlayerPrefs.GetInt(Consts.IS_VIBRATE, 1) == 1;
			if(!isOn){
				PlayerPrefs.SetInt(Consts.IS_VIBRATE, 1);
				indicator.SetActive(true);
			}else{
				PlayerPrefs.SetInt(Consts.IS_VIBRATE, 0);
				indicator.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Only sets the indicator and the field; PlayerPrefs is left unchanged.
	/// </summary>
	public void SetState(bool state) {
		indicator.SetActive(state);
		this.state = state;
	}
}
