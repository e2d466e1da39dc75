using UnityEngine;
using System;


[Serializable]
public class Level
{
	public int unitPerLevel;
	//Save Wave gen
	public Wave[] wave;
}
[Serializable]
public class Wave{
	public int goblin;
	//sheleman 
	public int sheleman;
	//witch
	public int witch;
	//boss
	public int boss;
}
public class GameManager : MonoBehaviour {
	public static GameManager instance;
	//check game finish or not
	public bool gameFinish;
	//win when diefeat all enemy
	public bool win;
	//level info
	[Header("Level info")]
	public Level[] levels;
	//castle eff
	[Header("destroy castle eff")]
	public GameObject[] castleDestroyEff;
	//witch eff
	[Header("Witch eff")]
	public ParticleSystem witchEff;
	[Header("Witch eff")]
	public ParticleSystem witchEffEnemy;

	public GameObject finishGameNotice;
	//total unit
	public int totalUnit;
	//current unit in battle
	public int unitInBattle;

	//number of own units killed
	public int totalKilled;
	//number enemy kill in total
	public int totalKill;
	//Total enemy per level
	public int enemyPerLevel;
	//sum enemy in each wave
	public int enemyPerWaves;
	//hero
	//change hero
	[Header("hero")]
	public GameObject[] hero;
	//Upgrade
	//Castle Hp
	[Header("Upgrade loader")]
	[SpaceAttribute(10)]
	public float[] castleHp;
	//size of army
	public int[] armySize;
	//filling mana
	public float[] manaFillSpeed;
	//mana used
	public float[] fillMinused;
	//Sword Dame
	public float[] swordDame;
	//Archer Dame
	public float[] archerDame;
	//Witch heal percent
	public float [] wizadRescurePercent;
	
	//update reward each level
	[Header("Reward per Level")]
	public int[] coinReward;
	//end upgrade
	//current wave
	[HideInInspector]
	[Header("Gen Level")]
	[SpaceAttribute(10)]
	public int currentWave;
	//total enemy per wave
	[HideInInspector]
	public int totalEnemy;
	//gen enemy
	[HideInInspector]
	public int genedEnemy;
	//gen goblin
	int genedGoblin;
	//gen sheleman
	int genedSkeleton;
	//gen witch
	int genedWitch;
	//gen boss
	int genedBoss;
	//time between wave 
	int timeBetweenWave = 4;
	//gen next wave
	[HideInInspector]
	public bool nextWave;
	//kill enemy per wave
	[HideInInspector]
	public int killPerWave;
	//cout down
	public GameObject coutDownObj;
	//Notice
	public GameObject TransparentPanel;

	public GameObject[] boss;
	[Header("full limit")]
	public Animator waveAnim;
	public Animator totalAnim;
	public GameObject pausePanel;
	public Sprite[] musicSpr;
	public Sprite[] soundSpr;
	private void Awake(){
		//singleton
		instance = this;
		//show spawn hero
		for(int i = 0; i < hero.Length; i++){
			if(PlayerPrefs.GetInt("usehero" + i.ToString()) == 1){
				hero[i].SetActive(true);
			}
		}
	}

	void Start () {
		//gen totalUnit
		totalUnit = armySize[PlayerPrefs.GetInt("armysizelevel")];
		UIManager.instance.SetTotalUnit(totalUnit);
		//reset unit current
		unitInBattle = 0;
		UIManager.instance.SetUnitInBattle(unitInBattle);
		//check music setting
		if(PlayerPrefs.GetInt("music") == 0){
			UIManager.instance.SetMusicSpr(musicSpr[1]);
		}else if(PlayerPrefs.GetInt("music") == 1){
			UIManager.instance.SetMusicSpr(musicSpr[0]);
		}
		//check sound setting
		if(PlayerPrefs.GetInt("sound") == 0){
			UIManager.instance.SetSoundSpr(soundSpr[1]);
		}else if(PlayerPrefs.GetInt("sound") == 1){
			UIManager.instance.SetSoundSpr(soundSpr[0]);
		}
		//player bg audio
		Audio.instance.source2.clip = Audio.instance.bgAudio[0];
		Audio.instance.source2.Play();
		Audio.instance.source2.loop = true;
		//number wave =  0
		currentWave = 0;
		UIManager.instance.SetWaveText(currentWave);
		//set back ground
		UIManager.instance.SetBackGround();
		//calculate total enemy per wave
		enemyPerWaves = levels[Menu.level].wave[currentWave].goblin + levels[Menu.level].wave[currentWave].sheleman
			 + levels[Menu.level].wave[currentWave].witch + levels[Menu.level].wave[currentWave].boss;
		//calculate total enemy all waves
		for(int i = 0; i < levels[Menu.level].wave.Length; i++){
			int waveEnemies = levels[Menu.level].wave[i].goblin + levels[Menu.level].wave[i].sheleman
			 + levels[Menu.level].wave[i].witch + levels[Menu.level].wave[i].boss;

			 totalEnemy = totalEnemy + waveEnemies;
		}
		//reset kill waves
		killPerWave = 0;
		//reset total kill
		totalKill = 0;
		//reset gen enemy first
		genedGoblin = 0;
		genedSkeleton = 0;
		genedWitch = 0;
		genedBoss = 0;
		//reset gen next wave
		nextWave = false;
		InvokeRepeating("CoutDown", 0, 1);
	}

	private void Update() {
		if(nextWave){
			nextWave = false;
			if(win == false){
				coutDownObj.SetActive(true);
			}
			timeBetweenWave = 4;
			InvokeRepeating("CoutDown", 0, 1);
		}
		//fill mana
		UIManager.instance.FillMana();
	}

