/*
 * Binds a UI Slider to the BGM or SFX volume preference chosen by type, defaulting to 1. Start
 * loads the stored value into the slider, and OnSliderChange saves each change back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderCustom : MonoBehaviour {
	public float currVolume;
	public Enums.SliderType type;
	private Slider slider;

	void Awake(){
		currVolume = PlayerPrefs.GetFloat(type==Enums.SliderType.BGM? Consts.BGM_VOLUME:Consts.SFX_VOLUME, 1f);
		if(slider != null){
			slider.value = currVolume;
		}
	}

	void Start () {
		slider = GetComponent<Slider>();
		currVolume = PlayerPrefs.GetFloat(type==Enums.SliderType.BGM? Consts.BGM_VOLUME:Consts.SFX_VOLUME, 1f);
		slider.value = currVolume;
	}

	public void OnSliderChange () {
		currVolume = slider.value;
		PlayerPrefs.SetFloat(type==Enums.SliderType.BGM? Consts.BGM_VOLUME:Consts.SFX_VOLUME, currVolume);
	}

}
