/*
 * Exercises the player's movement, jumping, facing, constraint locks, Spine animation choice and
 * the scripted moves of PlayerStaticFuntions on a hosted level stepped at a fixed 0.02 s. Level
 * resets the host and the static player state, registers a builder for the floor, the player and
 * its parts plus an optional build step of a test's own, loads it and runs 0.2 s; the instance
 * fields are filled only by that builder. Most checks read static members of PlayerStatusManager
 * and PlayerAnimationLogic, brought in by using static and the PC and PAL aliases, so Level first
 * sets those statics back, as they outlive a single test.
 */
using System;
using System.Linq;
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestKit;
using static PlayerStatusManager;
using PC = PlayerConstraints;
using PAL = PlayerAnimationLogic;

// J12-J17: the player's movement, jumping, facing, locks, animation and scripted moves, on the level's player as
// SeasonTwo_WhiteWash joins it (field values from there), with the scripted-move, respawn and animator parts added.
public class PlayerTests
{
    GameObject player, icon, facing; Rigidbody rb; PlayerAnimationLogic anim; Animator animator;

    /// <summary>
    /// A fixed 0.02 s step makes each step's velocity change 0.02 times an acceleration, which the
    /// fall-speed check relies on.
    /// </summary>
    static void Step() => Host.Step(0.02f);
    static void Run(float s) => Host.Run(s, 0.02f);
    /// <summary>
    /// Name of the clip on track 0, or null when that track is empty.
    /// </summary>
    static string Clip(SkeletonAnimation s) => s.state.GetCurrent(0)?.Animation.Name;
    static int Count(string sfx) => Sounds.Played.Count(x => x == sfx);
    /// <summary>
    /// Passes when the two vectors lie within tol of each other and prints both when not.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float tol = 0.05f) => Assert.True((want - got).magnitude < tol, $"want {want} got {got}");
    Vector3 Pos => player.transform.position;
    Vector3 Fwd => facing.transform.forward;
    static void Is(PaigeAnimation a) => Assert.Equal(a, PAL.CurrentAnimationState);
    /// <summary>
    /// Index order: 0 CanMove, 1 CanControl, 2 CanJump, 3 CanTransform, 4 CanCamera, 5 CanFace, 6
    /// CanBlock; the lock tests read entries by these indices.
    /// </summary>
    bool[] All => new[] { CanMove(), CanControl(), CanJump(), CanTransform(), CanCamera(), CanFace(), CanBlock() };

