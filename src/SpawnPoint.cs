/*
 * Spawns a group of pooled zombies here while the player is within the radius of this object's
 * sphere collider. When the player is outside that radius, zombies that are not pursuing go back
 * to the GameManager pool. A refill waits delaySpawn seconds, counted only while the whole group
 * is gone. The point disables itself if its levelStage is above the stage saved for the active
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpawnPoint : MonoBehaviour
{
    public int zombieCount;
    public float delaySpawn;
    public List<ZombieControl> listZombie = new List<ZombieControl>();

    public int levelStage;

    GameManager gameManager;
    PlayerControl targetPlayer;

    float timer;
    float radius = 25f;

    // Use this for initialization
    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        targetPlayer = gameManager.playerController;
        timer = 0f;

        if (gameManager.hardMode)
        {
            // Hard mode halves the wait; 10 s becomes 5 s.
            delaySpawn /= 2;
        }

        radius = GetComponent<SphereCollider> ().radius;

        // The collider only supplies the radius and is disabled after it is read.
        GetComponent<SphereCollider> ().enabled = false;

        int currentStage = PlayerPrefs.GetInt(SceneManager.GetActiveScene ().name, 1);

        if (levelStage > currentStage)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The countdown runs only while the group is empty, so a refill comes delaySpawn seconds
        // after the last zombie dies.
        if (timer > 0)
        {
            if (listZombie.Count == 0)
            {
                timer -= Time.deltaTime;
            }
        }

        for (int i = listZombie.Count - 1; i >= 0; i--)
        {
            if (listZombie [i].state == ZombieControl.ZombieState.DIE)
            {
                listZombie.RemoveAt (i);
            }
        }

        if (Vector3.Distance(transform.position, targetPlayer.transform.position) <= radius)
        {
            AddZombie();
        }
        else
        {
            // Pursuing zombies stay attached. Releasing any zombie zeroes the timer, so the group
            // refills as soon as the player returns.
            for (int i = listZombie.Count - 1; i >= 0; i--)
            {
                if (listZombie [i].state != ZombieControl.ZombieState.PURSUE)
                {
                    gameManager.PushZombie(listZombie [i]);
                    listZombie.RemoveAt (i);
                    timer = 0f;
                }
            }
        }
    }

    void AddZombie()
    {
        if (listZombie.Count < zombieCount)
        {
            if (timer <= 0f)
            {
                // Spawning fills the group up to zombieCount. If the pool has no zombie available,
                // that slot is skipped until a later refill.
                for (int i = listZombie.Count; i < zombieCount; i++)
                {
                    timer = delaySpawn;
                    ZombieControl zombie = gameManager.GetAvailableZombie();

                    if (zombie != null)
                    {
                        listZombie.Add(zombie);
                        gameManager.PopZombie(zombie);

                        zombie.transform.SetParent(transform);
                        // Each zombie is placed within ±2 units of this point on x and z.
                        float x = Random.Range(-2f, 2f);
                        float z = Random.Range(-2f, 2f);
                        Logger.Log("x : " + x + " | z : " + z);
                        zombie.transform.localPosition = new Vector3(x, 0, z);
                        zombie.state = ZombieControl.ZombieState.IDLE;
                        zombie.ResetState();
                        zombie.gameObject.SetActive(true);
                    }
                }

                timer = delaySpawn;
            }
        }
    }
}
