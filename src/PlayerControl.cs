/*
 * Drives the player in both the tutorial and the level. It reads movement axes and touch or key
 * rotation, moves a CharacterController, runs on a stamina bar, and animates the health and ammo
 * HUD. PlayerFOV calls Shoot for each enemy inside the view trigger; Shoot picks the nearest
 * living zombie, checks line of sight, and rolls accuracy and damage. ChangeWeapon and AddAmmo
 * address equipped weapons by fixed slot in listActiveWeapon (0 handgun, 1 rifle, 2 shotgun). A
 * reload begun by Reload only refills the magazine when Reseting runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;
public class PlayerControl : MonoBehaviour
{
    [Header ("Player Variable")]
    public int playerHealth = 100;
    public List<Gun> listWeapon = new List<Gun>();
    /// <summary>
    /// Equipped weapons by slot, built in Awake; an entry may be a null placeholder, which
    /// ChangeWeapon skips.
    /// </summary>
    public List<Gun> listActiveWeapon = new List<Gun>();
    /// <summary>
    /// Muzzle flares, indexed by the same slot numbers as listActiveWeapon.
    /// </summary>
    public List<GunFlare> listFlare = new List<GunFlare>();
    /// <summary>
    /// Enemies that have entered the view trigger. Shoot adds them and RemoveZombieFromList drops
    /// them; GetNearestTarget skips null and dead entries.
    /// </summary>
    public List<GameObject> listZombieOnFOV = new List<GameObject>();

    [Header ("Speed")]
    public float rotationSpeed = 20f;
    public float speed = 6f;
    private float camRayLength = 100f;
    /// <summary>
    /// Touches recorded in their Began phase and dropped when they end; Turning ignores movement
    /// from any touch found here.
    /// </summary>
    private List<Touch> forbiddenFinger = new List<Touch>();

    [Header ("HUD")]
    public Image healthBar;
    public Image staminaBar;
    public Text bulletCountText;
    public Text totalBulletCountText;
    public GameObject inifiniteBullet;
    public BloodEffect bloodEffect;

    [Header ("SFX")]
    public AudioSource leftStep;
    public AudioSource rightStep;

    public Gun weapon;
    public GunFlare gunFlare;
    public LayerMask layerMask;
    public GameObject playerRoot;
    /// <summary>
    /// Hit chance in percent for level shots, copied from the selected weapon by ChangeWeapon.
    /// </summary>
    public float playerAccuracy;
    /// <summary>
    /// Can go below zero, since PlayerDamage does not floor it; AddHealth caps it at 100.
    /// </summary>
    public int currHealth;
    public bool isTutorial;
    public GameObject VRCam;
    public GameObject camCenter;
    public GameObject headChar;
    public GameObject bodyContainer;
    /// <summary>
    /// Divided by 10 to give the share of the stamina bar drained per second of running; 10 empties
    /// a full bar in one second.
    /// </summary>
    public float staminaDrain;

    [Header ("Animator")]
    Vector3 movement;
    Animator anim;
    CharacterController charController;
    Rigidbody playerRigidbody;
    int aimMask;
    float aimBlend;
    public bool isRunning;
    bool ableToRun;
    public bool reloading;
    GameObject currentTarget;

    //LastWall
    MeshRenderer lastWall;
    float healthBarWidth;
    /// <summary>
    /// Health-bar animation state: hudLerp is progress from 0 to 1, updateHealth marks an animation
    /// in progress, and currScale is the bar fill when it began.
    /// </summary>
    float hudLerp;
    bool updateHealth;
    float currScale;
    /// <summary>
    /// Seconds left before Shoot may fire again; set to the weapon's fireRate and counted down in
    /// Update.
    /// </summary>
    float delayShoot;
    float unitPerPixel;

    GameManager gameManager;
    TutorialManager tutorialManager;

    void Awake()
    {
        aimMask = LayerMask.GetMask("AimDirection");

        // Only the manager for the current mode is looked up. Later calls branch on isTutorial to
        // choose one, so the other field stays null.
        if (isTutorial)
        {
            tutorialManager = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        }
        else
        {
            gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        }

        anim = GetComponent<Animator>();

        charController = GetComponent<CharacterController>();

        playerRigidbody = GetComponent<Rigidbody>();

        isRunning = false;

        ableToRun = true;

        Vector3 p1 = Camera.main.ScreenToWorldPoint(Vector3.zero);
        Vector3 p2 = Camera.main.ScreenToWorldPoint(Vector3.right);
        unitPerPixel = Vector3.Distance(p1, p2);

        currHealth = playerHealth;

        delayShoot = 0;

        reloading = false;

        lastWall = null;

        // A weapon counts as equipped when PlayerPrefs holds 1 under its weaponName plus
        // "_equipped". Equipped weapons are appended in listWeapon order and shown, and the rest
        // are hidden.
        for (int i = 0; i < listWeapon.Count; i++)
        {
            if (PlayerPrefs.GetInt(listWeapon [i].weaponName + "_equipped", 0) == 1)
            {
                // If a Shotgun is equipped while HAVE_SECONDARY_WEAPON is 0, a null goes in first.
                // With the handgun at index 0, the shotgun then sits at index 2, where
                // ChangeWeapon looks for it.
                if (listWeapon [i].weaponName.ToString().Contains("Shotgun") && PlayerPrefs.GetInt(Consts.HAVE_SECONDARY_WEAPON, 0) == 0)
                {
                    listActiveWeapon.Add(null);
                }

                listActiveWeapon.Add(listWeapon [i]);
                listWeapon [i].gameObject.SetActive(true);
                Logger.Log(listWeapon [i].name + " equipped");
            }
            else
            {
                listWeapon [i].gameObject.SetActive(false);
                Logger.Log(listWeapon [i].name + " not equipped");
            }
        }

        // With nothing equipped, the first listWeapon entry becomes slot 0. listWeapon must
        // therefore hold at least one gun.
        if (listActiveWeapon.Count == 0)
        {
            listActiveWeapon.Add(listWeapon[0]);
            listWeapon[0].gameObject.SetActive(true);
        }

        bulletCountText.text = listActiveWeapon[0].currAmmo.ToString();
        totalBulletCountText.text = listActiveWeapon[0].totalAmmo.ToString();

        // The starting handgun is selected through the active manager rather than through this
        // class's ChangeWeapon.
        if (isTutorial)
        {
            tutorialManager.ChangeWeapon(Gun.Type.HANDGUN);
        }
        else
        {
            gameManager.ChangeWeapon(Gun.Type.HANDGUN);
        }
    }

    void Update()
    {
        // CrossPlatformInput axes are used by default. When a VR camera is present, it is kept at
        // the head and plain Input axes replace them.
        float horizontal = CrossPlatformInputManager.GetAxis("Horizontal");
        float vertical = CrossPlatformInputManager.GetAxis("Vertical");

        if (VRCam != null)
        {
            VRCam.transform.position = headChar.transform.position;
            horizontal = Input.GetAxis("Horizontal");
            vertical = Input.GetAxis("Vertical");
        }

        // This tutorial branch mirrors the level branch below. Unlike that branch, it runs
        // whatever the game-over state and keeps the rifle's Shoot flag on during a reload.
        if (isTutorial)
        {
            if (horizontal != 0 || vertical != 0)
            {
                tutorialManager.ClearedTutorial(0);
            }

            anim.SetFloat("Move", vertical);
            anim.SetFloat("Strafe", horizontal);

            // Running stays possible while the stamina bar has any fill left.
            ableToRun = staminaBar.fillAmount > 0;

            // While walking, or once stamina is empty, the bar refills at 0.15 per second, so
            // empty to full takes about 6.7 s. A run cut short here also undoes the 1.5x animator
            // speed that ToggleRun applied.
            if (!isRunning || !ableToRun)
            {
                if (isRunning)
                {
                    anim.speed /= 1.5f;
                }

                staminaBar.fillAmount += Time.deltaTime * 0.15f;
                isRunning = false;
                speed = 2f;
            }
            else
            {
                // Stamina drains only while the player is actually moving. With staminaDrain 2, it
                // falls 0.2 per second, so a full bar lasts 5 s. Moving then adds its 1.1 factor,
                // giving 4.4 units per second.
                if (vertical != 0 || horizontal != 0)
                {
                    staminaBar.fillAmount -= Time.deltaTime * (staminaDrain / 10f);
                    speed = 4f;
                }
            }

            Moving(horizontal, vertical);

            // An empty magazine asks for a reload every frame. Reload ignores the call when there
            // is no reserve or the magazine is already full.
            if (weapon.currAmmo <= 0)
            {
                Reload();
            }
            else
            {
                // The rifle is automatic: the Shoot animator flag stays on while any enemy is in
                // view. Bullets are only spent in Shoot().
                if (weapon.gunType == Gun.Type.RIFLE)
                {
                    if (listZombieOnFOV.Count > 0)
                    {
                        if (weapon.currAmmo > 0)
                        {
                            anim.SetBool("Shoot", true);
                        }
                        else
                        {
                            anim.SetBool("Shoot", false);
                            Reload();
                        }
                    }
                    else
                    {
                        anim.SetBool("Shoot", false);
                    }
                }
            }

            if (delayShoot > 0)
            {
                delayShoot -= Time.deltaTime;
            }

            // The bar moves from currScale toward the clamped health ratio over about 0.2 s, since
            // hudLerp rises 5 per second. For example, with playerHealth 100, 30 damage from full
            // takes it from 1.0 to 0.7. Death is only checked once the animation ends.
            if (updateHealth)
            {
                if (hudLerp >= 1)
                {
                    updateHealth = false;
                    hudLerp = 0f;

                    if (currHealth <= 0)
                    {
                        if (isTutorial)
                        {
                            tutorialManager.GameOver(true);
                        }
                        else
                        {
                            gameManager.GameOver(true);
                        }
                    }
                }
                else
                {
                    hudLerp += Time.deltaTime * 5;
                    float health = (float)currHealth / playerHealth;
                    float result = Mathf.Lerp(currScale, Mathf.Clamp(health, 0f, 1f), hudLerp);

                    healthBar.fillAmount = result;
                }
            }

            // The handgun shows the infinite-ammo icon in place of a reserve count, matching
            // Reseting, which never spends handgun reserve.
            if (weapon.gunType != Gun.Type.HANDGUN)
            {
                inifiniteBullet.SetActive(false);
                totalBulletCountText.gameObject.SetActive(true);
            }
            else
            {
                inifiniteBullet.SetActive(true);
                totalBulletCountText.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!gameManager.isGameOver)
            {
                anim.SetFloat("Move", vertical);
                anim.SetFloat("Strafe", horizontal);

                ableToRun = staminaBar.fillAmount > 0;

                if (!isRunning || !ableToRun)
                {
                    if (isRunning)
                    {
                        anim.speed /= 1.5f;
                    }

                    staminaBar.fillAmount += Time.deltaTime * 0.15f;
                    isRunning = false;
                    speed = 2f;
                }
                else
                {
                    if (vertical != 0 || horizontal != 0)
                    {
                        staminaBar.fillAmount -= Time.deltaTime * (staminaDrain / 10f);
                        speed = 4f;
                    }
                }

                Moving(horizontal, vertical);

                if (weapon.currAmmo <= 0)
                {
                    Reload();
                }
                else
                {
                    if (weapon.gunType == Gun.Type.RIFLE)
                    {
                        // Here, unlike the tutorial, the rifle's Shoot flag is held off during a
                        // reload.
                        if (listZombieOnFOV.Count > 0 && !reloading)
                        {
                            if (weapon.currAmmo > 0)
                            {
                                anim.SetBool("Shoot", true);
                            }
                            else
                            {
                                anim.SetBool("Shoot", false);
                                Reload();
                            }
                        }
                        else
                        {
                            anim.SetBool("Shoot", false);
                        }
                    }
                }

                if (delayShoot > 0)
                {
                    delayShoot -= Time.deltaTime;
                }

                if (updateHealth)
                {
                    if (hudLerp >= 1)
                    {
                        updateHealth = false;
                        hudLerp = 0f;

                        if (currHealth <= 0)
                        {
                            if (isTutorial)
                            {
                                tutorialManager.GameOver(true);
                            }
                            else
                            {
                                gameManager.GameOver(true);
                            }
                        }
                    }
                    else
                    {
                        hudLerp += Time.deltaTime * 5;
                        float health = (float)currHealth / playerHealth;
                        float result = Mathf.Lerp(currScale, Mathf.Clamp(health, 0f, 1f), hudLerp);

                        healthBar.fillAmount = result;
                    }
                }

                if (weapon.gunType != Gun.Type.HANDGUN)
                {
                    inifiniteBullet.SetActive(false);
                    totalBulletCountText.gameObject.SetActive(true);
                }
                else
                {
                    inifiniteBullet.SetActive(true);
                    totalBulletCountText.gameObject.SetActive(false);
                }
            }
            else
            {
                // After game over, the animator gets zero movement and nothing else in this method
                // runs.
                anim.SetFloat("Move", 0f);
                anim.SetFloat("Strafe", 0f);
            }
        }
    }

    void LateUpdate()
    {
        // Clearing Shoot here means a flag set in Update or Shoot stays true only during the frame
        // in which it was set.
        if (anim.GetBool("Shoot"))
        {
            anim.SetBool("Shoot", false);
        }
        Turning();

        Vector3 targetAngle = Vector3.zero;
        Quaternion targetRotation = Quaternion.LookRotation(targetAngle);

        // Aim is the difference between the look-at-target angles and the player's own angles,
        // plus 7.5 degrees of yaw, with pitch and roll dropped.
        if (currentTarget != null && currentTarget.activeInHierarchy)
        {
            targetAngle = currentTarget.transform.position - transform.position;
            Quaternion lookRot = Quaternion.LookRotation(targetAngle);

            targetAngle = lookRot.eulerAngles - transform.eulerAngles;

            targetAngle.y += 7.5f;
            targetAngle.x = 0;
            targetAngle.z = 0;
        }
        else
        {
            // With no live target, Vector3.forward's look rotation has euler angles (0,0,0), so
            // the aim ends as (0, 7.5, 0).
            targetAngle = Vector3.forward;
            targetAngle = Quaternion.LookRotation(targetAngle).eulerAngles;
            targetRotation = Quaternion.LookRotation(targetAngle);

            targetAngle.y += 7.5f;
            targetAngle.x = 0;
            targetAngle.z = 0;
        }

        // The aim offset and wall hiding apply only in the level and only before game over.
        if (!isTutorial && !gameManager.isGameOver)
        {
            playerRoot.transform.localEulerAngles = playerRoot.transform.parent.localRotation * targetAngle;

            CheckWall();
        }
    }

    /// <summary>
    /// Inputs within ±0.25 count as zero. Forward input is then snapped to ±1, while sideways input
    /// keeps its analog value.
    /// </summary>
    void Moving(float x, float z)
    {
        if (x < 0.25f && x > -0.25f)
        {
            x = 0;
        }

        if (z < 0.25f && z > -0.25f)
        {
            z = 0f;
        }

        if (z > 0)
        {
            z = 1;
        }
        else if (z < 0)
        {
            z = -1;
        }

        // The constant -1 on y presses the controller down each frame. For example, x 0.5 and z
        // 0.3 at speed 2 give (0.5, -1, 1) × 2 × deltaTime, rotated into the player's facing by
        // the next line.
        Vector3 movement = new Vector3(x, -1, z) * speed * Time.deltaTime * (!isRunning? 1.0f : 1.1f);
        movement = transform.rotation * movement;
        charController.Move(movement);

    }

    void Turning()
    {
        // Touch rotation is handled only for one or two fingers; three or more are ignored.
        if (Input.touchCount > 0 && Input.touchCount <= 2)
        {
            foreach (Touch touch in Input.touches)
            {
                bool overButton = EventSystem.current.IsPointerOverGameObject(touch.fingerId);
                // A moving touch turns the player by its horizontal delta × rotationSpeed ×
                // deltaTime degrees, unless it is over UI or listed in forbiddenFinger. Every
                // touch in its Began phase is added to that list.
                if (!overButton && touch.phase == TouchPhase.Moved && !forbiddenFinger.Contains(touch))
                {
                    transform.Rotate(new Vector3(0, touch.deltaPosition.x, 0) * rotationSpeed * Time.deltaTime);
                    // Roll is reset to zero after each turn so the player stays upright.
                    transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0);

                    if (isTutorial)
                    {
                        tutorialManager.ClearedTutorial(1);
                    }
                }
                else if (touch.phase == TouchPhase.Began)
                {
                    forbiddenFinger.Add(touch);
                }
                else if (touch.phase == TouchPhase.Ended && forbiddenFinger.Contains(touch))
                {
                    forbiddenFinger.Remove(touch);
                }
            }
        }

        // In VR, the body copies the camera centre's rotation, but the player itself takes only
        // its yaw.
        if (VRCam != null)
        {
            bodyContainer.transform.rotation = camCenter.transform.rotation;
            transform.rotation = Quaternion.Euler(0f, camCenter.transform.eulerAngles.y, 0f);
        }
        else
        {
            bool isRight = Input.GetKey (KeyCode.D);
            bool isLeft = Input.GetKey (KeyCode.A);

            // D wins if D and A are both held. The player then turns at rotationSpeed degrees per
            // second, 20 by default.
            float direction = isRight? 1f : (isLeft? -1f : 0f);

            if (isTutorial)
            {
                if (direction != 0)
                {
                    tutorialManager.ClearedTutorial(1);
                }
            }

            transform.Rotate (new Vector3 (0, direction, 0) * rotationSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0);
        }
    }

    /// <summary>
    /// Distance is measured on the ground plane. Anything 1000 or more units away is never chosen,
    /// and ties go to the later list entry because of the &lt;= test.
    /// </summary>
    GameObject GetNearestTarget()
    {
        GameObject target = null;
        float nearestDistance = 1000;

        foreach (GameObject obj in listZombieOnFOV)
        {
            if (obj != null)
            {
                // Every listed object is expected to carry a ZombieControl component.
                bool died = obj.GetComponent<ZombieControl>().state == ZombieControl.ZombieState.DIE;
                float distance = Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(obj.transform.position.x, 0, obj.transform.position.z));

                if (distance <= nearestDistance && !died)
                {
                    target = obj;
                    nearestDistance = distance;
                }
            }
        }

        return target;
    }

    /// <summary>
    /// The zombie is added to the view list even when no shot can be fired this call.
    /// </summary>
    public void Shoot(GameObject zombie)
    {
        if (!listZombieOnFOV.Contains(zombie))
        {
            listZombieOnFOV.Add(zombie);
        }

        // Firing needs an expired cooldown and ammo in the magazine, and is blocked while
        // reloading or running.
        if (delayShoot <= 0 && !reloading && !isRunning && weapon.currAmmo > 0)
        {
            GameObject target = GetNearestTarget();
            currentTarget = target;
            ZombieControl enemy = target != null ? target.GetComponent<ZombieControl>() : null;
            RaycastHit hit;

            if (isTutorial)
            {
                // Step 2 clears once firing conditions are met, with or without a target.
                tutorialManager.ClearedTutorial(2);

                if (target != null)
                {
                    // Line of sight is a linecast at height 1.2 whose first hit on layerMask must
                    // be Enemy-tagged. Damage still goes to the nearest target's ZombieControl.
                    if (Physics.Linecast(new Vector3(transform.position.x, 1.2f, transform.position.z), new Vector3(target.transform.position.x, 1.2f, target.transform.position.z), out hit, layerMask) && hit.transform.tag == "Enemy")
                    {
                        delayShoot = weapon.fireRate;
                        weapon.UseAmmo(1);
                        bulletCountText.text = weapon.currAmmo.ToString();
                        totalBulletCountText.text = weapon.totalAmmo.ToString();

                        anim.SetBool("Shoot", true);
                        gunFlare.Show();
                        weapon.PlayShootSFX();

                        // Random.Range with ints excludes the upper bound, so the roll is 1 to
                        // 100. Accuracy 70 hits on 31 to 100, a 70% chance. Any enemy within 2
                        // units gets roll 100, so it is hit whenever accuracy is above 0.
                        int hitRoll = Random.Range(1, 101);

                        if (hit.distance <= 2)
                        {
                            hitRoll = 100;
                        }

                        if (hitRoll > (100 - weapon.accuracy))
                        {
                            // Damage is damage-10 to damage inclusive; a weapon with damage 25
                            // deals 15 to 25.
                            int dmg = Random.Range(weapon.damage - 10, weapon.damage + 1);
                            enemy.Hit(dmg);
                        }
                    }
                }
            }
            else
            {
                if (!gameManager.isGameOver && target != null)
                {
                    if (Physics.Linecast(new Vector3(transform.position.x, 1.2f, transform.position.z), new Vector3(target.transform.position.x, 1.2f, target.transform.position.z), out hit, layerMask) && hit.transform.tag == "Enemy")
                    {
                        delayShoot = weapon.fireRate;
                        weapon.UseAmmo(1);
                        bulletCountText.text = weapon.currAmmo.ToString();
                        totalBulletCountText.text = weapon.totalAmmo.ToString();

                        anim.SetBool("Shoot", true);
                        gunFlare.Show();
                        weapon.PlayShootSFX();

                        int hitRoll = Random.Range(1, 101);

                        if (hit.distance <= 2)
                        {
                            hitRoll = 100;
                        }

                        // The level shot uses playerAccuracy, while the tutorial shot above reads
                        // weapon.accuracy directly.
                        if (hitRoll > (100 - playerAccuracy))
                        {
                            int dmg = Random.Range(weapon.damage - 10, weapon.damage + 1);
                            enemy.Hit(dmg);
                        }
                    }
                }
            }
        }
    }

    public void ChangeWeapon(Gun.Type gunType)
    {
        // Switching cancels any reload in progress, so the magazine is not refilled.
        reloading = false;
        anim.SetBool("Reload", false);

        // Each case activates its animator layer (1, 2 or 3) and picks the weapon and flare at
        // slot 0, 1 or 2. That slot must exist in listActiveWeapon and listFlare. The other
        // non-null guns are hidden.
        switch (gunType)
        {
            case Gun.Type.HANDGUN:
                anim.SetLayerWeight(1, 1f);
                anim.SetLayerWeight(2, 0f);
                anim.SetLayerWeight(3, 0f);
                weapon = listActiveWeapon[0];
                gunFlare = listFlare[0];

                for (int i = 0; i < listActiveWeapon.Count; i++)
                {
                    if (listActiveWeapon[i] != null)
                    {
                        if (i != 0)
                        {
                            listActiveWeapon[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            listActiveWeapon[i].gameObject.SetActive(true);
                        }
                    }
                }
                break;

            case Gun.Type.RIFLE:
                anim.SetLayerWeight(1, 0f);
                anim.SetLayerWeight(2, 1f);
                anim.SetLayerWeight(3, 0f);
                weapon = listActiveWeapon[1];
                gunFlare = listFlare[1];

                for (int i = 0; i < listActiveWeapon.Count; i++)
                {
                    if (listActiveWeapon[i] != null)
                    {
                        if (i != 1)
                        {
                            listActiveWeapon[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            listActiveWeapon[i].gameObject.SetActive(true);
                        }
                    }
                }
                break;

            case Gun.Type.SHOTGUN:
                anim.SetLayerWeight(1, 0f);
                anim.SetLayerWeight(2, 0f);
                anim.SetLayerWeight(3, 1f);
                weapon = listActiveWeapon[2];
                gunFlare = listFlare[2];

                for (int i = 0; i < listActiveWeapon.Count; i++)
                {
                    if (listActiveWeapon[i] != null)
                    {
                        if (i != 2)
                        {
                            listActiveWeapon[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            listActiveWeapon[i].gameObject.SetActive(true);
                        }
                    }
                }
                break;
        }

        playerAccuracy = weapon.accuracy;
        bulletCountText.text = weapon.currAmmo.ToString();
        totalBulletCountText.text = weapon.totalAmmo.ToString();
    }

    /// <summary>
    /// The first object on layerMask between the player and the main camera is checked. If it is
    /// Wall-tagged, its renderer is hidden and the previously hidden wall is shown again. A clear
    /// line restores the last wall, and a non-wall hit leaves things as they are.
    /// </summary>
    public void CheckWall()
    {
        RaycastHit hit;

        if (Physics.Linecast(transform.position, Camera.main.transform.position, out hit, layerMask))
        {
            if (hit.transform.tag == "Wall")
            {
                Logger.Log("Wall");
                MeshRenderer wall = hit.transform.gameObject.GetComponent<MeshRenderer>();

                if (lastWall == null)
                {
                    lastWall = wall;
                    wall.enabled = false;
                }
                else
                {
                    if (lastWall != wall)
                    {
                        lastWall.enabled = true;
                        lastWall = wall;
                        wall.enabled = false;
                    }
                }
            }
        }
        else
        {
            if (lastWall != null)
            {
                lastWall.enabled = true;
                lastWall = null;
            }
        }
    }

    /// <summary>
    /// Only the rifle (slot 1) and shotgun (slot 2) take pickups; handgun ammo is ignored. The HUD
    /// then shows the current weapon, whichever it is.
    /// </summary>
    public void AddAmmo(int bulletCount, Gun.Type type)
    {
        switch (type)
        {
            case Gun.Type.RIFLE:
                listActiveWeapon[1].AddAmmo(bulletCount);
                break;

            case Gun.Type.SHOTGUN:
                listActiveWeapon[2].AddAmmo(bulletCount);
                break;
        }

        bulletCountText.text = weapon.currAmmo.ToString();
        totalBulletCountText.text = weapon.totalAmmo.ToString();
    }

    public void Reload()
    {
        // The reload animation starts only with reserve ammo left and a magazine below capacity.
        // The refill itself waits for Reseting.
        if (weapon.totalAmmo > 0 && weapon.currAmmo < weapon.bulletCapacity)
        {
            reloading = true;
            anim.SetBool("Reload", true);
        }
    }

    /// <summary>
    /// Finishes a reload; PlayerRootScript forwards its Reseting call here.
    /// </summary>
    public void Reseting()
    {
        Logger.Log("Reset");
        anim.SetBool("Reload", false);
        reloading = false;
        aimBlend = 1f;

        int bullet = 0;

        // The magazine fills completely for the handgun or when the reserve covers a full
        // magazine. Otherwise it takes what the reserve can give: capacity 30, 10 loaded and 12 in
        // reserve leaves 22 loaded and 0 in reserve.
        if (weapon.totalAmmo >= weapon.bulletCapacity || weapon.gunType == Gun.Type.HANDGUN)
        {
            bullet = weapon.bulletCapacity - weapon.currAmmo;
            weapon.currAmmo = weapon.bulletCapacity;
        }
        else
        {
            bullet = Mathf.Min(weapon.totalAmmo, weapon.bulletCapacity - weapon.currAmmo);
            weapon.currAmmo += bullet;
        }

        // Handgun reserve is never spent, so its ammo is unlimited.
        if (weapon.gunType != Gun.Type.HANDGUN)
        {
            weapon.totalAmmo -= bullet;
        }

        bulletCountText.text = weapon.currAmmo.ToString();
        totalBulletCountText.text = weapon.totalAmmo.ToString();
    }

    public void AddHealth(int health)
    {
        currHealth += health;

        // The cap is a fixed 100 rather than playerHealth.
        if (currHealth >= 100)
        {
            currHealth = 100;
        }

        // Starts the bar animation from the bar's current fill.
        hudLerp = 0f;
        currScale = healthBar.fillAmount;
        updateHealth = true;
    }

    /// <summary>
    /// Ignored once the game is over: the tutorial's in the tutorial, the level's otherwise.
    /// </summary>
    public void PlayerDamage(int zombiePower)
    {
        if (isTutorial ? !tutorialManager.isGameOver : !gameManager.isGameOver)
        {
            // Health is not floored; Update calls GameOver once the bar animation finishes with
            // health at or below zero.
            currHealth -= zombiePower;

            // Vibration is on unless IS_VIBRATE is saved as something other than 1.
            if (PlayerPrefs.GetInt(Consts.IS_VIBRATE, 1) == 1)
            {
                Handheld.Vibrate ();
            }

            if (currHealth == 0)
            {
                Logger.Log("DEAD!");
            }

            // The splat receives the remaining health ratio, which is negative once health passes
            // zero.
            bloodEffect.ShowBloodSplat((float)currHealth / playerHealth);

            hudLerp = 0f;
            currScale = healthBar.fillAmount;
            updateHealth = true;
        }
    }

    public void RemoveZombieFromList(GameObject obj)
    {
        // Clearing the aim target makes LateUpdate fall back to the straight-ahead aim.
        if (currentTarget == obj)
        {
            currentTarget = null;
        }

        listZombieOnFOV.Remove(obj);
    }

    public void PlayLeftStepSFX()
    {
        // Footsteps play at half the saved SFX volume; a saved 1.0 gives 0.5.
        leftStep.volume = PlayerPrefs.GetFloat(Consts.SFX_VOLUME, 1f);
        leftStep.volume -= 0.5f * leftStep.volume;
        leftStep.Play();
    }

    public void PlayRightStepSFX()
    {
        rightStep.volume = PlayerPrefs.GetFloat(Consts.SFX_VOLUME, 1f);
        rightStep.volume -= 0.5f * rightStep.volume;
        rightStep.Play();
    }

    /// <summary>
    /// Has no effect once stamina is empty. The animator speed is multiplied or divided by 1.5 only
    /// when the running state actually changes, so repeated calls do not stack.
    /// </summary>
    public void ToggleRun(bool isClick)
    {
        if (ableToRun)
        {
            if (isClick)
            {
                if (!isRunning)
                {
                    anim.speed *= 1.5f;
                }

                isRunning = true;
            }
            else
            {
                if (isRunning)
                {
                    anim.speed /= 1.5f;
                }

                isRunning = false;
            }
        }
    }

    /// <summary>
    /// Restores full health, stamina and ammo, and puts the equipped handgun back in hand.
    /// </summary>
    public void ResetState()
    {
        // AddHealth caps at 100 and starts a bar animation. The fill is then forced to 1 straight
        // away.
        AddHealth(playerHealth);
        bloodEffect.gameObject.SetActive(false);
        healthBar.fillAmount = 1f;
        staminaBar.fillAmount = 1f;
        updateHealth = true;

        // All guns are reset, not just the equipped ones.
        foreach (Gun gun in listWeapon)
        {
            gun.Reset();
        }

        ChangeWeapon(Gun.Type.HANDGUN);
        bulletCountText.text = weapon.currAmmo.ToString();
        totalBulletCountText.text = weapon.totalAmmo.ToString();
    }
}
