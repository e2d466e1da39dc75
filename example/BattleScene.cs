// Scene 1, the battle, as Unity's scene file and prefabs would hold it: the level data, the upgrade tables,
// the interface with its unit cards, the castle, the pooled units and monsters with their animation clips and
// events, the heroes, the army controls, the effects, the countdown, pause, finish notice and tutorial.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Make;

public static class BattleScene
{
    /// <summary>
    /// Coins for each of the 20 levels, 100 + 50 × index: level 1 (index 0) pays 100 and level 20
    /// (index 19) pays 1050. MenuScene reads this same array as menu.reward.
    /// </summary>
    public static readonly int[] Rewards = Enumerable.Range(0, 20).Select(i => 100 + 50 * i).ToArray();

    /// <summary>
    /// Runs when scene 1 loads, while Host.building is set, so no Awake, OnEnable or Start runs
    /// until every object below exists. Objects made with no parent are scene roots, and those
    /// passed to Host.MakePrefab leave the scene.
    /// </summary>
    public static void Build()
    {
        Camera();
        Audio();
        var canvas = Obj("Canvas");
        var gm = Add<GameManager>("GameManager");
        gm.levels = Enumerable.Range(0, 20).Select(Level).ToArray();
        // Table makes ten entries, index 0 to 9; castle health runs from 1 at index 0 to 1 + 0.25
        // × 9 = 3.25 at index 9.
        gm.castleHp = Table(i => 1 + 0.25f * i);
        // Army size grows by 2 a step, from 8 at index 0 to 26 at index 9.
        gm.armySize = Enumerable.Range(0, 10).Select(i => 8 + 2 * i).ToArray();
        gm.manaFillSpeed = Table(i => 0.002f + 0.0005f * i);
        // This table falls as the index grows: 0.3 at index 0 and 0.3 - 0.015 × 9 = 0.165 at index
        // 9.
        gm.fillMinused = Table(i => 0.3f - 0.015f * i);
        // Sword and archer damage follow one curve, 0.3 to 0.75. Arrow subtracts archerDame at the
        // shooting archer's archerDameLevel from the enemy's health on each hit.
        gm.swordDame = Table(i => 0.3f + 0.05f * i);
        gm.archerDame = Table(i => 0.3f + 0.05f * i);
        gm.wizadRescurePercent = Table(i => 0.2f + 0.05f * i);
        gm.coinReward = Rewards;
        // Both witch effects are inactive children of the GameManager object and last 0.5 s each
        // time they are turned on.
        gm.witchEff = Effect("WitchEffect", gm.gameObject, 0.5f);
        gm.witchEffEnemy = Effect("EnemyWitchEffect", gm.gameObject, 0.5f);
        gm.castleDestroyEff = new[] { "CastleExplosion", "CastleSmoke" }.Select(n =>
        {
            var e = Effect(n, null, 1.5f).gameObject;
            e.AddComponent<EffectDestroy>();
            return e;
        }).ToArray();
        gm.musicSpr = Sprites("music off", "music on");
        gm.soundSpr = Sprites("sound off", "sound on");
        gm.waveAnim = Notice("UnitLimitNotice", canvas, "unitlimit");
        gm.totalAnim = Notice("ArmyEmptyNotice", canvas, "totallimit");
        gm.pausePanel = Obj("PausePanel", canvas, false);
        gm.TransparentPanel = Obj("TransparentPanel", canvas, false);
        gm.coutDownObj = Obj("Countdown", canvas);
        gm.boss = new[] { Monster("Ogre", 3, 0.6f), Monster("Troll", 3, 0.6f) };
        // Heroes are inactive scene objects, not prefabs, stacked at x = -5 with y = 1.5, 0.5,
        // -0.5 and -1.5. The index rule gives 3, 4, 5 and 3, so the fourth name reuses index 3.
        gm.hero = MenuScene.HeroNames.Select((n, i) => Soldier(n, i == 3 ? 3 : 3 + i, -5, 1.5f - i, false)).ToArray();

        // unit cards: six slots in the left column, each a frame and a card; then the field
        var cards = Enumerable.Range(0, 6).Select(i =>
        {
            // Slot i sits at x = 80, y = 620 - 100i, so the six slots run from y = 620 down to
            // 120.
            var slot = Obj("Slot" + i, canvas, true, 80, 620 - 100 * i).AddComponent<Slot>();
            Image("Frame" + i, slot.gameObject, "slot frame");
            var card = Image("Card" + i, slot.gameObject);
            var unit = card.gameObject.AddComponent<UnitManager>();
            card.gameObject.AddComponent<DragHandeler>();
            unit.archerSprite = Sprites("archer0", "archer1", "archer2");
            unit.swordSprite = Sprites("sword0", "sword1", "sword2");
            unit.witchSprite = Sprites("witch0", "witch1", "witch2");
            // The default sprite of each kind is its level-0 one, ordered archer, sword, witch to
            // match the unit indices 0, 1 and 2 that Soldier uses.
            unit.unitSprite = new[] { unit.archerSprite[0], unit.swordSprite[0], unit.witchSprite[0] };
            return card;
        }).ToArray();
        var ui = Add<UIManager>("UIManager");
        var background = new GameObject("Background", typeof(RectTransform), typeof(Slot), typeof(ScaleBackground));
        background.transform.SetParent(canvas.transform);
        ui.bgBehind = Image("BackgroundBehind", background);
        ui.bgMid = Image("BackgroundMid", background);
        ui.bgInfont = Image("BackgroundFront", background);
        // All three layers list the same four lands in the same order as MenuScene's map avatars,
        // so one index picks a matching set.
        ui.bgBehindSpr = Sprites("steppe sky", "forest sky", "desert sky", "snow sky");
        ui.bgMidSpr = Sprites("steppe hills", "forest trees", "desert dunes", "snow peaks");
        ui.bgInfrontSpr = Sprites("steppe grass", "forest floor", "desert sand", "snow field");
        ui.slots = cards;
        ui.slotLock = Sprite("slot locked");
        ui.slotUnlock = Sprite("slot unlocked");
        ui.wave = Text("WaveText", canvas);
        ui.unitInBattle = Text("UnitText", canvas);
        ui.totalUnit = Text("ArmyText", canvas);
        ui.castleHealthBar = Image("CastleHealthBar", canvas, "castle health");
        ui.manaStatus = Image("ManaBar", canvas, "mana");
        // An Image's fill starts at 1, so the mana bar is set empty here.
        ui.manaStatus.fillAmount = 0;
        ui.countDown = Text("CountdownText", gm.coutDownObj);
        ui.sound = Image("SoundButton", canvas);
        ui.music = Image("MusicButton", canvas);

        // finish notice: the board, an entry clip whose end shows the buttons
        var finish = gm.finishGameNotice = Obj("FinishNotice", canvas, false);
        ui.noticeBoard = Image("NoticeBoard", finish);
        ui.arrow = Image("NoticeArrow", finish);
        ui.doiCanh = Image("NoticeWings", finish);
        ui.noticeText = Image("NoticeText", finish);
        ui.winNotice = Sprites("win board", "win arrow", "win wings", "victory");
        ui.loseNotice = Sprites("lose board", "lose arrow", "lose wings", "defeat");
        var entry = Add<Notice>("NoticeEntry", finish);
        // NoticeButtons is a sibling of NoticeEntry under the notice, not a child of it, and
        // starts inactive.
        entry.noticeComplete = Obj("NoticeButtons", finish, false);
        ui.retryOrNextLevel = Text("RetryOrNext", entry.noticeComplete);
        var entryAnim = entry.gameObject.AddComponent<Animator>();
        // Unscaled time lets the entry clip run while Time.timeScale is 0. With 1/60 s frames, the
        // one-second clip reaches its Complete event after about 60 frames, then loops and sends
        // it again each second while active.
        entryAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
        Host.Clip(entryAnim, "noticein", 1, 1, "Complete");

        var castle = Obj("Castle");
        castle.tag = "castle";
        castle.AddComponent<Castle>();
        castle.AddComponent<CircleCollider2D>().radius = 4;

        var pool = Add<ObjectPooling>("ObjectPooling");
        var arrow = Obj("Arrow");
        arrow.AddComponent<Arrow>();
        arrow.AddComponent<SpriteRenderer>();
        arrow.AddComponent<CircleCollider2D>().radius = 0.15f;
        // The arrow, soldier and monster templates are prefabs: Host.MakePrefab takes them out of
        // the scene, so they never wake or collide, and only their Instantiate copies do.
        pool.arrow = Host.MakePrefab(arrow);
        pool.archer = Host.MakePrefab(Soldier("Archer", 0, 0, 0, true));
        pool.sword = Host.MakePrefab(Soldier("Swordsman", 1, 0, 0, true));
        pool.witch = Host.MakePrefab(Soldier("Witch", 2, 0, 0, true));
        pool.goblin = Monster("Goblin", 0, 0.4f);
        pool.sheildman = Monster("Shieldman", 1, 0.4f);
        pool.enemyWitch = Monster("EnemyWitch", 2, 0.4f);
        pool.pooledArrow = new(); pool.pooledAcher = new(); pool.pooledSword = new(); pool.pooledWitch = new();
        pool.pooledGoblin = new(); pool.pooledSheildman = new(); pool.pooledEnemyWitch = new(); pool.enemy = new();

        var army = Add<PlayerArmy>("PlayerArmy");
        army.speed = 3;
        army.selectedArrow = Obj("SelectedArrow", army.gameObject, false);
        army.selectedArrow.AddComponent<SpriteRenderer>();
        army.effect = Effect("MergeEffect", army.gameObject, 1);

        var tutorial = Add<Tutorial>("Tutorial", canvas);
        tutorial.tut1 = Obj("TutorialPage1", tutorial.gameObject, false);
        tutorial.tut2 = Obj("TutorialPage2", tutorial.gameObject, false);
        tutorial.next = Obj("NextButton", tutorial.gameObject, false);
        tutorial.skip = Obj("SkipButton", tutorial.gameObject, false);
    }

