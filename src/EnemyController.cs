/*
 * Drives one pooled monster whose behaviour is chosen by index: index 2 heals allies, and the
 * others walk left, chase archers and strike the castle. OnEnable resets health and starts timed
 * repeating calls that OnDisable cancels: Attack and CheckDame, or FindEnemy and Rescure for index
 * 2. Update then moves, faces, layers and kills the unit every frame from the shared flags attack,
 * randomMove, rescure and isDie. Damage, healing and removal happen in GiveDame, Rescure1 and
 * DisAppear, which update GameManager, UIManager and PlayerPrefs for waves, victory, defeat and
 * coins. Archers are claimed through their beingAttack flag, so each is chased by one monster at a
 * time.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    /// <summary>
    /// Points at whichever instance ran Awake last, since every spawned monster overwrites it.
    /// </summary>
    public static EnemyController instance;

    /// <summary>
    /// Selects the behaviour branch throughout the class. Indices 1 and 3 share animation names and
    /// facing, 2 is the healer, and any other value plays animations named "enemy" + index.
    /// </summary>
    public int index;

    [HideInInspector]
    public Animator anim;

    [HideInInspector]
    public SpriteRenderer spr;

    /// <summary>
    /// Reused buffer for the archer overlap query in FindPlayer.
    /// </summary>
    private Collider2D[] hitCol;
    /// <summary>
    /// Archer being chased and hit; set by Attack and kept after the search is cancelled.
    /// </summary>
    private GameObject target;

    public GameObject healthBar;
    [HideInInspector]
    public float rootHealth;
    /// <summary>
    /// Current health; dropping to zero or below starts the death animation in Update.
    /// </summary>
    public float curretnHealth;

    /// <summary>
    /// Set once health goes to zero or below. It stops all movement in Update and the attack animation on
    /// castle contact, and is cleared in OnDisable for reuse.
    /// </summary>
    private bool isDie;
    private bool skeletonDie;
    [Header("Attack")]
    public float attackRange;
    /// <summary>
    /// True while engaged with an archer or the castle; it stops the leftward walk so that Update
    /// chases the target instead.
    /// </summary>
    private bool attack;
    /// <summary>
    /// Set after an archer dies or vanishes; makes the walk drift vertically until ContAttack
    /// clears it three seconds later.
    /// </summary>
    private bool randomMove;
    /// <summary>
    /// Set by StartRescure two seconds after a wounded ally is found; it slows the healer's walk
    /// until a search finds no wounded ally.
    /// </summary>
    private bool rescure;
    [HideInInspector]
    public string targetName;
    /// <summary>
    /// Fraction of the ally's current health added per heal, e.g. 0.5 turns 0.4 into 0.6.
    /// </summary>
    public float rescurePercent;

    /// <summary>
    /// 0 or 1, because the upper bound of Random.RandomRange(0, 2) is exclusive; picks the vertical
    /// drift direction during random movement.
    /// </summary>
    private int randomDir;

    private GameObject getHitObj;

    /// <summary>
    /// Castle object touched in OnTriggerStay2D; while it is set, each GiveDame call also damages
    /// the castle.
    /// </summary>
    private GameObject castle;
    
    /// <summary>
    /// Ally the healer turns toward and heals; chosen anew in each FindEnemy and cleared once that
    /// ally is deactivated.
    /// </summary>
    private GameObject rescureTarget;
    [HideInInspector]
    public bool witchIsAttack;
    
    [Header("Shadow renderer")]
    public SpriteRenderer shadowSpr;

    [Header("Skeleton Part")]
    public GameObject hip;
    [Header("Skeleton Part")]
    public GameObject body;
    [Header("Skeleton Part")]
    public GameObject armR;
    [Header("Skeleton Part")]
    public GameObject sword;
    [Header("Skeleton Part")]
    public GameObject armL;
    [Header("Skeleton Part")]
    public GameObject sheild;
    [Header("Skeleton Part")]
    public GameObject head;
    [Header("Skeleton Part")]
    public GameObject headAlive;
    [Header("Skeleton Part")]
    public GameObject legL;
    [Header("Skeleton Part")]
    public GameObject legR;

    [Header("Hero part")]
    [Space(10)] 
    public SpriteRenderer bodySpr;
    public SpriteRenderer handRSpr;
    public SpriteRenderer swordSpr;
    public SpriteRenderer handLSpr;
    public SpriteRenderer sheildSpr;
    public SpriteRenderer healdSpr;
    public SpriteRenderer eyeLSpr;
    public SpriteRenderer legLSpr;
    public SpriteRenderer legRSpr;
    public SpriteRenderer Club;
    public SpriteRenderer jaw;
    public SpriteRenderer eyeAngry;
    public SpriteRenderer eyeDead;
    public SpriteRenderer skirt;
    public SpriteRenderer skirtUpper;
    
    private void Awake()
    {
        instance = this;

        anim = GetComponent<Animator>();

        // Index 1 draws through its part renderers (bodySpr and the others) rather than a renderer
        // on the root, so spr stays unset for it.
        if (index != 1)
        {
            spr = GetComponent<SpriteRenderer>();
        }
    }

    private void OnEnable()
    {
        // Indices 1 and 3 share the "walk" state; other indices use a name built from the index,
        // e.g. index 0 plays "enemy0move".
        if (index == 1 || index == 3)
        {
            skeletonDie = false;
            anim.Play("walk");
        }
        else
        {
            anim.Play("enemy" + index + "move");
        }

        // Reset on every enable because pooled objects come back with the health they had when
        // they were disabled.
        if (index != 3)
        {
            rootHealth = 1;
            curretnHealth = rootHealth;
        }
        else if (index == 3)
        {
            rootHealth = 10;
            curretnHealth = rootHealth;
        }

        attack = false;

        randomDir = Random.RandomRange(0, 2);
        // Cleared so a reused monster does not keep hitting a castle it touched in an earlier
        // life.
        castle = null;

        // Attack searches for archers every 3 seconds and CheckDame picks the walk or attack
        // animation every 1.5 seconds. The healer instead looks for wounded allies every 3 seconds
        // and casts every 1.5 seconds.
        if (index != 2)
        {
            InvokeRepeating("Attack", 0f, 3f);
            InvokeRepeating("CheckDame", 0.1f, 1.5f);
        }
        else if (index == 2)
        {
            witchIsAttack = false;
            InvokeRepeating("FindEnemy", 0, 3);
            InvokeRepeating("Rescure", 0, 1.5f);
        }
    }

    private void OnDisable()
    {
        // Clears per-life state so the next OnEnable starts fresh; the cancelled invokes mirror
        // the ones OnEnable started for the same index.
        targetName = string.Empty;

        isDie = false;

        if (index != 2)
        {
            CancelInvoke("Attack");
            CancelInvoke("CheckDame");
        }
        else if (index == 2)
        {
            CancelInvoke("FindEnemy");
            CancelInvoke("Rescure");
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Pins each skeleton part to a fixed local position every frame, so any other change to
        // these transforms lasts at most until the next Update.
        if (index == 1)
        {
            hip.transform.localPosition = new Vector3(0, 0.875f, 0);
            body.transform.localPosition = Vector3.zero;     
            armR.transform.localPosition = new Vector3(-0.262f, 0.59f, 0);
            sword.transform.localPosition = new Vector3(-0.489f, -0.612f, 0);
            sword.transform.eulerAngles = Vector3.zero;
            armL.transform.localPosition = new Vector3(0.413f, 0.599f, 0);
            sheild.transform.localPosition = new Vector3(0.051f, -0.7f, 0);
            head.transform.localPosition = new Vector3(-0.018f, 0.791f, 0f);
            headAlive.transform.localPosition = new Vector3(-0.394f, 0.357f, 0f);
            legL.transform.localPosition = new Vector3(0.151f, -0.123f, 0);
            legL.transform.eulerAngles = Vector3.zero;
            legR.transform.localPosition = new Vector3(-0.264f, -0.12f, 0);
            legR.transform.eulerAngles = Vector3.zero;
        }
        
        // At zero or below the unit dies.
        if (curretnHealth <= 0)
        {
            isDie = true;
            attack = false;

            // Replayed every frame while health stays at zero or below; isDie also blocks the movement
            // branch further down.
            if (index == 1)
            {
                anim.Play("death");
                
                if (!skeletonDie)
                {
                    skeletonDie = true;
                }
            }
            else if (index == 3)
            {
                anim.Play("die");
            }
            else
            {
                anim.Play("enemy" + index + "die");
            }
        }

        // Bar width is the health fraction, e.g. 0.5 of 1 gives an x scale of 0.5; at zero or less
        // the bar collapses to nothing.
        if (curretnHealth > 0)
        {
            healthBar.transform.localScale = new Vector3(curretnHealth / rootHealth, 1.5f, 0);
        }
        else
        {
            healthBar.transform.localScale = Vector3.zero;
        }

        // Movement stops for dead units and while the time scale is zero, for example after
        // victory in DisAppear.
        if(!isDie && Time.timeScale != 0)
        {
            if(index != 2)
            {
                if (!attack)
                {
                    // Plain walk: 0.009 world units left per frame. It ignores deltaTime, so speed
                    // follows frame rate.
                    if (!randomMove)
                    {
                        // Indices 1 and 3 face left with a positive x scale while the others need
                        // a negative one, so every facing change below branches on index.
                        if (index == 1 || index == 3)
                        {
                            transform.localScale = new Vector3(.3f, .3f, 0);
                        }
                        else
                        {
                            transform.localScale = new Vector3(-.3f, .3f, 0);
                        }

                        transform.position = new Vector3(transform.position.x - 0.009f, transform.position.y, 0);
                    }
                    else if (randomMove)
                    {
                        // Random movement runs two checks each frame, and each moves 0.009 left,
                        // so the unit travels 0.018 left per frame. This first check uses the
                        // world height at 83.75% of the screen: within 1 unit of it the unit
                        // drifts down, otherwise it drifts by randomDir (0 up, 1 down).
                        if (Vector3.Distance(transform.position, new Vector3(transform.position.x, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * 0.8375f, 0)).y, 0)) < 1)
                        {
                            if (index == 1 || index == 3)
                            {
                                transform.localScale = new Vector3(.3f, .3f, 0);
                            }
                            else
                            {
                                transform.localScale = new Vector3(-.3f, .3f, 0);
                            }

                            transform.position = new Vector3(transform.position.x - 0.009f, transform.position.y - 0.0009f, 0);
                        }
                        else if (randomDir == 0)
                        {
                            if (index == 1 || index == 3)
                            {
                                transform.localScale = new Vector3(.3f, .3f, 0);
                            }
                            else
                            {
                                transform.localScale = new Vector3(-.3f, .3f, 0);
                            }

                            transform.position = new Vector3(transform.position.x - 0.009f, transform.position.y + 0.0009f, 0);
                        }
                        else if (randomDir == 1)
                        {
                            if (index == 1 || index == 3)
                            {
                                transform.localScale = new Vector3(.3f, .3f, 0);
                            }
                            else
                            {
                                transform.localScale = new Vector3(-.3f, .3f, 0);
                            }

                            transform.position = new Vector3(transform.position.x - 0.009f, transform.position.y - 0.0009f, 0);
                        }

                        // Second check, against 16.25% of screen height: within 1 unit of this
                        // lower line the unit drifts up, otherwise again by randomDir. Away from
                        // both lines the vertical drift is therefore 0.0018 per frame.
                        if (Vector3.Distance(transform.position, new Vector3(transform.position.x, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * 0.1625f, 0)).y, 0)) < 1)
                        {
                            if (index == 1 || index == 3)
                            {
                                transform.localScale = new Vector3(.3f, .3f, 0);
                            }
                            else
                            {
                                transform.localScale = new Vector3(-.3f, .3f, 0);
                            }

                            transform.position = new Vector3(transform.position.x - 0.009f, transform.position.y + 0.0009f, 0);
                        }
                        else if (randomDir == 0)
                        {
                            if (index == 1 || index == 3)
                            {
                                transform.localScale = new Vector3(.3f, .3f, 0);
                            }
                            else
                            {
                                transform.localScale = new Vector3(-.3f, .3f, 0);
                            }

                            transform.position = new Vector3(transform.position.x - 0.009f, transform.position.y + 0.0009f, 0);
                        }
                        else if (randomDir == 1)
                        {
                            if (index == 1 || index == 3)
                            {
                                transform.localScale = new Vector3(.3f, .3f, 0);
                            }
                            else
                            {
                                transform.localScale = new Vector3(-.3f, .3f, 0);
                            }

                            transform.position = new Vector3(transform.position.x - 0.009f, transform.position.y - 0.0009f, 0);
                        }
                    }
                }
                else if (attack)
                {
                    // Chases to a point 0.75 units beside the target, on the side it approaches
                    // from, at 0.5 units per second. CheckDame starts the attack animation only
                    // once x lands exactly on that offset.
                    if (target != null)
                    {
                        if(transform.position.x > target.transform.position.x)
                        {
                            if (index == 1 || index == 3)
                            {
                                transform.localScale = new Vector3(0.3f, 0.3f, 0);
                            }
                            else
                            {
                                transform.localScale = new Vector3(-0.3f, 0.3f, 0);
                            }

                            transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.transform.position.x + 0.75f, target.transform.position.y, 0), 0.5f * Time.deltaTime);
                        }
                        else
                        {
                            if (index == 1 || index == 3)
                            {
                                transform.localScale = new Vector3(-0.3f, 0.3f, 0);
                            }
                            else
                            {
                                transform.localScale = new Vector3(.3f, .3f, 0);
                            }

                            transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.transform.position.x - 0.75f, target.transform.position.y, 0), 0.5f * Time.deltaTime);
                        }
                    }
                }
            }
            else if(index == 2)
            {
                if(witchIsAttack == false)
                {
                    // Walks at 0.009 units per frame until a heal is pending, then slows to
                    // 0.00035 until a search finds no wounded ally.
                    if(rescure == false)
                    {
                        if (index == 1 || index == 3)
                        {
                            transform.localScale = new Vector3(.3f, .3f, 0);
                        }
                        else
                        {
                            transform.localScale = new Vector3(-.3f, .3f, 0);
                        }

                        transform.position = new Vector3(transform.position.x - 0.009f, transform.position.y, 0);
                    }
                    else if(rescure == true)
                    {
                        if (index == 1 || index == 3)
                        {
                            transform.localScale = new Vector3(.3f, .3f, 0);
                        }
                        else
                        {
                            transform.localScale = new Vector3(-.3f, .3f, 0);
                        }

                        transform.position = new Vector3(transform.position.x - 0.00035f, transform.position.y, 0);

                        // Drops an ally that has been deactivated, so Rescure and Rescure1 stop
                        // using it.
                        if(rescureTarget != null)
                        {
                            if (!rescureTarget.activeInHierarchy)
                            {
                                rescureTarget = null;
                            }
                        }
                    }
                }

                // Once the shared heal effect is inactive, it is reparented under the GameManager
                // object, detaching it from the ally it followed.
                if(!GameManager.instance.witchEffEnemy.gameObject.activeInHierarchy)
                {
                    GameManager.instance.witchEffEnemy.gameObject.SetActive(false);
                    GameManager.instance.witchEffEnemy.gameObject.transform.SetParent(GameManager.instance.gameObject.transform);
                }
            }
        }

        // Order is the negated screen y, so units lower on screen draw in front. For example,
        // screen y 200 gives -200, which is in front of -400 for a unit at y 400; the shadow sits
        // one step behind.
        if (index == 0 || index == 2)
        {
            spr.sortingOrder = -(int)Camera.main.WorldToScreenPoint(transform.position).y;
            shadowSpr.sortingOrder = spr.sortingOrder - 1;
        }
        else if(index == 1)
        {
            // Index 1 offsets the body by 25. At screen y 300 the body is -325, the shield -318,
            // the right hand -330 and the shadow -335, keeping the parts in a fixed stack around
            // the body.
            bodySpr.sortingOrder = -((int)Camera.main.WorldToScreenPoint(transform.position).y + 25);
            handRSpr.sortingOrder = bodySpr.sortingOrder - 5;
            swordSpr.sortingOrder = bodySpr.sortingOrder - 4;
            handLSpr.sortingOrder = bodySpr.sortingOrder + 2;
            sheildSpr.sortingOrder = bodySpr.sortingOrder + 7;
            healdSpr.sortingOrder = bodySpr.sortingOrder + 3;
            eyeLSpr.sortingOrder = bodySpr.sortingOrder + 4;
            legLSpr.sortingOrder = bodySpr.sortingOrder - 1;
            legRSpr.sortingOrder = bodySpr.sortingOrder - 2;
            shadowSpr.sortingOrder = bodySpr.sortingOrder - 10;
        }
        else if(index == 3)
        {
            // Index 3 spreads its parts from -20 to +22 around the body. At screen y 300 the body
            // is -320, the head -300, the eyes -298, and the legs and shadow -330.
            bodySpr.sortingOrder = -((int)Camera.main.WorldToScreenPoint(transform.position).y + 20);
            handLSpr.sortingOrder = bodySpr.sortingOrder + 3;
            handRSpr.sortingOrder = bodySpr.sortingOrder - 20;
            Club.sortingOrder = bodySpr.sortingOrder - 19;
            healdSpr.sortingOrder = bodySpr.sortingOrder + 20;
            jaw.sortingOrder = bodySpr.sortingOrder + 21;
            eyeAngry.sortingOrder = bodySpr.sortingOrder + 22;
            eyeDead.sortingOrder = bodySpr.sortingOrder + 22;
            skirt.sortingOrder = bodySpr.sortingOrder + 1;
            skirtUpper.sortingOrder = bodySpr.sortingOrder + 4;
            legLSpr.sortingOrder = bodySpr.sortingOrder - 10;
            legRSpr.sortingOrder = bodySpr.sortingOrder - 10;
            shadowSpr.sortingOrder = bodySpr.sortingOrder - 10;
        }
    }

    /// <summary>
    /// Returns the first archer within the radius that no other monster has claimed, and claims it
    /// by setting beingAttack; returns null when none qualify. Every collider on the "Archer" layer
    /// must carry a PlayerController, or the lookup throws.
    /// </summary>
    public GameObject FindPlayer(Vector3 center, float radius)
    {
        hitCol = Physics2D.OverlapCircleAll(center, radius, LayerMask.GetMask("Archer"));

        if(hitCol.Length != 0)
        {
            for (int i = 0; i < hitCol.Length; i++)
            {
                if(hitCol[i].GetComponent<PlayerController>().beingAttack == false)
                {
                    hitCol[i].GetComponent<PlayerController>().beingAttack = true;
                    targetName = hitCol[i].gameObject.name;
                    return hitCol[i].gameObject;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Drops the last pick, scans pooled goblins for ones that are active and below full health,
    /// then scans shieldmen only if no goblin was picked. Every match schedules StartRescure two
    /// seconds later, and the last match becomes the target; with none, the healer walks on.
    /// </summary>
    private void FindEnemy()
    {
        rescureTarget = null;

        for(int i = 0; i < ObjectPooling.instance.pooledGoblin.Count; i++)
        {
            if(ObjectPooling.instance.pooledGoblin[i].activeInHierarchy == true)
            {
                if(ObjectPooling.instance.pooledGoblin[i].GetComponent<EnemyController>().curretnHealth < ObjectPooling.instance.pooledGoblin[i].GetComponent<EnemyController>().rootHealth)
                {
                    Invoke("StartRescure", 2f);
                    rescureTarget = ObjectPooling.instance.pooledGoblin[i];
                }
            }
        }

        if(rescureTarget == null)
        {
            for (int i = 0; i < ObjectPooling.instance.pooledSheildman.Count; i++)
            {
                if (ObjectPooling.instance.pooledSheildman[i].activeInHierarchy == true)
                {
                    if (ObjectPooling.instance.pooledSheildman[i].GetComponent<EnemyController>().curretnHealth < ObjectPooling.instance.pooledSheildman[i].GetComponent<EnemyController>().rootHealth)
                    {
                        Invoke("StartRescure", 2f);
                        rescureTarget = ObjectPooling.instance.pooledSheildman[i];
                    }
                }
            }
        }
        
        if(rescureTarget == null)
        {
            rescure = false;
            return;
        }
    }

    private void StartRescure()
    {
        rescure = true;
    }

    /// <summary>
    /// Repeats every 1.5 seconds. It turns toward the ally, with no turn when x is equal, and plays
    /// the spell animation whether or not there is a target.
    /// </summary>
    private void Rescure()
    {
        if(rescureTarget != null)
        {
            if(rescureTarget.transform.position.x > transform.position.x)
            {
                if (index == 1 || index == 3)
                {
                    transform.localScale = new Vector3(-0.3f, 0.3f, 0);
                }
                else
                {
                    transform.localScale = new Vector3(0.3f, 0.3f, 0);
                }
            }
            else if (rescureTarget.transform.position.x < transform.position.x)
            {
                if (index == 1 || index == 3)
                {
                    transform.localScale = new Vector3(0.3f, 0.3f, 0);
                }
                else
                {
                    transform.localScale = new Vector3(-0.3f, 0.3f, 0);
                }
            }
        }

        anim.Play("enemy2spell");
    }

    /// <summary>
    /// Heals only an ally below full health, by a fraction of its current health up to its full
    /// health, so an ally at 0 gains nothing. The shared effect starts at the healer's position and
    /// then follows the ally as its child.
    /// </summary>
    private void Rescure1()
    {
        if(rescureTarget != null)
        {
            Audio.instance.source.PlayOneShot(Audio.instance.witchClip[1]);

            if (rescureTarget.GetComponent<EnemyController>().curretnHealth < rescureTarget.GetComponent<EnemyController>().rootHealth)
            {
                GameManager.instance.witchEffEnemy.gameObject.transform.position = transform.position;
                GameManager.instance.witchEffEnemy.gameObject.transform.SetParent(rescureTarget.transform);
                GameManager.instance.witchEffEnemy.gameObject.SetActive(true);

                rescureTarget.GetComponent<EnemyController>().curretnHealth = Mathf.Min(rescureTarget.GetComponent<EnemyController>().curretnHealth + rescureTarget.GetComponent<EnemyController>().curretnHealth * rescurePercent, rescureTarget.GetComponent<EnemyController>().rootHealth);
            }
        }
    }

    /// <summary>
    /// Runs every 3 seconds, or every 1.5 after ContAttack. Once FindPlayer returns an archer the
    /// repeat is cancelled, so the unit keeps that target until GiveDame or CheckDame restart the
    /// search.
    /// </summary>
    private void Attack()
    {
        target = FindPlayer(transform.position, 5);

        if(target != null)
        {
            CancelInvoke("Attack");
            attack = true;

            if (Vector3.Distance(transform.position, target.transform.position) < attackRange)
            {
                CancelInvoke("Attack");
                attack = true;
            }
        }
        else
        {
            attack = false;
        }
        
    }

    /// <summary>
    /// Plays one of the first four sword clips at random, faces the target, and hits it only within
    /// 1 unit: 0.05 health, or 0.3 for index 3.
    /// </summary>
    private void GiveDame()
    {
        Audio.instance.source.PlayOneShot(Audio.instance.swordClip[Random.Range(0, 4)]);

        if (target != null)
        {
            if(transform.position.x > target.transform.position.x)
            {
                if (index == 1 || index == 3)
                {
                    transform.localScale = new Vector3(.3f, .3f, 0);
                }
                else
                {
                    transform.localScale = new Vector3(-.3f, .3f, 0);
                }
            }
            else
            {
                if (index == 1 || index == 3)
                {
                    transform.localScale = new Vector3(-.3f, .3f, 0);
                }
                else
                {
                    transform.localScale = new Vector3(.3f, .3f, 0);
                }
            }

            if (target.GetComponent<PlayerController>().currentHealth > 0)
            {
                if (Vector3.Distance(transform.position, target.transform.position) < 1)
                {
                    if (index != 3)
                    {
                        target.GetComponent<PlayerController>().currentHealth -= 0.05f;
                    }
                    else if(index == 3)
                    {
                        target.GetComponent<PlayerController>().currentHealth -= 0.3f;
                    }
                }
            }
            else
            {
                // With the archer's health gone, the unit walks on and drifts randomly, and
                // ContAttack restarts the search after 3 seconds.
                if (index == 1 || index == 3)
                {
                    anim.Play("walk");
                    transform.localScale = new Vector3(.3f, .3f, 0);
                }
                else
                {
                    anim.Play("enemy" + index + "move");
                    transform.localScale = new Vector3(-.3f, .3f, 0);
                }

                attack = false;
                randomMove = true;
                Invoke("ContAttack", 3f);
            }
        }

        // Castle damage runs in the same call as archer damage, while the castle stands. Bar fill
        // is health over the maximum for the saved castle level, e.g. 30 of 60 gives 0.5. Going
        // below zero shows defeat, hides the castle and starts every destroy effect.
        if(castle != null && castle.activeInHierarchy)
        {
            Castle.instance.health -= 0.05f;
            UIManager.instance.castleHealthBar.fillAmount = Castle.instance.health / GameManager.instance.castleHp[PlayerPrefs.GetInt("castlelevel")];

            if (Castle.instance.health < 0)
            {
                Audio.instance.source.PlayOneShot(Audio.instance.finishClip[0]);

                UIManager.instance.SetLoseNotice();
                GameManager.instance.finishGameNotice.SetActive(true);
                castle.SetActive(false);
                castle = null;

                foreach(GameObject destroyEff in GameManager.instance.castleDestroyEff)
                {
                    destroyEff.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Every 1.5 seconds: plays the attack animation only when standing exactly at the 0.75 offset
    /// beside an active target. If that target was deactivated, the unit resumes walking and random
    /// drift and schedules ContAttack. Anywhere else it plays the walk animation.
    /// </summary>
    private void CheckDame()
    {
        if(target != null)
        {

            if (transform.position.x == target.transform.position.x + 0.75f | transform.position.x == target.transform.position.x - 0.75f)
            {
                if (target.activeInHierarchy == true)
                {
                    if (index == 1 || index == 3)
                    {
                        anim.Play("attack1");
                    }
                    else
                    {
                        anim.Play("enemy" + index + "attack");
                    }
                }
                else if (target.activeInHierarchy == false)
                {
                    if (index == 1 || index == 3)
                    {
                        anim.Play("walk");
                        transform.localScale = new Vector3(.3f, .3f, 0);
                    }
                    else
                    {
                        anim.Play("enemy" + index + "move");
                        transform.localScale = new Vector3(-.3f, .3f, 0);
                    }

                    attack = false;
                    randomMove = true;
                    Invoke("ContAttack", 3f);
                }
            }
            else
            {
                if (index == 1 || index == 3)
                {
                    anim.Play("walk");
                }
                else
                {
                    anim.Play("enemy" + index + "move");
                }
            }
        }
    }

    /// <summary>
    /// Ends random drift and restarts the archer search at 1.5 second intervals, twice as often as
    /// the first search.
    /// </summary>
    private void ContAttack()
    {
        randomMove = false;
        InvokeRepeating("Attack", 0f, 1.5f);
    }

    /// <summary>
    /// Counts a kill toward both the wave and the level. The wave advances only when kills reach
    /// enemyPerWaves exactly and the level has a later wave; with 3 waves, currentWave stops at 2.
    /// </summary>
    private void DisAppear()
    {
        Audio.instance.source.PlayOneShot(Audio.instance.deadClip[Random.Range(0, 4)]);

        GameManager.instance.killPerWave++;

        if (GameManager.instance.killPerWave == GameManager.instance.enemyPerWaves && GameManager.instance.currentWave < GameManager.instance.levels[Menu.level].wave.Length - 1)
        {
            GameManager.instance.currentWave++;
            UIManager.instance.SetWaveText(GameManager.instance.currentWave);
            GameManager.instance.nextWave = true;
        }

        GameManager.instance.totalKill++;

        // Winning pauses the game and adds this level's coinReward. The saved level advances only
        // when playing the highest unlocked level short of the last, so replaying an earlier level
        // or winning the last one unlocks nothing.
        if (GameManager.instance.totalKill == GameManager.instance.totalEnemy)
        {
            if (Menu.level == PlayerPrefs.GetInt("level") && Menu.level < GameManager.instance.levels.Length - 1)
            {
                PlayerPrefs.SetInt("level",PlayerPrefs.GetInt("level") + 1);
            }

            Time.timeScale = 0;
            GameManager.instance.win = true;
            PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") + GameManager.instance.coinReward[Menu.level]);
            Audio.instance.source.PlayOneShot(Audio.instance.finishClip[1]);
            UIManager.instance.SetWinNotice();
            GameManager.instance.finishGameNotice.SetActive(true);
        }

        // Releases the claimed archer so another monster can pick it, then deactivates this object
        // so it can be re-enabled later, which reruns OnEnable.
        if (target != null)
        {
            target.GetComponent<PlayerController>().beingAttack = false;
        }

        gameObject.SetActive(false);
    }



    /// <summary>
    /// Fires every physics step while touching an object tagged "castle". It stops the archer
    /// search, records the castle for GiveDame and sets attack so Update stops walking; with no
    /// archer target, the unit then stands still.
    /// </summary>
    private void OnTriggerStay2D(Collider2D col)
    {
        if(col.tag == "castle")
        {
            CancelInvoke("Attack");

            castle = col.gameObject;
            attack = true;

            if(!isDie)
            {
                if (index == 1 || index == 3)
                {
                    anim.Play("attack1");
                }
                else
                {
                    anim.Play("enemy" + index + "attack");
                }
            }
        }
    }
}