    void Level(Action build = null)
    {
        Host.Reset(); ClearPlayerState();
        // These statics survive between tests, so each must be set back before the level loads.
        Transformed = HasBook = Blocking = GoingThroughDoor = false;
        PAL.CurrentAnimationState = PaigeAnimation.Idle;
        CombatManager.lockedEnemy = CombatManager.closestEnemy = null; EndlessBunnerController.EndlessBunnerRunning = false;
        Host.RegisterScene("Level", () =>
        {
            var g = G("GlobalScripts", "globalscripts"); Add<AudioSource>(g);
            var sm = Add<SoundManager>(g);
            foreach (var n in new[] { "AnthroTheme", "PaigeJump", "PaigeLand", "PaigeTransform" })
                sm.audioList.Add(new Audio { myName = n, isTheme = n.EndsWith("Theme"), myAudio = new AudioClip(n, 1) });
            // Top at y 0, 200 long on z, so walks never reach an edge.
            Add<BoxCollider>(G("Floor", "Floor", new Vector3(0, -0.5f, 0)), c => c.size = new Vector3(20, 1, 200));
            // At y 1 the 2-tall box rests its feet on the floor, so standing height is 1.
            player = G("PlayerCharacter", "Player", new Vector3(0, 1, 0));
            rb = Add<Rigidbody>(player, r => r.freezeRotation = true);
            Add<BoxCollider>(player, c => c.size = new Vector3(1, 2, 1));
            icon = G("StatusIcon", null, new Vector3(0, 2, 0), player);
            // The sprites are named so the icon tests can tell them apart by sprite name.
            Add<SpriteRenderer>(icon); Add<StatusIconLogic>(icon, s => { s.InteractSprite = new Sprite("interact"); s.DoorSprite = new Sprite("door"); });
            icon.SetActive(false);
            Add<PlayerStatusManager>(player, s => s.StatusIcon = icon);
            Add<PlayerMovement>(player, m => m.MoveSpeed = 6);
            Add<PlayerJumping>(player, j => { j.JumpStrength = 9; j.MaxJumpLength = 0.35f; j.FallAccel = 0.5f; j.landingparticles = Prefab("LandingParticles", p => Add<ParticleSystem>(p)); });
            facing = G("Facing", null, default, player); Add<FacingLogic>(facing);
            anim = Add<PlayerAnimationLogic>(player, a =>
            {
                a.SkelAni = Add<SkeletonAnimation>(G("PaigeSkeleton", null, default, player)); Add<MeshRenderer>(a.SkelAni.gameObject);
                a.SkelBunAni = Add<SkeletonAnimation>(G("BunnySkeleton", null, default, player)); Add<MeshRenderer>(a.SkelBunAni.gameObject);
                a.StepPart = Add<ParticleSystem>(G("StepParticles", null, default, player));
                // Short clip names: no-book variants end in _nb and bunny variants start with
                // bun_, so Clip shows which form and book state was chosen.
                a.IdleAni = "idle"; a.IdleNoBookAni = "idle_nb"; a.RunAni = "run"; a.RunNoBookAni = "run_nb"; a.JumpAni = "jump"; a.JumpNoBookAni = "jump_nb";
                a.InteractStartAni = "i_start"; a.InteractIdleAni = "i_idle"; a.InteractEndAni = "i_end"; a.TransformAni = "transform"; a.DrumBeatAni = "drum";
                a.BunRunAni = "bun_run"; a.BunIdleAni = "bun_idle"; a.BunJumpAni = "bun_jump";
            });
            Add<InventoryLogic>(player); Add<PlayerStaticFuntions>(player);
            // A death height of -100 lies far below anything here, so no test respawns by
            // accident.
            Add<RespawnCodeNet>(player, r => { r.RespawnScreen = Img("RespawnScreen"); r.yposition_death = -100; });
            // The Run and Landing states carry behaviours; playing those states drives the
            // run-speed and landing checks.
            animator = Add<Animator>(player, a => { a.AddBehaviour(new RunSpeedBehavior(), "Run"); a.AddBehaviour(new LandingBehavior(), "Landing"); });
            build?.Invoke();
        });
        SceneManager.LoadScene("Level");
        Run(0.2f);
    }

    [Fact]
    public void J12_Movement()
    {
        Level();
        // Positive Horizontal drives the player along -z.
        Host.SetAxis("Horizontal", 1); Step();
        Assert.InRange(rb.velocity.z, -1.5f, -0.5f);  // ramps up from 0.15 of full speed
        Run(1);
        // After a second the speed is the full MoveSpeed of 6.
        Near(new Vector3(0, 0, -6), rb.velocity); Assert.True(Pos.z < -3);
        Is(PaigeAnimation.Run); Assert.Equal("run_nb", Clip(anim.SkelAni));
        Host.SetAxis("Vertical", 1); Run(0.1f);
        Near(new Vector3(4.8f, 0, -4.8f), rb.velocity);  // diagonal: 0.8 on each axis
        Host.SetAxis("Horizontal", 0); Host.SetAxis("Vertical", 0); Step();
        Assert.True(rb.velocity.magnitude > 4);  // eases out, no sudden stop
        Run(1.5f);
        Assert.True(rb.velocity.magnitude < 0.05f); Assert.Equal("idle_nb", Clip(anim.SkelAni));
        // Bunny speed: 6 × 1.5 = 9.
        Transformed = true;  // bunny form: 1.5x
        Host.SetAxis("Horizontal", 1); Run(1);
        Near(new Vector3(0, 0, -9), rb.velocity); Assert.Equal("bun_run", Clip(anim.SkelBunAni));
        Transformed = false;
        // A Movement lock zeroes the velocity on the next step and drops to Idle.
        SetConstraint(PC.Movement, "AttackLock", true); Step();
        Near(Vector3.zero, rb.velocity); Is(PaigeAnimation.Idle);
        // The position stays put for as long as the lock holds.
        float z = Pos.z; Run(0.3f); Assert.Equal(z, Pos.z, 3);
        SetConstraint(PC.Movement, "AttackLock", false); Run(0.3f); Assert.True(Pos.z < z - 0.5f); NoErrors();
    }

