/*
 * Shows the player's saved coin total. It re-reads the total from PlayerPrefs every frame and
 * shows 0 when nothing is stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinContainer : MonoBehaviour
{

    public Text playerCoinContainer;

    void Start()
    {
        
    }

    void Update()
    {
        int coin = PlayerPrefs.GetInt(Consts.PLAYER_COIN, 0);
        playerCoinContainer.text = coin.ToString();
        
    }
}
