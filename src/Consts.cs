/// <summary>
/// PlayerPrefs keys and the store's SKUs shared by the scripts.
/// </summary>
public class Consts
{
    // PlayerPrefs keys
    public const string IS_VIBRATE              = "IS_VIBRATE";
    public const string PLAYER_COIN             = "PLAYER_COIN";
    public const string IS_LEVEL_SELECT         = "IS_LEVEL_SELECT";
    public const string MENU_FROM_GAME          = "MENU_FROM_GAME";
    public const string HAVE_SECONDARY_WEAPON   = "HAVE_SECONDARY_WEAPON";
    public const string HAVE_THIRD_WEAPON       = "HAVE_THIRD_WEAPON";
    public const string LAST_LEVEL              = "LAST_LEVEL";
    public const string SFX_VOLUME              = "SFX_VOLUME";
    public const string BGM_VOLUME              = "BGM_VOLUME";
    public const string TUTORIAL_DONE           = "TUTORIAL_DONE";

    // The app's SKUs; DataManager maps them to the store's names
    public const string KEY_VECTOR              = "hg_vector";
    public const string KEY_MZA9                = "rf-mza9";
    public const string KEY_441Z                = "sg-441z";

    // The store's public key for signature checks: none ships
    public const string GOOGLE_STORE            = "";
}