    /// <summary>Level n (0 is "Level 1"): more waves and monsters as n grows; shieldmen from level 3, witches from 5, a boss in every wave of levels 5, 10, 15 and 20.</summary>
    static Level Level(int n) => new Level
    {
        unitPerLevel = 4 + n / 4,
        wave = n == 0
            ? new[] { new Wave { goblin = 1 }, new Wave { goblin = 2 } }
            : Enumerable.Range(0, 2 + n / 5).Select(w => new Wave
            {
                goblin = 2 + n / 3 + w,
                sheleman = n >= 2 ? 1 + n / 6 : 0,
                witch = n >= 4 ? 1 + n / 8 : 0,
                boss = n % 5 == 4 ? 1 : 0,
            }).ToArray(),
    };

    static float[] Table(System.Func<int, float> f) => Enumerable.Range(0, 10).Select(f).ToArray();

    /// <summary>
    /// The particle object starts inactive under parent, or as a scene root when parent is null;
    /// its duration is set before it is first turned on.
    /// </summary>
    static ParticleSystem Effect(string name, GameObject parent, float duration)
    {
        var p = Add<ParticleSystem>(name, parent, false);
        p.duration = duration;
        return p;
    }

    static Animator Notice(string name, GameObject parent, string state)
    {
        // Both states loop for one second with no event. "hidden" is given first, so the animator
        // starts there and returns there when disabled.
        var a = Add<Animator>(name, parent);
        Host.Clip(a, "hidden", 1);
        Host.Clip(a, state, 1);
        return a;
    }

