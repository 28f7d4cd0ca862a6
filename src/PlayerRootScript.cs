/*
 * Relays a Reseting call to PlayerControl, which completes a reload.
 */
using UnityEngine;

public class PlayerRootScript : MonoBehaviour
{
    public PlayerControl playerController;

    void Start()
    {

    }

    public void Reseting()
    {
        playerController.Reseting();
    }
}
