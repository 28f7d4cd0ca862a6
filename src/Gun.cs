/*
 * Holds one weapon's stats and ammo counts and plays its shot sound. The values are loaded from
 * the WeaponData that the DataManager scene object returns for weaponName. Callers spend loaded
 * rounds with UseAmmo, add reserve rounds with AddAmmo, and restore the starting counts with
 * Reset.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    public AudioSource shootSFX;
    public enum Type{HANDGUN, SHOTGUN, RIFLE}
    public Type gunType;

    public Enums.WeaponName weaponName;
    public int damage;
    public float fireRate;
    public int accuracy;

    public int currAmmo;
    public int bulletCapacity;
    public int totalAmmo;

    private int initTotalAmmo;
    private DataManager dataManager;
    private WeaponData data;

    void OnEnable(){
        
    }

    void Awake(){
        dataManager = GameObject.Find("DataManager").GetComponent<DataManager>();
        data = dataManager.GetWeaponData(weaponName);

        bulletCapacity = data.baseAmmo;
        damage = data.damage;
        fireRate = data.hitRate;
        accuracy = data.accuracy;
        // The reserve is two magazines plus extraAmmo more magazines; for example, baseAmmo 12 and
        // extraAmmo 1 give 24 + 12 = 36.
        totalAmmo = (2*data.baseAmmo) + (data.extraAmmo * data.baseAmmo);
        currAmmo = bulletCapacity;
        shootSFX = GetComponent<AudioSource>();
        // Reset returns the reserve to this starting value.
        initTotalAmmo = totalAmmo;
    }

    void Start()
    {
        dataManager = GameObject.Find("DataManager").GetComponent<DataManager>();
        data = dataManager.GetWeaponData(weaponName);

        bulletCapacity = data.baseAmmo;
        damage = data.damage;
        fireRate = data.hitRate;
        accuracy = data.accuracy;
        totalAmmo = (2*data.baseAmmo) + (data.extraAmmo * data.baseAmmo);
        currAmmo = bulletCapacity;
        shootSFX = GetComponent<AudioSource>();
        initTotalAmmo = totalAmmo;
    }

    public void UseAmmo(int count){
        // currAmmo is lowered by count as given, so checking that enough rounds are loaded is left
        // to the caller.
        currAmmo -= count;
    }

    public void AddAmmo(int count){
        totalAmmo += count;
    }

    public void PlayShootSFX(){
        shootSFX.volume = PlayerPrefs.GetFloat(Consts.SFX_VOLUME, 1f);
        // This leaves 20% of the saved SFX volume; for example, 1.0 becomes 0.2.
        shootSFX.volume -= 0.8f * shootSFX.volume;
        shootSFX.Play();
    }

    public void Reset(){
        currAmmo = bulletCapacity;
        totalAmmo = initTotalAmmo;
    }
}
