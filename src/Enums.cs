/*
 * Holds the game's shared enums. WeaponName member names are joined with suffixes such as _owned
 * and _equipped to build PlayerPrefs keys, so renaming a member changes its saved key.
 */
using UnityEngine;

public class Enums
{
	public enum SliderType
	{
		BGM,
		SFX, 
	}

	public enum FlareType
	{
		BERETTA,
		RIFLE, 
		SHOTGUN,
	}

	public enum ItemType
	{
		AMMO_RIFLE,
		AMMO_SHOTGUN, 
		HEALTH, 
		KEY,
	}

	// https://www.imfdb.org/wiki/Weapons
	public enum WeaponName
	{
		// Handguns
		Handgun_Berreta,
		Handgun_Magnum,
		Handgun_Glock,
		Handgun_Colt,
		Handgun_Vector,

		// Assault Rifle
		Rifle_Pindat_SSZ,
		Rifle_MA41,
		Rifle_63G,
		Rifle_4AK_A7,
		Rifle_MZA9,

		// Shotguns
		Shotgun_Reminkton_B70,
		Shotgun_Belleni_MA,
		Shotgun_Alder_4110,
		Shotgun_SP4S_1Z,
		Shotgun_44_1Z,
	}
}