    /// <summary>An archer (0), swordsman (1), witch (2) or hero (3 to 5) on the "Archer" layer, with its clips and their events.</summary>
    static GameObject Soldier(string name, int index, float x, float y, bool active)
    {
        var g = Obj(name, null, active, x, y);
        g.layer = LayerMask.NameToLayer("Archer");
        g.AddComponent<SpriteRenderer>();
        var anim = g.AddComponent<Animator>();
        g.AddComponent<CircleCollider2D>().radius = 0.4f;
        Add<SpriteRenderer>("healthbar", g);
        var pc = g.AddComponent<PlayerController>();
        pc.index = index;
        // Archers (index 0) shoot at range 6; every other unit and hero shoots at 5.
        pc.shootRange = index == 0 ? 6 : 5;
        // Three health levels, 1, 2 and 4, one for each unit level 0 to 2 whose clips the loop
        // below registers.
        pc.health = new[] { 1f, 2f, 4f }.Select(h => new HealthLevel { health = h }).ToArray();
        pc.shadowSpr = Add<SpriteRenderer>("shadow", g);
        // Parts skips fields that already hold a value, so it runs after shadowSpr is set; this
        // keeps that renderer and makes no second child for it.
        if (index >= 3) Parts(pc);
        string[] kinds = { "archer", "sword", "witch" };
        string[] work = { "shoot", "attack", "spell" };
        string[] calls = { "Shoot", "GiveDame", "Rescure" };
        if (index >= 3)
        {
            Host.Clip(anim, "Idle", 1);
            Host.Clip(anim, "walk", 1);
            Host.Clip(anim, "attack", 1, 0.5f, "GiveDame");
            Host.Clip(anim, "death1", 0.6f, 0.6f, "DisAppear");
        }
        else for (int l = 0; l < 3; l++)
        {
            // For index 1 and l = 2 this gives sword2idle and sword2move, sword2attack with
            // GiveDame at 0.5 s, and sword2die with DisAppear at its end. The first clip given,
            // such as archer0idle, is the start state.
            Host.Clip(anim, kinds[index] + l + "idle", 1);
            Host.Clip(anim, kinds[index] + l + "move", 1);
            Host.Clip(anim, kinds[index] + l + work[index], 1, 0.5f, calls[index]);
            Host.Clip(anim, kinds[index] + l + "die", 0.6f, 0.6f, "DisAppear");
        }
        return g;
    }