    [Fact]
    public void MovementDeadZoneControlLockAndOverrides()
    {
        Level();
        // Both axes lie within the 0.3 dead zone, so there is no motion and no run animation.
        Host.SetAxis("Horizontal", 0.25f); Host.SetAxis("Vertical", -0.2f); Run(0.5f);
        Near(Vector3.zero, rb.velocity); Is(PaigeAnimation.Idle);
        Host.SetAxis("Horizontal", 1);
        // A Control lock stops walking just as a Movement lock does.
        SetConstraint(PC.Control, "CinematicLock", true); Run(0.5f);
        Near(Vector3.zero, rb.velocity);
        SetConstraint(PC.Control, "CinematicLock", false); Run(0.5f);
        Assert.True(rb.velocity.z < -3);
        Dodging = true; rb.velocity = new Vector3(3, 0, 0); Run(0.1f);  // another move owns the velocity
        Near(new Vector3(3, 0, 0), rb.velocity);
    }

    [Fact]
    public void J13_JumpingAndLanding()
    {
        Level();
        Assert.True(OnGround); int lands = Count("PaigeLand");
        // With JumpStrength 9 the rise is above 8 after 0.1 s of holding.
        Host.SetButton("Jump", true); Run(0.1f);
        Assert.True(rb.velocity.y > 8); Assert.False(OnGround);
        Is(PaigeAnimation.Jump); Assert.Equal("jump_nb", Clip(anim.SkelAni));
        // The jump sound is not counted while the button is still held.
        Assert.Equal(0, Count("PaigeJump"));
        Host.SetButton("Jump", false); Run(0.04f);
        Assert.True(rb.velocity.y <= 0); Assert.True(Pos.y > 1.5f);  // release cuts the rise
        Assert.Equal(1, Count("PaigeJump"));
        Step(); float v = rb.velocity.y; Step();
        // Each 0.02 s step takes FallAccel 0.5 off the y velocity on top of gravity's share.
        Assert.Equal(-0.5f + Physics.gravity.y * 0.02f, rb.velocity.y - v, 3); // extra fall speed on top of gravity
        Until(() => OnGround, 2);
        Assert.Equal(lands + 1, Count("PaigeLand")); Assert.Equal(1, Count("PaigeJump"));
        // The landing particles are a clone of the prefab placed at the player's x.
        var parts = GameObject.Find("LandingParticles(Clone)");
        Assert.True(parts); Assert.Equal(Pos.x, parts.transform.position.x, 3);
        Run(0.5f);
        // Settled at standing height with no second landing sound, back to the idle clip.
        Assert.Equal(1, Pos.y, 2); Assert.Equal(lands + 1, Count("PaigeLand")); Assert.Equal("idle_nb", Clip(anim.SkelAni));
        Host.SetButton("Jump", true); Run(0.6f); Host.SetButton("Jump", false);  // a full-length jump goes higher
        Assert.True(Pos.y > 2.5f); Until(() => OnGround, 3); Assert.Equal(2, Count("PaigeJump"));
        Run(0.5f); Host.SetButton("Jump", true); Run(0.1f); Host.SetButton("Jump", false); Run(0.1f);
        Host.SetButton("Jump", true); Until(() => OnGround, 2); Run(0.1f); // a short jump, held again as it lands
        Assert.True(OnGround && rb.velocity.y <= 0); Host.SetButton("Jump", false); // the ground cooldown holds the next jump

        // Sets the locks a landing would, then plays Landing followed by Idle; leaving Landing
        // releases both and sets the Idle bool rather than Landed.
        SetConstraint(PC.Control, "LandingLock", true); PAL.CanChangeState = false;
        animator.Play("Landing"); animator.Play("Idle");
        Assert.True(CanControl()); Assert.True(PAL.CanChangeState);
        Assert.True(animator.GetBool("Idle")); Assert.False(animator.GetBool("Landed")); NoErrors();
    }

