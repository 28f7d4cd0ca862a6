/*
 * Refreshes the vibrate checkbox from PlayerPrefs each time this panel is enabled.
 */
using UnityEngine;

public class SettingsManager : MonoBehaviour {
	
	public CB checkBoxVibrate;

	void OnEnable () {
		checkBoxVibrate.GetState();
	}

	void Start () {
	
	}

}
