// The host's part: builds each scene that the game loads, as Unity's scene and prefab files would,
// with blank placeholders for art and sound, and plays frames with keys held.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds every scene in code. Each builder goes into SceneManager.scenes under its scene name, and
/// Engine.Load runs it after clearing the previous scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Has to run before the first Engine.Load. Load indexes SceneManager.scenes by name, so
    /// loading a name that was never registered throws KeyNotFoundException.
    /// </summary>
    public static void Register()
    {
        Add("StartMenu", () => Canvas());
        Add("Story", () => Make("Story").AddComponent<StoryJankScript>());
        Add("Instruction", () => Make("Instruction").AddComponent<InstructionsJankScript>());
        Add("Credits", () => Canvas().gameObject.AddComponent<creditsJank>());
        Add("GameOver", () =>
        {
            var level = Canvas();
            level.gameObject.AddComponent<EndJankScript>();
            // The GameOver LevelManager gets a ScoreText child with a Text component, which the
            // host's Show prints after the buttons.
            level.scoreText = Make("ScoreText", 0, 0, level.gameObject).AddComponent<Text>();
        });
        Add("Arena", Arena);
    }

    /// <summary>
    /// Registering a name again replaces the earlier builder, because the dictionary indexer
    /// overwrites it. Loading prints "scene NAME" before any object is built.
    /// </summary>
    static void Add(string scene, Action build) => SceneManager.scenes[scene] = () =>
    {
        Console.WriteLine("scene " + scene);
        build();
    };

    // Holds the keys, newly pressed, for that many frames.
    public static void Play(int frames, params KeyCode[] keys)
    {
        // Press swaps in the held set and clears the last-frame set, so each key reads as
        // GetKeyDown on the first Step only and as GetKey on every Step. For example, Play(3,
        // KeyCode.Space) gives one key-down frame and three held frames. Stepping stops early once
        // Application.quit is set, and Play(0, ...) steps nothing.
        Input.Press(keys);
        for (int i = 0; i < frames && !Application.quit; i++)
            Engine.Step();
        Input.Press();
    }

    // Clicks the button whose name starts with that, then plays a frame.
    public static void Click(string name)
    {
        // The search runs in Engine.objects order and takes the first active match, so "Start"
        // picks whichever matching button was created first. With no match nothing is invoked, but
        // a frame is still played.
        Engine.objects.Find(o => o.activeInHierarchy && o.name.StartsWith(name) && o.GetComponent<Button>() != null)
            ?.GetComponent<Button>().onClick.Invoke();
        Play(1);
    }

    /// <summary>
    /// The parent is set before the position, so x and y are local to the parent. The new
    /// GameObject has already added itself to Engine.objects.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        var o = new GameObject(name);
        if (parent != null)
            o.transform.SetParent(parent.transform, false);
        o.transform.localPosition = new Vector3(x, y, 0);
        return o;
    }

    static Collider Box(GameObject o, float width, float height, bool trigger)
    {
        var box = o.AddComponent<Collider>();
        box.size = new Vector3(width, height, 1);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Engine.Prefab takes the new object out of the scene, so it gets no Start, Update or physics
    /// until Instantiate copies it back in.
    /// </summary>
    static GameObject Prefab(string name) => Engine.Prefab(Make(name));

    static GameObject Prefab<T>(string name) where T : Component, new() => Prefab(name).AddComponent<T>().gameObject;

    static LevelManager Canvas()
    {
        var canvas = Make("Canvas");
        var level = canvas.AddComponent<LevelManager>();
        level.ParentPanel = canvas.AddComponent<Canvas>();
        level.buttons = new List<Button>();
        level.startPrefab = Prefab<Button>("StartButton");
        level.creditsPrefab = Prefab<Button>("CreditsButton");
        level.readyPrefab = Prefab<Button>("ReadyButton");
        level.quitPrefab = Prefab<Button>("QuitButton");
        level.pausePrefab = Prefab<Button>("PauseButton");
        level.StartSongSource = Prefab<StartSongScript>("StartSongSource");
        return level;
    }

    static void Arena()
    {
        var hitMark = Prefab("HitMark");
        // Ground spans x -22 to 22 with its top at y -1, and Floor spans x -4 to 4 with its top at
        // y 5. Neither has a Rigidbody, so falling solid bodies stop on them.
        Box(Make("Ground", 0, -1.5f), 44, 1, false).gameObject.tag = "Ground";
        Box(Make("Floor", 0, 4.5f), 8, 1, false).gameObject.tag = "Ground";

        var master = Make("GameMaster").AddComponent<GameMaster>();
        master.gameObject.AddComponent<AudioSource>();
        master.hpVar = 10;
        // Bear takes (hitMark, airBear, isPhantom), so the order is ground bear, air bear, phantom
        // bear.
        master.bearPrefabs = new[] { Bear(hitMark, false, false), Bear(hitMark, true, false), Bear(hitMark, false, true) };
        master.spawnSpots = new[] { Make("SpawnSpot", -15), Make("SpawnSpot", 15) };
        master.audienceHappy = Prefab("AudienceHappy");
        master.audienceMeh = Prefab("AudienceMeh");
        master.audienceAngry = Prefab("AudienceAngry");

        // The solid 1×2 box and a falling Rigidbody bring the player to rest on Ground with its
        // centre at y 0.
        var player = Make("Player");
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        Box(player, 1, 2, false);
        player.AddComponent<AudioSource>();
        master.player = player;
        var script = player.AddComponent<Player>();
        script.mySprite = Make("Sprite", 0, 0, player);
        script.mySprite.AddComponent<Animator>();
        script.speed = 5;
        script.monoLogueSpeed = 1;
        script.attackCooldown = 0.5f;
        script.gameManager = master.gameObject;
        script.notCrouchObject = player;
        script.monologueObect = Make("Monologue", 0, 2, player);
        script.monologueObect.active = false;
        script.jumpSound = new AudioClip { name = "jump" };
        script.attackSound = new AudioClip { name = "attack" };
        script.hurtSound = new AudioClip { name = "hurt" };
        script.landSound = new AudioClip { name = "land" };
        // The sword is a 1×1 trigger one unit to the player's local left. It deals damage 1
        // because isPlayer is true.
        Sword(Box(Make("Sword", -1, 0, player), 1, 1, true).gameObject, hitMark, true).player = player;

        var audience = Make("Audience").AddComponent<Audience>();
        // x takes -10, 0 and 10, which gives the three members that audienceSize 3 counts.
        for (int x = -10; x <= 10; x += 10)
            Make("Member", x, 8, audience.gameObject);
        audience.audienceSize = 3;
        audience.player = player;
        audience.gameMaster = master.gameObject;
        audience.honey = Make("Honey");
        audience.honey.AddComponent<Rigidbody>();
        Box(audience.honey, 0.5f, 0.5f, false);
        var honey = audience.honey.AddComponent<PickUp>();
        honey.dmgBoost = 1;
        honey.healthBoost = 2;
        honey.speedBoost = 1;
        // Honey becomes a prefab only after its Rigidbody, box and PickUp are added, since
        // Instantiate copies what the object holds at that time.
        Engine.Prefab(audience.honey);

        Canvas().gameMaster = master;

        var bullet = Make("TrapBullet");
        Box(bullet, 0.5f, 0.5f, false);
        var projectile = bullet.AddComponent<Projectile>();
        projectile.speed = 10;
        projectile.lifeTime = 2;
        projectile.fwdObj = Forward(bullet);
        projectile.payLoad = hitMark;
        // The bullet's player field points at the bullet itself. Instantiate remaps it to each
        // copy, because the reference lies inside the copied tree.
        Sword(bullet, hitMark, true).player = bullet;
        Engine.Prefab(bullet);
        var types = new[] { "SandBag", "Trap", "KnockOver", "SetFire" };
        for (int i = 0; i < types.Length; i++)
        {
            // i from 0 to 3 gives x -11, -7, 7 and 11, which leaves the middle clear.
            var stage = Make(types[i], i < 2 ? -11 + 4 * i : -1 + 4 * i);
            Box(stage, 2, 2, true);
            var s = stage.AddComponent<StageObject>();
            s.objectType = types[i];
            s.coolDown = 3;
            s.idleObject = Make("Idle", 0, 0, stage);
            s.activeObject = Make("Active", 0, 0, stage);
            s.activeObject.active = false;
            s.gun = Make("Gun", 3, 0, stage);
            s.gun.transform.LookAt(stage.transform.position);
            s.trapBullet = bullet;
        }
        Box(Make("Obstacle", 13), 1, 2, true).gameObject.tag = "Obstacle";
        Box(Make("Interactable", -19), 2, 2, true).gameObject.AddComponent<Interactable>();
    }

    // A child one unit ahead on its z axis, for a projectile to fly toward.
    static GameObject Forward(GameObject projectile)
    {
        // Make sets only x and y, so z is set here.
        var forward = Make("Forward", 0, 0, projectile);
        forward.transform.localPosition = new Vector3(0, 0, 1);
        return forward;
    }

    static Sword Sword(GameObject o, GameObject hitMark, bool isPlayer)
    {
        var sword = o.AddComponent<Sword>();
        sword.isPlayer = isPlayer;
        // Only the player side deals damage through Sword. Paws get 0 here, and each bear carries
        // its own damage field.
        sword.damage = isPlayer ? 1 : 0;
        sword.hitConfirm = hitMark;
        return sword;
    }

    static GameObject Bear(GameObject hitMark, bool airBear, bool isPhantom)
    {
        var o = Make("Bear");
        o.tag = "Enemy";
        var b = o.AddComponent<bear>();
        o.AddComponent<Animator>();
        // Air bears get no gravity, so they keep their height until their velocity changes.
        o.AddComponent<Rigidbody>().useGravity = !airBear;
        Box(o, 1, 2, false);
        // Physics uses the first solid box, 1×2, for landing. The wider 2×2 trigger only reports
        // overlaps as OnTrigger messages.
        Box(o, 2, 2, true);
        b.hurt = o.AddComponent<AudioSource>();
        b.spawn = o.AddComponent<AudioSource>();
        b.death = o.AddComponent<AudioSource>();
        b.health = 3;
        b.speed = 2;
        b.damage = 1;
        b.worth = 5;
        b.attackRange = airBear ? 8 : 1;
        b.airBear = airBear;
        b.isPhantom = isPhantom;
        b.weaponCoolDown = 2;
        Sword(Box(Make("Paw", 0.25f, 0, o), 0.4f, 1, true).gameObject, hitMark, false);
        if (airBear)
        {
            b.weapon = Make("Weapon", 1, 0, o);
            // Bees is a separate root, not a child, so it is not copied with each bear, and every
            // bear copy's bees field keeps pointing at this one prefab.
            b.bees = Make("Bees");
            Box(b.bees, 0.5f, 0.5f, true);
            var bees = b.bees.AddComponent<Projectile>();
            bees.isBees = true;
            bees.speed = 6;
            bees.lifeTime = 3;
            bees.fwdObj = Forward(b.bees);
            bees.payLoad = hitMark;
            Engine.Prefab(b.bees);
        }
        // The bear becomes a prefab last, after its Paw and Weapon children exist, so Instantiate
        // copies them with it.
        return Engine.Prefab(o);
    }
}