    [Fact]
    public void LocksRefuseJumpAndFacing()
    {
        Level();
        // Jump stays held while each lock is on in turn; under both a Jumping lock and a Control
        // lock she stays on the floor.
        Host.SetButton("Jump", true);
        foreach (var (c, n) in new[] { (PC.Jumping, "KnockbackLock"), (PC.Control, "Dodge") })
        {
            SetConstraint(c, n, true); Run(0.2f);
            Assert.Equal(1, Pos.y, 2); Assert.True(OnGround);
            SetConstraint(c, n, false);
        }
        // With the locks gone the held jump fires in bunny form at twice the strength, about 18.
        Transformed = true; Step();
        Assert.InRange(rb.velocity.y, 17, 18.1f);  // the bunny jumps twice as hard
        Host.SetButton("Jump", false); Transformed = false; Until(() => OnGround, 3);

        Host.SetAxis("Horizontal", 0.3f); Step();  // inside the 0.3 dead zone
        Assert.Equal(PaigeFacing.Left, PAL.CurrentFacing); Near(Vector3.forward, Fwd);
        Host.SetAxis("Horizontal", 1);
        // A Facing lock and a Control lock each keep the old facing despite full input.
        foreach (var (c, n) in new[] { (PC.Facing, "EndlessBunner"), (PC.Control, "DoorLock") })
        {
            SetConstraint(c, n, true); Step();
            Assert.Equal(PaigeFacing.Left, PAL.CurrentFacing);
            SetConstraint(c, n, false);
        }
        // With both locks released the input turns her Right.
        Step(); Assert.Equal(PaigeFacing.Right, PAL.CurrentFacing);
    }

    [Fact]
    public void J14_Facing()
    {
        Level();
        Renderer main = anim.SkelAni.GetComponent<MeshRenderer>(), bun = anim.SkelBunAni.GetComponent<MeshRenderer>();
        // Horizontal +1 turns the facing object towards -z and counts as Right, shown by the main
        // skeleton unflipped and the bunny hidden.
        Host.SetAxis("Horizontal", 1); Step();
        Near(new Vector3(0, 0, -1), Fwd);
        Assert.Equal(PaigeFacing.Right, PAL.CurrentFacing);
        Assert.True(main.enabled); Assert.False(bun.enabled); Assert.False(anim.SkelAni.skeleton.flipX);
        // Horizontal -1 turns towards +z, counts as Left and flips the skeleton.
        Host.SetAxis("Horizontal", -1); Step();
        Near(Vector3.forward, Fwd);
        Assert.Equal(PaigeFacing.Left, PAL.CurrentFacing); Assert.True(anim.SkelAni.skeleton.flipX);
        // Vertical +1 alone turns towards +x, a yRot of 90, which counts as Right.
        Host.SetAxis("Horizontal", 0); Host.SetAxis("Vertical", 1); Step();
        Near(Vector3.right, Fwd);
        Assert.Equal(PaigeFacing.Right, PAL.CurrentFacing); Assert.False(anim.SkelAni.skeleton.flipX);
        Assert.Equal(90, facing.GetComponent<FacingLogic>().yRot, 1); NoErrors();
    }

    [Fact]
    public void J15_PlayerStateAndLocks()
    {
        Level();
        var psm = PlayerStatusManager.Self;
        // Self is the manager on the player, and with no locks all seven checks pass.
        Assert.Same(player, psm.gameObject); Assert.All(All, Assert.True);
        SetConstraint(PC.Movement, "AttackLock", true);
        // A Movement lock affects only CanMove; a Control lock added next affects only CanControl,
        // and each clears on its own.
        Assert.Equal(new[] { false, true, true, true, true, true, true }, All);
        SetConstraint(PC.Control, "AttackLock", true);
        Assert.Equal(new[] { false, false, true, true, true, true, true }, All);
        SetConstraint(PC.Movement, "AttackLock", false);
        Assert.Equal(new[] { true, false, true, true, true, true, true }, All);
        SetConstraint(PC.Control, "AttackLock", false); Assert.All(All, Assert.True);
        // One category and lock name per entry with the index of its check in All: each lock turns
        // off exactly that one check, leaving six true.
        foreach (var (c, n, i) in new[] { (PC.Jumping, "HitByStomp", 2), (PC.Transform, "EndlessBunner", 3), (PC.Camera, "ScreenShake", 4), (PC.Facing, "EndlessBunner", 5), (PC.Block, "SheildBroken", 6) })
        {
            SetConstraint(c, n, true);
            Assert.False(All[i]); Assert.Equal(6, All.Count(b => b));
            SetConstraint(c, n, false);
        }
        Assert.All(All, Assert.True);

        var sr = icon.GetComponent<SpriteRenderer>();
        psm.EnableIcon(IconStates.interact);
        // Enabling an icon activates the icon object and shows its sprite.
        Assert.True(icon.activeSelf); Assert.True(psm.GetIconActive()); Assert.Equal("interact", sr.sprite.name);
        psm.EnableIcon(IconStates.useDoor); Assert.Equal("door", sr.sprite.name);
        psm.DisableIcon(IconStates.interact); Assert.True(icon.activeSelf);  // a replaced icon cannot hide the newer one
        psm.DisableIcon(IconStates.useDoor); Assert.False(icon.activeSelf);
        NoErrors();
    }