    /// <summary>A goblin (0), shieldman (1), enemy witch (2) or boss (3) prefab on the "enemy" layer, with its clips and their events.</summary>
    static GameObject Monster(string name, int index, float radius)
    {
        var g = Obj(name);
        g.layer = LayerMask.NameToLayer("enemy");
        g.AddComponent<SpriteRenderer>();
        var anim = g.AddComponent<Animator>();
        g.AddComponent<CircleCollider2D>().radius = radius;
        var ec = g.AddComponent<EnemyController>();
        ec.index = index;
        ec.attackRange = 1;
        ec.rescurePercent = 0.5f;
        ec.healthBar = Obj("healthbar", g);
        Parts(ec);
        if (index == 1)
        {
            // The shieldman's SkeletonSpr points at the renderers that Parts just made for
            // EnemyController, so both scripts change the same parts; only headAlive is a new
            // child.
            var s = g.AddComponent<SkeletonSpr>();
            (s.head, s.headAlive, s.body, s.handL, s.sheild) = (ec.healdSpr, Add<SpriteRenderer>("headAlive", g), ec.bodySpr, ec.handLSpr, ec.sheildSpr);
            (s.handR, s.sword, s.legL, s.rightL) = (ec.handRSpr, ec.swordSpr, ec.legLSpr, ec.legRSpr);
        }
        // Shieldman and boss use plain clip names, while goblin and enemy witch use enemy-prefixed
        // ones such as enemy0move and enemy2attack.
        bool named = index == 1 || index == 3;
        Host.Clip(anim, named ? "walk" : "enemy" + index + "move", 1);
        Host.Clip(anim, named ? "attack1" : "enemy" + index + "attack", 1, 0.5f, "GiveDame");
        if (index == 2) Host.Clip(anim, "enemy2spell", 1, 0.5f, "Rescure1");
        // Death clips are shieldman "death", boss "die", goblin "enemy0die" and enemy witch
        // "enemy2die"; each sends DisAppear at its 0.6 s end.
        Host.Clip(anim, index == 1 ? "death" : index == 3 ? "die" : "enemy" + index + "die", 0.6f, 0.6f, "DisAppear");
        return Host.MakePrefab(g);
    }
}