	public void ToMenu(){
		Time.timeScale = 1;
		Audio.instance.source2.Stop();
		Application.LoadLevel("Menu");
	}

	public void RetryNext(){
		if(win == false){
			Time.timeScale = 1;
			Application.LoadLevel(Application.loadedLevel);
		}else if(win == true){
			if(Menu.level == levels.Length - 1){ Time.timeScale = 1; Application.LoadLevel(0); return; }
			Menu.level ++;
			Time.timeScale = 1;
			Application.LoadLevel(Application.loadedLevel);
		}
	}

	//gen new way
	public void GenGoblin(){
		if(genedGoblin < levels[Menu.level].wave[currentWave].goblin){
				//increase gen goblin
				genedGoblin++;
				//call goblin pool
				ObjectPooling.instance.GetGoblin(new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x,
					Camera.main.ScreenToWorldPoint(new Vector3(0,UnityEngine.Random.RandomRange(Screen.height * 0.3f, Screen.height * 0.8f), 0)).y, 0));
		}else{
			CancelInvoke("GenGoblin");
		}
	}
	//gen new way
	public void GenSkeleton(){
		if(genedSkeleton <levels[Menu.level].wave[currentWave].sheleman){
				//increase gen sheleman
				genedSkeleton++;
				//call object pool
				ObjectPooling.instance.GetSheildmain(new Vector3(Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x,
					Camera.main.ScreenToWorldPoint(new Vector3(0, UnityEngine.Random.RandomRange(Screen.height * 0.3f, Screen.height * 0.8f), 0)).y, 0));
		}else{
			CancelInvoke("GenSkeleton");
		}
	}
	//gen new way
	public void GenWitch(){
		if(genedWitch < levels[Menu.level].wave[currentWave].witch){
			//increase gen witch
			genedWitch++;
			//call object pool
			ObjectPooling.instance.GetEnemyWitch(new Vector3(Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x,
				Camera.main.ScreenToWorldPoint(new Vector3(0, UnityEngine.Random.RandomRange(Screen.height * 0.3f, Screen.height * 0.8f), 0)).y, 0));
		}else{
			CancelInvoke("GenWitch");
		}
	}
	//gen new way
	public void GenBoss(){
		if(genedBoss < levels[Menu.level].wave[currentWave].boss){
			print("gen a boss");
			//increase gen boss
			genedBoss++;
			//gen boss
			Instantiate(boss[UnityEngine.Random.Range(0,2)],new Vector3(Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x,
				Camera.main.ScreenToWorldPoint(new Vector3(0, UnityEngine.Random.RandomRange(Screen.height * 0.3f,Screen.height * 0.8f), 0)).y,0), 
					transform.rotation);
		}else{
			CancelInvoke("GenBoss");
		}
	}

	//Run Cout down
	//updare cout down
	public void CoutDown(){
		timeBetweenWave = timeBetweenWave - 1;
		UIManager.instance.CoutDown(timeBetweenWave);
		if(timeBetweenWave == 0){
			//cancle invoke
			CancelInvoke("CoutDown");
			//cout down off
			coutDownObj.SetActive(false);
			//reset gen enemy
			genedGoblin = 0;
			genedSkeleton = 0;
			genedWitch = 0;
			genedBoss = 0;
			//reset kill waves
			killPerWave = 0;
			//sum enemy in each waves
			enemyPerWaves = levels[Menu.level].wave[currentWave].goblin + levels[Menu.level].wave[currentWave].sheleman
			 + levels[Menu.level].wave[currentWave].witch + levels[Menu.level].wave[currentWave].boss;
			//gen enemy
			InvokeRepeating("GenGoblin", 0, 2);
			InvokeRepeating("GenBoss", 0, 2);
			InvokeRepeating("GenSkeleton", 5, 2);
			InvokeRepeating("GenWitch", 10, 2);
		}
	}

	public void Pause(int index){
		switch(index){
			//open pausePanel
			case 0:
				Time.timeScale = 0;
				AdsControl.Instance.showAds();
				pausePanel.SetActive(true);
				break;
			//restart
			case 1:
				Time.timeScale = 1;
				Application.LoadLevel(Application.loadedLevel);
				break;
			case 2:
				Time.timeScale = 1;
				pausePanel.SetActive(false);
				break;
			//to menu
			case 3:
				Time.timeScale = 1;
				Application.LoadLevel(0);
				break;
		}
	}

	public void MusicAndSound(int index){
		switch(index){
			case 0:
			//music
			if(PlayerPrefs.GetInt("music") == 0){
				PlayerPrefs.SetInt("music", 1);
				UIManager.instance.SetMusicSpr(musicSpr[0]);
				Audio.instance.source2.mute = true;
			}else if(PlayerPrefs.GetInt("music") == 1){
				PlayerPrefs.SetInt("music", 0);
				UIManager.instance.SetMusicSpr(musicSpr[1]);
				Audio.instance.source2.mute = false;
			}
			break;
			case 1:
			//sound
			if(PlayerPrefs.GetInt("sound") == 0){
				PlayerPrefs.SetInt("sound", 1);
				UIManager.instance.SetSoundSpr(soundSpr[0]);
				Audio.instance.source.mute = true;
			}else if(PlayerPrefs.GetInt("sound") == 1){
				PlayerPrefs.SetInt("sound", 0);
				UIManager.instance.SetSoundSpr(soundSpr[1]);
				Audio.instance.source.mute = false;
			}
			break;
		}
	}
}