    [Fact]
    public void LockNamesAreFlagsPerCategory()
    {
        Level();
        SetConstraint(PC.Movement, "DoorLock", true);  // not a Movement lock: ignored, not added
        Assert.True(CanMove()); Assert.False(MoveConstraints.ContainsKey("DoorLock"));
        SetConstraint(PC.Control, "EndlessBunner", true);  // the same name elsewhere is its own entry
        Assert.True(CanMove()); Assert.True(CanTransform()); Assert.False(CanControl());
        SetConstraint(PC.Control, "EndlessBunner", true); SetConstraint(PC.Control, "EndlessBunner", false);
        Assert.True(CanControl());  // a flag, not a count
        SetConstraint(PC.Control, "CinematicLock", true);
        // A second manager on another object does not take over Self or drop the locks already
        // held.
        var second = G("Second"); Add<PlayerStatusManager>(second, s => s.StatusIcon = G("Icon2")); Step();
        Assert.False(CanControl()); Assert.Same(player, PlayerStatusManager.Self.gameObject); // a later manager keeps the locks and Self

        ClearPlayerState();
        SetConstraint(PC.Control, "DoorLock", true);  // before any manager starts: dropped
        Assert.True(CanControl());
        // Once a manager has started, DoorLock exists as a key in ControlConstraints yet does not
        // lock, so the true set before any manager was not kept.
        Add<PlayerStatusManager>(G("Third"), s => s.StatusIcon = G("Icon3")); Step();
        Assert.True(CanControl()); Assert.True(ControlConstraints.ContainsKey("DoorLock"));
    }

