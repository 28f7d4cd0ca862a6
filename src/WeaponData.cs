/// <summary>
/// A weapon's stats as DataManager lists them; Gun copies them in Awake and Start.
/// </summary>
public class WeaponData
{
    public Enums.WeaponName weaponType;
    public string           name;
    public int              damage;
    public int              accuracy;
    public float            hitRate;
    public int              baseAmmo;
    public int              extraAmmo;      // extra magazines in the reserve
    public int              price;

    public WeaponData(Enums.WeaponName weaponType, string name, int damage, int accuracy, float hitRate, int baseAmmo, int price)
    {
        this.weaponType     = weaponType;
        this.name           = name;
        this.damage         = damage;
        this.accuracy       = accuracy;
        this.hitRate        = hitRate;
        this.baseAmmo       = baseAmmo;
        this.price          = price;
    }
}
