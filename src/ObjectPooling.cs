/*
 * Builds pools of ten hidden instances for each of seven prefabs in Awake and hands out inactive
 * ones on request. The player-side getters (arrow, archer, sword, witch) only return the first
 * free instance, so the caller must position and activate it. The enemy getters also place the
 * instance at the spawn point and activate it. Every getter returns null once all ten are active,
 * because the pools never grow.
 */
using System.Collections.Generic;
using UnityEngine;
//manager object of enemy
public class ObjectPooling : MonoBehaviour {
	public static ObjectPooling instance;
	//arrow
	public GameObject arrow;
	//archer
	public GameObject archer;
	//sword
	public GameObject sword;
	//witch
	public GameObject witch;

	//goblin
	public GameObject goblin;
	//Sheldman
	public GameObject sheildman;
	//EnemyWitch
	public GameObject enemyWitch;

	public List<GameObject> pooledArrow;
	public List<GameObject > pooledAcher;
	public List<GameObject> pooledSword;
	public List<GameObject> pooledWitch;

	public List<GameObject> pooledGoblin;
	public List<GameObject> pooledSheildman;
	public List<GameObject> pooledEnemyWitch;
	//save enemy
	public List<GameObject> enemy;

	/// <summary>
	/// Scratch reference reused by every Awake loop. Afterwards it still points at the last enemy
	/// witch created.
	/// </summary>
	private GameObject obj;

	/// <summary>
	/// Written by CheckSprEnemy on every pair it checks, so it only reflects the last pair
	/// compared.
	/// </summary>
	public bool sameEnemyLayer;
	private void Awake(){
		// Assigned unconditionally, so the last pool to wake becomes the shared one.
		instance = this;
		// Each loop instantiates one prefab, records it, parents it at this object's local origin
		// and deactivates it, so it starts out free.
		for (int i = 0; i < 10; i++) {
			obj = Object.Instantiate (arrow);
			pooledArrow.Add (obj);
			obj.transform.SetParent (transform);
			obj.transform.localPosition = Vector3.zero;
			obj.SetActive (false);
		}
		for (int i = 0; i < 10; i++) {
			obj = Object.Instantiate (archer);
			pooledAcher.Add (obj);
			obj.transform.SetParent (transform);
			obj.transform.localPosition = Vector3.zero;
			obj.name = "archer" + i;
			obj.SetActive (false);
		}
		for (int i = 0; i < 10; i++) {
			obj = Object.Instantiate (sword);
			pooledSword.Add (obj);
			obj.transform.SetParent (transform);
			obj.transform.localPosition = Vector3.zero;
			obj.name = "sword" + i;
			// Swords get nameIndex 0 to 9, matching the number in their name.
			obj.GetComponent<PlayerController>().nameIndex = i;

			obj.SetActive (false);
		}
		for (int i = 0; i < 10; i++) {
			obj = Object.Instantiate (witch);
			pooledWitch.Add (obj);
			obj.transform.SetParent (transform);
			obj.transform.localPosition = Vector3.zero;

			obj.SetActive (false);
		}
		for (int i = 0; i < 10; i++) {
			obj = Object.Instantiate (goblin);
			pooledGoblin.Add (obj);
			// Enemy instances also go into enemy so that CheckSprEnemy can compare all thirty of
			// them.
			enemy.Add(obj);
			obj.transform.SetParent (transform);
			obj.transform.localPosition = Vector3.zero;
			obj.name = "goblin" + i;
			obj.SetActive (false);
		}
		for (int i = 0; i < 10; i++) {
			obj = Object.Instantiate (sheildman);
			pooledSheildman.Add (obj);
			enemy.Add(obj);
			obj.transform.SetParent (transform);
			obj.transform.localPosition = Vector3.zero;
			obj.name = "sheildman" + i;
			obj.SetActive (false);
		}
		for (int i = 0; i < 10; i++) {
			obj = Object.Instantiate (enemyWitch);
			pooledEnemyWitch.Add (obj);
			enemy.Add(obj);
			obj.transform.SetParent (transform);
			obj.transform.localPosition = Vector3.zero;
			// Enemy witches all share one unnumbered name, unlike the goblins and shieldmen.
			obj.name = "enemyWitch";
			obj.SetActive (false);
		}
	}

	private void Start() {
	}

	//Get Unit function
	//arrow
	public GameObject GetArrow(){
		// First-fit scan: the lowest-index inactive instance is reused first.
		for (int i = 0; i < pooledArrow.Count; i++) {
			if (!pooledArrow [i].activeInHierarchy) {
				return pooledArrow [i];
			}
		}
		return null;
	}
	//archer
	public GameObject GetAcher(){
		for (int i = 0; i < pooledAcher.Count; i++) {
			if (!pooledAcher [i].activeInHierarchy) {
				return pooledAcher [i];
			}
		}
		return null;
	}
	//knight
	public GameObject GetSword(){
		for (int i = 0; i < pooledSword.Count; i++) {
			if (!pooledSword [i].activeInHierarchy) {
				return pooledSword [i];
			}
		}
		return null;
	}
	//witch
	public GameObject GetWitch(){
		for(int i = 0; i < pooledWitch.Count; i++){
			if(!pooledWitch[i].activeInHierarchy){
				return pooledWitch[i];
			}
		}
		return null;
	}
	//Get goblin
	public GameObject GetGoblin(Vector3 posSpawn){
		for(int i = 0; i < pooledGoblin.Count; i++){
			if(!pooledGoblin[i].activeInHierarchy){
				// The position is set before activation, so scripts enabled by SetActive already
				// see the spawn point.
				pooledGoblin[i].transform.position = posSpawn;
				pooledGoblin[i].SetActive(true);
				return pooledGoblin[i];
			}
		}
		return null;
	}
	//get sheildman
	public GameObject GetSheildmain(Vector3 posSpawn){
		for(int i = 0; i < pooledGoblin.Count; i++){
			if(!pooledSheildman[i].activeInHierarchy){
				pooledSheildman[i].transform.position = posSpawn;
				pooledSheildman[i].SetActive(true);
				return pooledSheildman[i];
			}
		}
		return null;
	}

	public GameObject GetEnemyWitch(Vector3 posSpawn){
		for(int i = 0; i < pooledEnemyWitch.Count; i++){
			if(!pooledEnemyWitch[i].activeInHierarchy){
				pooledEnemyWitch[i].transform.position = posSpawn;
				pooledEnemyWitch[i].SetActive(true);
				return pooledEnemyWitch[i];
			}
		}
		return null;
	}
	//resort enemy layer
	void CheckSprEnemy(){
		for(int i = 0; i < enemy.Count; i++){
			for(int j = 1; j < enemy.Count; j++){
				if(enemy[i].activeInHierarchy == true && enemy[j].activeInHierarchy == true){
					if(enemy[i].transform.position == enemy[j].transform.position){
						sameEnemyLayer = true;
						enemy[i].GetComponent<SpriteRenderer>().sortingOrder = enemy[j].GetComponent<SpriteRenderer>().sortingOrder - 1;
					}else{
						sameEnemyLayer = false;
					}
				}else{
					sameEnemyLayer = false;
				}
			}
		}
	}
}
