/*
 * Drives the paper-bunny transform, the drum, the hopping walk and death with respawn through a
 * hosted scene, feeding buttons, keys and axes and moving time only by Host.Step and Host.Run, so
 * every timing check counts from those calls. Each test calls Scene first: it resets the host and
 * the static player state, registers a builder for the level's objects and loads it, so the
 * instance fields hold objects only after that call. Basilisk and Arena go in as the optional
 * build step and add a test's own objects before loading ends. xUnit makes a new instance for each
 * test and disposes it afterwards, so Dispose puts the shared static flags back every time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestKit;

// J18-J21: the paper-bunny form, the drum, the hopping walk, death and respawn, on the player as the level joins it.
public class PlayerAbilityTests : IDisposable
{
    // The abilities' static flags go back to the game's start values for the tests that follow.
    public void Dispose() => PlayerStatusManager.HasBook = PlayerStatusManager.HasDrum = PlayerStatusManager.Transformed = false;
    /// <summary>
    /// Set by the builder inside Scene, so they stay null until a test has called Scene.
    /// </summary>
    GameObject global, player; BoxCollider body; PlayerAnimationLogic anim; RespawnCodeNet rc;

    /// <summary>
    /// A trigger box reports overlaps without blocking; the checkpoint, arena entry, basilisk head
    /// and event cue rely on that, while floor, shelf and ledge boxes are solid.
    /// </summary>
    static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false) => Add<BoxCollider>(g, c => { c.size = size; c.isTrigger = trigger; });
    /// <summary>
    /// The particle object is named so a test can fetch it later with GameObject.Find, as the
    /// transform test does with "TransformParts".
    /// </summary>
    static ParticleSystem Ps(string n, GameObject parent) => Add<ParticleSystem>(G(n, null, default, parent));
    /// <summary>
    /// Gives every public string field of c its own field name, so a field TransformAni holds
    /// "TransformAni", which matches the clip names whose lengths Scene registers with
    /// SpineClips.Set.
    /// </summary>
    static void Names(object c) { foreach (var f in c.GetType().GetFields()) if (f.FieldType == typeof(string)) f.SetValue(c, f.Name); }
    /// <summary>
    /// Holds the button for one step and releases it on the next, so both the press and the release
    /// are seen; it costs two steps of time.
    /// </summary>
    static void Press(string b) { Host.SetButton(b, true); Host.Step(); Host.SetButton(b, false); Host.Step(); }
    /// <summary>
    /// Same two-step tap for a key; abilities bound to Q fire on the release step.
    /// </summary>
    static void Tap(KeyCode k) { Host.SetKey(k, true); Host.Step(); Host.SetKey(k, false); Host.Step(); }
    /// <summary>
    /// Standing height 1.25 is half the 2.5 body above the floor's top at y 0; the 0.05 s run lets
    /// triggers and range checks see the new place.
    /// </summary>
    void Put(float z) { player.transform.position = new Vector3(0, 1.25f, z); Host.Run(0.05f); }
    Vector3 Pos => player.transform.position;
    /// <summary>
    /// True while no control lock is held; the drum and respawn tests read it to see when a lock
    /// ends.
    /// </summary>
    static bool Free => PlayerStatusManager.CanControl();

    // GlobalScripts, a floor 30 long (z -15..15) and the player with the parts the level gives it, then the job's own objects.
    void Scene(Action build = null)
    {
        // Clears the previous test's objects and locks before any static flag is set, so the flags
        // set below are not wiped again.
        Host.Reset(); ClearPlayerState();
        // Book and drum start granted so both abilities work; refusal tests turn them off by hand.
        PlayerStatusManager.Transformed = false; PlayerStatusManager.HasBook = PlayerStatusManager.HasDrum = true;
        EndlessBunnerController.EndlessBunnerRunning = false;
        // The transform clip lasts 0.5 s; the drum clip lasts 1 s with its "beat" event at 0.5 s,
        // which is why beat particles show only after half a second and control returns after a
        // full one.
        SpineClips.Set("TransformAni", 0.5f); SpineClips.Set("DrumBeatAni", 1f, ("beat", 0.5f));
        SpineClips.Set("HeadBumpAni", 0.5f); SpineClips.Set("RetreatLowAni", 0.5f);
        // The builder runs when the scene loads, not now, so everything inside sees the reset
        // state.
        Host.RegisterScene("SeasonTwo_WhiteWash", () =>
        {
            global = G("GlobalScripts", "globalscripts");
            Add<AudioSource>(global);
            var sm = Add<SoundManager>(global);
            // Only names ending in "Theme" count as music (AnthroTheme, MainTheme, BattleTheme);
            // the rest are effects.
            foreach (var n in new[] { "AnthroTheme", "MainTheme", "BattleTheme", "PaigeJump", "PaigeLand", "PaigeTransform" })
                sm.audioList.Add(new Audio { myName = n, isTheme = n.EndsWith("Theme"), myAudio = new AudioClip(n, 60) });
            Add<HealthSystem>(global); Add<Barriers>(global); Add<ResetAllTalesHealth>(global);
            // Centre at y -0.5 with height 1 puts the top at 0; the floor spans x -10..10 and z
            // -15..15, so walking past z -15 drops the player, which the death test uses.
            Box(G("Floor", "Floor", new Vector3(0, -0.5f, 0)), new Vector3(20, 1, 30));
            player = G("PlayerCharacter", "Player", new Vector3(0, 1.25f, 0));
            Add<Rigidbody>(player, r => r.freezeRotation = true);
            body = Box(player, new Vector3(1, 2.5f, 1));
            var icon = G("StatusIcon", null, new Vector3(0, 2, 0), player);
            // The icon starts inactive; EnableIcon brings it up, and while it shows the drum key
            // is refused.
            Add<SpriteRenderer>(icon); Add<StatusIconLogic>(icon); icon.SetActive(false);
            Add<PlayerStatusManager>(player, s => s.StatusIcon = icon); Add<PlayerStaticFuntions>(player);
            Add<PlayerMovement>(player, m => m.MoveSpeed = 6);
            Add<PlayerJumping>(player, j => { j.JumpStrength = 9; j.MaxJumpLength = 0.35f; j.FallAccel = 0.5f; j.landingparticles = Prefab("Land", p => Add<ParticleSystem>(p).loop = false); });
            Add<MovementHop>(player, h => h.HopStrength = 150);
            Add<FacingLogic>(G("Facing", null, default, player));
            Box(G("PlayerCollider", "PlayerCollider", default, player), Vector3.one * 0.8f, true);
            // The watched particle system is a child of the object carrying
            // TransformParticalLogic, not of the player itself.
            Ps("TransformParts", Add<TransformParticalLogic>(G("TransformParticles", null, default, player)).gameObject);
            Add<OrigamiPaigeLogic>(player);
            // The DrumParts particles go into the drum's DrumBeatPart list; the drum tests watch
            // that system for the beat.
            var drum = Add<PaigeDrumLogic>(player, d => d.DrumBeatPart.Add(Ps("DrumParts", player)));
            SkeletonAnimation Skel(string n) { var s = Add<SkeletonAnimation>(G(n, null, default, player)); Add<MeshRenderer>(s.gameObject); return s; }
            // Names runs before the skeletons are assigned, so the animation-name strings are in
            // place; each skeleton gets a MeshRenderer so tests can read which form is visible.
            anim = Add<PlayerAnimationLogic>(player, a => { Names(a); a.SkelAni = Skel("PaigeSkeleton"); a.SkelBunAni = Skel("BunnySkeleton"); a.DrumLogic = drum; a.StepPart = Ps("Steps", player); });
            // Falling below y -10 counts as death; the two clips are named Death and Respawn so
            // their order can be read from Sounds.Played.
            rc = Add<RespawnCodeNet>(player, r => { r.RespawnScreen = Img("RespawnScreen"); r.yposition_death = -10; r.deathsound = new AudioClip("Death", 1); r.respawnsound = new AudioClip("Respawn", 1); });
            build?.Invoke();
        });
        SceneManager.LoadScene("SeasonTwo_WhiteWash");
        // Half a second lets every component start and the player settle on the floor before a
        // test acts.
        Host.Run(0.5f);
    }

    // ---- J18 Paper-bunny transform ----
    [Fact]
    public void J18_PaperBunnyTransform()
    {
        Scene();
        var parts = GameObject.Find("TransformParts").GetComponent<ParticleSystem>();
        Press("YButton");
        // Right after the press the transform clip runs with state changes locked, but the change
        // itself waits for the clip's end, so the body is still 2.5 tall.
        Assert.Equal(PaigeAnimation.Transform, PlayerAnimationLogic.CurrentAnimationState); Assert.False(PlayerAnimationLogic.CanChangeState);
        Assert.False(PlayerStatusManager.Transformed); Assert.Equal(2.5f, body.size.y);
        Host.Run(0.5f);                                 // the transform clip ends: the change itself
        Assert.True(PlayerStatusManager.Transformed); Assert.Equal(1f, body.size.y); Assert.True(parts.isPlaying);
        Assert.True(PlayerAnimationLogic.CanChangeState); Assert.Contains("PaigeTransform", Sounds.Played);
        Assert.True(anim.SkelBunAni.GetComponent<MeshRenderer>().enabled); Assert.False(anim.SkelAni.GetComponent<MeshRenderer>().enabled);
        // The bunny body is 1 tall, so its centre settles at 0.5 above the floor's top.
        Host.Run(0.5f); Assert.Equal(0.5f, Pos.y, 2);   // the small body settles on the floor
        // The shelf's underside sits at 1.5 (centre 2, size 1), less than the 2.5 the full body
        // needs from the floor.
        var shelf = G("Shelf", null, new Vector3(0, 2, 0)); Box(shelf, Vector3.one);
        parts.Stop();
        Press("YButton");                               // no head-room under the shelf: refused
        Assert.True(PlayerStatusManager.Transformed); Assert.Equal(1f, body.size.y); Assert.False(parts.isPlaying);
        shelf.SetActive(false);
        Press("YButton");
        Assert.False(PlayerStatusManager.Transformed); Assert.Equal(2.5f, body.size.y); Assert.True(parts.isPlaying);
        // The lift from 0.5 gives 1.5; the lower bound allows for it settling back towards
        // standing height 1.25.
        Assert.InRange(Pos.y, 1.24f, 1.51f);            // lifted by 1 so the full body clears the floor
        Assert.True(anim.SkelAni.GetComponent<MeshRenderer>().enabled); Assert.False(anim.SkelBunAni.GetComponent<MeshRenderer>().enabled);
        NoErrors();
    }

    [Fact]
    public void TransformNeedsBookAndNoLock_QOnRelease_FloorAndEventCollidersLeaveHeadRoom()
    {
        Scene();
        // 0.6 s is longer than the 0.5 s clip, so a refused press shows no change and no transform
        // clip.
        PlayerStatusManager.HasBook = false; Press("YButton"); Host.Run(0.6f);
        Assert.False(PlayerStatusManager.Transformed); Assert.NotEqual(PaigeAnimation.Transform, PlayerAnimationLogic.CurrentAnimationState);
        PlayerStatusManager.HasBook = true;
        // A Transform lock under the name EndlessBunner blocks the change the same way a missing
        // book does.
        PlayerStatusManager.SetConstraint(PlayerConstraints.Transform, "EndlessBunner", true);
        Press("YButton"); Host.Run(0.6f); Assert.False(PlayerStatusManager.Transformed);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Transform, "EndlessBunner", false);
        Host.SetKey(KeyCode.Q, true); Host.Run(0.6f); Assert.False(PlayerStatusManager.Transformed); // Q acts on release
        Host.SetKey(KeyCode.Q, false); Host.Run(0.6f); Assert.True(PlayerStatusManager.Transformed);
        // Both boxes overlap the space the full body would take, yet the untransform still goes
        // ahead: solid objects tagged Floor and triggers tagged EventCollider do not count as
        // blocking head-room.
        Box(G("Ledge", "Floor", new Vector3(0, 2, 0)), Vector3.one); Box(G("Cue", "EventCollider", new Vector3(0, 2.6f, 0)), Vector3.one, true);
        // One step first so the new colliders are in place before Q is tapped.
        Host.Step(); Tap(KeyCode.Q);
        Assert.False(PlayerStatusManager.Transformed); Assert.Equal(2.5f, body.size.y);
        NoErrors();
    }

    // ---- J19 Drum ability ----
    BasInteriorLogic head; GameObject[] blockers;
    /// <summary>
    /// Two head positions at z -8 and z 8, each paired with a blocker; the logic starts the head at
    /// the first one.
    /// </summary>
    void Basilisk()
    {
        var bas = G("BasHead", "BasHead"); Box(bas, Vector3.one * 4, true);
        // The controller is added before the interior logic exists, so InteriorLog is linked once
        // head is built.
        var ctl = Add<BasiliskAnimationController>(bas, c => { Names(c); c.SkelAni = Add<SkeletonAnimation>(bas); });
        head = Add<BasInteriorLogic>(bas, h =>
        {
            h.BasPositions.Add(G("BasPos0", null, new Vector3(0, 1, -8)).transform); h.BasPositions.Add(G("BasPos1", null, new Vector3(0, 1, 8)).transform);
            blockers = new[] { G("Blocker0", null, new Vector3(5, 1, -8)), G("Blocker1", null, new Vector3(5, 1, 8)) };
            h.Blockers.AddRange(blockers);
        });
        ctl.InteriorLog = head;
    }
    BasAnimations BasAni => head.GetComponent<BasiliskAnimationController>().CurrentBasAni;

    [Fact]
    public void J19_DrumAbility()
    {
        Scene(Basilisk);
        var beat = GameObject.Find("DrumParts").GetComponent<ParticleSystem>();
        // The head has been moved from the origin to the first position during the load.
        Assert.Equal(new Vector3(0, 1, -8), head.transform.position); Assert.Equal(BasAnimations.IdleLow, BasAni);
        // At z -6.5 the player is 1.5 from the head, close enough for it to snap.
        Put(-6.5f); Assert.Equal(BasAnimations.ChompLow, BasAni);   // the head snaps at Paige in range
        Press("XButton");
        Assert.False(Free); Assert.Equal(PaigeAnimation.DrumBeat, PlayerAnimationLogic.CurrentAnimationState); Assert.False(beat.isPlaying);
        Host.Run(0.5f);                                 // the beat frame
        Assert.True(beat.isPlaying); Assert.False(Free); Assert.Equal(BasAnimations.Headbump, BasAni);
        Host.Run(0.5f); Assert.True(Free); Assert.True(PlayerAnimationLogic.CanChangeState);
        Host.Run(0.6f);                                 // head bump, retreat, then the move
        // One beat moves the head on to the next position and removes only the blocker of the
        // position it left.
        Assert.Equal(new Vector3(0, 1, 8), head.transform.position); Assert.False(blockers[0].activeSelf); Assert.True(blockers[1].activeSelf);
        Assert.Equal(BasAnimations.IdleLow, BasAni);
        // At the last position a beat has nowhere to send the head: it stays put and its blocker
        // goes, and only after three more seconds does the head itself turn off.
        Put(6.5f); Press("XButton"); Host.Run(1.7f); // the last position left: nowhere to go
        Assert.Equal(new Vector3(0, 1, 8), head.transform.position); Assert.False(blockers[1].activeSelf); Assert.True(head.gameObject.activeSelf);
        Host.Run(3f); Assert.False(head.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void DrumRefusedWithoutDrumWithIconOrMidBeat_BeatOutOfRangeLeavesHead()
    {
        Scene(Basilisk);
        // Records every clip start on the main skeleton, so the number of drum beats can be
        // counted.
        var beats = new List<string>(); anim.SkelAni.state.Start += e => beats.Add(e.Animation.Name);
        PlayerStatusManager.HasDrum = false; Press("XButton"); Assert.True(Free);
        // E also starts the drum, but not while the interact icon shows.
        PlayerStatusManager.HasDrum = true; PlayerStatusManager.Self.EnableIcon(IconStates.interact);
        Tap(KeyCode.E); Assert.True(Free);
        PlayerStatusManager.Self.DisableIcon(IconStates.interact);
        // Back at z 0 the head is 8 away, out of range, so the beat that follows has no target.
        Put(-6.5f); Put(0);                             // in range and out again: no target
        Tap(KeyCode.E); Assert.False(Free); Host.Run(0.2f);
        Press("XButton");                               // mid-beat: ignored
        Host.Run(2.5f);
        // Exactly one drum clip started: the press during the beat began none.
        Assert.Single(beats, "DrumBeatAni"); Assert.True(Free);
        Assert.Equal(new Vector3(0, 1, -8), head.transform.position); Assert.True(blockers[0].activeSelf); Assert.Equal(BasAnimations.IdleLow, BasAni);
        NoErrors();
    }

    // ---- J20 Hopping walk ----
    [Fact]
    public void J20_HoppingWalk()
    {
        Scene();
        var hop = player.GetComponent<MovementHop>(); float rest = Pos.y, top = rest;
        var takeoffs = new List<float>();
        Host.SetAxis("Horizontal", 1);
        // Counts a takeoff on the step where hopping turns on, taking each step as 1/60 s as the
        // division shows, and tracks the highest point reached.
        for (int i = 1; i <= 120; i++) { bool was = hop.CheckIfHopping(); Host.Step(); if (!was && hop.CheckIfHopping()) takeoffs.Add(i / 60f); top = Math.Max(top, Pos.y); }
        Assert.InRange(takeoffs[0], 0.25f, 0.3f);       // the first after HopFreq of input
        Assert.InRange(takeoffs.Count, 3, 8);
        // Successive takeoffs are more than 0.25 s apart.
        Assert.All(takeoffs.Zip(takeoffs.Skip(1)), p => Assert.True(p.Second - p.First > 0.25f));
        Assert.InRange(top - rest, 0.1f, 1f);           // a small hop
        // Positive Horizontal walks along -z; the hops do not stop the walk.
        Assert.True(Pos.z < -8);                        // walking all the while
        Host.SetAxis("Horizontal", 0); Host.Run(1f);
        // With input released the hop ends and the player is back at rest height.
        Assert.False(hop.CheckIfHopping()); Assert.Equal(rest, Pos.y, 2);
        NoErrors();
    }

    [Fact]
    public void HopTimerResetsOnRelease_NoHopDuringJump()
    {
        Scene();
        var hop = player.GetComponent<MovementHop>(); float rest = Pos.y;
        // Six 0.2 s holds, each shorter than the wait before a first hop and each broken by one
        // step with no input; no hop shows the wait starts over on release.
        for (int i = 0; i < 6; i++) { Host.SetAxis("Vertical", 1); Host.Run(0.2f); Host.SetAxis("Vertical", 0); Host.Step(); }
        Assert.False(hop.CheckIfHopping()); Assert.Equal(rest, Pos.y, 2);
        Host.SetAxis("Vertical", 1); Host.Run(0.3f); Assert.True(hop.CheckIfHopping()); // Vertical alone hops too
        Host.SetAxis("Vertical", 0); Host.Run(1f); Assert.False(hop.CheckIfHopping());
        // Jump and walking input together: hopping must stay off for the whole jump.
        Host.SetButton("Jump", true); Host.SetAxis("Horizontal", -1);
        bool hopped = false; var jump = player.GetComponent<PlayerJumping>();
        // Steps at least 10 times, then on while the jump lasts, up to 60 steps.
        for (int i = 0; i < 60 && (i < 10 || jump.CheckIfJumping()); i++) { Host.Step(); hopped |= hop.CheckIfHopping(); }
        Assert.False(hopped);
        NoErrors();
    }

    // ---- J21 Death and respawn ----
    checkpoint cp; activatebarriertrigger zone; GameObject barrier; TaleTakeDamage tale;
    /// <summary>
    /// Checkpoint at z -5, arena entry strip at z -9, a barrier whose collider starts off, and a
    /// Tale with 10 health whose damage the respawn must undo.
    /// </summary>
    void Arena()
    {
        var c = G("Checkpoint", null, new Vector3(0, 1, -5)); Box(c, Vector3.one * 2, true);
        // The checkpoint's light starts off; its light and glow show when it has been taken.
        cp = Add<checkpoint>(c, k => { k.l = Add<Light>(c, l => l.enabled = false); k.parts = Ps("Glow", c); });
        var z = G("ArenaEntry", null, new Vector3(0, 1, -9)); Box(z, new Vector3(20, 2, 1), true); zone = Add<activatebarriertrigger>(z);
        barrier = G("Barrier", "barrier", new Vector3(9, 1, 0)); Box(barrier, Vector3.one).enabled = false; Add<ParticleSystem>(barrier);
        var t = G("Fox", "Tale", new Vector3(8, 1, 5)); Add<MeshRenderer>(t);
        tale = Add<TaleTakeDamage>(t, d => { d.health = 10; d.blinktime = 0.1f; d.deathparticles = Prefab("Puff"); });
    }
    /// <summary>
    /// Null when the global AudioSource has no clip.
    /// </summary>
    string Theme => global.GetComponent<AudioSource>().clip?.name;

    [Fact]
    public void J21_DeathAndRespawn()
    {
        Scene(Arena);
        var screen = rc.RespawnScreen;
        // 6 from 10 leaves 4, so a restored 10 later proves the arena was reset.
        tale.TakeDamage(6); Host.Step(); Assert.Equal(4, tale.health);
        Host.SetAxis("Horizontal", 1);                  // walk along -z: the checkpoint, the arena entry, off the floor's end
        Until(() => cp.l.enabled, 2);
        // The mark is where the player stood at first touch, not the checkpoint's centre at z -5.
        Assert.True(cp.parts.isPlaying); var mark = rc.origposition; Assert.InRange(mark.z, -4f, -3f);
        Until(() => zone.hasactivated, 2);
        Assert.True(barrier.GetComponent<BoxCollider>().enabled); Assert.True(barrier.GetComponent<ParticleSystem>().isPlaying);
        // The floor ends at z -15; the player falls until past the death height of -10.
        Until(() => Pos.y < -10, 5);
        Host.SetAxis("Horizontal", 0);
        Host.Run(0.5f); Assert.InRange(screen.color.a, 0.3f, 0.7f); Assert.True(Pos.y < -10); // fading out as she falls on
        Host.Run(0.5f);                                 // black: moved to the checkpoint's mark, the arena reset
        Assert.Equal(1f, screen.color.a, 2); Assert.Equal(mark, Pos);
        Assert.False(zone.hasactivated); Assert.Equal(10, tale.health);
        Assert.False(barrier.GetComponent<BoxCollider>().enabled || barrier.GetComponent<ParticleSystem>().isPlaying);
        // Death plays before Respawn, each once.
        Assert.Equal(new[] { "Death", "Respawn" }, Sounds.Played.Where(s => s == "Death" || s == "Respawn"));
        Host.Run(1f); Assert.Equal(1f, screen.color.a, 2);
        Host.Run(1f); Assert.Equal(0f, screen.color.a, 2); Assert.True(Free);
        // After the respawn the main theme plays and she stands at the mark.
        Host.Run(1f); Assert.Equal("MainTheme", Theme); Assert.Equal(mark.z, Pos.z, 2);
        NoErrors();
    }

    [Fact]
    public void HealthDeathHoldsDeathLockUntilFadeBack_CheckpointTakesFirstTouchOnly()
    {
        Scene(Arena);
        // Placed inside the checkpoint's trigger, which spans z -6..-4; the mark is exactly this
        // spot.
        Put(-4.5f); var mark = rc.origposition; Assert.Equal(-4.5f, mark.z, 2);
        // Leaving and touching the same checkpoint again at -5.5 keeps the first mark.
        Put(0); Put(-5.5f); Assert.Equal(mark, rc.origposition); // the same checkpoint again: no change
        Put(2);
        // Losing all health locks control at once and the health is already back to 100.
        global.GetComponent<HealthSystem>().DecreaseHealth(100);
        Assert.False(Free); Assert.Equal(100, global.GetComponent<HealthSystem>().currenthealth);
        Host.Run(1.05f); Assert.Equal(mark, Pos); Assert.False(Free); // moved, still locked while black
        // Walking input held during the black screen does not move her.
        Host.SetAxis("Horizontal", 1); Host.Run(0.5f); Assert.Equal(mark.z, Pos.z, 2);
        Host.Run(0.5f); Assert.True(Free);
        Host.Run(0.5f); Assert.True(Pos.z < mark.z - 1);  // walks again
        NoErrors();
    }
}
