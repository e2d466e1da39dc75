/*
 * Drives the main menu: the level map, the battle info popup, the army upgrade and hero panels,
 * the shop, the credits and the async load of the game scene. All progress is kept in PlayerPrefs:
 * coin, the highest unlocked level, six upgrade levels capped at 9, a bought flag per hero
 * ("heroN") and the equipped hero ("useheroN"). Awake runs the loaders so each panel shows saved
 * state. Every purchase writes PlayerPrefs first and then reruns the matching loaders to refresh
 * the UI. Panels slide in to the origin with iTween and slide back out through Exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    public ScrollRect bgScroll;
    /// <summary>
    /// Zero-based index of the chosen level, set by SelectLevel. Being static, it keeps its value
    /// after LoadNewGameMenu switches scenes.
    /// </summary>
    public static int level;
    /// <summary>
    /// Shown behind each sliding panel; Exit hides it again.
    /// </summary>
    public GameObject transparentPanel;

    #region Credit
    [Header("Credit")]
    public GameObject creditPanel;
    #endregion

    #region RoadMap
    [Header("road map")]
    public GameObject roadMap;
    public GameObject smallPanel;
    #endregion

    #region Button Start image
    [Header("start button")]
    public Sprite startBtn;
    public Image startBtnImg;
    #endregion

    #region Battle Info
    [Header("Battle Info")]
    public GameObject battleInfo;
    public Text levelText;
    public Text coinReward;
    /// <summary>
    /// One slot per hero index. Its Length bounds the hero loops in LoadBattleHero, EquipHero and
    /// LoadEqipedHero, so heroSprite and equipBtn need at least as many entries.
    /// </summary>
    public Image[] heroCanEquip;
    public Sprite heroAvatar;
    public GameObject[] equipBtn;
    /// <summary>
    /// Indexed by level, so it needs one entry per selectable level.
    /// </summary>
    public int[] reward;
    public Image mapAvatar;
    /// <summary>
    /// One sprite per block of five levels; SetMapAvatar picks among four.
    /// </summary>
    public Sprite[] MapAvatarSpr;
    #endregion

    #region Army Upgrade
    // 0: castle health
    // 1: army size
    // 2: mana regeneration
    // 3: sword attack
    // 4: archer attack
    // 5: witch attack
    [Header("Army Upgrade")]
    [Space(10)]
    private int upgradeType;
    /// <summary>
    /// Hidden by SetCostUpgrade and Upgrade once the selected stat reaches level 9.
    /// </summary>
    public GameObject upgradeButton;
    public GameObject updatePanel;
    public Image[] upgradeBorder;
    public Image[] upgradeBorderLight;
    public Text upgradeInfo;
    /// <summary>
    /// Indexed by upgrade type, in the same order as upgradeBorderLight.
    /// </summary>
    public string[] textInfor;
    public Sprite upgraded;
    /// <summary>
    /// Level pips. LoadUpgrade takes this array's Length as the bound for all six pip arrays, so
    /// each of them must be at least this long.
    /// </summary>
    public Image[] castleHpLevel;
    /// <summary>
    /// Entry i is the price of going from level i to i+1, so indexes 0 to 8 are read while the
    /// level is below 9; the other five cost arrays follow the same rule.
    /// </summary>
    public int[] castleCost;
    public Image[] armySizeLevel;
    public int[] armysizeCost;
    public Image[] manaLevel;
    public int[] manaCost;
    public Image[] swordLevel;
    public int[] swordCost;
    public Image[] archerLevel;
    public int[] archerCost;
    public Image[] witchLevel;
    public int[] witchCost;
    public Text costUpgrade;
    #endregion

    #region Hero upgrade
    [Header("Hero upgrade")]
    private int heroType;
    public GameObject heroPanel;
    public Hero[] hero;
    public Text heroCost;
    public GameObject buyHeroBtn;
    public Text health, attack, armor, speed;
    public Sprite[] heroSprite;
    public Image _heroAvatar;
    public Image[] heroBorder;
    public Text heroName;
    public string[] names;
    #endregion

    #region Shop
    [Header("Shop")]
    public GameObject shopPanel;
    #endregion

    #region Map level show
    [Header("Map level show")]
    public GameObject[] towerLevel;
    #endregion

    #region Coin
    [Header("Coin")]
    public Text coinsText;
    #endregion

    # region Loading Scene
    [Header("Loading Screen")]
    AsyncOperation ao;
    public GameObject Loadingscreen;
    #endregion
    /// <summary>
    /// UpgradeInfo(0) selects the castle upgrade and shows its price. heroType starts at 0, so
    /// LoadHeroInfo shows hero 0 before SelectHero(0) sets the avatar, name and border.
    /// </summary>
    void Awake()
    {
        ShowLevelUnlocked();
        UpgradeInfo(0);
        LoadUpgrade();
        LoadHeroStatus(0);
        LoadHeroInfo();
        LoadEqipedHero();
        SelectHero(0);
        SetCoinText();
    }

    void ScrollAgain()
    {
        bgScroll.enabled = true;
    }

    /// <summary>
    /// The loop is inclusive: a saved level of 2 activates towers 0, 1 and 2, and a fresh save
    /// shows tower 0. towerLevel must therefore be longer than the highest saved level.
    /// </summary>
    public void ShowLevelUnlocked()
    {
        for (int i = 0; i <= PlayerPrefs.GetInt("level"); i++)
        {
            towerLevel[i].SetActive(true);
        }
    }

    /// <summary>
    /// Pressing D wipes every saved key: coins, upgrades, bought and equipped heroes, and unlocked
    /// levels. The menu UI is not redrawn until the loaders run again.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.D))
        {
            PlayerPrefs.DeleteAll();
        }
    }

    /// <summary>
    /// Switches the second audio source to the second background clip, looped, then opens the road
    /// map.
    /// </summary>
    public void ToLevelSelect()
    {
        Audio.instance.source2.clip = Audio.instance.bgAudio[1];
        Audio.instance.source2.Play();
        Audio.instance.source2.loop = true;

        roadMap.SetActive(true);
        smallPanel.SetActive(true);
    }

    /// <summary>
    /// level must be assigned first, because SetBattleInfo and SetMapAvatar both read it.
    /// </summary>
    public void SelectLevel(int currentLevel)
    {
        level = currentLevel;
        SetBattleInfo();
        LoadBattleHero();
        SetMapAvatar();
        battleInfo.SetActive(true);
    }

    public void PlayGame()
    {
        Audio.instance.source2.Stop();
        LoadNewGameMenu();
    }

    public void SetCoinText()
    {
        coinsText.text = PlayerPrefs.GetInt("coin").ToString();
    }
    /// <summary>
    /// Slides the panel to the world origin over 0.4 s with overshoot easing; Exit(0) slides it
    /// back.
    /// </summary>
    public void ArmyUpgrade()
    {
        transparentPanel.SetActive(true);
        iTween.MoveTo(updatePanel, iTween.Hash("position", new Vector3(0, 0, 0), "time", 0.4f, "easeType", iTween.EaseType.easeOutBack));
    }

    /// <summary>
    /// upgradeType is set before SetCostUpgrade because that switch reads it. Only the border at
    /// index is lit and its text shown; an index outside the array lights none and leaves the text
    /// as it was.
    /// </summary>
    public void UpgradeInfo(int index)
    {
        upgradeType = index;
        SetCostUpgrade();
        for (int i = 0; i < upgradeBorderLight.Length; i++)
        {
            if (i == index)
            {
                upgradeBorderLight[i].gameObject.SetActive(true);
                upgradeInfo.text = textInfor[i];
            }
            else
            {
                upgradeBorderLight[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The outer j runs from 0 to Length inclusive, so a saved level equal to Length still matches.
    /// For each stat whose saved level equals j, the last j pips get the upgraded sprite. With 9
    /// pips and level 3, i runs 9, 8, 7 and fills pips 8, 7 and 6. Pips are only ever set, never
    /// reset, so a lower saved level leaves earlier pips filled until the scene reloads.
    /// </summary>
    public void LoadUpgrade()
    {
        for (int j = 0; j <= castleHpLevel.Length; j++)
        {
            if (PlayerPrefs.GetInt("castlelevel") == j)
            {
                for (int i = castleHpLevel.Length; i > castleHpLevel.Length - j; i--)
                {
                    castleHpLevel[i - 1].sprite = upgraded;
                }
            }
            if (PlayerPrefs.GetInt("armysizelevel") == j)
            {
                for (int i = castleHpLevel.Length; i > castleHpLevel.Length - j; i--)
                {
                    armySizeLevel[i - 1].sprite = upgraded;
                }
            }
            if (PlayerPrefs.GetInt("manalevel") == j)
            {
                for (int i = castleHpLevel.Length; i > castleHpLevel.Length - j; i--)
                {
                    manaLevel[i - 1].sprite = upgraded;
                }
            }
            if (PlayerPrefs.GetInt("swordlevel") == j)
            {
                for (int i = castleHpLevel.Length; i > castleHpLevel.Length - j; i--)
                {
                    swordLevel[i - 1].sprite = upgraded;
                }
            }
            if (PlayerPrefs.GetInt("archerlevel") == j)
            {
                for (int i = castleHpLevel.Length; i > castleHpLevel.Length - j; i--)
                {
                    archerLevel[i - 1].sprite = upgraded;
                }
            }
            if (PlayerPrefs.GetInt("witchlevel") == j)
            {
                for (int i = castleHpLevel.Length; i > castleHpLevel.Length - j; i--)
                {
                    witchLevel[i - 1].sprite = upgraded;
                }
            }
        }
    }

    /// <summary>
    /// Shows the price of the next step for the selected stat. At level 4 it shows cost[4]; at
    /// level 9 or more the upgrade button is hidden instead. An upgradeType outside 0 to 5 changes
    /// nothing.
    /// </summary>
    public void SetCostUpgrade()
    {
        switch (upgradeType)
        {
            case 0:
                if (PlayerPrefs.GetInt("castlelevel") < 9)
                {
                    // Brings the button back after it was hidden for another stat that had reached
                    // the cap.
                    if (!upgradeButton.activeInHierarchy)
                    {
                        upgradeButton.SetActive(true);
                    }
                    costUpgrade.text = castleCost[PlayerPrefs.GetInt("castlelevel")].ToString();
                }
                else
                {
                    upgradeButton.SetActive(false);
                }
                break;
            case 1:
                if (PlayerPrefs.GetInt("armysizelevel") < 9)
                {
                    if (!upgradeButton.activeInHierarchy)
                    {
                        upgradeButton.SetActive(true);
                    }
                    costUpgrade.text = armysizeCost[PlayerPrefs.GetInt("armysizelevel")].ToString();
                }
                else
                {
                    upgradeButton.SetActive(false);
                }
                break;
            case 2:
                if (PlayerPrefs.GetInt("manalevel") < 9)
                {
                    if (!upgradeButton.activeInHierarchy)
                    {
                        upgradeButton.SetActive(true);
                    }
                    costUpgrade.text = manaCost[PlayerPrefs.GetInt("manalevel")].ToString();
                }
                else
                {
                    upgradeButton.SetActive(false);
                }
                break;
            case 3:
                if (PlayerPrefs.GetInt("swordlevel") < 9)
                {
                    if (!upgradeButton.activeInHierarchy)
                    {
                        upgradeButton.SetActive(true);
                    }
                    costUpgrade.text = swordCost[PlayerPrefs.GetInt("swordlevel")].ToString();
                }
                else
                {
                    upgradeButton.SetActive(false);
                }
                break;
            case 4:
                if (PlayerPrefs.GetInt("archerlevel") < 9)
                {
                    if (!upgradeButton.activeInHierarchy)
                    {
                        upgradeButton.SetActive(true);
                    }
                    costUpgrade.text = archerCost[PlayerPrefs.GetInt("archerlevel")].ToString();
                }
                else
                {
                    upgradeButton.SetActive(false);
                }
                break;
            case 5:
                if (PlayerPrefs.GetInt("witchlevel") < 9)
                {
                    if (!upgradeButton.activeInHierarchy)
                    {
                        upgradeButton.SetActive(true);
                    }
                    costUpgrade.text = witchCost[PlayerPrefs.GetInt("witchlevel")].ToString();
                }
                else
                {
                    upgradeButton.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// A purchase needs strictly more coins than the price: 500 coins against a cost of 500 is
    /// refused. The level is raised first, so the coin deduction reads cost[level - 1], which is
    /// the price that was shown. Example: level 2, cost[2] = 300, 1000 coins gives level 3 and 700
    /// coins, and SetCostUpgrade then shows cost[3].
    /// </summary>
    public void Upgrade()
    {
        switch (upgradeType)
        {
            case 0:
                if (PlayerPrefs.GetInt("coin") > castleCost[PlayerPrefs.GetInt("castlelevel")])
                {
                    // Caps the stat at 9; at the cap the coins are kept and only the pips are
                    // redrawn.
                    if (PlayerPrefs.GetInt("castlelevel") <= 8)
                    {
                        PlayerPrefs.SetInt("castlelevel", PlayerPrefs.GetInt("castlelevel") + 1);
                        PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") - castleCost[PlayerPrefs.GetInt("castlelevel") - 1]);
                        SetCostUpgrade();
                        if (PlayerPrefs.GetInt("castlelevel") == 9)
                        {
                            upgradeButton.SetActive(false);
                        }
                    }
                    LoadUpgrade();
                }
                break;
            case 1:
                if (PlayerPrefs.GetInt("coin") > armysizeCost[PlayerPrefs.GetInt("armysizelevel")])
                {
                    if (PlayerPrefs.GetInt("armysizelevel") <= 8)
                    {
                        PlayerPrefs.SetInt("armysizelevel", PlayerPrefs.GetInt("armysizelevel") + 1);
                        PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") - armysizeCost[PlayerPrefs.GetInt("armysizelevel") - 1]);
                        SetCostUpgrade();
                        if (PlayerPrefs.GetInt("armysizelevel") == 9)
                        {
                            upgradeButton.SetActive(false);
                        }
                    }
                    LoadUpgrade();
                }
                break;
            case 2:
                if (PlayerPrefs.GetInt("coin") > manaCost[PlayerPrefs.GetInt("manalevel")])
                {
                    if (PlayerPrefs.GetInt("manalevel") <= 8)
                    {
                        PlayerPrefs.SetInt("manalevel", PlayerPrefs.GetInt("manalevel") + 1);
                        PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") - manaCost[PlayerPrefs.GetInt("manalevel") - 1]);
                        SetCostUpgrade();
                        if (PlayerPrefs.GetInt("manalevel") == 9)
                        {
                            upgradeButton.SetActive(false);
                        }
                    }
                    LoadUpgrade();
                }
                break;
            case 3:
                if (PlayerPrefs.GetInt("coin") > swordCost[PlayerPrefs.GetInt("swordlevel")])
                {
                    if (PlayerPrefs.GetInt("swordlevel") <= 8)
                    {
                        PlayerPrefs.SetInt("swordlevel", PlayerPrefs.GetInt("swordlevel") + 1);
                        PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") - swordCost[PlayerPrefs.GetInt("swordlevel") - 1]);
                        SetCostUpgrade();
                        if (PlayerPrefs.GetInt("swordlevel") == 9)
                        {
                            upgradeButton.SetActive(false);
                        }
                    }
                    LoadUpgrade();
                }
                break;
            case 4:
                if (PlayerPrefs.GetInt("coin") > archerCost[PlayerPrefs.GetInt("archerlevel")])
                {
                    if (PlayerPrefs.GetInt("archerlevel") <= 8)
                    {
                        PlayerPrefs.SetInt("archerlevel", PlayerPrefs.GetInt("archerlevel") + 1);
                        PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") - archerCost[PlayerPrefs.GetInt("archerlevel") - 1]);
                        SetCostUpgrade();
                        if (PlayerPrefs.GetInt("archerlevel") == 9)
                        {
                            upgradeButton.SetActive(false);
                        }
                    }
                    LoadUpgrade();
                }
                break;
            case 5:
                if (PlayerPrefs.GetInt("coin") > witchCost[PlayerPrefs.GetInt("witchlevel")])
                {
                    if (PlayerPrefs.GetInt("witchlevel") <= 8)
                    {
                        PlayerPrefs.SetInt("witchlevel", PlayerPrefs.GetInt("witchlevel") + 1);
                        PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") - witchCost[PlayerPrefs.GetInt("witchlevel") - 1]);
                        SetCostUpgrade();
                        if (PlayerPrefs.GetInt("witchlevel") == 9)
                        {
                            upgradeButton.SetActive(false);
                        }
                    }
                    LoadUpgrade();
                }
                break;
        }
        // Runs whether or not anything was bought, so the coin label always matches the saved
        // value.
        SetCoinText();
    }

    /// <summary>
    /// Same slide as ArmyUpgrade; Exit(1) slides it back.
    /// </summary>
    public void HeroUpgrade()
    {
        transparentPanel.SetActive(true);
        iTween.MoveTo(heroPanel, iTween.Hash("position", new Vector3(0, 0, 0), "time", 0.4f, "easeType", iTween.EaseType.easeOutBack));
    }

    /// <summary>
    /// A flag of 0 (or an unset key) shows the price and the buy button. A flag of 1 shows
    /// "Purchased" and hides the button. Any other value leaves both unchanged.
    /// </summary>
    public void LoadHeroStatus(int index)
    {
        if (PlayerPrefs.GetInt("hero" + index.ToString()) == 0)
        {
            heroCost.text = hero[index].price.ToString();
            buyHeroBtn.SetActive(true);
        }
        else if(PlayerPrefs.GetInt("hero" + index.ToString()) == 1)
        {
            heroCost.text = "Purchased";
            buyHeroBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Reads heroType, not a parameter, so SelectHero sets heroType before calling this.
    /// </summary>
    public void LoadHeroInfo()
    {
        health.text = hero[heroType].health.ToString();
        armor.text = hero[heroType].armor.ToString();
        attack.text = hero[heroType].attack.ToString();
        speed.text = hero[heroType].speed.ToString();
    }

    /// <summary>
    /// Needs strictly more coins than the price. The bought flag and the coin total are saved
    /// first. The price label, the buy button and the battle slots are then refreshed from those
    /// saved values.
    /// </summary>
    public void BuyHero()
    {
        if(PlayerPrefs.GetInt("coin") > hero[heroType].price)
        {
            PlayerPrefs.SetInt("hero" + heroType.ToString(), 1);
            PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") - hero[heroType].price);
            SetCoinText();
            LoadHeroStatus(heroType);
            LoadBattleHero();
        }
    }    
    
    /// <summary>
    /// All four cases do the same thing. An index outside 0 to 3 still updates the stats, price and
    /// name, but leaves the avatar and borders as they were.
    /// </summary>
    public void SelectHero(int index)
    {
        heroType = index;
        LoadHeroInfo();
        LoadHeroStatus(heroType);
        heroName.text = names[heroType];
        switch (index)
        {
            case 0:
                _heroAvatar.sprite = heroSprite[index];
                for (int i = 0; i < heroBorder.Length; i++)
                {
                    if(i == index)
                    {
                        heroBorder[i].gameObject.SetActive(true);

                    }
                    else
                    {
                        heroBorder[i].gameObject.SetActive(false);
                    }
                }
                break;
            case 1:
                _heroAvatar.sprite = heroSprite[index];
                for (int i = 0; i < heroBorder.Length; i++)
                {
                    if (i == index)
                    {
                        heroBorder[i].gameObject.SetActive(true);

                    }
                    else
                    {
                        heroBorder[i].gameObject.SetActive(false);
                    }
                }
                break;
            case 2:
                _heroAvatar.sprite = heroSprite[index];
                for (int i = 0; i < heroBorder.Length; i++)
                {
                    if (i == index)
                    {
                        heroBorder[i].gameObject.SetActive(true);

                    }
                    else
                    {
                        heroBorder[i].gameObject.SetActive(false);
                    }
                }
                break;
            case 3:
                _heroAvatar.sprite = heroSprite[index];
                for (int i = 0; i < heroBorder.Length; i++)
                {
                    if (i == index)
                    {
                        heroBorder[i].gameObject.SetActive(true);

                    }
                    else
                    {
                        heroBorder[i].gameObject.SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Only bought heroes get their sprite in a battle slot; slots for heroes not bought keep
    /// whatever sprite they already had.
    /// </summary>
    public void LoadBattleHero()
    {
        for (int i = 0; i < heroCanEquip.Length; i++)
        {
            if (PlayerPrefs.GetInt("hero" + i.ToString()) == 1)
            {
                heroCanEquip[i].sprite = heroSprite[i];
            }
        }
    }

    /// <summary>
    /// Does nothing unless the hero is bought. It then writes 1 for this hero and 0 for every other
    /// slot, so at most one hero is equipped.
    /// </summary>
    public void EquipHero(int index)
    {
        if(PlayerPrefs.GetInt("hero"+ index.ToString()) == 1)
        {
            for (int i = 0; i < heroCanEquip.Length; i++)
            {
                if(i == index)
                {
                    PlayerPrefs.SetInt("usehero" + i.ToString() , 1);
                }
                else
                {
                    PlayerPrefs.SetInt("usehero" + i.ToString(), 0);
                }
            }
            LoadEqipedHero();
        }
    }

    /// <summary>
    /// The equipped hero's equip button is hidden and every other slot's button is shown. With
    /// nothing saved, all buttons are shown.
    /// </summary>
    public void LoadEqipedHero()
    {
        for (int i = 0; i < heroCanEquip.Length; i++)
        {
            if(PlayerPrefs.GetInt("usehero" + i.ToString()) == 1)
            {
                equipBtn[i].SetActive(false);
            }
            else
            {
                equipBtn[i].SetActive(true);
            }
        }
    }


    /// <summary>
    /// Same slide as ArmyUpgrade; Exit(2) slides it back.
    /// </summary>
    public void Shop()
    {
        transparentPanel.SetActive(true);
        iTween.MoveTo(shopPanel, iTween.Hash("position", new Vector3(0, 0, 0), "time", 0.4f, "easeType", iTween.EaseType.easeOutBack));
    }
    /// <summary>
    /// Index 0, 1 and 2 add 5000, 10000 and 15000 coins; any other index adds 200. The label is
    /// refreshed afterwards.
    /// </summary>
    public void Purchase(int index)
    {
        switch (index)
        {
            case 0:
                PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") + 5000);
                break;
            case 1:
                PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") + 10000);
                break;
            case 2:
                PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") + 15000);
                break;
            default:
                PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") + 200);
                break;
        }

        SetCoinText();
    }

    /// <summary>
    /// Same load as PlayGame, but without stopping the menu audio.
    /// </summary>
    public void Selectlevel()
    {
        LoadNewGameMenu();
    }

    /// <summary>
    /// The loading screen is activated before the coroutine starts, so it covers the menu while the
    /// scene loads.
    /// </summary>
    void LoadNewGameMenu()
    {
        Loadingscreen.SetActive(true);
        StartCoroutine(LoadlevelwithSLiderBar());
    }
    /// <summary>
    /// Loads build index 1 with activation held back. While activation is disallowed, Unity stops
    /// the reported progress at 0.9, which the equality test catches. The coroutine then waits 0.5
    /// s and allows activation. It yields each frame until isDone.
    /// </summary>
    IEnumerator LoadlevelwithSLiderBar()
    {
        ao = SceneManager.LoadSceneAsync(1);
        ao.allowSceneActivation = false;
        while (!ao.isDone)
        {
            if (ao.progress == 0.9f)
            {
                yield return new WaitForSeconds(0.5f);
                ao.allowSceneActivation = true;
            }
            yield return null;
        }
    }
    public void ToCredit()
    {
        creditPanel.SetActive(true);
    }

    /// <summary>
    /// The transparent panel is hidden for any index, even one that matches no case. Indexes 0 to 2
    /// slide their panel to (0, -10.3, 90) over 0.75 s, 3 hides the battle info and 4 hides the
    /// credits.
    /// </summary>
    public void Exit(int index)
    {
        if (transparentPanel.activeInHierarchy)
        {
            transparentPanel.SetActive(false);
        }
        switch (index)
        {
            case 0:
                iTween.MoveTo(updatePanel, iTween.Hash("position", new Vector3(0, -10.3f, 90f), "time", 0.75f, "easeType", iTween.EaseType.easeInOutBack));
                break;
            case 1:
                iTween.MoveTo(heroPanel, iTween.Hash("position", new Vector3(0, -10.3f, 90f), "time", 0.75f, "easeType", iTween.EaseType.easeInOutBack));
                break;
            case 2:
                iTween.MoveTo(shopPanel, iTween.Hash("position", new Vector3(0, -10.3f, 90f), "time", 0.75f, "easeType", iTween.EaseType.easeInOutBack));
                break;
            case 3:
                battleInfo.SetActive(false);
                break;
            case 4:
                creditPanel.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// level is zero-based, so level 0 shows "Level 1"; the reward comes from the same index.
    /// </summary>
    public void SetBattleInfo()
    {
        levelText.text = "The Mystery Steppe" + " - " + "Level " + (level + 1);
        coinReward.text = "Reward: " + reward[level];
    }

    /// <summary>
    /// Levels 0 to 4 use sprite 0, 5 to 9 sprite 1, 10 to 14 sprite 2, and 15 to 19 sprite 3. A
    /// negative level also takes sprite 0; above 19 the previous sprite stays.
    /// </summary>
    public void SetMapAvatar()
    {
        if(level <= 4)
        {
            mapAvatar.sprite = MapAvatarSpr[0];
        }
        else if(level > 4 && level <= 9)
        {
            mapAvatar.sprite = MapAvatarSpr[1];
        }
        else if (level > 9 && level <= 14)
        {
            mapAvatar.sprite = MapAvatarSpr[2];
        }
        else if (level > 14 && level <= 19)
        {
            mapAvatar.sprite = MapAvatarSpr[3];
        }
    }
}
