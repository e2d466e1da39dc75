// Scene 0, "Menu", as Unity's scene file would hold it: the menu with its panels, the road map of 20 levels,
// the army upgrades, the heroes, the coin shop, the audio and the store.
using System.Linq;
using UnityEngine;
using static Make;

public static class MenuScene
{
    /// <summary>
    /// The same four names name the hero objects in BattleScene, the lowercase hero sprite names
    /// here and menu.names.
    /// </summary>
    public static readonly string[] HeroNames = { "Knight", "Paladin", "Berserker", "Warlord" };

    /// <summary>
    /// Runs when scene 0 loads. Like BattleScene.Build, it only builds objects, and their scripts
    /// wake after it returns.
    /// </summary>
    public static void Build()
    {
        Camera();
        Audio();
        var canvas = Obj("Canvas");
        var menu = Add<Menu>("Menu");
        menu.bgScroll = Add<UnityEngine.UI.ScrollRect>("MenuBackground", canvas);
        menu.transparentPanel = Obj("TransparentPanel", canvas, false);
        menu.creditPanel = Obj("CreditPanel", canvas, false);
        menu.startBtn = Sprite("start");
        // startBtn and the button image each get their own Sprite named "start".
        menu.startBtnImg = Image("StartButton", canvas, "start");
        menu.coinsText = Text("Coins", canvas);
        menu.Loadingscreen = Obj("LoadingScreen", canvas, false);

        // road map and battle info
        menu.roadMap = Obj("RoadMap", canvas, false);
        menu.smallPanel = Obj("SmallPanel", canvas, false);
        // Twenty towers, Tower0 to Tower19, start hidden under the road map, the same count as
        // BattleScene's levels and rewards.
        menu.towerLevel = Objs("Tower", 20, menu.roadMap, false);
        var info = menu.battleInfo = Obj("BattleInfo", canvas, false);
        menu.levelText = Text("LevelText", info);
        menu.coinReward = Text("CoinReward", info);
        // Four hero slots start with the locked sprite, one per hero, and four equip buttons
        // follow.
        menu.heroCanEquip = Images("HeroCanEquip", 4, info, "locked hero");
        menu.heroAvatar = Sprite("hero avatar");
        menu.equipBtn = Objs("EquipButton", 4, info);
        // menu.reward and the battle's gm.coinReward are the same array object.
        menu.reward = BattleScene.Rewards;
        menu.mapAvatar = Image("MapAvatar", info);
        menu.MapAvatarSpr = Sprites("map steppe", "map forest", "map desert", "map snow");

        // army upgrades: castle health, army size, mana, sword, archer, witch
        var up = menu.updatePanel = Obj("UpgradePanel", canvas, true, 0, -10.3f);
        menu.upgradeButton = Obj("UpgradeButton", up);
        // The borders, the lit borders and the textInfor entries share one order, which is also
        // the order of the six pip rows and cost tables below.
        menu.upgradeBorder = Images("UpgradeBorder", 6, up, "upgrade border");
        menu.upgradeBorderLight = Images("UpgradeBorderLight", 6, up, "upgrade border light");
        menu.upgradeInfo = Text("UpgradeInfo", up);
        menu.textInfor = new[] { "Castle health", "Army size", "Mana regeneration", "Sword attack", "Archer attack", "Witch healing" };
        menu.upgraded = Sprite("pip upgraded");
        menu.castleHpLevel = Images("CastlePip", 9, up, "pip");
        menu.armySizeLevel = Images("ArmySizePip", 9, up, "pip");
        menu.manaLevel = Images("ManaPip", 9, up, "pip");
        menu.swordLevel = Images("SwordPip", 9, up, "pip");
        menu.archerLevel = Images("ArcherPip", 9, up, "pip");
        menu.witchLevel = Images("WitchPip", 9, up, "pip");
        // Costs(100) gives 100, 200, … 900; army size runs from 150 to 1350 and witch from 80 to
        // 720.
        menu.castleCost = Costs(100);
        menu.armysizeCost = Costs(150);
        menu.manaCost = Costs(120);
        menu.swordCost = Costs(100);
        menu.archerCost = Costs(100);
        menu.witchCost = Costs(80);
        menu.costUpgrade = Text("UpgradeCost", up);

        // heroes
        var heroes = menu.heroPanel = Obj("HeroPanel", canvas, true, 0, -10.3f);
        // The four heroes line up by index with HeroNames, with prices from 1000 for Knight to
        // 5000 for Warlord.
        menu.hero = new[]
        {
            new Hero { health = 10, attack = 2, armor = 3, speed = 1, price = 1000 },
            new Hero { health = 12, attack = 2, armor = 4, speed = 1, price = 2000 },
            new Hero { health = 9, attack = 4, armor = 2, speed = 2, price = 3000 },
            new Hero { health = 14, attack = 3, armor = 5, speed = 1, price = 5000 },
        };
        menu.heroCost = Text("HeroCost", heroes);
        menu.buyHeroBtn = Obj("BuyHeroButton", heroes);
        menu.health = Text("HeroHealth", heroes);
        menu.attack = Text("HeroAttack", heroes);
        menu.armor = Text("HeroArmor", heroes);
        menu.speed = Text("HeroSpeed", heroes);
        // The sprite names come out as knight, paladin, berserker and warlord.
        menu.heroSprite = Sprites(HeroNames.Select(n => n.ToLower()).ToArray());
        menu._heroAvatar = Image("HeroAvatar", heroes);
        menu.heroBorder = Images("HeroBorder", 4, heroes, "hero border");
        menu.heroName = Text("HeroName", heroes);
        menu.names = HeroNames;

        // coin shop
        menu.shopPanel = Obj("ShopPanel", canvas, true, 0, -10.3f);
        var iap = Add<IAPManager>("IAPManager");
        // One product per coin pack: 5000 gives the ids apple.coins5000 and google.coins5000, and
        // likewise for 10000 and 15000.
        iap.ProductListConsume = new[] { 5000, 10000, 15000 }.Select(n => new ProductPurchase
        {
            productNameApple = "apple.coins" + n,
            productNameGooglePlay = "google.coins" + n,
        }).ToList();
    }

    /// <summary>
    /// Nine costs, from first × 1 to first × 9.
    /// </summary>
    static int[] Costs(int first) => Enumerable.Range(1, 9).Select(i => first * i).ToArray();
}
