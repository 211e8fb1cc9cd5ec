/*
 * Drives the game's scenes frame by frame with Scenes.Play and Scenes.Click, then checks what the
 * objects hold afterward. Engine.objects, Application.quit, Time.timeScale and the loaded scene
 * are static and shared by every test, so the constructor resets them and the assembly attribute
 * runs the tests one at a time. Most tests begin with Arena, which loads the scene, plays its
 * first frame and keeps GameMaster, Player and the scene's bear prefabs. Spawn and Until then
 * stage a bear and play until a condition holds. Until counts 600 frames as ten seconds, so 60
 * frames are one second throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of ../shared/jobs.md, through the scenes as the example builds them, then the rules they rest on.
public class JobTests
{
    GameMaster master;
    Player player;
    /// <summary>
    /// Kept from Arena so that Spawn indexes the scene's own prefabs even after master.bearPrefabs
    /// has been replaced by a one-kind array.
    /// </summary>
    GameObject[] bearPrefabs;

    public JobTests()
    {
        // xUnit builds a new JobTests for each test, so this runs before every one; the pause test
        // leaves Time.timeScale at 0 and the quit test sets Application.quit, and either would
        // otherwise carry into the next test.
        Scenes.Register();
        Time.timeScale = 1;
        Application.quit = false;
    }

    static void Load(string scene)
    {
        Engine.Load(scene);
        // Plays the first frame, which starts the scene, so what it makes at its start, such as
        // StartButton(Clone), can be found right after.
        Scenes.Play(1);
    }

    void Arena()
    {
        Load("Arena");
        master = GameObject.Find("GameMaster").GetComponent<GameMaster>();
        player = GameObject.Find("Player").GetComponent<Player>();
        bearPrefabs = master.bearPrefabs;
    }

    // Has GameMaster spawn a bear of that kind (0 ground, 1 air, 2 phantom) at x, as P does.
    bear Spawn(int kind, float x)
    {
        // With a single prefab and a single spawn spot, GameMaster has no other kind or place to
        // choose when the P frame spawns.
        master.bearPrefabs = new[] { bearPrefabs[kind] };
        master.spawnSpots = new[] { new GameObject("SpawnSpot") };
        master.spawnSpots[0].transform.position = new Vector3(x, 0, 0);
        Scenes.Play(1, KeyCode.P);
        return Bears().Last();
    }

    static bear[] Bears() => Engine.objects.Select(o => o.GetComponent<bear>()).Where(b => b != null).ToArray();

    // Plays up to ten seconds, keys held, until it is done.
    static bool Until(Func<bool> done, params KeyCode[] keys)
    {
        // The condition is checked before each frame, so one already true plays no frame; after
        // 600 frames it gives up, and the final done() tells whether it held.
        for (int i = 0; i < 600 && !done(); i++)
            Scenes.Play(1, keys);
        return done();
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    [Fact]
    public void StartMenuPlacesItsButtonsAndMakesTheSongOnce()
    {
        Load("StartMenu");
        Assert.Equal(4, Engine.objects.Count(o => o.GetComponent<Button>() != null));
        var start = GameObject.Find("StartButton(Clone)").transform.position;
        Assert.Equal((640f, 325f), (start.x, start.y));
        Scenes.Click("Credits");
        // After Credits and a Space frame there is still just one StartSongSource(Clone), and
        // loading Arena with one more frame removes it.
        Scenes.Play(1, KeyCode.Space);
        Assert.Single(Engine.objects, o => o.name == "StartSongSource(Clone)");
        Load("Arena");
        Scenes.Play(1);
        Assert.Null(GameObject.Find("StartSongSource(Clone)"));
    }

    [Fact]
    public void StartLeadsThroughStoryAndInstructionIntoTheArena()
    {
        Load("StartMenu");
        Scenes.Click("Start");
        Assert.Equal("Story", Application.loadedLevelName);
        Scenes.Play(1, KeyCode.Mouse0);
        Assert.Equal("Instruction", Application.loadedLevelName);
        Scenes.Play(1, KeyCode.Joystick1Button0);
        Assert.Equal("Arena", Application.loadedLevelName);
    }

    [Fact]
    public void CreditsGoBackToTheStartMenu()
    {
        Load("StartMenu");
        Scenes.Click("Credits");
        Assert.Equal("Credits", Application.loadedLevelName);
        Scenes.Play(1, KeyCode.Mouse0);
        Assert.Equal("StartMenu", Application.loadedLevelName);
    }

    [Fact]
    public void QuitEndsTheProgramFromEachScene()
    {
        foreach (var scene in new[] { "StartMenu", "Arena", "GameOver" })
        {
            // Reset inside the loop, so each scene's Quit button must set the flag itself rather
            // than pass on the previous scene's.
            Application.quit = false;
            Load(scene);
            Scenes.Click("Quit");
            Assert.True(Application.quit, scene);
        }
    }

    [Fact]
    public void LosingTheLastHpShowsTheFinalScore()
    {
        Arena();
        master.hp = 1;
        master.score = 7;
        // With hp at 1, a ground bear 1.2 from the player at x 0 reaches it within the two frames
        // played, and that last hp lost loads GameOver with the score of 7.
        Spawn(0, 1.2f);
        Scenes.Play(2);
        Assert.Equal("GameOver", Application.loadedLevelName);
        Assert.Equal("Your final score is: 7", Find<Text>("ScoreText").text);
        Assert.NotNull(GameObject.Find("QuitButton(Clone)"));
        Scenes.Play(1, KeyCode.Space);
        Assert.Equal("StartMenu", Application.loadedLevelName);
    }

    [Fact]
    public void PauseStandsTheWorldStillUntilToggledAgain()
    {
        Arena();
        Scenes.Click("Pause");
        // A time scale of 0 is why 30 frames of RightArrow leave the player at x 0;
        // Joystick1Button7 toggles the pause back.
        Assert.Equal((false, 0f), (master.active, Time.timeScale));
        Scenes.Play(30, KeyCode.RightArrow);
        Assert.Equal(0, player.transform.position.x);
        Scenes.Play(1, KeyCode.Joystick1Button7);
        Assert.Equal((true, 1f), (master.active, Time.timeScale));
        Scenes.Play(30, KeyCode.RightArrow);
        Assert.True(player.transform.position.x > 2);
    }

    [Fact]
    public void PauseStopsTheClocks()
    {
        Arena();
        Scenes.Click("Pause");
        // Twelve seconds paused: unpaused, 125 frames already take the audience from 100 to 99, so
        // 100 here shows its decline stopped, and no bear has come.
        Scenes.Play(60 * 12);
        Assert.Equal(100, master.audience);
        Assert.Empty(Bears());
    }

    [Fact]
    public void BearsComeOnTheirIntervalAtPAndHarderInTime()
    {
        Arena();
        bearPrefabs = master.bearPrefabs = new[] { bearPrefabs[1] }; // air bears, that keep out of the sword's way
        master.hp = 1000;
        Scenes.Play(1, KeyCode.P);
        var first = Bears().Single();
        Assert.Equal((player.gameObject, master.gameObject), (first.player, first.gameManager));
        // The next bear comes nine seconds after the first: none in the first 530 frames, one in
        // the last 10 of the 540.
        Scenes.Play(60 * 9 - 10);
        Assert.Single(Bears());
        Scenes.Play(10);
        Assert.Equal(2, Bears().Length);
        Scenes.Play(60 * 51);
        Assert.Equal(2, master.bearDifficultyRanking);
    }

    [Fact]
    public void SpawnIntervalFallsWithDifficulty()
    {
        Arena();
        // At ranking 5 the first bear comes between frame 295 and 300, about five seconds in.
        master.bearDifficultyRanking = 5;
        Scenes.Play(60 * 5 - 5);
        Assert.Empty(Bears());
        Scenes.Play(5);
        Assert.Single(Bears());
        master.bearDifficultyRanking = master.bearMaxTime; // as after nine minutes: still no bear every frame
        Scenes.Play(30);
        Assert.Single(Bears());
    }

    [Fact]
    public void TheAudienceRotsAndItsMoodIsShown()
    {
        Arena();
        Scenes.Play(125);
        Assert.Equal(99, master.audience);
        Assert.True(master.audienceHappyInst.activeInHierarchy);
    }

    [Fact]
    public void MoodFollowsTheAudienceThresholds()
    {
        Arena();
        var moods = new[] { master.audienceHappyInst, master.audienceMehInst, master.audienceAngryInst };
        // Each pair is an audience value and the index of the one mood expected active: 76 happy,
        // 75 and 51 meh, 50 angry, so the limits lie between 75 and 76 and between 50 and 51.
        foreach (var (audience, mood) in new[] { (76, 0), (75, 1), (51, 1), (50, 2) })
        {
            master.audience = audience;
            Scenes.Play(1);
            Assert.Same(moods[mood], moods.Single(o => o.active));
        }
    }

    [Fact]
    public void ArrowsMoveAndTurnThePlayerAboveTheGround()
    {
        Arena();
        var animator = player.mySprite.GetComponent<Animator>();
        Scenes.Play(30, KeyCode.RightArrow);
        // 30 frames are half a second, so 2.5 units is 5 units a second, checked to three
        // decimals; a scale x of -1 faces right.
        Assert.Equal(2.5f, player.transform.position.x, 3);
        Assert.Equal(-1, player.transform.localScale.x);
        Assert.True(animator.parameters["Running"]);
        Scenes.Play(1, KeyCode.LeftArrow);
        Assert.Equal(1, player.transform.localScale.x);
        player.transform.position = new Vector3(0, -3, 0);
        Scenes.Play(2);
        Assert.Equal(0, player.transform.position.y);
    }

    [Fact]
    public void SpaceJumpsOntoTheFloorAndDownDrops()
    {
        Arena();
        Scenes.Play(10);
        Scenes.Play(1, KeyCode.Space);
        Assert.Equal("jump", player.GetComponent<AudioSource>().clip.name);
        Scenes.Play(1);
        // While jumping the collider is a trigger; 60 frames later the player stands on the floor
        // at y 6.
        Assert.True(player.GetComponent<Collider>().isTrigger);
        Assert.True(player.mySprite.GetComponent<Animator>().parameters["Jump"]);
        Scenes.Play(60);
        Assert.Equal(6, player.transform.position.y);
        Scenes.Play(1, KeyCode.DownArrow, KeyCode.Space);
        Scenes.Play(60);
        Assert.Equal(0, player.transform.position.y);
        // a drop from less than 6 up, away from the floor, ends on the ground
        Scenes.Play(72, KeyCode.RightArrow);
        Scenes.Play(1, KeyCode.Space);
        // Waits for the frame where canJump is set with y still under 4, so the drop starts lower
        // than the floor's height.
        Assert.True(Until(() => player.canJump && player.transform.position.y < 4));
        Scenes.Play(1, KeyCode.DownArrow, KeyCode.Space);
        Assert.True(Until(() => !player.jumping));
        Assert.Equal((0f, false), (player.transform.position.y, player.GetComponent<Collider>().isTrigger));
    }

    [Fact]
    public void AttackSwingsWithTheAttackSound()
    {
        Arena();
        Scenes.Play(1, KeyCode.Mouse0);
        Assert.True(player.mySprite.GetComponent<Animator>().parameters["Swing"]);
        var audio = player.GetComponent<AudioSource>();
        Assert.Equal("attack", audio.clip.name);
        Assert.InRange(audio.pitch, 0.85f, 1.15f);
    }

    [Fact]
    public void AttackWaitsForItsCooldownAndNotForMonologue()
    {
        Arena();
        var parameters = player.mySprite.GetComponent<Animator>().parameters;
        // Mouse0 with LeftShift held makes no swing, yet Joystick1Button2 on the very next frame
        // does, so the monologue starts no cooldown.
        Scenes.Play(1, KeyCode.Mouse0, KeyCode.LeftShift);
        Assert.False(parameters.ContainsKey("Swing"));
        Scenes.Play(1, KeyCode.Joystick1Button2);
        // Remove both checks for the swing and clears it, so the checks below see only new swings.
        Assert.True(parameters.Remove("Swing"));
        Scenes.Play(1, KeyCode.Mouse0);
        Assert.False(parameters.ContainsKey("Swing"));
        // A second attack one frame after a swing is refused and one 31 frames after is allowed,
        // which bounds the cooldown.
        Scenes.Play(30);
        Scenes.Play(1, KeyCode.Mouse0);
        Assert.True(parameters.ContainsKey("Swing"));
    }

    [Fact]
    public void MonologueWinsTheAudienceOver()
    {
        Arena();
        // With audienceRot raised to 1000 the audience is not expected to fall here, so its rise
        // from 100 to 102 over 125 frames is the monologue's.
        master.audienceRot = 1000;
        Scenes.Play(125, KeyCode.LeftShift);
        Assert.True(player.monologueObect.active);
        Assert.Equal(player.monoLogueSpeed, player.currentSpeed);
        Assert.Equal(102, master.audience);
        Scenes.Play(1);
        Assert.False(player.monologueObect.active);
    }

    [Fact]
    public void ABearTouchingThePlayerHurtsIt()
    {
        Arena();
        Spawn(0, 3);
        Assert.True(Until(() => master.hp == 9));
        Assert.Equal("hurt", player.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void SwordsMarkKnockBackAndHurt()
    {
        Arena();
        var b = Spawn(0, 3);
        Assert.True(Until(() => b.GetComponent<Animator>().parameters.GetValueOrDefault("Attack"))); // at the player's back
        Scenes.Play(1, KeyCode.RightArrow); // the player turns into the bear: its sword meets both of the bear's colliders, the paw meets it
        // Health 3 loses 2, one for each bear collider the sword meets; the three hit marks are
        // those two hits and the paw's.
        Assert.Equal(1, b.health);
        Assert.True(b.GetComponent<Rigidbody>().velocity.x > 0 && player.GetComponent<Rigidbody>().velocity.x < 0);
        Assert.Equal(3, Engine.objects.Count(o => o.name == "HitMark(Clone)"));
    }

    [Fact]
    public void GroundBearsChaseAttackAndClimb()
    {
        Arena();
        var b = Spawn(0, 5);
        var animator = b.GetComponent<Animator>();
        Scenes.Play(1);
        Assert.Equal(-1, b.transform.localScale.x);
        Assert.True(Until(() => animator.parameters.GetValueOrDefault("Attack")));
        Assert.InRange(b.transform.position.x, 0.9f, 1f);
        player.transform.position = new Vector3(0, 6, 0);
        // The player raised to y 6 draws the bear into JumpUp until it stands at that height; back
        // on the ground, JumpDown brings it to within half a unit of y 0.
        Assert.True(Until(() => animator.state == "JumpUp" && b.transform.position.y == 6));
        player.transform.position = new Vector3(0, 0, 0);
        Assert.True(Until(() => animator.state == "JumpDown"));
        Assert.InRange(b.transform.position.y, 0, 0.5f);
    }

    [Fact]
    public void AGroundBearStaysThreeSecondsAtAnObstacle()
    {
        Arena();
        var b = Spawn(0, 15);
        Assert.True(Until(() => b.transform.position.x < 15 && !b.canMove));
        var x = b.transform.position.x;
        Scenes.Play(175);
        // Still for 175 frames and moving within the next 10 puts the stay at about three seconds,
        // 180 frames.
        Assert.Equal(x, b.transform.position.x);
        Scenes.Play(10);
        Assert.True(b.transform.position.x < x);
    }

    [Fact]
    public void PhantomBearsFaceOneWayAndSourTheAudience()
    {
        Arena();
        master.audienceRot = 1000;
        var b = Spawn(2, 5);
        Scenes.Play(1);
        player.transform.position = new Vector3(10, 0, 0);
        player.transform.localScale = new Vector3(-1, 1, 1); // its back, and not its sword, to the bear
        Scenes.Play(60 * 5);
        // After five seconds the bear still faces left though the player is to its right, and the
        // audience has dropped from 100 to 95.
        Assert.Equal(-1, b.transform.localScale.x);
        Assert.Equal(95, master.audience);
    }

    [Fact]
    public void AirBearsFlyCloseAndFireBees()
    {
        Arena();
        var b = Spawn(1, 10);
        Assert.True(Until(() => GameObject.Find("Bees(Clone)") != null));
        // The bees come when the bear, flying in from x 10, is about 8 from the player at x 0;
        // they take one hp and are gone.
        Assert.InRange(b.transform.position.x, 7.9f, 8f);
        Assert.True(Until(() => master.hp == 9));
        Assert.Null(GameObject.Find("Bees(Clone)"));
    }

    [Fact]
    public void BearsCryOutAndDieForScoreAndAudience()
    {
        Arena();
        var b = Spawn(0, 10);
        b.TakeDamage(1);
        // Health starts at 3: one damage plays the hurt sound, two more the death sound and add 5
        // each to score and audience, and the bear is gone the next frame.
        Assert.Equal((true, 2), (b.hurt.isPlaying, b.health));
        b.TakeDamage(2);
        Assert.True(b.death.isPlaying);
        Assert.Equal((5, 105), (master.score, master.audience));
        Scenes.Play(1);
        Assert.Empty(Bears());
    }

    [Fact]
    public void HIsAHoneyPotThrownAtThePlayer()
    {
        Arena();
        player.transform.position = new Vector3(4, 0, 0);
        Scenes.Play(1, KeyCode.H);
        var honey = GameObject.Find("Honey(Clone)");
        // The pot is taken to come from the audience member at the nearest multiple of 10 in x,
        // its velocity x being twice the way to the player at 4: from x 9.6, member 10, velocity
        // -12.
        var member = (float)Math.Round(honey.transform.position.x / 10) * 10;
        Assert.Equal(2 * (4 - member), honey.GetComponent<Rigidbody>().velocity.x, 3);
    }

    [Fact]
    public void HoneyFallsOnlyWhenTheAudienceIsLow()
    {
        Arena();
        Scenes.Play(130);
        Assert.Null(GameObject.Find("Honey(Clone)"));
        master.audience = -1;
        Scenes.Play(65);
        Assert.NotNull(GameObject.Find("Honey(Clone)"));
    }

    [Fact]
    public void BearsEatHoneyForStrength()
    {
        Arena();
        var b = Spawn(0, 6);
        var honey = UnityEngine.Object.Instantiate(Find<Audience>("Audience").honey, new Vector3(4, 0, 0), Quaternion.identity);
        Assert.True(Until(() => !honey.activeInHierarchy));
        // The pot at x 4 lies between the bear from 6 and the player at 0; eating it leaves damage
        // 2, health 5 and speed 3.
        Assert.Equal((2, 5, 3), (b.damage, b.health, b.speed));
    }

    [Fact]
    public void ProjectilesFlyForwardAndLeaveTheirPayloadOnThePlayer()
    {
        Arena();
        var bullet = Find<StageObject>("Trap").trapBullet;
        // LookRotation of +x turns the bullet's forward from +z to the right, so both shots fly
        // toward rising x.
        var right = Quaternion.LookRotation(new Vector3(1, 0, 0));
        var shot = UnityEngine.Object.Instantiate(bullet, new Vector3(-3, 0, 0), right);
        var stray = UnityEngine.Object.Instantiate(bullet, new Vector3(-3, 10, 0), right);
        Assert.True(Until(() => !shot.activeInHierarchy));
        // The shot at the player's height hits it at x 0; the stray at y 10 flies on past x 10 for
        // over 100 frames and is gone within 20 more.
        Assert.Equal(0, GameObject.Find("HitMark(Clone)").transform.position.x);
        Scenes.Play(100);
        Assert.True(stray.activeInHierarchy && stray.transform.position.x > 10);
        Scenes.Play(20);
        Assert.False(stray.activeInHierarchy);
    }

    [Fact]
    public void APrimedTrapFiresItsGunAtTheNextBear()
    {
        Arena();
        var trap = Find<StageObject>("Trap");
        player.transform.position = new Vector3(-7, 0, 0);
        Scenes.Play(1);
        Scenes.Play(1, KeyCode.Mouse1);
        Assert.True(trap.primed && trap.activeObject.active && !trap.idleObject.active);
        var b = Spawn(0, -3);
        // The bear from -3 sets the primed trap off, which unprimes it; the bullet wounds the bear
        // and the trap returns to idle.
        Assert.True(Until(() => GameObject.Find("TrapBullet(Clone)") != null));
        Assert.False(trap.primed);
        Assert.True(Until(() => b.health < 3));
        Assert.True(Until(() => trap.idleObject.active));
    }

    [Fact]
    public void AnUnprimedTrapLetsBearsPass()
    {
        Arena();
        player.transform.position = new Vector3(-7, 0, 0);
        var b = Spawn(0, -3);
        Assert.True(Until(() => b.transform.position.x < -5.5f));
        Assert.Null(GameObject.Find("TrapBullet(Clone)"));
    }

    [Fact]
    public void FiresBurnBearsAndDieDownAfterTheirCoolDown()
    {
        Arena();
        var knockOver = Find<StageObject>("KnockOver");
        var setFire = Find<StageObject>("SetFire");
        player.transform.position = new Vector3(7, 0, 0);
        Scenes.Play(1);
        // Joystick1Button1 at x 7 knocks the object over and lights its fire; a bear spawned at
        // 7.6 is burned below its 3 health within 70 frames.
        Scenes.Play(1, KeyCode.Joystick1Button1);
        Assert.True(knockOver.fire && knockOver.activeObject.active);
        var b = Spawn(0, 7.6f);
        Scenes.Play(70);
        Assert.True(b.health < 3);
        player.transform.position = new Vector3(11, 0, 0);
        Scenes.Play(1);
        Scenes.Play(1, KeyCode.Mouse1);
        Assert.True(setFire.activeObject.active && !setFire.idleObject.active);
        Assert.True(Until(() => !knockOver.fire && knockOver.idleObject.active && setFire.idleObject.active));
    }

    [Fact]
    public void InteractableTurnsOnForItsTimeAndDestroysBears()
    {
        Arena();
        var interactable = Find<Interactable>("Interactable");
        interactable.Activated();
        // Activated keeps it on for 100 frames: still on after 99, off on the 100th.
        Scenes.Play(99);
        Assert.True(interactable.active);
        Scenes.Play(1);
        Assert.False(interactable.active);
        player.transform.position = new Vector3(-21, 0, 0);
        // With the player at x -21, a bear spawned at -16.5 is expected to end inactive, destroyed
        // by the interactable, within ten seconds.
        var b = Spawn(0, -16.5f);
        Assert.True(Until(() => !b.gameObject.activeInHierarchy));
    }
}
