/*
 * Drives the battle scene through the Play harness: each test seeds saved preferences, opens a
 * scene with Start, advances time and input with Run commands, then reads UI text, images, object
 * activity and printed output. Because the constructor marks the tutorial as seen, only the
 * tutorial test opens on a paused battle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests : Play
{
    /// <summary>
    /// The base constructor resets the host first, so this preference is written after the reset
    /// and survives into Start; the tutorial test overrides it with 0.
    /// </summary>
    public BattleTests() => PlayerPrefs.SetInt("Tutorial", 1);

    [Fact]
    public void PlayingShowsTheLoadingScreenAndOpensTheBattleHalfASecondAfterLoading()
    {
        Start(0);
        Run("click SelectLevel 0", "click PlayGame");
        Assert.True(Find("LoadingScreen").activeSelf);
        // The menu scene is still loaded 0.4 seconds after PlayGame and the battle scene is loaded
        // by 0.6, which pins the switch between those two points.
        Run("wait 0.4");
        Assert.Equal(0, Application.loadedLevel);
        Run("wait 0.2");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Contains("Scene 1 \"Battle\" opens", Said);
    }

    [Fact]
    public void TheBattleStartsFromTheUpgradesAndSendsEachKindOfMonsterInTurn()
    {
        // Army size level 2, castle level 4 and level index 9 are expected to start with an army
        // of 12, room for 6 units, 3 waves and castle health 2.
        PlayerPrefs.SetInt("armysizelevel", 2);
        PlayerPrefs.SetInt("castlelevel", 4);
        Start(1, level: 9);
        Run("wait 0.1");
        Assert.Equal(("12", "Unit: 0/6", "Wave: 1/3", "3"), (Text("ArmyText"), Text("UnitText"), Text("WaveText"), Text("CountdownText")));
        Assert.Equal(2, Castle.instance.health);
        Assert.Equal("forest trees", Get<Image>("BackgroundMid").sprite.name);
        // Goblins enter from the right when the three-second countdown ends, shieldmen about five
        // seconds later and the enemy witch five seconds after them.
        Run("wait 3");
        Assert.False(Find("Countdown").activeSelf);
        Assert.True(Find("goblin0").activeSelf);
        Assert.True(Find("goblin0").transform.position.x > 8.5f);
        Assert.Contains(Object.FindObjectsOfType<EnemyController>(), e => e.index == 3);
        Assert.False(Find("sheildman0").activeSelf);
        Run("wait 5");
        Assert.True(Find("sheildman0").activeSelf);
        Assert.False(Find("enemyWitch").activeSelf);
        Run("wait 5");
        Assert.True(Find("enemyWitch").activeSelf);
    }

    [Fact]
    public void WhenEveryMonsterOfAWaveIsKilledTheNextWaveFollowsAfterANewCountdown()
    {
        Start(1);
        Run("wait 3.2");
        // Health below zero kills the only goblin of wave 1, which brings up wave 2 of 2 with a
        // fresh countdown before goblins return.
        Get<EnemyController>("goblin0").curretnHealth = -1;
        Run("wait 1");
        Assert.Equal("Wave: 2/2", Text("WaveText"));
        Assert.True(Find("Countdown").activeSelf);
        Assert.False(Find("goblin0").activeSelf);
        Run("wait 3.2");
        Assert.True(Find("goblin0").activeSelf);
    }

    [Fact]
    public void TutorialPausesOnPageOneUntilSkippedAndIsRememberedAfterThat()
    {
        PlayerPrefs.SetInt("Tutorial", 0);
        Start(1);
        Run("wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find("TutorialPage1").activeSelf);
        Run("click Next");
        Assert.True(Find("TutorialPage2").activeSelf);
        Assert.False(Find("TutorialPage1").activeSelf);
        Run("click Skip");
        Assert.Equal(1, Time.timeScale);
        // Pause 1 and a wait must neither bring back the tutorial nor stop time, which shows the
        // skip was stored.
        Run("click Pause 1", "wait 0.5");
        Assert.False(Find("Tutorial").activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ManaFillsAtItsUpgradeSpeedAndCardsDarkenAndCannotBeDraggedBelowAThird()
    {
        PlayerPrefs.SetInt("manalevel", 2);
        Start(1);
        Run("wait 0.5");
        Assert.Equal(31 * 0.003f, Get<Image>("ManaBar").fillAmount, 4);
        // Below a third of the bar the card stops taking raycasts and its red channel is 0, so the
        // drag is refused.
        Assert.False(Get<Image>("Card3").raycastTarget);
        Assert.Equal(0, Get<Image>("Card3").color.r);
        Run("drag Card3 Background 700 360");
        Assert.Contains("Card3 cannot be dragged", Said);
        Assert.Equal("Unit: 0/4", Text("UnitText"));
        Run("wait 1.2");
        Assert.True(Get<Image>("Card3").raycastTarget);
        Assert.Equal(1, Get<Image>("Card3").color.r);
    }

    [Fact]
    public void DraggingACardOntoTheFieldSpawnsItsUnitOfItsLevelAtThePointer()
    {
        Start(1);
        Run("wait 3");
        // A level 1 archer card must spawn a level 1 archer with root health 2 at the drop point,
        // with the position compared to three places.
        Deal("Card3", "archer", 1);
        float mana = Get<Image>("ManaBar").fillAmount;
        Run("drag Card3 Background 700 360");
        var archer = Get<PlayerController>("archer0");
        Assert.True(archer.gameObject.activeSelf);
        Assert.Equal((1, 2f), (archer.unitLevel, archer.rootHealth));
        Assert.Equal(60 / 72f, archer.transform.position.x, 3);
        Assert.Equal(0, archer.transform.position.y, 3);
        Assert.Equal(("Unit: 1/4", "7"), (Text("UnitText"), Text("ArmyText")));
        Assert.Equal(mana - 0.3f + 0.002f, Get<Image>("ManaBar").fillAmount, 3);
        // After a drop the card returns to (80, 320, 0) at level 0 with a level 0 picture.
        Assert.Equal(0, Get<UnitManager>("Card3").unitLevel);
        Assert.EndsWith("0", Get<Image>("Card3").sprite.name);
        Assert.Equal(new Vector3(80, 320, 0), Find("Card3").transform.position);
    }

    [Fact]
    public void ADropOutsideTheFieldSpawnsNothingAndAFullFieldOrAnEmptyArmyIsAnnounced()
    {
        PlayerPrefs.SetInt("manalevel", 9);
        Start(1);
        // Drops at x 100 and at y 700 land off the field, so no unit spawns.
        Run("wait 1", "drag Card3 Background 100 360", "drag Card3 Background 700 700");
        Assert.Equal("Unit: 0/4", Text("UnitText"));
        foreach (var y in new[] { 200, 300, 400, 500 })
        {
            Deal("Card3", "witch");
            Run("drag Card3 Background 700 " + y, "wait 1");
        }
        Assert.Equal("Unit: 4/4", Text("UnitText"));
        Run("drag Card3 Background 700 250");
        Assert.Equal("unitlimit", Get<Animator>("UnitLimitNotice").state);
        Assert.Equal(("Unit: 4/4", "4"), (Text("UnitText"), Text("ArmyText")));
        // Zeroing both counters frees the field but leaves no army, so the same drop now plays the
        // army empty notice instead.
        GameManager.instance.unitInBattle = 0;
        GameManager.instance.totalUnit = 0;
        Run("drag Card3 Background 700 250");
        Assert.Equal("totallimit", Get<Animator>("ArmyEmptyNotice").state);
        Assert.Equal("Unit: 4/4", Text("UnitText"));
    }

    [Fact]
    public void DroppingACardOnACardWithTheSamePictureRaisesThatCardsLevel()
    {
        Start(1);
        Run("wait 3");
        Deal("Card3", "sword");
        Deal("Card4", "sword");
        Deal("Card5", "witch");
        Run("drag Card3 Slot4 80 220");
        Assert.Equal((1, "sword1"), (Get<UnitManager>("Card4").unitLevel, Get<Image>("Card4").sprite.name));
        Assert.Equal("Unit: 0/4", Text("UnitText"));
        Assert.Equal(Find("Slot3").transform, Find("Card3").transform.parent);
        Deal("Card3", "sword");
        // A sword dropped on the witch card changes nothing, and a level 0 sword no longer matches
        // the level 1 sword picture, so Card4 stays at 1.
        Run("drag Card3 Slot5 80 120", "drag Card3 Slot4 80 220");
        Assert.Equal((0, "witch0"), (Get<UnitManager>("Card5").unitLevel, Get<Image>("Card5").sprite.name));
        Assert.Equal(1, Get<UnitManager>("Card4").unitLevel);
    }

    [Fact]
    public void PauseStopsTimeAndItsButtonsResumeRestartAndLeave()
    {
        Start(1);
        // While paused the countdown holds at 3 through a full second; after Pause 2 resumes, one
        // more second takes it to 2.
        Run("wait 0.5", "click Pause 0", "wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find("PausePanel").activeSelf);
        Assert.Contains("AdsControl: an ad would show here", Said);
        Assert.Equal("3", Text("CountdownText"));
        Run("click Pause 2", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Find("PausePanel").activeSelf);
        Assert.Equal("2", Text("CountdownText"));
        Run("click Pause 3", "wait 0.1");
        Assert.Equal(0, Application.loadedLevel);
        Start(1);
        Run("wait 1", "click ToMenu", "wait 0.1");
        Assert.Equal(0, Application.loadedLevel);
        Assert.False(Get<AudioSource>("Music").isPlaying);
    }

    [Fact]
    public void MusicAndSoundTogglesSwitchTheirPictureAndSourceAndAreRemembered()
    {
        Start(1);
        Run("wait 0.1");
        Assert.Equal(("music on", "sound on"), (Get<Image>("MusicButton").sprite.name, Get<Image>("SoundButton").sprite.name));
        Run("click MusicAndSound 0", "click MusicAndSound 1");
        Assert.Equal(("music off", "sound off"), (Get<Image>("MusicButton").sprite.name, Get<Image>("SoundButton").sprite.name));
        Assert.True(Get<AudioSource>("Music").mute && Get<AudioSource>("Sound").mute);
        Run("click MusicAndSound 0");
        Assert.False(Get<AudioSource>("Music").mute);
        // Pause 1 and a short wait keep music on and sound off, so the toggles are stored rather
        // than reset.
        Run("click Pause 1", "wait 0.1");
        Assert.Equal(("music on", "sound off"), (Get<Image>("MusicButton").sprite.name, Get<Image>("SoundButton").sprite.name));
    }
}
