/*
 * Tests fighting in the battle scene with the Play harness: Deploy fills the mana bar, deals Card3
 * a unit and drags it onto the field, and Units picks the units with a given index. Tests then
 * steer units with press and release commands, set health or kill counters directly to reach a
 * state quickly, and use WaitUntil to run the game in tenth-second steps until a hit, heal, win or
 * loss shows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FightTests : Play
{
    public FightTests() => PlayerPrefs.SetInt("Tutorial", 1);

    /// <summary>Deploys a unit by dragging a card dealt that unit, with the mana bar filled first.</summary>
    static void Deploy(string kind, int level, int x, int y)
    {
        // CheckMana runs after the bar is set so the cards are updated from the full bar before
        // the drag, which lets each Deploy follow another at once.
        Get<Image>("ManaBar").fillAmount = 1;
        UIManager.instance.CheckMana();
        Deal("Card3", kind, level);
        Run($"drag Card3 Background {x} {y}");
    }

    /// <summary>
    /// Index 2 selects witches in these tests: Units(2) counts the five witches of the merge test
    /// and leaves the swordsman out.
    /// </summary>
    static PlayerController[] Units(int index) => Object.FindObjectsOfType<PlayerController>().Where(p => p.index == index).ToArray();

    [Fact]
    public void PressingOnAUnitAndReleasingElsewhereWalksItThere()
    {
        Start(1);
        Run("wait 0.5");
        Deploy("witch", 0, 700, 360);
        // Pressing on the witch and releasing elsewhere starts its move animation; after a second
        // it stands at the release point, settled on layer 9.
        Run("press 700 360", "release 844 432");
        var witch = Units(2).Single();
        Assert.Equal("witch0move", witch.anim.state);
        Run("wait 1");
        Assert.Equal(204 / 72f, witch.transform.position.x, 3);
        Assert.Equal(1, witch.transform.position.y, 3);
        Assert.False(witch.beingMoved);
        Assert.Equal(9, witch.gameObject.layer);
        Run("press 844 432", "release 700 360", "press 300 600", "release 300 600", "wait 1");
        Assert.False(witch.beingMoved);
    }

    [Fact]
    public void PressingOnTheCastleAndReleasingElsewhereLeavesItAndTheFightAsTheyWere()
    {
        Start(1);
        Run("wait 0.5");
        int layer = Find("Castle").layer;
        Run("press 100 360");
        Assert.False(Find("SelectedArrow").activeSelf);
        Run("release 900 360", "wait 0.1");
        Assert.Equal(layer, Find("Castle").layer);
        Deploy("witch", 0, 1100, 360);
        var witch = Units(2).Single();
        // A witch deployed near the right edge must be attacked and the castle later hit, with no
        // exception text in the printed output.
        WaitUntil(() => witch.beingAttack, 30);
        WaitUntil(() => Castle.instance.health < 1, 60);
        Assert.DoesNotContain("Exception", Said);
    }

    [Fact]
    public void ReleasingOnAUnitOfTheSameKindAndLevelMergesThem()
    {
        Start(1);
        Run("wait 0.5");
        Deploy("witch", 0, 500, 360);
        Deploy("witch", 0, 700, 360);
        // Two level 0 witches merge into one level 1 witch whose root and current health are both
        // 2, leaving one unit fielded.
        Run("press 500 360", "release 700 360");
        var witch = Units(2).Single();
        Assert.Equal((1, 2f, 2f), (witch.unitLevel, witch.rootHealth, witch.currentHealth));
        Assert.Equal("Unit: 1/4", Text("UnitText"));
        Assert.True(Find("MergeEffect").activeSelf);
    }

    [Fact]
    public void UnitsOfAnotherKindOrLevelOrAtLevelTwoAreNotMerged()
    {
        // Level index 8 allows 6 units, so all six deploys land; each pair differs in kind or
        // level or is at level 2, so none merge.
        Start(1, level: 8);
        Run("wait 0.5");
        Deploy("witch", 0, 500, 200);
        Deploy("sword", 0, 700, 200);
        Deploy("witch", 0, 500, 360);
        Deploy("witch", 1, 700, 360);
        Deploy("witch", 2, 500, 520);
        Deploy("witch", 2, 700, 520);
        Run("press 500 200", "release 700 200", "press 500 360", "release 700 360", "press 500 520", "release 700 520");
        Assert.Equal("Unit: 6/6", Text("UnitText"));
        // Units(2) finds five witches with levels 0, 0, 1, 2 and 2, and only two of them are still
        // walking afterwards.
        Assert.Equal(new[] { 0, 0, 1, 2, 2 }, Units(2).Select(u => u.unitLevel).OrderBy(l => l));
        Assert.Equal(new[] { "witch0move", "witch2move" }, Units(2).Where(u => u.beingMoved).Select(u => u.anim.state).OrderBy(s => s));
    }

    [Fact]
    public void AnArcherShootsAndItsArrowTakesTheArcherUpgradesDamageOnce()
    {
        PlayerPrefs.SetInt("archerlevel", 3);
        Start(1);
        Run("wait 0.5");
        Deploy("archer", 0, 1000, 360);
        var goblin = Get<EnemyController>("goblin0");
        WaitUntil(() => goblin.curretnHealth < 1, 30);
        // The first drop below 1 ends the wait, so health 0.55 shows a single arrow dealing 0.45
        // at archer level 3.
        Assert.Equal(1 - 0.45f, goblin.curretnHealth, 4);
    }

    [Fact]
    public void SwordsmenChaseAndStrikeWithTheSwordUpgradesDamage()
    {
        PlayerPrefs.SetInt("swordlevel", 2);
        Start(1);
        Run("wait 0.5");
        Deploy("sword", 0, 1100, 360);
        var goblin = Get<EnemyController>("goblin0");
        WaitUntil(() => goblin.curretnHealth < 1, 40);
        Assert.Equal(1 - 0.4f, goblin.curretnHealth, 4);
    }

    [Fact]
    public void WitchesHealAWoundedUnitByTheWitchUpgradesShare()
    {
        PlayerPrefs.SetInt("witchlevel", 2);
        Start(1);
        Run("wait 0.5");
        Deploy("sword", 0, 700, 300);
        var sword = Get<PlayerController>("sword0");
        sword.currentHealth = 0.5f;
        Deploy("witch", 0, 700, 420);
        WaitUntil(() => sword.currentHealth != 0.5f, 5);
        // At witch level 2 a heal multiplies health by 1.3: 0.5 becomes 0.65.
        Assert.Equal(0.5f * 1.3f, sword.currentHealth, 4);
        // The first swordsman is restored to full so the next heal must reach the second one;
        // WaitUntil fails the test if its health has not changed within 5 seconds.
        sword.currentHealth = sword.rootHealth;
        Deploy("sword", 0, 500, 420);
        var other = Get<PlayerController>("sword1");
        other.currentHealth = 0.5f;
        WaitUntil(() => other.currentHealth != 0.5f, 5);
    }

    [Fact]
    public void AnEquippedHeroFightsTheMonsters()
    {
        PlayerPrefs.SetInt("hero0", 1);
        PlayerPrefs.SetInt("usehero0", 1);
        Start(1);
        var goblin = Get<EnemyController>("goblin0");
        WaitUntil(() => goblin.curretnHealth < 1, 60);
        // The bought and equipped hero alone brings the goblin from 1 to 0.8 within 60 seconds.
        Assert.Equal(0.8f, goblin.curretnHealth, 4);
    }

    [Fact]
    public void MonstersWalkLeftAndStrikeTheCastleOnContact()
    {
        Start(1);
        Run("wait 3.2");
        var goblin = Find("goblin0");
        float x = goblin.transform.position.x;
        Run("wait 1");
        Assert.True(goblin.transform.position.x < x);
        WaitUntil(() => Castle.instance.health < 1, 60);
        Assert.Equal(0.95f, Get<Image>("CastleHealthBar").fillAmount, 4);
        Assert.Equal("enemy0attack", Get<Animator>("goblin0").state);
    }

    [Fact]
    public void EachMonsterClaimsOneUnitOnly()
    {
        Start(1, level: 1);
        Run("wait 0.5");
        Deploy("witch", 0, 1100, 360);
        Run("wait 7");
        Assert.True(Find("goblin1").activeSelf);
        Assert.True(Units(2).Single().beingAttack);
        // With goblin1 also out and one witch on the field, exactly one active enemy targets the
        // witch, named Witch(Clone).
        Assert.Single(ObjectPooling.instance.enemy, e => e.activeSelf && e.GetComponent<EnemyController>().targetName == "Witch(Clone)");
    }

    [Fact]
    public void TheEnemyWitchHealsAWoundedMonsterAndBossesHaveTenHealth()
    {
        Start(1, level: 4);
        Run("wait 3.2");
        Assert.Equal(10, Object.FindObjectsOfType<EnemyController>().Single(e => e.index == 3).curretnHealth);
        WaitUntil(() => Find("enemyWitch").activeSelf, 15);
        var goblin = Get<EnemyController>("goblin0");
        goblin.curretnHealth = 0.5f;
        WaitUntil(() => goblin.curretnHealth != 0.5f, 10);
        Assert.Equal(0.75f, goblin.curretnHealth, 4);
        // The goblin is set back to full so the enemy witch's next heal must go to the wounded
        // shieldman.
        goblin.curretnHealth = 1;
        var shieldman = Get<EnemyController>("sheildman0");
        shieldman.curretnHealth = 0.5f;
        WaitUntil(() => shieldman.curretnHealth != 0.5f, 10);
    }

    [Fact]
    public void AMonsterWhoseHealthReachesZeroDiesAndCountsAsAKill()
    {
        Start(1);
        Run("wait 3.2");
        Get<EnemyController>("goblin0").curretnHealth = 0;
        Run("wait 1");
        Assert.False(Find("goblin0").activeSelf);
        Assert.Equal(1, GameManager.instance.totalKill);
    }

    [Fact]
    public void KillingEveryMonsterWinsTheLevelAndNextLevelOpensTheNext()
    {
        Start(1);
        Run("wait 0.5");
        Deploy("archer", 0, 900, 300);
        Deploy("archer", 0, 900, 420);
        Deploy("sword", 0, 1000, 360);
        WaitUntil(() => GameManager.instance.win, 120);
        Assert.Equal(0, Time.timeScale);
        // Winning level index 0 pays 100 coins, unlocks level 1 and stops time; RetryNext then
        // opens level 1, whose first wave has 2 goblins.
        Assert.Equal((100, 1), (PlayerPrefs.GetInt("coin"), PlayerPrefs.GetInt("level")));
        Assert.Equal("Next Level", Text("RetryOrNext"));
        Assert.Contains("AdsControl: an ad would show here", Said);
        Run("wait 1.1");
        Assert.True(Find("NoticeButtons").activeSelf);
        Run("click RetryNext", "wait 0.1");
        Assert.Equal((1, 1f), (Menu.level, Time.timeScale));
        Assert.Equal("Wave: 1/2", Text("WaveText"));
        Assert.Equal(2, GameManager.instance.levels[Menu.level].wave[0].goblin);
    }

    [Fact]
    public void WinningALevelBelowTheHighestUnlocksNothing()
    {
        PlayerPrefs.SetInt("level", 3);
        Start(1);
        Run("wait 3.2");
        // Setting the kill count one short of the total lets the single goblin kill win the level
        // at once.
        GameManager.instance.totalKill = GameManager.instance.totalEnemy - 1;
        Get<EnemyController>("goblin0").curretnHealth = -1;
        Run("wait 1");
        Assert.True(GameManager.instance.win);
        Assert.Equal((100, 3), (PlayerPrefs.GetInt("coin"), PlayerPrefs.GetInt("level")));
    }

    [Fact]
    public void WinningTheLastLevelUnlocksNothingBeyondItAndNextLevelOpensTheMenu()
    {
        PlayerPrefs.SetInt("level", 19);
        Start(1, level: 19);
        Run("wait 3.2");
        GameManager.instance.totalKill = GameManager.instance.totalEnemy - 1;
        Object.FindObjectsOfType<EnemyController>().First().curretnHealth = 0;
        Run("wait 1.1");
        // Level index 19 pays 1050 coins and leaves the stored level at 19; RetryNext then returns
        // to the menu, where all 20 towers show.
        Assert.Equal((1050, 19), (PlayerPrefs.GetInt("coin"), PlayerPrefs.GetInt("level")));
        Run("click RetryNext", "wait 0.1");
        Assert.Equal("1050", Text("Coins"));
        Assert.All(Enumerable.Range(0, 20), i => Assert.True(Find("Tower" + i).activeSelf));
        Assert.DoesNotContain("Exception", Said);
    }

    [Fact]
    public void WhenTheCastleFallsTheLevelIsLostAndRetryReplaysIt()
    {
        Start(1);
        // With no units the castle falls within 150 seconds; its explosion ends and time stops
        // after two more seconds.
        WaitUntil(() => Find("FinishNotice").activeSelf, 150);
        Assert.Equal("Retry", Text("RetryOrNext"));
        Assert.False(Find("Castle").activeSelf);
        Assert.True(Find("CastleExplosion").activeSelf);
        Run("wait 2");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Find("CastleExplosion").activeSelf);
        Assert.True(Find("NoticeButtons").activeSelf);
        Run("click RetryNext", "wait 0.1");
        Assert.Equal((0, 1f), (Menu.level, Time.timeScale));
        Assert.True(Find("Castle").activeSelf);
        Assert.False(GameManager.instance.win);
    }

    [Fact]
    public void LosingTheWholeArmyLosesTheLevel()
    {
        Start(1);
        Run("wait 0.5");
        Deploy("witch", 0, 700, 360);
        // Setting the lost count one short of the army size makes the deployed witch's death
        // exhaust the army and lose the level.
        GameManager.instance.totalKilled = GameManager.instance.armySize[0] - 1;
        Units(2).Single().currentHealth = 0;
        Run("wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find("FinishNotice").activeSelf);
        Assert.Equal(("Retry", "Unit: 0/4"), (Text("RetryOrNext"), Text("UnitText")));
    }
}
