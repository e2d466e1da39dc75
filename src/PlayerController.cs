/*
 * Runs one player-side unit whose behaviour is picked by index: 0 shoots arrows, 1, 3, 4 and 5
 * close in on enemies and strike them, and 2 heals wounded allies. OnEnable starts repeating
 * 1.5-second timers that pick a target (PlayShoot, LocateEnemy, LocatePlayer) and play an
 * animation (PlayAttack, PlayRescure). Update redraws the health bar, sorts sprites by screen
 * height and steps melee units toward their target. GiveDame, Rescure and Shoot apply the damage,
 * healing and arrow flight. The target fields written by the locate methods are what Update,
 * PlayAttack, GiveDame and RandomMove read.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	/// <summary>
	/// Every unit's Awake writes itself here, so with several units alive this holds whichever one
	/// awoke last.
	/// </summary>
	public static PlayerController instance; 

	[Header ("Unit type")]
	public int index;
	/// <summary>
	/// Indexes the health array and is spliced into animation state names, e.g. index 1 at level 2
	/// plays "sword2attack".
	/// </summary>
	public int unitLevel;

	[HideInInspector]
	public Animator anim;
	[HideInInspector]
	public SpriteRenderer spr;

	[Header ("Find enemy and attack")]
	public float shootRange;
	/// <summary>
	/// Reused result buffer, overwritten by every FindEnemy or FindPlayer call.
	/// </summary>
	Collider2D[] hitCol;
	[HideInInspector]
	public GameObject target;
	[HideInInspector]
	public bool attack;
	[HideInInspector]
	public bool attack1;
	/// <summary>
	/// Most recently fired arrow; ShootComplete hides whatever this holds when it runs.
	/// </summary>
	GameObject arrow;
	/// <summary>
	/// Set by PlayShoot and read by Shoot and RandomMove for index 0.
	/// </summary>
	GameObject shootTarget;
	/// <summary>
	/// Set by LocateEnemy and read by Update, PlayAttack, GiveDame, AttackWitch and RandomMove for
	/// melee kinds.
	/// </summary>
	GameObject attackTarget;
	/// <summary>
	/// Set by LocatePlayer and read by PlayRescure, Rescure and RandomMove for index 2.
	/// </summary>
	GameObject rescureTarget;
	[HideInInspector]
	public float angle;
	[HideInInspector]
	public float angleDegre;
	[HideInInspector]
	public int swordDameLevel;
	[HideInInspector]
	public int archerDameLevel;
	[HideInInspector]
	public int witchRescureLevel;
	/// <summary>
	/// Per-level maximum health, indexed by unitLevel for kinds 0, 1 and 2.
	/// </summary>
	public HealthLevel[] health;
	public SwordDame[] swordDame;
	public WitchRescure[] witchRescure;
	/// <summary>
	/// Maximum health; Update divides currentHealth by it to size the health bar.
	/// </summary>
	public float rootHealth;
	public float currentHealth;
	[HideInInspector]
	public GameObject healthBar;
	[HideInInspector]
	public bool beingAttack;

	[Header("Shadow renderer")]
	public SpriteRenderer shadowSpr;
	float offsetX;
	float offsetY;
	bool samePos;

	[HideInInspector]
	public int nameIndex;

	[Header("Hero part")]
	[Space(10f)]
	public SpriteRenderer bodySpr;
	public SpriteRenderer handRSpr;
	public SpriteRenderer swordSpr;
	public SpriteRenderer handLSpr;
	public SpriteRenderer sheildSpr;
	public SpriteRenderer healdSpr;
	public SpriteRenderer helmetSpr;
	public SpriteRenderer eyeLSpr;
	public SpriteRenderer eyeRSpr;
	public SpriteRenderer eyeD1Spr;
	public SpriteRenderer eyeD2Spr;
	public SpriteRenderer legL;
	public SpriteRenderer legR;
	public SpriteRenderer armL;
	public SpriteRenderer armR;
	public SpriteRenderer scarf;
	public SpriteRenderer band;
	public SpriteRenderer bandBack1;
	public SpriteRenderer bandBack2;

	[HideInInspector]
	public bool beingMoved;

	/// <summary>
	/// OnDisable cancels these same timers, so each enable starts a fresh set. PlayAttack and
	/// PlayRescure start 0.1 s after their locate step, so within each 1.5 s cycle the target is
	/// chosen before the animation is picked.
	/// </summary>
	void OnEnable()
	{
		if(index == 0)
		{
			InvokeRepeating ("PlayShoot",0f,1.5f);
		}
		else if (index == 1 || index == 3 || index == 4 || index == 5)
		{
			InvokeRepeating ("LocateEnemy",0f,1.5f);
			InvokeRepeating ("PlayAttack",0.1f,1.5f);
		}
		else if (index == 2)
		{
			InvokeRepeating ("LocatePlayer",0f,1.5f);
			InvokeRepeating ("PlayRescure",0.1f,1.5f);
		}
		// Health is reset on every enable, so a reused object comes back at full health; kinds 3,
		// 4 and 5 get a fixed 10, the rest take health[unitLevel].
		if(index == 3)
		{
			rootHealth = 10;
			currentHealth = rootHealth;
		}
		else if(index == 4)
		{
			rootHealth = 10;
			currentHealth = rootHealth;
		}
		else if (index == 5)
		{
			rootHealth = 10;
			currentHealth = rootHealth;
		}
		else
		{
			rootHealth = health [unitLevel].health;
			currentHealth = rootHealth;
		}

	}

	/// <summary>
	/// CancelInvoke by name stops every pending call of that method, including any extra
	/// LocateEnemy timer ContAttack added.
	/// </summary>
	void OnDisable()
	{
		if (index == 0)
		{
			CancelInvoke ("PlayShoot");
		}
		else if (index == 1 || index == 3 || index == 4 || index == 5)
		{
			CancelInvoke ("LocateEnemy");
			CancelInvoke ("PlayAttack");
		}
		else if (index == 2)
		{
			CancelInvoke ("LocatePlayer");
			CancelInvoke ("PlayRescure");
		}
	}

	/// <summary>
	/// Awake runs before the first OnEnable, so anim, the levels and healthBar are ready before any
	/// timer or Update fires.
	/// </summary>
	void Awake()
	{
		instance = this;
		anim = GetComponent<Animator> ();
		spr = GetComponent<SpriteRenderer> ();
		swordDameLevel = PlayerPrefs.GetInt ("swordlevel");
		archerDameLevel = PlayerPrefs.GetInt ("archerlevel");
		witchRescureLevel = PlayerPrefs.GetInt ("witchlevel");
		healthBar = transform.Find ("healthbar").gameObject;
	}

	void Update()
	{
		// Bar width is the health fraction, e.g. currentHealth 4 of rootHealth 10 gives x scale
		// 0.4; at zero or below the bar collapses instead of going negative.
		if (currentHealth > 0) {
			healthBar.transform.localScale = new Vector3 (currentHealth / rootHealth, 1, 0);
		}
		else
		{
			healthBar.transform.localScale = Vector3.zero;
		}

		// The death state is requested on every frame while health stays at or below zero; the
		// object remains active until it is deactivated.
		if (currentHealth <= 0) {
			if (index == 0) {
				anim.Play ("archer" + unitLevel + "die");
			} else if (index == 1) {
				anim.Play ("sword" + unitLevel + "die");
			} else if (index == 2) {
				anim.Play ("witch" + unitLevel + "die");
			} else if (index == 3 || index == 4 || index == 5) {
				anim.Play ("death1");

			}
		}

		// Sorting order is the negated screen y, so units lower on screen draw on top. For kind 3
		// at screen y 300 the body gets -320, the right hand -325 and the shield -313, keeping
		// each part's layer relative to the body wherever the unit stands.
		if (index == 3) {
			bodySpr.sortingOrder = -(int)(Camera.main.WorldToScreenPoint (transform.position).y + 20);
			handRSpr.sortingOrder = bodySpr.sortingOrder - 5;
			swordSpr.sortingOrder = bodySpr.sortingOrder - 4;
			handLSpr.sortingOrder = bodySpr.sortingOrder + 2;
			sheildSpr.sortingOrder = bodySpr.sortingOrder + 7;
			healdSpr.sortingOrder = bodySpr.sortingOrder + 3;
			helmetSpr.sortingOrder = bodySpr.sortingOrder + 5;
			eyeD1Spr.sortingOrder = bodySpr.sortingOrder + 4;
			eyeD2Spr.sortingOrder = bodySpr.sortingOrder + 4;
			eyeLSpr.sortingOrder = bodySpr.sortingOrder + 4;
			eyeRSpr.sortingOrder = bodySpr.sortingOrder + 4;
			legL.sortingOrder = bodySpr.sortingOrder - 1;
			legR.sortingOrder = bodySpr.sortingOrder - 2;
			shadowSpr.sortingOrder = bodySpr.sortingOrder - 10;
		} else if (index == 1) {
			// Example: screen y 300 with nameIndex 2 gives -(300 + 5 + 2) = -307, and the shadow
			// one below at -308.
			spr.sortingOrder = -(int)(Camera.main.WorldToScreenPoint (transform.position).y + 5 + nameIndex) ;
			shadowSpr.sortingOrder = spr.sortingOrder - 1;
		}
		else if (index == 4) {
			bodySpr.sortingOrder = -(int)(Camera.main.WorldToScreenPoint (transform.position).y + 20);
			handRSpr.sortingOrder = bodySpr.sortingOrder - 5;
			swordSpr.sortingOrder = bodySpr.sortingOrder - 4;
			handLSpr.sortingOrder = bodySpr.sortingOrder + 2;
			sheildSpr.sortingOrder = bodySpr.sortingOrder + 7;
			healdSpr.sortingOrder = bodySpr.sortingOrder + 3;
			legL.sortingOrder = bodySpr.sortingOrder - 1;
			legR.sortingOrder = bodySpr.sortingOrder - 2;
			shadowSpr.sortingOrder = bodySpr.sortingOrder - 10;
		}
		else if (index == 5) {
			bodySpr.sortingOrder = -(int)(Camera.main.WorldToScreenPoint (transform.position).y + 20);
			handRSpr.sortingOrder = bodySpr.sortingOrder - 21;
			armR.sortingOrder = bodySpr.sortingOrder - 20;
			swordSpr.sortingOrder = bodySpr.sortingOrder - 19;
			handLSpr.sortingOrder = bodySpr.sortingOrder + 40;
			armL.sortingOrder = bodySpr.sortingOrder + 3;
			sheildSpr.sortingOrder = bodySpr.sortingOrder + 45;
			healdSpr.sortingOrder = bodySpr.sortingOrder + 20;
			scarf.sortingOrder = bodySpr.sortingOrder + 4;
			band.sortingOrder = bodySpr.sortingOrder + 30;
			bandBack1.sortingOrder = bodySpr.sortingOrder - 1;
			bandBack2.sortingOrder = bodySpr.sortingOrder - 2;
			legL.sortingOrder = bodySpr.sortingOrder - 1;
			legR.sortingOrder = bodySpr.sortingOrder - 2;
			// This replaces the scarf order set a few lines above: body + 20 + 25, i.e. body + 45.
			scarf.sortingOrder = healdSpr.sortingOrder + 25 ;
			eyeD1Spr.sortingOrder = bodySpr.sortingOrder + 22;
			eyeD2Spr.sortingOrder = bodySpr.sortingOrder + 22;
			eyeLSpr.sortingOrder = bodySpr.sortingOrder + 22;
			eyeRSpr.sortingOrder = bodySpr.sortingOrder + 22;
			shadowSpr.sortingOrder = bodySpr.sortingOrder - 10;
		}
		else {
			// Kinds 0 and 2 reach this branch and sort by screen y alone.
			spr.sortingOrder = -(int)(Camera.main.WorldToScreenPoint (transform.position).y);
			shadowSpr.sortingOrder = spr.sortingOrder - 1;
		}

		// Each frame a melee unit steps at 0.5 units per second toward a point 0.75 units to the
		// near side of its target, at the target's height. MoveTowards lands exactly on that
		// point, which is the exact x that PlayAttack tests for. Kind 1 faces left with a negative
		// x scale, while 3, 4 and 5 use the opposite sign, and 5 uses 0.4 instead of 0.3. When the
		// x positions are exactly equal, no step is taken.
		if (index == 1 || index == 3 || index == 4 || index == 5) {
			if(attackTarget != null){
				if(transform.position.x > attackTarget.transform.position.x){
					if (!beingMoved) {
						if (index == 1) {
							transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
						} else if (index == 5) {
							transform.localScale = new Vector3 (0.4f, 0.4f, 0);
						} else {
							transform.localScale = new Vector3 (0.3f, 0.3f, 0);
						}
					}
					transform.position = Vector3.MoveTowards (transform.position, new Vector3 (attackTarget.transform.position.x + 0.75f, attackTarget.transform.position.y, 0), 0.5f * Time.deltaTime);
				} else if (transform.position.x < attackTarget.transform.position.x ){
					if (!beingMoved) {
						if (index == 1) {
							transform.localScale = new Vector3 (0.3f, 0.3f, 0);
						} else if (index == 5) {
							transform.localScale = new Vector3 (-0.4f, 0.4f, 0);
						} else {
							transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
						}
					}
					transform.position = Vector3.MoveTowards (transform.position, new Vector3 (attackTarget.transform.position.x - 0.75f, attackTarget.transform.position.y, 0), 0.5f * Time.deltaTime);
				}
			}
		}
		// Once the shared witch effect has stopped playing, it is hidden and handed back to the
		// GameManager object, undoing the reparenting Rescure does.
		if(index == 2){
			if (!GameManager.instance.witchEff.isPlaying) {
				GameManager.instance.witchEff.gameObject.SetActive (false);
				GameManager.instance.witchEff.gameObject.transform.SetParent (GameManager.instance.gameObject.transform);
			}

		}
	}

	/// <summary>
	/// Nothing happens when no enemy is within 20 units; shootTarget then stays null, so Shoot
	/// fires nothing.
	/// </summary>
	void PlayShoot()
	{
		shootTarget = FindEnemy (transform.position,20);
		if (shootTarget != null) {
			if (Vector3.Distance (transform.position, shootTarget.transform.position) < shootRange) {
				if (transform.position.x < shootTarget.transform.position.x) {
					transform.localScale = new Vector3 (0.3f, 0.3f, 0);
				} else if (transform.position.x > shootTarget.transform.position.x) {
					transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
				}
				anim.Play ("archer" + unitLevel + "shoot");
			} else {
				RandomMove ();
			}
		}
	}

	/// <summary>
	/// Runs 2 s after LocateEnemy schedules it and re-reads attackTarget then, so it flags
	/// whichever enemy is the target at that moment, if that enemy has index 2.
	/// </summary>
	void AttackWitch(){
		if (attackTarget != null) {
			if (attackTarget.GetComponent<EnemyController> ().index == 2) {
				attackTarget.GetComponent<EnemyController> ().witchIsAttack = true;
			}
		}
	}

	/// <summary>
	/// Each call that finds an index-2 enemy schedules another AttackWitch. Within range it plays
	/// the walk state and sets facing while Update does the stepping; otherwise it wanders.
	/// </summary>
	void LocateEnemy()
	{
		if (beingAttack == false) {
			attackTarget = FindEnemy (transform.position, 20);
			if (attackTarget != null) {

				if (attackTarget.GetComponent<EnemyController> ().index == 2) {
					Invoke ("AttackWitch", 2);
				}

				if (Vector3.Distance (transform.position, attackTarget.transform.position) < shootRange) {
					if (index == 3 || index == 4 || index == 5) {
						anim.Play ("walk");
					}else {
						anim.Play ("sword" + unitLevel + "move");
					}
					if (transform.position.x < attackTarget.transform.position.x) {
						if (index == 3 || index ==4) {
							transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
						} else if(index == 5) {
							transform.localScale = new Vector3 (-0.4f, 0.4f, 0);
						}else {
							transform.localScale = new Vector3 (0.3f, 0.3f, 0);
						}
					} else if (transform.position.x > attackTarget.transform.position.x) {
						if (index == 3 || index ==4) {
							transform.localScale = new Vector3 (0.3f, 0.3f, 0);
						} else if(index == 5) {
							transform.localScale = new Vector3 (0.4f, 0.4f, 0);
						}else {
							transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
						}
					}
				} else {
					RandomMove ();
				}
			}
		}
		else if (beingAttack == true) {
			// Scans the whole enemy pool, so the last active match wins; if none matches,
			// attackTarget keeps its previous value.
			foreach (GameObject enemy in ObjectPooling.instance.enemy) {
				if (enemy.activeInHierarchy && enemy.GetComponent<EnemyController>().targetName == gameObject.name) {
					attackTarget = enemy;
				}	
			}
		}
	}

	void PlayAttack()
	{
		if (attackTarget != null) {
			// Holds only while the unit sits exactly on an offset point Update steps it to, i.e.
			// after arriving and while the target stays still. Any other position keeps the walk
			// animation playing.
			if (transform.position.x == attackTarget.transform.position.x + 0.75f | transform.position.x == attackTarget.transform.position.x - 0.75f) {
				if (attackTarget.activeInHierarchy) {
					if(index == 3 || index == 4 || index == 5){
						anim.Play ("attack");
					}else {
						anim.Play ("sword" + unitLevel + "attack");
					}
				} else {
					if(index == 3 || index == 4 || index == 5){
						anim.Play ("walk");
					}else{
						anim.Play ("sword" + unitLevel + "move");
					}
				}
			} else {
				if(index == 3 || index == 4 || index == 5){
					anim.Play ("walk");
				} else{
					anim.Play ("sword" + unitLevel + "move");
				}
			}
		}
	}

	/// <summary>
	/// Resets to idle and clears the target, then takes the last wounded active archer in pool
	/// order, and checks swords only when no archer is wounded. With no target, RandomMove's witch
	/// branch does nothing, so the witch just idles.
	/// </summary>
	void LocatePlayer()
	{
		anim.Play ("witch"+unitLevel+"idle");
		rescureTarget = null;
		foreach (GameObject unit in ObjectPooling.instance.pooledAcher) {
			if (unit.activeInHierarchy && unit.GetComponent<PlayerController> ().currentHealth < unit.GetComponent<PlayerController> ().rootHealth) {
				rescureTarget = unit;
			}
		}
		if (rescureTarget == null) {
			foreach (GameObject unit in ObjectPooling.instance.pooledSword) {
				if (unit.activeInHierarchy && unit.GetComponent<PlayerController> ().currentHealth < unit.GetComponent<PlayerController> ().rootHealth) {
					rescureTarget = unit;
				}
			}
		}
		if (rescureTarget == null){
			RandomMove ();
		}

	}

	/// <summary>
	/// Starts the spell animation only if the chosen unit is still below full health 0.1 s after
	/// LocatePlayer chose it.
	/// </summary>
	void PlayRescure(){
		if (rescureTarget != null) {
			if (rescureTarget.GetComponent<PlayerController> ().currentHealth < rescureTarget.GetComponent<PlayerController> ().rootHealth) {
				anim.Play ("witch" + unitLevel + "spell");
			}
		}
	}

	/// <summary>
	/// Skips targets named "Witch(Clone)". A living, wounded target regains a fraction of its
	/// current health capped at the maximum: 4 of 10 with a percent of 0.5 becomes min(4 + 2, 10) =
	/// 6. The shared effect is first attached to this witch at its position.
	/// </summary>
	void Rescure()
	{
		if (rescureTarget != null && rescureTarget.name != "Witch(Clone)") {
			Audio.instance.source.PlayOneShot (Audio.instance.witchClip [0]);
			if (transform.position.x > rescureTarget.transform.position.x) {
				transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
			} else {
				transform.localScale = new Vector3 (0.3f, 0.3f, 0);
			}

			if (rescureTarget.GetComponent<PlayerController> ().currentHealth > 0 && rescureTarget.GetComponent<PlayerController> ().currentHealth < rescureTarget.GetComponent<PlayerController> ().rootHealth) {
				GameManager.instance.witchEff.gameObject.transform.SetParent (transform);
				GameManager.instance.witchEff.gameObject.transform.position = transform.position;
				GameManager.instance.witchEff.gameObject.SetActive (true);
				rescureTarget.GetComponent<PlayerController> ().currentHealth = Mathf.Min (rescureTarget.GetComponent<PlayerController> ().currentHealth + rescureTarget.GetComponent<PlayerController> ().currentHealth * GameManager.instance.wizadRescurePercent [witchRescureLevel], rescureTarget.GetComponent<PlayerController> ().rootHealth);
			} else {
				anim.Play ("witch" + unitLevel + "idle");
			}
		}
	}
	/// <summary>
	/// The hit sound plays even when there is no target; Random.Range with int bounds picks clip 0
	/// to 3. Facing follows the same per-kind sign convention as Update.
	/// </summary>
	void GiveDame()
	{
		Audio.instance.source.PlayOneShot (Audio.instance.swordClip [Random.Range(0,4)]);
		if (attackTarget != null) {
			if (transform.position.x > attackTarget.transform.position.x) {
				if (index == 3 || index == 4) {
					transform.localScale = new Vector3 (0.3f, 0.3f, 0);
				} else if (index == 5) {
					transform.localScale = new Vector3 (0.4f, 0.4f, 0);
				} else {
					transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
				}
			} 
			else {
				if (index == 3 || index == 4) {
					transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
				} else if (index == 5) {
					transform.localScale = new Vector3 (-0.4f, 0.4f, 0);
				} else {
					transform.localScale = new Vector3 (0.3f, 0.3f, 0);
				}
			}
			// Damage lands only if the enemy is alive and within 1 unit: a flat 0.2 for kinds 3, 4
			// and 5, and swordDame[swordDameLevel] from GameManager for kind 1. A dead target
			// switches the unit to idle.
			if (attackTarget.GetComponent<EnemyController> ().curretnHealth > 0) {
				if (Vector3.Distance (transform.position, attackTarget.transform.position) < 1f) {
					if (index == 3 || index == 4 || index == 5) {
						attackTarget.GetComponent<EnemyController> ().curretnHealth -= 0.2f;
					} else {
						attackTarget.GetComponent<EnemyController> ().curretnHealth -= GameManager.instance.swordDame [swordDameLevel];
					}
				}
			} 
			else {
				if (index == 3 || index == 4 || index == 5) {
					anim.Play ("Idle");
				} else {
					anim.Play ("sword" + unitLevel + "idle");
				}
			}
		} 
	}

	/// <summary>
	/// Adds another repeating LocateEnemy timer alongside any already running.
	/// </summary>
	void ContAttack()
	{
		InvokeRepeating ("LocateEnemy",0f,1.5f);
	}

	/// <summary>
	/// Wanders with a 2-second spring tween of up to 2 units sideways toward the target's side,
	/// drifting up or down toward the target's height. This needs the branch's target to be
	/// non-null, which PlayShoot and LocateEnemy ensure before calling. Every tween calls RunDone
	/// on this object when it finishes.
	/// </summary>
	void RandomMove()
	{
		if (index == 0) {
			if (transform.position.x < shootTarget.transform.position.x) {
				transform.localScale = new Vector3 (0.3f, 0.3f, 0);
				if (transform.position.y < shootTarget.transform.position.y) {
					anim.Play ("archer" + unitLevel + "move");
					// Within 2 units of the world y of the screen row at 83.75% of the screen
					// height, the vertical move is forced downward. The 16.25% check below forces
					// it upward near the bottom.
					if (Vector3.Distance (transform.position, new Vector3 (transform.position.x, Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height*0.8375f, 0)).y, 0)) < 2) {
						iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x+Random.Range(0f,2f),transform.position.y - Random.Range(0f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
					                                       												 "oncompletetarget", gameObject,
					                                       												 "oncomplete", "RunDone"));
					} else {
						iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x+Random.Range(0f,2f),transform.position.y + Random.Range(-2f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
						                                        "oncompletetarget", gameObject,
						                                        "oncomplete", "RunDone"));
					}
					if (Vector3.Distance (transform.position, new Vector3 (transform.position.x, Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height*0.1625f, 0)).y, 0)) < 2) {
						iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x+Random.Range(0f,2f),transform.position.y + Random.Range(0f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
						                                        "oncompletetarget", gameObject,
						                                        "oncomplete", "RunDone"));
					} else {
						iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x+Random.Range(0f,2f),transform.position.y + Random.Range(-2f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
						                                        "oncompletetarget", gameObject,
						                                        "oncomplete", "RunDone"));
					}

				} else {
					anim.Play ("archer" + unitLevel + "move");
					// Random.Range(0f, -2f) yields a value between -2 and 0, so this move only
					// drifts downward.
					iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x +Random.Range(0f,2f),transform.position.y + Random.Range(0f,-2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
					                                       											 "oncompletetarget", gameObject,
					                                       											 "oncomplete", "RunDone"));
				}
			} else if (transform.position.x > shootTarget.transform.position.x) {
				transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
				anim.Play ("archer" + unitLevel + "move");
				if (transform.position.y < shootTarget.transform.position.y) {
					iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x-Random.Range(0f,2f),transform.position.y+Random.Range(0f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
					                                       				 								"oncompletetarget", gameObject,
					                                       												"oncomplete", "RunDone"));
				} else {
					iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x-Random.Range(0f,2f),transform.position.y+Random.Range(0f,-2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
					                                        "oncompletetarget", gameObject,
					                                        "oncomplete", "RunDone"));
				}
			}
		}
		else if (index == 1 || index == 3 || index == 4 || index == 5) {
			if (transform.position.x < attackTarget.transform.position.x) {
				if (index == 3 || index == 4) {
					transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
				} else if (index == 5) {
					transform.localScale = new Vector3 (-0.4f, 0.4f, 0);
				} else {
					transform.localScale = new Vector3 (0.3f, 0.3f, 0);
				}
				if (transform.position.y < attackTarget.transform.position.y) {
					if (index == 3 || index == 4 || index == 5) {
						anim.Play ("walk");
					} else {
						anim.Play ("sword" + unitLevel + "move");
					}
					if (Vector3.Distance (transform.position, new Vector3 (transform.position.x, Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height*0.8375f, 0)).y, 0)) < 2) {
						iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x+Random.Range(0f,2f),transform.position.y - Random.Range(0f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
						                                        "oncompletetarget", gameObject,
						                                        "oncomplete", "RunDone"));
					} else {
						iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x+Random.Range(0f,2f),transform.position.y + Random.Range(-2f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
						                                        "oncompletetarget", gameObject,
						                                        "oncomplete", "RunDone"));
					}
					if (Vector3.Distance (transform.position, new Vector3 (transform.position.x, Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height*0.1625f, 0)).y, 0)) < 2) {
						iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x+Random.Range(0f,2f),transform.position.y + Random.Range(0f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
						                                        "oncompletetarget", gameObject,
						                                        "oncomplete", "RunDone"));
					} else {
						iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x+Random.Range(0f,2f),transform.position.y + Random.Range(-2f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
						                                        "oncompletetarget", gameObject,
						                                        "oncomplete", "RunDone"));
					}

				} else {
					if (index == 3 || index == 4 || index == 5) {
						anim.Play ("walk");
					} else {
						anim.Play ("sword" + unitLevel + "move");
					}
					iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x +Random.Range(0f,2f),transform.position.y + Random.Range(0f,-2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
					                                        "oncompletetarget", gameObject,
					                                        "oncomplete", "RunDone"));
				}
			} else if (transform.position.x > attackTarget.transform.position.x) {
				if (index == 3 || index == 4) {
					transform.localScale = new Vector3 (0.3f, 0.3f, 0);
					anim.Play ("walk");
				} else if (index == 5) {
					transform.localScale = new Vector3 (0.4f, 0.4f, 0);
				} else {
					transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
					anim.Play ("sword" + unitLevel + "move");
				}
				if (transform.position.y < attackTarget.transform.position.y) {
					iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x-Random.Range(0f,2f),transform.position.y+Random.Range(0f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
					                                        "oncompletetarget", gameObject,
					                                        "oncomplete", "RunDone"));
				} else {
					iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x-Random.Range(0f,2f),transform.position.y+Random.Range(0f,-2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
					                                        "oncompletetarget", gameObject,
					                                        "oncomplete", "RunDone"));
				}
			}
		}
		else if (index == 2) {
			if (rescureTarget != null) {
				if (transform.position.x < rescureTarget.transform.position.x) {
					transform.localScale = new Vector3 (0.3f, 0.3f, 0);
					if (transform.position.y < rescureTarget.transform.position.y) {
						anim.Play ("witch" + unitLevel + "move");
						if (Vector3.Distance (transform.position, new Vector3 (transform.position.x, Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height*0.8375f, 0)).y, 0)) < 2) {
							iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x+Random.Range(0f,2f),transform.position.y - Random.Range(0f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
							                                        "oncompletetarget", gameObject,
							                                        "oncomplete", "RunDone"));
						} else {
							iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x+Random.Range(0f,2f),transform.position.y + Random.Range(-2f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
							                                        "oncompletetarget", gameObject,
							                                        "oncomplete", "RunDone"));
						}
						if (Vector3.Distance (transform.position, new Vector3 (transform.position.x, Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height*0.1625f, 0)).y, 0)) < 2) {
							iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x+Random.Range(0f,2f),transform.position.y + Random.Range(0f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
							                                        "oncompletetarget", gameObject,
							                                        "oncomplete", "RunDone"));
						} else {
							iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x+Random.Range(0f,2f),transform.position.y + Random.Range(-2f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
							                                        "oncompletetarget", gameObject,
							                                        "oncomplete", "RunDone"));
						}

					} else {
						anim.Play ("witch" + unitLevel + "move");
						iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x +Random.Range(0f,2f),transform.position.y + Random.Range(0f,-2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
						                                        "oncompletetarget", gameObject,
						                                        "oncomplete", "RunDone"));
					}
				} else if (transform.position.x > rescureTarget.transform.position.x) {
					transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
					anim.Play ("witch" + unitLevel + "move");
					if (transform.position.y < rescureTarget.transform.position.y) {
						iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x-Random.Range(0f,2f),transform.position.y+Random.Range(0f,2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
						                                        "oncompletetarget", gameObject,
						                                        "oncomplete", "RunDone"));
					} else {
						iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (transform.position.x-Random.Range(0f,2f),transform.position.y+Random.Range(0f,-2f),0), "time", 2f, "easeType", iTween.EaseType.spring,
						                                        "oncompletetarget", gameObject,
						                                        "oncomplete", "RunDone"));
					}
				}
			}
		}
	}

	public void Shoot()
	{
		// The elevation is asin(vertical gap / straight distance): a target 3 right and 4 up is 5
		// away, so asin(0.8) ≈ 0.927 rad ≈ 53.13°. The result always lies between 0 and 90
		// degrees.
		if(shootTarget != null)
		{
			angle = Mathf.Asin(Vector3.Distance (shootTarget.transform.position, new Vector3(shootTarget.transform.position.x, transform.position.y, 0))/Vector3.Distance(transform.position,shootTarget.transform.position));
			angleDegre = angle * 180 / Mathf.PI;

			// The sign written to Mediate.angles is positive for up-right and down-left and
			// negative for the other two quadrants. If either coordinate is exactly equal, it is
			// left unchanged.
			if (transform.position.y < shootTarget.transform.position.y)
			{
				if (transform.position.x < shootTarget.transform.position.x)
				{
					Mediate.angles = angleDegre;
				}
				else if (transform.position.x > shootTarget.transform.position.x)
				{
					Mediate.angles = -angleDegre;
				}
			}
			else if(transform.position.y > shootTarget.transform.position.y)
			{
				if (transform.position.x < shootTarget.transform.position.x)
				{
					Mediate.angles = -angleDegre;
				}
				else if (transform.position.x > shootTarget.transform.position.x)
				{
					Mediate.angles = angleDegre;
				}
			}

			Audio.instance.source.PlayOneShot (Audio.instance.archerClip [0]);
			// Level and owner are set on the pooled arrow before it is activated, and its x scale
			// is flipped to point toward the target.
			arrow = ObjectPooling.instance.GetArrow();
			arrow.transform.position = transform.position;
			arrow.GetComponent<Arrow>().arrowLevel = unitLevel;
			arrow.GetComponent<Arrow>().parent = gameObject;
			arrow.SetActive (true);
			if (transform.position.x < shootTarget.transform.position.x) {
				arrow.transform.localScale = new Vector3 (0.3f, 0.3f, 0);
			} else {
				arrow.transform.localScale = new Vector3 (-0.3f, 0.3f, 0);
			}
		}
		if (arrow != null && shootTarget != null) {
			// Flight time is distance / 10, so the arrow always travels at 10 units per second; on
			// arrival ShootComplete runs on this unit.
			iTween.MoveTo (arrow, iTween.Hash ("position", shootTarget.transform.position, "time", Vector3.Distance (transform.position, shootTarget.transform.position) / 10, "easeType", iTween.EaseType.spring,
			                                                      											"oncompletetarget", gameObject,
			                                                      											"oncomplete", "ShootComplete"));
		}
	}

	public void ShootComplete1()
	{

	}

	/// <summary>
	/// Tween completion callback from RandomMove; returns the unit to its kind's idle state, with
	/// "Idle" for kinds 3, 4 and 5.
	/// </summary>
	void RunDone()
	{
		if (index == 0) {
			anim.Play ("archer"+unitLevel+"idle");
		} else if (index == 1) {
			anim.Play ("sword"+unitLevel+"idle");
		} else if (index == 2) {
			anim.Play ("witch"+unitLevel+"idle");
		} else {
			anim.Play ("Idle");
		}
	}

	/// <summary>
	/// Hides the arrow currently held in the arrow field.
	/// </summary>
	void ShootComplete()
	{
		arrow.SetActive (false);
	}

	/// <summary>
	/// Collects colliders on the "enemy" layer within radius of center, but measures distance from
	/// this unit's own position. A strict &lt; keeps the earliest of equally near hits. For
	/// example, hits at distances 5, 3 and 3 return the second one. Returns null when nothing
	/// overlaps.
	/// </summary>
	public GameObject FindEnemy(Vector3 center, float radius)
	{
		hitCol = Physics2D.OverlapCircleAll(center, radius, LayerMask.GetMask("enemy"));
		if (hitCol.Length!=0) {
			int i=0;
			int nearest=0;
			float short_distance = Vector3.Distance (transform.position, hitCol [0].transform.position);

			while(i<hitCol.Length)
			{
				if(Vector3.Distance(transform.position, hitCol[i].transform.position)< short_distance)
				{
					short_distance = Vector3.Distance (transform.position, hitCol [i].transform.position);
					nearest= i;
				}
				i++;
			}
			return hitCol [nearest].gameObject;
		}
		return null;
	}

	/// <summary>
	/// Same nearest-hit scan as FindEnemy, but over the "Archer" layer.
	/// </summary>
	public GameObject FindPlayer(Vector3 center, float radius)
	{
		hitCol = Physics2D.OverlapCircleAll(center, radius, LayerMask.GetMask("Archer"));
		if (hitCol.Length!=0) {
			int i=0;
			int nearest=0;
			float short_distance = Vector3.Distance (transform.position, hitCol [0].transform.position);

			while(i<hitCol.Length)
			{
				if(Vector3.Distance(transform.position, hitCol[i].transform.position)< short_distance)
				{
					short_distance = Vector3.Distance (transform.position, hitCol [i].transform.position);
					nearest= i;
				}
				i++;
			}
			return hitCol [nearest].gameObject;
		}
		return null;
	}

	public void DisAppear()
	{
		Audio.instance.source.PlayOneShot(Audio.instance.deadClip[Random.Range(0,4)]);
		// Every kind except 3 is counted as a loss. When the killed count exactly reaches the army
		// size for the saved armysizelevel, time is frozen and the lose notice is shown.
		if (index != 3) {
			GameManager.instance.unitInBattle--;
			UIManager.instance.SetUnitInBattle(GameManager.instance.unitInBattle);
			GameManager.instance.totalKilled++;
			if (GameManager.instance.totalKilled == GameManager.instance.armySize [PlayerPrefs.GetInt ("armysizelevel")]) {
				Time.timeScale = 0;
				Audio.instance.source.PlayOneShot (Audio.instance.finishClip [0]);
				UIManager.instance.SetLoseNotice ();
				GameManager.instance.finishGameNotice.SetActive (true);
			}
		}

		// Deactivating triggers OnDisable, which cancels this unit's timers.
		beingAttack = false;
		gameObject.SetActive (false);
	}

}
