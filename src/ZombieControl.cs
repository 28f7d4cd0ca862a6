/*
 * Runs one zombie enemy as a per-frame state machine. It idles or wanders to random floor points,
 * and it pursues and attacks the player when close. On death it becomes a ragdoll, awards coins
 * and returns itself to its manager's pool. isTutorial selects which manager it works with,
 * TutorialManager or GameManager, and that manager also supplies the player. Damage comes in
 * through Hit, and the public Reset methods turn attacking and navigation back on after strikes
 * and hit reactions.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZombieControl : MonoBehaviour
{

    /// <summary>
    /// INACTIVE marks a pooled zombie; DIE covers the ragdoll delay before pooling.
    /// </summary>
    public enum ZombieState {IDLE, WALKING, PURSUE, ATTACKING, DIE, INACTIVE}
    public ZombieState state;

    private Animator anim;
    private CapsuleCollider collider;
    private NavMeshAgent nav;
    private float forceDirection;
    private int stun;
    /// <summary>
    /// Damage passed to the player's PlayerDamage with each strike.
    /// </summary>
    public int power = 10;

    public int initHealth;
    public int health;

    [Header("Radius")]
    public float radiusChasing;
    public float radiusRandomWalk;
    public float radiusAttack;
    public LayerMask floorSearch;
    public LayerMask attackMask;
    /// <summary>
    /// Seconds the ragdoll stays in DIE before the zombie becomes INACTIVE.
    /// </summary>
    public float delayDie;
    public float runPercentage; //percentage of running

    public Rigidbody headRigidBody;
    public List<Rigidbody> listRigid = new List<Rigidbody>();

    public bool isTutorial;

    [Header("State Percentage")]
    public int IDLE_WALKING_CHANCE; // 0 - 100
    public float idleTime = 5f;
    private bool inIdleAnimation;

    [Header("Status")]
    public bool inDamageEffect;
    public bool ableToAttack;
    public bool isRunning;

    [Header("Blood")]
    public EllipsoidParticleEmitter bloodParticle;

    public List<AudioSource> listVoices = new List<AudioSource>();
    [Header("Voice SFX")]
    public AudioSource attackSFX;
    private float delayVoice;

    [Header("Zombie Type")]
    public SkinnedMeshRenderer meshRenderer;
    public List<Material> listMaterial = new List<Material>();

    public List<int> listDropMoney = new List<int>();
    private GameManager gameManager;
    private TutorialManager tutorialManager;
    private PlayerControl target;
    
    private float timer;
    private int dropMoney;

    void Start()
    {
        if(isTutorial){
            tutorialManager = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        }else{
            gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        }

        collider = GetComponent<CapsuleCollider>();

        // One random index picks both the skin material and, from the parallel listDropMoney, the
        // coins this zombie drops.
        int randomMat = Random.Range(0, listMaterial.Count);
        meshRenderer.materials = new Material[]{listMaterial[randomMat]};
        dropMoney = listDropMoney[randomMat];

        anim = GetComponent<Animator>();
        nav = GetComponent<NavMeshAgent>();
        // The first ambient voice comes after 5 to 15 whole seconds, because the int Range
        // excludes 16.
        delayVoice = Random.Range(5, 16);
        ableToAttack = true;
    }

    void Update()
    {
        delayVoice -= Time.deltaTime;

        // Voices keep playing in the tutorial, but in a level they stop once the game is over; dead
        // and pooled zombies are silent.
        if(state != ZombieState.DIE && state != ZombieState.INACTIVE && (delayVoice <= 0 && isTutorial || delayVoice <= 0 && !isTutorial && !gameManager.isGameOver)){
            delayVoice = Random.Range(5, 16);
            int random = Random.Range(0, listVoices.Count);
            listVoices[random].Play();
        }

        if(state == ZombieState.INACTIVE){

            // While pooled, the collider stays off, and in a level the zombie is handed to
            // GameManager.PushZombie on every frame it stays INACTIVE.
            collider.enabled = false;
            if(!isTutorial){
                gameManager.PushZombie(this);
            }

        }else{

            if(health <= 0){
                // This block runs once, on the first frame that health is zero or below; later
                // frames only count timer down until pooling.
                if(state != ZombieState.DIE){

                    state = ZombieState.DIE;
                    timer = delayDie;

                    if(!isTutorial){
                        gameManager.playerController.RemoveZombieFromList(gameObject);
                        gameManager.AddZombieKill();
                    
                        //notif
                        gameManager.NotifyMessage("Got "+dropMoney+" G");

                        //drop money
                        int coins = PlayerPrefs.GetInt(Consts.PLAYER_COIN, 0);
                        // Coins are saved in PlayerPrefs; for example, a stored 100 plus dropMoney
                        // 25 becomes 125.
                        coins += dropMoney;
                        PlayerPrefs.SetInt(Consts.PLAYER_COIN, coins);
                    }else{
                        tutorialManager.playerController.RemoveZombieFromList(gameObject);
                    }

                    
                    // Navigation, the collider and the animator are switched off so the listed
                    // rigidbodies fall as a ragdoll.
                    nav.enabled = false;

                    foreach(Rigidbody rig in listRigid){
                        rig.velocity = Vector3.zero;

                        if(isTutorial){
                            // Each body gets a downward impulse of 2 and a push of 20 along only
                            // the Z part of the player's forward direction.
                            rig.AddForce(new Vector3(0, Vector3.down.y * 2, tutorialManager.playerController.transform.forward.z * 20), ForceMode.Impulse);
                        }else{
                            rig.AddForce(new Vector3(0, Vector3.down.y * 2, gameManager.playerController.transform.forward.z * 20), ForceMode.Impulse);
                        }
                    }

                    collider.enabled = false;


                    anim.enabled = false;

                }
                
                if(timer <= 0){
                    
                    // After delayDie seconds the zombie is pooled; health stays at or below zero
                    // until ResetState restores it.
                    state = ZombieState.INACTIVE;

                    //reenable cap Collider as trigger for the next spawn
                    collider.isTrigger = true;
                    collider.enabled = true;

                    anim.enabled = true;

                    //push back to the manager's list
                    if(isTutorial){
                        tutorialManager.PushZombie(this);
                    }else{
                        gameManager.PushZombie(this);
                    }
                }else{
                    timer -= Time.deltaTime;
                }

            }else{

                collider.enabled = true;

                //search player if target is null
                if(target != null && isTutorial || target != null && !isTutorial && !gameManager.isGameOver){
                    // Distances use flattened X and Z positions, so differences in height do not
                    // count.
                    Vector3 targetFlatPos = new Vector3(target.transform.position.x, 0, target.transform.position.z);
                    Vector3 thisFlatPos = new Vector3(transform.position.x, 0, transform.position.z);
                    // This block runs only when entering PURSUE, so the voice and the run roll
                    // happen once per chase.
                    if(Vector3.Distance(targetFlatPos, thisFlatPos) <= radiusChasing && state != ZombieState.PURSUE){
                        delayVoice = Random.Range(5, 16);
                        int random = Random.Range(0, listVoices.Count);
                        listVoices[random].volume = PlayerPrefs.GetFloat(Consts.SFX_VOLUME, 1f);
                        listVoices[random].Play();
                        state = ZombieState.PURSUE;

                        nav.enabled = true;
                        // The roll is 1 to 100; for example, runPercentage 30 makes rolls 1 to 30
                        // run, about 30% of chases.
                        int randomRunChance = Random.Range(1, 101);
                        //Zombie run
                        if(randomRunChance <= runPercentage){
                            isRunning = true;
                            anim.SetBool("Walk", false);
                            anim.SetBool("Run", true);
                        }else{
                            isRunning = false;
                            anim.SetBool("Walk", true);
                        }
                    }

                    // Attack is tried every frame within radiusAttack; ableToAttack limits it to
                    // one strike until a reset.
                    if(Vector3.Distance(targetFlatPos, thisFlatPos) <= radiusAttack){
                        Attack();
                    }
                }else{
                    if(isTutorial){
                        // With no target yet, this frame only fetches the player controller, and
                        // the chase checks start on the next frame. In a level after game over,
                        // the target is fetched again each frame instead.
                        target = tutorialManager.playerController;
                    }else{
                        target = gameManager.playerController;
                    }
                    
                }
                
                
                switch(state){
                    case ZombieState.IDLE:
                    // While IDLE, DecideAction runs every frame; once it chooses to idle,
                    // inIdleAnimation blocks new choices until ResetToIdle is called.
                    DecideAction();
                    break;

                    case ZombieState.WALKING:
                    if(isReachDestination()){
                        if(nav.enabled){
                            state = ZombieState.IDLE;
                            // Clearing the path on arrival lets the next IDLE frame pick a new
                            // wander target.
                            nav.ResetPath();
                        }
                    }
                    break;

                    case ZombieState.PURSUE:
                    if(!isTutorial){
                        if(!gameManager.isGameOver){
                            ChaseTarget();
                        }else{
                            // After game over in a level, pursuers drop back to IDLE, where
                            // DecideAction no longer chooses an action.
                            state = ZombieState.IDLE;
                        }
                    }else{
                        ChaseTarget();
                    }

                    break;
                }

            }
        }
        
    }

    public void DecideAction(){
        anim.SetBool("Walk", false);
        anim.SetBool("Run", false);

        if(!inIdleAnimation && isTutorial || !inIdleAnimation && !isTutorial && !gameManager.isGameOver){
            
            // Range(1, 100) yields 1 to 99, so with IDLE_WALKING_CHANCE 50, rolls 1 to 49 wander
            // and rolls 50 to 99 idle.
            int randomAction = Random.Range(1, 100);
            if(randomAction < IDLE_WALKING_CHANCE){
                float randomPosX = 0;
                float randomPosZ = 0;
                Vector3 destinationPos;

                //find destination
                do{
                    // Offsets are sampled in a square of side 2 × radiusRandomWalk around the
                    // zombie, and sampling repeats until isFloor accepts the point.
                    randomPosX = Random.Range(-radiusRandomWalk, radiusRandomWalk);
                    randomPosZ = Random.Range(-radiusRandomWalk, radiusRandomWalk);
                }while(!isFloor(transform.position.x + randomPosX, transform.position.z + randomPosZ));
                
                destinationPos = new Vector3(transform.position.x + randomPosX, 0, transform.position.z + randomPosZ);
                anim.SetBool("Walk", true);
                state = ZombieState.WALKING;
                // WalkToPoint sets the path only when the agent is enabled, while the state is
                // WALKING either way.
                WalkToPoint(destinationPos);

            }else{

                inIdleAnimation = true;

            }
        }

    }

    private bool isFloor(float x, float z){
        RaycastHit hit;
        // Casts down from Y 5 for 10 units, so only surfaces between Y 5 and Y -5 on floorSearch
        // layers count, and the first hit must be tagged Floor.
        Vector3 origin = new Vector3(x, 5, z);
        float distance = 10;
        if(Physics.Raycast(origin, Vector3.down, out hit, distance, floorSearch)){
            if(hit.collider.tag == "Floor"){
                Debug.Log("Floor");
                return true;
            }else{
                Debug.Log("Not Floor");
            }
        }
        return false;
    }

    public void ResetToIdle(){
        // Clears the idle flag so the next IDLE frame in Update rolls a new action.
        anim.SetBool("Idle", false);
        inIdleAnimation = false;
    }

    private bool isReachDestination(){
        if(nav.enabled){
            // Being within 0.3 units counts as arrival, and so does an infinite remaining
            // distance, which is detected by its string form.
            if(nav.remainingDistance <= 0.3f || nav.remainingDistance.ToString() == "Infinity"){
                Logger.Log(gameObject.name + " ARRIVED");
                return true;
            }else{
                // Otherwise the state is set to WALKING again; a disabled agent never reports
                // arrival.
                state = ZombieState.WALKING;
            }
        }
        return false;
    }

    private void WalkToPoint(Vector3 destinationPoint){
        if(nav.enabled){
            state = ZombieState.WALKING;
            nav.SetDestination(destinationPoint);
            // Wandering uses a slow speed of 0.3, compared with the chase speeds of 2.5 and 4.5.
            nav.speed = 0.3f;
        }
    }

    private void ChaseTarget(){
        if(nav.enabled){
            Vector3 targetFlatPos = new Vector3(target.transform.position.x, 0, target.transform.position.z);
            Vector3 thisFlatPos = new Vector3(transform.position.x, 0, transform.position.z);
            // The chase is dropped once the player is beyond radiusChasing.
            if(Vector3.Distance(targetFlatPos, thisFlatPos) > radiusChasing){
                state = ZombieState.IDLE;
                nav.ResetPath();
            }
            else if(!(Vector3.Distance(targetFlatPos, thisFlatPos) <= radiusAttack)){
                //Zombie run
                if(isRunning){
                    anim.SetBool("Run", true);
                    anim.SetBool("Walk", false);
                    nav.speed = 4.5f;
                }else{
                    anim.SetBool("Walk", true);
                    anim.SetBool("Run", false);
                    nav.speed = 2.5f;
                }
                

                nav.SetDestination(target.transform.position);
            }
        }
    }


    private void Attack(){
        RaycastHit hit;

        if(isTutorial){
            
            //attack
            if(Physics.Linecast(new Vector3(transform.position.x, 0.5f, transform.position.z), new Vector3(target.transform.position.x, 0.5f, target.transform.position.z), out hit, attackMask)){
                if(hit.collider.tag == "Wall"){
                    // A wall in the way makes the zombie creep toward the player at speed 0.3
                    // instead of striking.
                    nav.speed = 0.3f;
                    nav.SetDestination(target.transform.position);

                }else{

                    transform.LookAt(target.transform);

                    if(ableToAttack){
                        anim.SetTrigger("Attack");
                        // The agent stays disabled and ableToAttack stays false until ResetAttack
                        // or ResetHit runs.
                        nav.enabled = false;
                        target.PlayerDamage(power);
                        ableToAttack = false;

                        attackSFX.volume = PlayerPrefs.GetFloat(Consts.SFX_VOLUME, 1f);
                        attackSFX.Play();
                    }
                }
            }

        }else{

            // The level branch matches the tutorial branch but does nothing once the game is over.
            if(!gameManager.isGameOver){

                //attack
                if(Physics.Linecast(new Vector3(transform.position.x, 0.5f, transform.position.z), new Vector3(target.transform.position.x, 0.5f, target.transform.position.z), out hit, attackMask)){
                    if(hit.collider.tag == "Wall"){
                        nav.speed = 0.3f;
                        nav.SetDestination(target.transform.position);
                    }else{

                        transform.LookAt(target.transform);

                        if(ableToAttack){
                            anim.SetTrigger("Attack");
                            nav.enabled = false;
                            target.PlayerDamage(power);
                            ableToAttack = false;

                            attackSFX.volume = PlayerPrefs.GetFloat(Consts.SFX_VOLUME, 1f);
                            attackSFX.Play();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Allows attacking again and restarts navigation after a strike.
    /// </summary>
    public void ResetAttack(){
        ableToAttack = true;
        nav.enabled = true;
    }

    public void ResetHit(){
        Logger.Log("RESET HIT");
        ableToAttack = true;
        nav.enabled = true;
        // Also turns off the blood emitter's continuous emission.
        bloodParticle.emit = false;
    }

    public void Hit(int damage){
        // Health is not clamped and may go negative; death is handled in Update once health is
        // zero or below.
        health -= damage;
        anim.SetTrigger("Hit");
        ableToAttack = false;
        // A hit stops movement and attacks until ResetHit turns them back on.
        nav.enabled = false;
        bloodParticle.Emit(5);
    }

    public void ResetState(){
        // Restores health and attacking for reuse from the pool; the state and the other flags are
        // left as they are.
        health = initHealth;
        ableToAttack = true;
    }

}
