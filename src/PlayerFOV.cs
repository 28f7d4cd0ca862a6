/*
 * Forwards Enemy-tagged trigger contacts to PlayerControl: staying inside requests a shot each
 * physics step, and leaving drops the zombie from its list.
 */
using UnityEngine;

public class PlayerFOV : MonoBehaviour
{
    public PlayerControl playerController;

    void Start()
    {

    }

    private void OnTriggerStay(Collider coll)
    {
        if (coll.tag == "Enemy")
        {
            playerController.Shoot(coll.gameObject);
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        if (coll.tag == "Enemy")
        {
            playerController.RemoveZombieFromList(coll.gameObject);
        }
    }
}
