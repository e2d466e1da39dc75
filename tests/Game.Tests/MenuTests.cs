/*
 * Tests the menu scene through the Play harness: saved preferences are seeded before Start, panels
 * are opened and closed with click commands, and results are read from UI text, images, object
 * activity, stored preferences and printed output. Upgrades, hero buying and equipping, level
 * selection, the store, credits and save deletion are each covered.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void OpeningTheMenuShowsTheSavedCoinsLevelsUpgradesHeroesAndSettings()
    {
        PlayerPrefs.SetInt("coin", 250);
        PlayerPrefs.SetInt("level", 2);
        PlayerPrefs.SetInt("castlelevel", 3);
        PlayerPrefs.SetInt("hero1", 1);
        PlayerPrefs.SetInt("usehero1", 1);
        PlayerPrefs.SetInt("music", 1);
        Start(0);
        Run("wait 0.1");
        Assert.Equal("250", Text("Coins"));
        // Stored level 2 shows towers 0 to 2 and hides tower 3, and castle level 3 marks three of
        // its nine pips.
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(0, 4).Select(i => Find("Tower" + i).activeSelf));
        Assert.Equal(3, Enumerable.Range(0, 9).Count(i => Get<Image>("CastlePip" + i).sprite.name == "pip upgraded"));
        Assert.Equal("Castle health", Text("UpgradeInfo"));
        Assert.Equal("Knight", Text("HeroName"));
        Assert.False(Find("EquipButton1").activeSelf);
        Assert.True(Find("EquipButton0").activeSelf);
        // A stored music value of 1 opens with music muted, while sound, with no stored value, is
        // not muted.
        Assert.True(Get<AudioSource>("Music").mute);
        Assert.False(Get<AudioSource>("Sound").mute);
    }

    [Fact]
    public void ChoosingALevelPlaysTheRoadMapMusicAndShowsItsBattleInfo()
    {
        PlayerPrefs.SetInt("hero2", 1);
        Start(0);
        // SelectLevel 6 shows Level 7, as the index is zero-based; the unbought hero 0 shows a
        // locked picture.
        Run("click ToLevelSelect", "click SelectLevel 6");
        Assert.True(Find("RoadMap").activeSelf);
        Assert.Equal("road map music", Get<AudioSource>("Music").clip.name);
        Assert.True(Get<AudioSource>("Music").isPlaying);
        Assert.Equal("The Mystery Steppe - Level 7", Text("LevelText"));
        Assert.Equal("Reward: 400", Text("CoinReward"));
        Assert.Equal("map forest", Get<Image>("MapAvatar").sprite.name);
        Assert.Equal("berserker", Get<Image>("HeroCanEquip2").sprite.name);
        Assert.Equal("locked hero", Get<Image>("HeroCanEquip0").sprite.name);
        Run("click Exit 3");
        Assert.False(Find("BattleInfo").activeSelf);
    }

    [Fact]
    public void AnUpgradeSpendsCoinsRaisesItsLevelAndMarksAPip()
    {
        PlayerPrefs.SetInt("coin", 500);
        Start(0);
        Run("click ArmyUpgrade", "wait 0.5");
        // The panel sits at the origin half a second after opening and slides to y -10.3 a second
        // after Exit 0.
        Assert.Equal(Vector3.zero, Find("UpgradePanel").transform.position);
        Run("click UpgradeInfo 4");
        Assert.Equal("Archer attack", Text("UpgradeInfo"));
        Assert.Equal("100", Text("UpgradeCost"));
        // The archer upgrade costs 100 at level 0: 500 coins become 400, the level becomes 1 and
        // the next cost reads 200.
        Run("click Upgrade");
        Assert.Equal(1, PlayerPrefs.GetInt("archerlevel"));
        Assert.Equal("400", Text("Coins"));
        Assert.Equal("200", Text("UpgradeCost"));
        Assert.Equal("pip upgraded", Get<Image>("ArcherPip8").sprite.name);
        Run("click Exit 0", "wait 1");
        Assert.Equal(-10.3f, Find("UpgradePanel").transform.position.y, 3);
    }

    [Fact]
    public void AnUpgradeNeedsMoreCoinsThanItsCostAndEndsAtLevelNine()
    {
        PlayerPrefs.SetInt("coin", 100);
        PlayerPrefs.SetInt("swordlevel", 8);
        Start(0);
        // Upgrades need more coins than the cost, so with 100 coins the castle upgrade shown by
        // default is refused and nothing is spent.
        Run("click Upgrade");
        Assert.Equal(0, PlayerPrefs.GetInt("castlelevel"));
        Assert.Equal("100", Text("Coins"));
        PlayerPrefs.SetInt("coin", 5000);
        Run("click UpgradeInfo 3");
        Assert.Equal("900", Text("UpgradeCost"));
        // Sword level 8 costs 900, so 5000 coins fall to 4100; at level 9 the upgrade button hides
        // until another upgrade is chosen.
        Run("click Upgrade");
        Assert.Equal(9, PlayerPrefs.GetInt("swordlevel"));
        Assert.Equal(4100, PlayerPrefs.GetInt("coin"));
        Assert.False(Find("UpgradeButton").activeSelf);
        Run("click UpgradeInfo 0");
        Assert.True(Find("UpgradeButton").activeSelf);
    }

    [Fact]
    public void ABoughtHeroIsEquippedAloneAndFightsInTheBattle()
    {
        PlayerPrefs.SetInt("coin", 2500);
        PlayerPrefs.SetInt("hero0", 1);
        PlayerPrefs.SetInt("usehero0", 1);
        Start(0);
        Run("click HeroUpgrade", "wait 0.5", "click SelectHero 1");
        Assert.Equal(Vector3.zero, Find("HeroPanel").transform.position);
        Assert.Equal(("Paladin", "2000", "12"), (Text("HeroName"), Text("HeroCost"), Text("HeroHealth")));
        Assert.Equal("paladin", Get<Image>("HeroAvatar").sprite.name);
        // Buying the Paladin for 2000 leaves 500 of 2500 coins and hides the buy button.
        Run("click BuyHero");
        Assert.Equal(("Purchased", "500"), (Text("HeroCost"), Text("Coins")));
        Assert.False(Find("BuyHeroButton").activeSelf);
        // Equipping hero 1 clears usehero0, so only the Paladin enters the battle.
        Run("click EquipHero 1");
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("usehero0"), PlayerPrefs.GetInt("usehero1")));
        Assert.False(Find("EquipButton1").activeSelf);
        Assert.True(Find("EquipButton0").activeSelf);
        Run("click SelectLevel 0", "click PlayGame", "wait 1");
        Assert.True(Find("Paladin").activeSelf);
        Assert.False(Find("Knight").activeSelf);
    }

    [Fact]
    public void AHeroNotBoughtCannotBeEquippedAndCoinsMustExceedItsPrice()
    {
        PlayerPrefs.SetInt("coin", 1000);
        Start(0);
        // 1000 coins equal the Knight's 1000 price, so the purchase is refused, and an unbought
        // hero cannot be equipped.
        Run("click SelectHero 0", "click BuyHero", "click EquipHero 0");
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("hero0"), PlayerPrefs.GetInt("usehero0")));
        Assert.Equal(("1000", "1000"), (Text("HeroCost"), Text("Coins")));
        Assert.True(Find("EquipButton0").activeSelf);
    }

    [Fact]
    public void TheStoreAnswersUnpaidAndOnlyAPaidPurchaseAddsCoins()
    {
        Start(0);
        Run("click Shop", "wait 0.5", "click BuyProductConsume 0", "click RestorePurchases");
        Assert.Equal(Vector3.zero, Find("ShopPanel").transform.position);
        Assert.Contains("Purchasing product asychronously: 'consume 0'", Said);
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'google.coins5000', PurchaseFailureReason: PaymentDeclined", Said);
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", Said);
        Assert.Equal("0", Text("Coins"));
        // the paid answer is made here, in the test; the store never gives it
        var paid = new PurchaseEventArgs(new Product(new ProductDefinition("consume 1", "google.coins10000")));
        // ProcessPurchase completes the paid consume 1 product and adds its 10000 coins to the
        // shown total.
        Assert.Equal(PurchaseProcessingResult.Complete, Object.FindObjectOfType<IAPManager>().ProcessPurchase(paid));
        Assert.Equal("10000", Text("Coins"));
        Run("click Exit 2", "wait 1");
        Assert.Equal(-10.3f, Find("ShopPanel").transform.position.y, 3);
    }

    [Fact]
    public void CreditsOpenAndClose()
    {
        Start(0);
        Run("click ToCredit");
        Assert.True(Find("CreditPanel").activeSelf);
        Run("click Exit 4");
        Assert.False(Find("CreditPanel").activeSelf);
    }

    [Fact]
    public void TheDKeyDeletesTheSave()
    {
        PlayerPrefs.SetInt("coin", 300);
        PlayerPrefs.SetInt("level", 4);
        Start(0);
        // The D key resets the stored coins and level to 0.
        Run("key D");
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("coin"), PlayerPrefs.GetInt("level")));
    }
}