    [Fact]
    public void J16_PlayerAnimation()
    {
        ParticleSystem beat = null, tParts = null;
        Level(() =>
        {
            // The drum sits on a child of the player, with BeatParts as the particles its beat
            // starts.
            anim.DrumLogic = Add<PaigeDrumLogic>(G("Drum", null, default, player), d => d.DrumBeatPart.Add(beat = Add<ParticleSystem>(G("BeatParts"))));
            Add<OrigamiPaigeLogic>(player);
            var tp = G("TransformParticles", null, default, player); Add<TransformParticalLogic>(tp);
            tParts = Add<ParticleSystem>(G("Puff", null, default, tp));
        });
        // run_nb lasts 0.5 s with a step event at 0.25 s; the drum clip lasts 0.5 s with its beat
        // at 0.2 s; the transform lasts 0.4 s and i_end 0.3 s.
        SpineClips.Set("run_nb", 0.5f, ("step", 0.25f)); SpineClips.Set("drum", 0.5f, ("beat", 0.2f));
        SpineClips.Set("transform", 0.4f); SpineClips.Set("i_end", 0.3f);
        Renderer main = anim.SkelAni.GetComponent<MeshRenderer>(), bun = anim.SkelBunAni.GetComponent<MeshRenderer>();
        // Before any animation or facing is set, neither skeleton is visible.
        Assert.False(main.enabled); Assert.False(bun.enabled);

        HasBook = true;
        // With the book the plain clip names play instead of the _nb ones.
        anim.ChangePlayerAnimation(PaigeAnimation.Run); Assert.Equal("run", Clip(anim.SkelAni));
        anim.ChangePlayerAnimation(PaigeAnimation.Jump); Assert.Equal("jump", Clip(anim.SkelAni));
        HasBook = false; Transformed = true;
        // In bunny form only the bunny skeleton changes clip; the main one keeps jump.
        anim.ChangePlayerAnimation(PaigeAnimation.Run);
        Assert.Equal("bun_run", Clip(anim.SkelBunAni)); Assert.Equal("jump", Clip(anim.SkelAni));
        anim.SetFacing(PaigeFacing.Left);
        // SetFacing shows the bunny skeleton, hides the main one and flips the bunny for Left.
        Assert.True(bun.enabled); Assert.False(main.enabled); Assert.True(anim.SkelBunAni.skeleton.flipX);
        Transformed = false; anim.SetFacing(PaigeFacing.Right);
        anim.ChangePlayerAnimation(PaigeAnimation.Idle); Assert.Equal("idle_nb", Clip(anim.SkelAni));
        Assert.True(main.enabled); Assert.False(bun.enabled); Assert.False(anim.SkelAni.skeleton.flipX);

        animator.Play("Run");  // steps, run speed, run time scale
        Host.SetAxis("Horizontal", 1); Run(0.2f);
        // At 0.2 s the step event at 0.25 s has not come, so no step particles; by 0.3 s it has.
        Assert.Equal("run_nb", Clip(anim.SkelAni)); Assert.False(anim.StepPart.isPlaying);
        Run(0.1f); Assert.True(anim.StepPart.isPlaying);
        // After a second at full input the animator's PlayerMoveSpeed reads 3, falling back to 0
        // once input stops.
        Run(1); Assert.Equal(3, animator.GetFloat("PlayerMoveSpeed"), 2);
        // Half input runs the Spine clip at half speed.
        Host.SetAxis("Horizontal", 0.5f); Step(); Assert.Equal(0.5f, anim.SkelAni.state.TimeScale, 3);
        Host.SetAxis("Horizontal", 0); Run(1.5f); Assert.Equal(0, animator.GetFloat("PlayerMoveSpeed"), 2);

        SetConstraint(PC.Control, "DrumLock", true); PAL.CanChangeState = false; // as the drum starts a beat
        anim.ChangePlayerAnimation(PaigeAnimation.DrumBeat); Run(0.1f);
        Assert.False(beat.isPlaying);
        // 0.24 s is past the beat at 0.2 s but before the clip ends at 0.5 s, so the particles
        // play while the lock still holds; by 0.54 s both lock and state hold are released.
        Run(0.14f); Assert.True(beat.isPlaying); Assert.False(CanControl());
        Run(0.3f); Assert.True(CanControl()); Assert.True(PAL.CanChangeState);
        beat.Stop(); PAL.CanChangeState = false; anim.ChangePlayerAnimation(PaigeAnimation.DrumBeat); anim.ChangePlayerAnimation(PaigeAnimation.Run);
        Run(0.6f); Assert.False(beat.isPlaying || PAL.CanChangeState); // a beat cut short neither beats nor ends on the run's step and end

        SetConstraint(PC.Control, "Interaction", true); PAL.CanChangeState = false;
        anim.ChangePlayerAnimation(PaigeAnimation.InteractEnd); Run(0.2f);
        // The 0.3 s InteractEnd clip keeps its Interaction lock at 0.2 s and has released it and
        // the state hold by 0.34 s.
        Assert.False(CanControl()); Run(0.14f);
        Assert.True(CanControl()); Assert.True(PAL.CanChangeState);

        PAL.CanChangeState = false;
        anim.ChangePlayerAnimation(PaigeAnimation.Transform); Run(0.3f);
        // At 0.3 s the 0.4 s transform clip has not ended, so the change has not happened.
        Assert.False(Transformed);
        Run(0.14f);
        // At the clip's end she turns bunny: particles, a box 1 tall, the bunny skeleton shown and
        // one transform sound.
        Assert.True(Transformed); Assert.True(tParts.isPlaying); Assert.Equal(1, player.GetComponent<BoxCollider>().size.y);
        Assert.True(bun.enabled); Assert.Equal(1, Count("PaigeTransform")); NoErrors();
        anim.SkelBunAni.state.TimeScale = 0.05f; anim.ChangePlayerAnimation(PaigeAnimation.Idle); // as a slow bunny run leaves it
        Assert.Equal(("bun_idle", 1f), (Clip(anim.SkelBunAni), anim.SkelBunAni.state.TimeScale));
    }

    [Fact]
    public void AnimationFacingFromAngleAndStateHold()
    {
        Level();
        var fl = facing.GetComponent<FacingLogic>();
        // Facing comes from the facing angle: 90 and 270 count as Right while 89 and 271 count as
        // Left.
        foreach (var (deg, want) in new[] { (89f, PaigeFacing.Left), (90f, PaigeFacing.Right), (270f, PaigeFacing.Right), (271f, PaigeFacing.Left) })
        {
            fl.yRot = deg; anim.ChangePlayerAnimation(PaigeAnimation.InteractStart);
            Assert.Equal(want, PAL.CurrentFacing); Assert.Equal("i_start", Clip(anim.SkelAni));
        }
        PAL.CanChangeState = false;  // a held clip is not replaced by movement
        anim.ChangePlayerAnimation(PaigeAnimation.InteractIdle);
        Host.SetAxis("Horizontal", 1); Run(0.3f);
        Is(PaigeAnimation.InteractIdle);
        Assert.True(rb.velocity.z < -1);  // movement itself still runs
    }

