/*
 * Holds the game's music and effect sources, survives scene loads, and plays the menu track on
 * start.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	[Header("Menu BGM")]
	public AudioSource BGM_MENU;
	public AudioSource LOGO_HORN;

	[Header("Stage BGM")]
	public AudioSource BGM_1;
	public AudioSource BGM_2;
	public AudioSource BGM_3;
	public AudioSource BGM_4;
	public AudioSource BGM_5;

	[Header("SFX")]
	public AudioSource BUTTON_SFX;
	public AudioSource USE_ITEM_SFX;
	public AudioSource ZOMBIE_ATTACK_SFX;

	void Start () {
		DontDestroyOnLoad(gameObject);
		PlayMenuBGM();
	}

	/// <summary>
	/// Re-reads both volume preferences every frame, so slider changes take effect at once without
	/// any direct link to SliderCustom.
	/// </summary>
	void Update () {
		float bgmVolume = PlayerPrefs.GetFloat(Consts.BGM_VOLUME, 1.0f);
		BGM_MENU.volume = bgmVolume;
		LOGO_HORN.volume = bgmVolume;
		BGM_1.volume = bgmVolume;
		BGM_2.volume = bgmVolume;
		BGM_3.volume = bgmVolume;
		BGM_4.volume = bgmVolume;
		BGM_5.volume = bgmVolume;

		float sfxVolume = PlayerPrefs.GetFloat(Consts.SFX_VOLUME, 1.0f);
		// Button clicks play at 40% of the SFX volume: with 0.5 stored, 0.5 - 0.3 = 0.2.
		BUTTON_SFX.volume = sfxVolume - 0.6f*sfxVolume;
		USE_ITEM_SFX.volume = sfxVolume - 0*sfxVolume;
	}

	public void PlayMenuBGM () {
		BGM_MENU.Play();
	}

	public void PlayLevelBGM (int level) {
		BGM_MENU.Stop();
		// Levels outside 1 to 5 stop the menu music and start nothing.
		switch (level) {
			case 1: BGM_1.Play(); break;
			case 2: BGM_2.Play(); break;
			case 3: BGM_3.Play(); break;
			case 4: BGM_4.Play(); break;
			case 5: BGM_5.Play(); break;
		}
	}

	public void StopBGMMain() {
		if(BGM_MENU.isPlaying){
			BGM_MENU.Stop();
		}
	}

	public void PlayLogoHorn () {
		LOGO_HORN.Play();
	}

	public void PlayButtonSFX () {
		BUTTON_SFX.Play();
	}

	public void PlayUseItemSFX () {
		USE_ITEM_SFX.Play();
	}

	public void PlayZombieAttackSFX () {
		ZOMBIE_ATTACK_SFX.Play();
	}
}