    [Fact]
    public void J17_ScriptedPlayerMoves()
    {
        GameObject doorA = null, doorB = null, enemy = null; ItemSelectUI ui = null;
        Level(() =>
        {
            Add<CombatManager>(player, c => c.LockRetPreFab = Prefab("Reticle", p => { Add<SpriteRenderer>(p); Add<TargetingLogic>(p); }));
            ui = Add<ItemSelectUI>(G("ItemSelect"), u => { u.DefItemIcon = new Sprite("none"); u.SelectedIcon = Img("Sel"); u.PrevIcon = Img("Prev"); u.NextIcon = Img("Next"); });
            // DoorB stands at y 1.5 with an exit point 0.5 lower and 2 towards -z, at (-4, 1, -2)
            // in the world.
            doorA = G("DoorA", "Door", new Vector3(4, 1, 4)); doorB = G("DoorB", "Door", new Vector3(-4, 1.5f, 0));
            G("ExitPoint", null, new Vector3(0, -0.5f, -2), doorB);
            // Each door's TransitionLogic points at the other, so entering A leads out of B.
            foreach (var (d, o) in new[] { (doorA, doorB), (doorB, doorA) }) { Add<BoxCollider>(d); Add<TransitionLogic>(d, t => t.ConnectedDoor = o); }
            enemy = G("Tale", "Tale", new Vector3(-4, 1, -8)); Add<BoxCollider>(enemy);
        });
        var fn = PlayerStaticFuntions.Self;
        // The scripted path moves the player only while a Control lock is held, as the next test
        // shows.
        SetConstraint(PC.Control, "CinematicLock", true);
        fn.SetPlayerPath(new Vector3(4, 9, 0), 2); Run(1);
        // The target's height of 9 is not followed: after 1 of 2 seconds she is halfway along x at
        // her own height.
        Near(new Vector3(2, 1, 0), Pos, 0.1f);  // halfway, height kept
        Run(1.1f); Near(new Vector3(4, 1, 0), Pos);
        SetConstraint(PC.Control, "CinematicLock", false);

        SetConstraint(PC.Control, "DoorLock", true); GoingThroughDoor = true; doorA.GetComponent<Collider>().isTrigger = true; // as the door does
        fn.EnterDoor(doorA.transform, 1);
        Assert.False(PAL.CanChangeState); Is(PaigeAnimation.Run);
        // Entering door A runs her from z 0 towards the door at z 4; halfway through the second
        // she is at z 2.
        Run(0.5f); Near(new Vector3(4, 1, 2), Pos, 0.1f);
        Run(0.6f); Assert.Equal(-4, Pos.x, 2); Assert.Equal(1, Pos.y, 2); // through the next door, half its height down
        Assert.True(doorB.GetComponent<Collider>().isTrigger); Assert.False(CanControl());
        Run(1.1f);
        // She ends at B's exit point with control, the state hold and the door's solid collider
        // all back.
        Near(new Vector3(-4, 1, -2), Pos);
        Assert.True(CanControl()); Assert.False(GoingThroughDoor); Assert.True(PAL.CanChangeState);
        Assert.False(doorB.GetComponent<Collider>().isTrigger);

        // The Tale at (-4, 1, -8) is the closest enemy once she stands at B's exit.
        Assert.Same(enemy, CombatManager.closestEnemy);
        fn.AttackMovement(0.2f, 0.1f); Run(0.3f);  // lunge towards the enemy, 0.1 a step
        // From z -2 the lunge heads towards the enemy along -z and covers about one unit.
        Assert.InRange(Pos.z, -3.3f, -2.9f); Assert.Equal(-4, Pos.x, 2);
        rb.velocity = Vector3.zero; fn.AirAttackForce();
        var d = enemy.transform.position - facing.transform.position; d.y = -1;
        // The air attack pushes from the facing object towards the enemy with y forced to -1,
        // normalised and scaled by 300 times the 0.02 s step.
        Near(d.normalized * 300 * 0.02f, rb.velocity, 0.1f);

        Run(0.5f); float z = Pos.z;
        fn.SetDodge(5, 0.3f); Step();
        // A dodge sets the velocity to 5 along the facing and holds animation changes while it
        // lasts.
        Assert.True(Dodging); Assert.False(PAL.CanChangeState); Near(Fwd * 5, rb.velocity);
        Run(0.4f);
        // 5 for 0.3 s gives about 1.5, within 1.4..1.8.
        Assert.False(Dodging); Assert.True(PAL.CanChangeState); Assert.InRange(Pos.z - z, 1.4f, 1.8f);

        float x = Pos.x;
        fn.KnockPlayerBack(new Vector3(3, 4, 0));
        // Knockback raises the flag and blocks moving and jumping until it ends.
        Assert.True(KnockedBack); Assert.False(CanMove()); Assert.False(CanJump());
        Until(() => !KnockedBack, 3);
        // The push of 3 along x carries her more than 1 along, and she lands back at standing
        // height.
        Assert.True(CanMove()); Assert.True(CanJump()); Assert.True(Pos.x > x + 1); Assert.Equal(1, Pos.y, 2);

        var key = new Item("Key", new Sprite("key"), Prefab("KeyCube", p => Add<PuzzleItem>(p)), null);
        fn.AddItemToInventory(key);
        // Adding the item shows its icon as the selected one in the UI.
        Assert.Equal("key", ui.SelectedIcon.sprite.name); Assert.Same(key.Icon, fn.GetInventorySprite(0));
        fn.RemoveItemFromInventory(key);
        // Removing the only item empties the list and returns the UI to the default icon.
        Assert.Empty(player.GetComponent<InventoryLogic>().ItemList); Assert.Equal("none", ui.SelectedIcon.sprite.name); NoErrors();
        player.transform.position = new Vector3(-4, 4, -4); rb.velocity = Vector3.zero; Step(); // in the air, the enemy 4 ahead and 3 below
        fn.RotatePlayerToTarget(); Assert.Equal(0, Fwd.y, 3); // turned level
        fn.AttackMovement(0.2f, 0.1f); Run(0.1f); Assert.InRange(Pos.y, 3.6f, 4f); // falls only as its own fall has it
    }

    [Fact]
    public void ScriptedMovesWaitForLockAndRange()
    {
        GameObject enemy = null;
        Level(() =>
        {
            Add<CombatManager>(player, c => c.LockRetPreFab = Prefab("Reticle", p => { Add<SpriteRenderer>(p); Add<TargetingLogic>(p); }));
            enemy = G("Tale", "Tale", new Vector3(0, 1, 2)); Add<BoxCollider>(enemy);
        });
        var fn = PlayerStaticFuntions.Self;
        fn.SetPlayerPath(new Vector3(-4, 1, 0), 0.5f); Run(1);  // no control lock: the path waits
        Near(new Vector3(0, 1, 0), Pos);
        // With a Control lock the 0.5 s path finishes within 0.6 s.
        SetConstraint(PC.Control, "Interaction", true); Run(0.6f);
        Near(new Vector3(-4, 1, 0), Pos);
        SetConstraint(PC.Control, "Interaction", false);
        // Without the lock a new path waits again in place.
        fn.SetPlayerPath(Vector3.zero, 0.5f); Run(1); Near(new Vector3(-4, 1, 0), Pos);
        SetConstraint(PC.Control, "Interaction", true); Run(0.6f); Near(new Vector3(0, 1, 0), Pos);
        SetConstraint(PC.Control, "Interaction", false);

        Assert.Same(enemy, CombatManager.closestEnemy);
        fn.AttackMovement(0.2f, 0.4f); Run(0.3f);  // already within CloseToEnemyDist: no lunge
        Near(new Vector3(0, 1, 0), Pos);
        // Destroying the enemy clears the closest-enemy slot within a few steps.
        UnityEngine.Object.Destroy(enemy); Run(0.1f);
        Assert.Null(CombatManager.closestEnemy);
        fn.AttackMovement(0.2f, 0.4f); Run(0.3f);  // no enemy: along the facing at a quarter speed
        Assert.InRange(Pos.z, 0.9f, 1.3f); Assert.Equal(0, Pos.x, 2);
    }
}
