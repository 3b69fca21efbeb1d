// J43-J51: the season-two cutscenes, the endless run, the drum game, cutscene actors and the spotlight.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;
using static TestKit;

/// <summary>
/// Builds season-two scenes and drives their cutscene, endless-run, drum and UI components through
/// time, asserting animation order, positions, player locks and camera state. Every test hands
/// Scene a builder, which is registered and loaded after the shared static flags and constraint
/// collections are reset, so no test inherits another's locks or running flags. Inside the builder
/// Base adds the global sound object, the player rig and the camera, and Bunner and UI add the run
/// level. The static player, pAnim and cam fields are filled by Base and read afterwards by Walk,
/// Locked, CamFree and the tests, so Base must run in the builder before they are used. Time then
/// advances through Host.Run and Host.Step, and Clips lists catch the Spine clips each skeleton
/// starts.
/// </summary>
public class SeasonTwoTests
{
    /// <summary>
    /// Base sets these on every build; they are static, so a build that skips Base leaves them
    /// pointing at whatever an earlier build made.
    /// </summary>
    static GameObject player;
    static PlayerAnimationLogic pAnim;
    static CameraLogic cam;

    /// <summary>
    /// With worldPositionStays false the new object's zero local position is kept, so a child lands
    /// exactly on its parent's position.
    /// </summary>
    static GameObject O(string n, Transform p = null, string tag = null)
    {
        var g = new GameObject(n);
        if (p != null) g.transform.SetParent(p, false);
        if (tag != null) g.tag = tag;
        return g;
    }
    /// <summary>
    /// Each marker is a bare object at a world point; the cutscenes read these as targets for the
    /// camera, the player and the actors.
    /// </summary>
    static Transform T(float x, float y, float z) { var t = O("Mark").transform; t.position = new Vector3(x, y, z); return t; }
    /// <summary>
    /// Gives every public string field its own name as value, so a field named IdleAni holds
    /// "IdleAni"; the clip names compared in the tests are these field names.
    /// </summary>
    static void Names(object c) { foreach (var f in c.GetType().GetFields()) if (f.FieldType == typeof(string)) f.SetValue(c, f.Name); }
    static SkeletonAnimation Skel(string n, Transform p) { var s = O(n, p).AddComponent<SkeletonAnimation>(); s.gameObject.AddComponent<MeshRenderer>(); return s; }
    /// <summary>
    /// The list fills live from the state's Start event, in start order, so it only records clips
    /// started after this call; tests clear it to open a new window.
    /// </summary>
    static List<string> Clips(SkeletonAnimation s) { var l = new List<string>(); s.state.Start += e => l.Add(e.Animation.Name); return l; }
    /// <summary>
    /// The trigger box is two units on each side, spanning one unit around the point, so walking
    /// the player onto that exact point puts it inside.
    /// </summary>
    static void Trig(Component c, float x, float y, float z) { c.transform.position = new Vector3(x, y, z); var b = c.gameObject.AddComponent<BoxCollider>(); b.isTrigger = true; b.size = Vector3.one * 2; }
    /// <summary>
    /// Points start at the origin with a fixed (10, 90, 0) rotation; the tests expect the cutscene
    /// to set EndPoint from its Trans fields, e.g. WholeCloseUpPoint ending at BaseCloseUpTrans
    /// (-8, 3, 15). Both events are created here so listeners can be added.
    /// </summary>
    static CutsceneCamPoint Pt(UnityAction on = null, float travel = 0.2f, float shot = 0.3f)
    {
        var p = new CutsceneCamPoint(Vector3.zero, travel, new Vector3(10, 90, 0), shot, null) { TravelStartedEvent = new UnityEvent(), DestinationReachedEvent = new UnityEvent() };
        if (on != null) p.TravelStartedEvent.AddListener(on);
        return p;
    }

    // A fresh world and the static state the scenes start from; the builder is the scene.
    static void Scene(Action build)
    {
        Host.Reset();
        // Every constraint collection is emptied, otherwise a lock left by an earlier test would
        // keep CanControl false from the start.
        foreach (var d in new[] { PlayerStatusManager.MoveConstraints, PlayerStatusManager.ControlConstraints, PlayerStatusManager.JumpConstraints,
            PlayerStatusManager.TransformConstraints, PlayerStatusManager.CameraConstraints, PlayerStatusManager.FacingConstraints, PlayerStatusManager.BlockConstraints }) d.Clear();
        PlayerStatusManager.Transformed = false; PlayerStatusManager.HasBook = true;
        PlayerAnimationLogic.CanChangeState = true;
        // Both minigame running flags are static, so a run a previous test left going would be
        // seen as running here.
        EndlessBunnerController.EndlessBunnerRunning = false; BunDrumController.BunDrumRunning = false;
        // The builder becomes the scene's content, so it runs when the scene loads; one step
        // follows so the built objects exist before the test reads the variables the builder
        // captured.
        Host.RegisterScene("SeasonTwo_WhiteWash", build);
        SceneManager.LoadScene("SeasonTwo_WhiteWash");
        Host.Step();
    }

    // GlobalScripts, the player and the main camera, as the level gives them.
    static void Base()
    {
        var g = O("GlobalScripts", null, "globalscripts");
        g.AddComponent<AudioSource>();
        var s = g.AddComponent<SoundManager>();
        // Three named clips are registered, and only AnthroTheme is marked as a theme;
        // BunnerRockHurtRules later looks for BunnerRockHurt among the played sounds.
        foreach (var n in new[] { "AnthroTheme", "PaigeTransform", "BunnerRockHurt" }) s.audioList.Add(new Audio { myName = n, isTheme = n == "AnthroTheme", myAudio = new AudioClip(n, 1) });
        player = O("PlayerCharacter", null, "Player");
        player.transform.position = new Vector3(0, 1, 0);
        // Gravity is off so the player stays exactly where Walk puts it; the rigidbody and box let
        // trigger volumes register the player.
        player.AddComponent<Rigidbody>().useGravity = false;
        player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        player.AddComponent<PlayerStatusManager>();
        player.AddComponent<PlayerStaticFuntions>();
        O("Facing", player.transform).AddComponent<FacingLogic>();
        pAnim = player.AddComponent<PlayerAnimationLogic>();
        // Names runs before the skeletons are assigned, so only the string clip fields are touched
        // and the skeleton references set below stay.
        Names(pAnim);
        pAnim.SkelAni = Skel("PaigeSkeleton", player.transform);
        pAnim.SkelBunAni = Skel("BunnySkeleton", player.transform);
        pAnim.DrumLogic = player.AddComponent<PaigeDrumLogic>();
        var c = O("Main Camera", null, "MainCamera");
        // CamFree later expects the camera back at a (15, 90, 0) rotation once a cutscene releases
        // it.
        c.transform.position = new Vector3(-10, 5, 0);
        c.AddComponent<Camera>();
        cam = c.AddComponent<CameraLogic>();
        cam.targetObj = player.transform;
        c.AddComponent<CameraShake>();
    }

    static RaphAnimationController Raph(float z)
    {
        // The skeleton sits on a child of this body, so the tests read Raphael's world position
        // through r.transform.parent.
        var body = O("Raphael");
        body.transform.position = new Vector3(0, 1, z);
        var r = Skel("RaphSkeleton", body.transform).gameObject.AddComponent<RaphAnimationController>();
        Names(r);
        return r;
    }

    static BasiliskAnimationController Bas()
    {
        // The basilisk skeleton is parented to BasHolder, which the planetarium test uses as its
        // holder; SkelAni is set by hand to the skeleton on the same object.
        var b = Skel("Basilisk", O("BasHolder").transform).gameObject.AddComponent<BasiliskAnimationController>();
        Names(b);
        b.SkelAni = b.GetComponent<SkeletonAnimation>();
        return b;
    }

    /// <summary>
    /// A step follows the move so trigger checks see the player at the new spot.
    /// </summary>
    static void Walk(float x, float y, float z) { player.transform.position = new Vector3(x, y, z); Host.Step(); }
    static void NoErrors() => Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR"));
    /// <summary>
    /// Locked is true whenever control is blocked by any active control constraint.
    /// </summary>
    static bool Locked => !PlayerStatusManager.CanControl();
    /// <summary>
    /// The euler angles must match (15, 90, 0) exactly; a camera still posed at a cutscene point,
    /// rotated (10, 90, 0), reads as not free.
    /// </summary>
    static bool CamFree => cam.transform.rotation.eulerAngles == new Vector3(15, 90, 0);

    static ParticleSystem Ps(string n, Transform p = null) => O(n, p).AddComponent<ParticleSystem>();

    // The sand-room level: the run's controller, its rocks, drum, sand, UI and the player's run parts.
    static EndlessBunnerController Bunner()
    {
        var e = O("LevelObject").AddComponent<EndlessBunnerController>();
        e.CloudPart = Ps("Clouds"); e.WindPart = Ps("Wind"); e.WingPart = Ps("Wings");
        // Two dust players with a 0.2 to 0.4 play window feed CloudDustPart; J45 expects all of
        // them playing after the run starts.
        for (int i = 0; i < 2; i++)
        {
            var r = O("Dust" + i).AddComponent<RandomizedParticlePlayer>();
            r.MinTimeToPlay = 0.2f; r.MaxTimeToPlay = 0.4f;
            e.CloudDustPart.Add(r.GetComponent<ParticleSystem>());
        }
        // Five rocks, 0.3 to 0.5 seconds apart, spawned between heights 0 and 3; the sand drops a
        // total of 0.2.
        e.TotalRocksForBunner = 5; e.MinTimeBetweenRocks = 0.3f; e.MaxTimeBetweenRocks = 0.5f; e.RockSpawnLowHeight = 0; e.RockSpawnHighHeight = 3;
        e.TotalDistToDrop = 0.2f;
        // Three rock prefabs move in world space at (0, -0.1, 20) per second, twenty units along z
        // while sinking slowly; trigger colliders let them hit the player without physical pushes.
        for (int i = 0; i < 3; i++)
        {
            var rock = Host.Prefab("Rock" + i);
            rock.AddComponent<BoxCollider>().isTrigger = true;
            rock.AddComponent<BunnerRockLogic>();
            var m = rock.AddComponent<AutoMoveAndRotate>();
            m.moveUnitsPerSecond.value = new Vector3(0, -0.1f, 20); m.moveUnitsPerSecond.space = Space.World;
            e.RockList.Add(rock);
        }
        // The drum prefab's rigidbody, with mass 10, and box let it fall and land on the floor;
        // its dust system goes to DrumPartList.
        e.DrumPrefab = Host.Prefab("Drum");
        e.DrumPrefab.AddComponent<Rigidbody>().mass = 10;
        e.DrumPrefab.AddComponent<BoxCollider>();
        e.DrumPrefab.AddComponent<DrumSpawnedLogic>().DrumPartList.Add(Ps("DrumDust", e.DrumPrefab.transform));
        // The floor box is centred at -0.5 with height 1, so its top is at y = 0, and it runs 200
        // units along z for the rocks and drum.
        var floor = O("Floor", null, "Floor");
        floor.transform.position = new Vector3(0, -0.5f, 0);
        floor.AddComponent<BoxCollider>().size = new Vector3(20, 1, 200);
        e.ThingsToLower.Add(O("Sand"));
        // The player start (0, 1, 0) matches Base's placement, and the camera start (-10, 3, 0) is
        // the same spot as the sand-room cutscene's BunnerStartTrans.
        e.PlayerStartPoint = T(0, 1, 0); e.CameraStartPoint = T(-10, 3, 0); e.DrumStartPoint = T(3, 2, 5);
        var screen = O("RespawnScreen");
        screen.AddComponent<RectTransform>();
        var rc = player.AddComponent<RespawnCodeNet>();
        // A death height of -50 is far below anything the run reaches, so respawns in these tests
        // come from lost lives only.
        rc.RespawnScreen = screen.AddComponent<Image>(); rc.yposition_death = -50;
        player.AddComponent<OrigamiPaigeLogic>();
        Ps("TransformParts", O("TransformParticles", player.transform).AddComponent<TransformParticalLogic>().transform);
        UI();
        return e;
    }
    static UIUtilityFunctions UI()
    {
        var ui = O("UI").AddComponent<UIUtilityFunctions>();
        ui.LivesUI = O("Lives").AddComponent<PaigeLivesUI>();
        // Slots are created from 2 down to 0, so child order is the reverse of slot numbers and
        // the lives UI must go by LifeSlot rather than by child index.
        for (int i = 2; i >= 0; i--)
        {
            var life = O("Life" + i, ui.LivesUI.transform);
            life.AddComponent<Image>().enabled = false;
            life.AddComponent<LifeLogic>().LifeSlot = i;
            O("Lost", life.transform).AddComponent<Image>().enabled = false;
        }
        ui.DrumUI = O("DrumUI").AddComponent<BunDrumUILogic>();
        // Two hidden drum images are registered in UIObjects.
        for (int i = 0; i < 2; i++) { var im = O("DrumUI" + i, ui.DrumUI.transform).AddComponent<Image>(); im.enabled = false; ui.DrumUI.UIObjects.Add(im); }
        return ui;
    }
    /// <summary>
    /// Looks a slot up by name; lost picks the child Lost image, otherwise the life's own image.
    /// </summary>
    static Image Life(int slot, bool lost) { var t = GameObject.Find("Life" + slot).transform; return (lost ? t.GetChild(0) : t).GetComponent<Image>(); }

    [Fact]
    public void J43_FoyerScenes()
    {
        FoyerCutsceneLogic f = null; FoyerDoorCutsceneLogic d = null; RaphAnimationController r = null;
        Scene(() =>
        {
            Base();
            r = Raph(20);
            f = O("FoyerCutscene").AddComponent<FoyerCutsceneLogic>();
            Trig(f, 0, 1, 10);
            f.PaigeCloseUpTrans = T(0, 1, 14); f.BaseCloseUpTrans = T(-8, 3, 15); f.WholeRoomTrans = T(-15, 6, 15);
            f.RaphLeaveTrans = T(0, 1, 25); f.RaphJumpTrans = T(0, 6, 28); f.RaphExitTrans = T(0, 6, 40);
            f.WholeCloseUpPoint = Pt(); f.WatchRaphPaigePoint = Pt(f.BeginRaphaelTalking); f.PaigeRebuttalPoint = Pt(f.PaigeRebuttal);
            f.RaphaelLaughsPoint = Pt(f.RaphaelLaughs); f.RaphaelLeavesPoint = Pt(f.RaphaelLeaves); f.RaphaelJumpPoint = Pt(f.RaphaelJumps);
            f.PaigeYellPoint = Pt(f.PaigeYells); f.PaigeSighPoint = Pt(f.PaigeSighs);
            d = O("DoorCutscene").AddComponent<FoyerDoorCutsceneLogic>();
            Trig(d, 0, 1, 30);
            d.DoorCloseUpTrans = T(-6, 2, 33); d.DoorFarTrans = T(-14, 4, 33); d.PaigeDoorTrans = T(0, 1, 33);
            d.RoarPoint = Pt(); d.PaigeScaredPoint = Pt(d.PaigeScared); d.PaigeYellsPoint = Pt(d.PaigeYells); d.PaigeWorriedPoint = Pt(d.PaigeWorried);
        });
        var raph = Clips(r.GetComponent<SkeletonAnimation>());
        var paige = Clips(pAnim.SkelAni);
        // A plain collider placed inside the foyer trigger must not start the scene; control is
        // still free after the first 0.1 s.
        var crate = O("Crate"); crate.AddComponent<BoxCollider>(); crate.transform.position = new Vector3(0, 1, 10);
        Host.Run(0.1f);
        Assert.False(Locked);
        // Entering the trigger locks control and aims the first point at BaseCloseUpTrans.
        Walk(0, 1, 10);
        Assert.True(Locked);
        Assert.Equal(new Vector3(-8, 3, 15), f.WholeCloseUpPoint.EndPoint);
        Host.Run(1f);
        Assert.Equal(new[] { "BrandishStartAni" }, raph);
        Assert.True(r.GetComponent<SkeletonAnimation>().skeleton.flipX);
        Host.Run(5f);
        // RunTransitionAni appears twice in the expected chain before Raphael runs on all fours
        // and settles to idle.
        Assert.Equal(new[] { "BrandishStartAni", "BrandishEndAni", "LaughAni", "RunTransitionAni", "RunTransitionAni", "RunOnFoursAni", "IdleAni" }, raph);
        Assert.Equal(RaphAni.Idle, RaphAnimationController.CurrentRaphAnimation);
        // By the end Raphael's body has been moved far above the room, and the player stands at
        // PaigeCloseUpTrans.
        Assert.True(r.transform.parent.position.y > 100);
        Assert.Equal(new Vector3(0, 1, 14), player.transform.position);
        Assert.False(Locked);
        Assert.True(PlayerAnimationLogic.CanChangeState);
        Assert.True(CamFree);
        // Leaving and re-entering the foyer trigger must not lock the player again.
        Walk(0, 1, 0); Walk(0, 1, 10); Host.Step();
        Assert.False(Locked);
        // Clearing the list leaves only the four door-scene clips for the count further down.
        paige.Clear();
        Walk(0, 1, 30);
        Assert.True(Locked);
        Host.Run(0.8f);
        Assert.Equal(PaigeFacing.Left, PlayerAnimationLogic.CurrentFacing);
        Host.Run(2.2f);
        // The player ends at PaigeDoorTrans and the camera's last point ends at DoorCloseUpTrans.
        Assert.Equal(new Vector3(0, 1, 33), player.transform.position);
        Assert.Equal(new Vector3(-6, 2, 33), cam.CurrentCutscenePoint.EndPoint);
        Assert.Equal(4, paige.Count);
        Assert.False(Locked);
        Assert.True(PlayerAnimationLogic.CanChangeState && CamFree);
        NoErrors();
    }

    [Fact]
    public void J44_ObeliskScene()
    {
        ObeliskCutsceneLogic o = null; BasiliskAnimationController b = null;
        Scene(() =>
        {
            Base();
            b = Bas();
            o = O("ObeliskCutscene").AddComponent<ObeliskCutsceneLogic>();
            Trig(o, 0, 1, 10);
            o.BasAni = b; o.PaigeStartTrans = T(0, 1, 12); o.ZoomInTrans = T(-6, 2, 12); o.WholeRoomTrans = T(-15, 6, 15); o.FinalZoomTrans = T(-5, 2, 11);
            o.PaigeStartPoint = Pt(o.PaigeStart); o.PullOutDrumPoint = Pt(o.PullOutDrum); o.PaigeHitsDrumPoint = Pt(o.PaigeHitsDrum);
            o.BasiliskReactsPoint = Pt(o.BasiliskReacts); o.PaigeDarnPoint = Pt(o.PaigeDarn); o.ObeliskEndPoint = Pt(o.ObeliskEnd);
            o.PaigeDarnPoint.DestinationReachedEvent.AddListener(o.PaigeNormal);
        });
        // Clip recording starts after 0.5 s, so clips chosen at start-up are left out.
        Host.Run(0.5f);
        var bas = Clips(b.SkelAni);
        var paige = Clips(pAnim.SkelAni);
        // The basilisk starts frozen, with its time scale at zero.
        Assert.Equal(0, b.SkelAni.state.TimeScale);
        Walk(0, 1, 10);
        // During the scene the player is locked and animation state changes are blocked.
        Assert.True(Locked && !PlayerAnimationLogic.CanChangeState);
        Host.Run(1.5f);
        Assert.Equal(new[] { "RunAni", "PointAni", "DrumStartAni", "DrumBeatAni" }, paige);
        Assert.Equal(PaigeFacing.Right, PlayerAnimationLogic.CurrentFacing);
        Assert.True(Locked);
        Host.Run(2f);
        Assert.Equal(new[] { "IdleLowAni", "IdleHighAni", "RetreatHighAni" }, bas);
        Assert.Equal(BasAnimations.RetreatHigh, b.CurrentBasAni);
        // Index 4 is the first clip after the four checked earlier.
        Assert.Equal("JumpAni", paige[4]);
        Assert.Equal(new Vector3(0, 1, 12), player.transform.position);
        // The camera rests on the end point with its shot reached, yet control and the camera are
        // released.
        Assert.True(cam.CurrentCutscenePoint == o.ObeliskEndPoint && o.ObeliskEndPoint.ReachedShot);
        Assert.False(Locked);
        Assert.True(PlayerAnimationLogic.CanChangeState && CamFree);
        b.ChangeBasAnimation(0, BasAnimations.EmergeHigh, 1, 1); b.ChangeBasAnimation(0, BasAnimations.RetreatLow); // replaced before its chain step
        Host.Run(1.1f);
        // Skip(3) drops the three cutscene clips; IdleHigh never follows EmergeHigh because the
        // chained step was overridden in the same frame.
        Assert.Equal(new[] { "EmergeHighAni", "RetreatLowAni" }, bas.Skip(3));
        NoErrors();
    }

    [Fact]
    public void J45_SandRoomScene()
    {
        SandRoomCutsceneLogic c = null; EndlessBunnerController e = null;
        Scene(() =>
        {
            Base();
            e = Bunner();
            c = O("SandRoomCutscene").AddComponent<SandRoomCutsceneLogic>();
            Trig(c, 0, 1, 10);
            c.BunnerCont = e; c.RaphAnim = Raph(20); c.BasAni = Bas();
            c.BunnerPaigeStartPoint = T(0, 1, 4); c.RaphFarTrans = T(0, 1, 60);
            c.PaigeCloseUpTrans = T(-6, 2, 10); c.WholeRoomTrans = T(-15, 6, 15); c.BasCloseUpTrans = T(-6, 4, 20); c.BunnerStartTrans = T(-10, 3, 0);
            c.PaigeCloseUpPoint = Pt(c.BeginLowRumble); c.WholeRoomPoint = Pt(c.BasEmerge); c.BasCloseUpPoint = Pt(c.BasRoar);
            // Travel takes one second with a shot time of -1; reaching the spot calls
            // ReachedBunnerSpot, which hands over to the run.
            c.BunnerStartPoint = Pt(c.MoveToBunnerSpot, 1f, -1f);
            c.BunnerStartPoint.DestinationReachedEvent.AddListener(c.ReachedBunnerSpot);
        });
        // Fixed clip lengths make the chain timing predictable: emerge, roar and flap start at 0.2
        // s each, the flap loop at 0.25 s with a flap event at 0.1 s.
        SpineClips.Set("EmergeHighAni", 0.2f); SpineClips.Set("RoarHighAni", 0.2f); SpineClips.Set("WingFlapStartAni", 0.2f);
        SpineClips.Set("WingFlapLoopAni", 0.25f, ("flap", 0.1f)); SpineClips.Set("TransformAni", 0.3f);
        var bas = Clips(c.BasAni.SkelAni);
        Host.Run(0.3f);
        Walk(0, 1, 10);
        Assert.True(Locked);
        // On entry Raphael is moved to RaphFarTrans and shown unconscious.
        Assert.Equal(new Vector3(0, 1, 60), c.RaphAnim.transform.parent.position);
        Assert.Equal(RaphAni.Unconcious, RaphAnimationController.CurrentRaphAnimation);
        Host.Run(0.5f);
        Assert.Equal(PaigeAnimation.Shocked, PlayerAnimationLogic.CurrentAnimationState);
        Host.Run(1.5f);
        Assert.Equal(new[] { "EmergeHighAni", "IdleHighAni", "RoarHighAni", "WingFlapStartAni", "WingFlapLoopAni" }, bas);
        Assert.Equal(BasAnimations.FlapLoop, c.BasAni.CurrentBasAni);
        // FlapPart is left unset, so the flap-loop event fires with no particle system attached,
        // and the test still expects no errors.
        Assert.True(c.BasAni.FlapPart == null);
        Assert.False(EndlessBunnerController.EndlessBunnerRunning);
        Host.Run(0.8f);
        // Wind starts before the run does; clouds play once the run is running, 0.5 s later.
        Assert.True(e.WindPart.isPlaying && !EndlessBunnerController.EndlessBunnerRunning);
        Host.Run(0.5f);
        Assert.True(e.CloudPart.isPlaying && EndlessBunnerController.EndlessBunnerRunning);
        Assert.Equal(new Vector3(0, 1, 0), player.transform.position);
        Assert.False(Locked);
        // During the run control is free, while movement, facing and camera changes stay blocked.
        Assert.False(PlayerStatusManager.CanMove() || PlayerStatusManager.CanFace() || PlayerStatusManager.CanCamera());
        Host.Run(1f);
        // A second later the player is transformed, transforming is locked, and life slots 0 and 2
        // show.
        Assert.True(PlayerStatusManager.Transformed && !PlayerStatusManager.CanTransform());
        Assert.True(Life(0, false).enabled && Life(2, false).enabled);
        Assert.True(e.CloudDustPart.All(p => p.isPlaying));
        NoErrors();
    }

    [Fact]
    public void J46_EndlessRun()
    {
        EndlessBunnerController e = null; StartingRockManager rocks = null;
        Scene(() =>
        {
            Base();
            e = Bunner();
            rocks = O("StartRocks").AddComponent<StartingRockManager>();
            for (int i = 0; i < 2; i++)
            {
                var r = O("StartRock" + i, rocks.transform);
                r.AddComponent<StartingRockLogic>();
                r.AddComponent<AutoMoveAndRotate>().enabled = false;
            }
        });
        SpineClips.Set("TransformAni", 0.3f);
        var sand = e.ThingsToLower[0].transform;
        var screen = player.GetComponent<RespawnCodeNet>().RespawnScreen;
        // Start rocks shake and the run begins at the same moment.
        rocks.StartShakingMyChildren();
        e.StartEndlessBunner();
        Host.Run(1f);
        var shakeRock = rocks.transform.GetChild(0);
        Assert.NotEqual(0f, shakeRock.position.y);
        // The first start rock's y and z move together, reaching 1.5 each after 2.5 s in all.
        Assert.Equal(shakeRock.position.y, shakeRock.position.z);
        Assert.True(PlayerStatusManager.Transformed);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<BunnerRockLogic>());
        Host.Run(1.5f);
        Assert.Equal(new Vector3(0, 1.5f, 1.5f), shakeRock.position);
        Assert.True(sand.position.y < 0);
        int lost = 0;
        // Steps are capped at 400, so a run that never hurts the player fails the next assertion
        // instead of looping forever.
        for (int i = 0; i < 400 && EndlessBunnerController.Lives == 3; i++) Host.Step();
        Assert.Equal(2, EndlessBunnerController.Lives);
        // The first loss marks slot 0 and leaves slot 1 unmarked, and the hit shakes the camera
        // with magnitude 0.5.
        Assert.True(Life(0, true).enabled && !Life(1, true).enabled);
        Assert.Equal(0.5f, cam.GetComponent<CameraShake>().Magnitude);
        for (int i = 0; i < 400 && EndlessBunnerController.EndlessBunnerRunning; i++) Host.Step();
        Assert.Equal(0, EndlessBunnerController.Lives);
        Host.Run(0.3f);
        // The respawn screen is fully opaque 0.3 s after the last life goes.
        Assert.Equal(1f, screen.color.a, 3);
        Host.Run(0.6f);
        // 0.6 s later the run restarts with three lives, the lost marks hidden and the life images
        // shown.
        Assert.True(EndlessBunnerController.EndlessBunnerRunning);
        Assert.Equal(3, EndlessBunnerController.Lives);
        Assert.False(Life(0, true).enabled);
        Assert.True(Life(0, false).enabled);
        // A 0.04 s press of Alpha0 makes rocks harmless, so this restarted run reaches its end.
        Host.SetKey(KeyCode.Alpha0, true); Host.Step(0.04f); Host.SetKey(KeyCode.Alpha0, false);
        Assert.True(e.RocksDontHurt);
        Host.Run(4f);
        Assert.True(EndlessBunnerController.EndlessBunnerRunning && GameObject.Find("Drum(Clone)") == null);   // the lost run's drum and end are off
        Host.Run(1f);
        // The drum appears in the fifth second after the harmless toggle.
        Assert.NotNull(GameObject.Find("Drum(Clone)"));
        Host.Run(3f);
        Assert.Equal(3, EndlessBunnerController.Lives);
        // Three seconds on, the run is over: untransformed, moving and transforming allowed, lives
        // hidden, wind stopped, the wings' particle system removed and no rocks left.
        Assert.False(EndlessBunnerController.EndlessBunnerRunning);
        Assert.False(PlayerStatusManager.Transformed);
        Assert.True(PlayerStatusManager.CanMove() && PlayerStatusManager.CanTransform());
        Assert.False(Life(0, false).enabled);
        Assert.False(e.WindPart.isPlaying);
        Assert.Null(GameObject.Find("Wings").GetComponent<ParticleSystem>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BunnerRockLogic>());
        NoErrors();
    }

    [Fact]
    public void J47_AfterRunScene()
    {
        EndBunnerCutsceneTrigger c = null; GameObject drum = null;
        Scene(() =>
        {
            Base();
            c = O("EndBunnerCutscene").AddComponent<EndBunnerCutsceneTrigger>();
            Trig(c, 0, 1, 10);
            c.RaphAnim = Raph(20); c.BasAnim = Bas();
            // A drum clone already in the room; the scene is expected to deactivate it.
            drum = UnityEngine.Object.Instantiate(Host.Prefab("Drum"));
            c.ZoomInTrans = T(-6, 2, 12); c.WholeRoomTrans = T(-15, 6, 15); c.PaigeStartTrans = T(0, 1, 12);
            c.RaphWalkTrans = T(0, 1, 16); c.RaphLeaveTrans = T(0, 1, 40); c.RaphNextTrans = T(0, 1, 80);
            c.PaigeDrumPoint = Pt(c.PaigeDrum); c.BasiliskCryPoint = Pt(c.BasiliskCry); c.BasiliskRetractPoint = Pt(c.BasiliskRetreat);
            c.RaphaelJumpPoint = Pt(c.RaphaelJump); c.RaphaelEntersPoint = Pt(c.RaphaelEnters); c.PaigeWaitPoint = Pt(c.PaigeWait); c.PullOutPoint = Pt(c.PullOut);
            c.BasiliskCryPoint.DestinationReachedEvent.AddListener(c.BasiliskRoar);
            c.BasiliskRetractPoint.DestinationReachedEvent.AddListener(c.BasiliskRemove);
        });
        // Short roar and flap-start clips let the basilisk reach its retreat within the checked
        // time.
        SpineClips.Set("RoarHighAni", 0.15f); SpineClips.Set("WingFlapStartAni", 0.05f);
        Host.Run(0.3f);
        var raph = Clips(c.RaphAnim.GetComponent<SkeletonAnimation>());
        var bas = Clips(c.BasAnim.SkelAni);
        Walk(0, 1, 10);
        Assert.True(Locked);
        Host.Run(1.2f);
        Assert.False(drum.activeSelf);
        Assert.Equal(PaigeAnimation.Shocked, PlayerAnimationLogic.CurrentAnimationState);
        Assert.True(c.RaphAnim.GetComponent<SkeletonAnimation>().skeleton.flipX);
        Host.Run(0.6f);
        float z = c.RaphAnim.transform.parent.position.z;
        // After 1.8 s Raphael is partway between his start at z = 20 and RaphWalkTrans at 16, and
        // the basilisk has been moved up to y = 1000.
        Assert.True(z < 20 && z > 16);
        Assert.Equal(1000f, c.BasAnim.transform.position.y, 1);
        Host.Run(2.5f);
        Assert.Equal(new[] { "UnconciousAni", "ShockAni", "BrandishIdleAni", "IdleAni", "IdleAni", "RunOnFoursAni", "BrandishIdleAni" }, raph);
        Assert.Equal(new[] { "WingFlapLoopAni", "RoarHighAni", "WingFlapStartAni", "WingFlapLoopAni", "RetreatHighAni" }, bas);
        // Raphael ends at RaphNextTrans and the player at PaigeStartTrans.
        Assert.Equal(new Vector3(0, 1, 80), c.RaphAnim.transform.parent.position);
        Assert.Equal(new Vector3(0, 1, 12), player.transform.position);
        Assert.False(Locked);
        Assert.True(PlayerAnimationLogic.CanChangeState && CamFree);
        NoErrors();
    }

    [Fact]
    public void J48_PlanetariumFinale()
    {
        PlanetariumCutsceneLogic c = null;
        Scene(() =>
        {
            Base();
            // The scene loader and its black, spinner and text images handle the move to the
            // Credits scene at the end.
            var cross = O("CrossLevelObject");
            var loader = cross.AddComponent<SceneLoader>();
            loader.LoadingScreenBlack = O("Black", cross.transform).AddComponent<Image>();
            loader.LoadingScreenAni = O("Spinner", cross.transform).AddComponent<Image>();
            loader.LoadingScreenText = O("Text", cross.transform).AddComponent<Text>();
            var (r, b) = (Raph(20), Bas());
            c = O("PlanetariumCutscene").AddComponent<PlanetariumCutsceneLogic>();
            Trig(c, 0, 1, 10);
            c.RaphAnim = r; c.BasAnim = b;
            // The holder and the ball each carry a particle system; the ball's sprite starts fully
            // clear.
            c.BasHolder = b.transform.parent; c.BasHolder.gameObject.AddComponent<ParticleSystem>();
            c.BasBall = O("BasBall").transform; c.BasBall.gameObject.AddComponent<SpriteRenderer>().color = Color.clear; c.BasBall.gameObject.AddComponent<ParticleSystem>();
            c.endImage = O("EndImage").AddComponent<Image>(); c.logoImage = O("Logo").AddComponent<Image>();
            c.endImage.color = c.logoImage.color = Color.clear;
            c.ZoomInTrans = T(-6, 2, 12); c.WholeRoomTrans = T(-15, 6, 15); c.MoveOutTrans = T(-20, 8, 15);
            c.PaigeStartTrans = T(0, 1, 12); c.PaigeMoveTrans = T(0, 1, 14); c.PaigeJoyTrans = T(0, 1, 15); c.PaigeLeaveTrans = T(0, 1, 0);
            c.RaphStartTrans = T(0, 1, 22); c.RaphWalkTrans = T(0, 1, 18); c.RaphJumpTrans = T(0, 4, 25); c.RaphLeaveTrans = T(0, 1, 40);
            c.BasiliskHideTrans = T(0, 5, 30); c.BasiliskFlyTrans = T(0, 10, 25); c.BasiliskEndTrans = T(0, 3, 18);
            // The thirty actions are paired by index with the CutsceneCamPoint fields, so this
            // array's order must follow the order GetFields returns them in, and more fields than
            // actions would throw.
            UnityAction[] on = { c.PaigeEnters, c.PullBack, c.BasiliskFlinches, c.PaigeDrumPull, c.RaphaelTurnYell, c.PaigeAghast, c.PaigePutsItBack,
                c.RaphaelTuts, c.RaphaelSmarms, c.PaigeWaitAMinute, c.RaphaelBogDown, c.RaphaelInstincts, c.RaphaelLetsPlay, c.PaigeMyth,
                c.RaphaelMyth1, c.RaphaelMyth2, c.RaphaelMyth3, c.RaphaelMyth4, c.BasiliskBall, c.BasiliskEnd, c.PaigeHow, c.RaphaelLearn,
                c.RaphaelPartner, c.PaigeYouMean, c.RaphaelIndeed, c.RaphaelBadRing, c.RaphaelLeaves, c.PaigeWait, c.PaigeRun, c.FadeNow };
            var fields = typeof(PlanetariumCutsceneLogic).GetFields().Where(f => f.FieldType == typeof(CutsceneCamPoint)).ToArray();
            for (int i = 0; i < fields.Length; i++) fields[i].SetValue(c, Pt(on[i]));
            // RaphaelStop runs when the camera reaches the RaphaelTuts point.
            c.RaphaelTutsPoint.DestinationReachedEvent.AddListener(c.RaphaelStop);
        });
        // Registered here so the final scene load has content to load.
        Host.RegisterScene("Credits", () => O("CreditsRoll"));
        Host.Run(0.3f);
        // Before entry Raphael is in his stab pose and the basilisk flinches low.
        Assert.Equal(RaphAni.BradishStab, RaphAnimationController.CurrentRaphAnimation);
        Assert.Equal(BasAnimations.FlinchLow, c.BasAnim.CurrentBasAni);
        Walk(0, 1, 10);
        Assert.True(Locked);
        // On entry Raphael is placed at RaphStartTrans.
        Assert.Equal(new Vector3(0, 1, 22), c.RaphAnim.transform.parent.position);
        Host.Run(10.6f);
        Assert.False(c.BasAnim.gameObject.activeSelf);
        // By 10.6 s the basilisk is hidden and the ball has emitted 120 particles while the
        // holder's system plays; three seconds later the holder is hidden too.
        Assert.Equal(120, c.BasBall.GetComponent<ParticleSystem>().particleCount);
        Assert.True(c.BasHolder.GetComponent<ParticleSystem>().isPlaying);
        Host.Run(3f);
        Assert.False(c.BasHolder.gameObject.activeSelf);
        Assert.True(c.RaphAnim.transform.parent.position.z > 22 && Locked);
        Host.Run(5.8f);
        Assert.Equal(PaigeAnimation.Run, PlayerAnimationLogic.CurrentAnimationState);
        // The logo and end images are faded in, then the logo fades back out 4.5 s later once
        // control returns.
        Assert.True(c.logoImage.color.a > 0.9f && c.endImage.color.a > 0.99f);
        Assert.Equal(new Vector3(0, 1, 0), player.transform.position);
        Host.Run(4.5f);
        Assert.True(c.logoImage.color.a < 0.2f);
        Assert.True(PlayerAnimationLogic.CanChangeState && !Locked);
        Host.Run(3.2f);
        // The cutscene's objects do not carry over into the Credits scene.
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("CreditsRoll"));
        Assert.Null(GameObject.Find("PlanetariumCutscene"));
        NoErrors();
    }

    // Each cutscene trigger starts its chain for the player only, on the first entry only.
    [Fact]
    public void CutsceneTriggers_PlayerOnly_Once()
    {
        var cuts = new List<Component>();
        Scene(() =>
        {
            Base();
            // Raphael is built at z = 100, away from every trigger, and both actors are shared by
            // all six cutscenes.
            var (r, b) = (Raph(100), Bas());
            int z = 0;
            // Triggers are spaced along z at 10, 20 up to 60, and z holds the current one's
            // position.
            foreach (var k in new[] { typeof(FoyerCutsceneLogic), typeof(FoyerDoorCutsceneLogic), typeof(ObeliskCutsceneLogic), typeof(SandRoomCutsceneLogic), typeof(EndBunnerCutsceneTrigger), typeof(PlanetariumCutsceneLogic) })
            {
                var c = O(k.Name).AddComponent(k);
                Trig(c, 0, 1, z += 10);
                // Transforms become markers at the trigger's z, camera points are fresh, actor
                // fields take the shared actors, and all other fields keep their value.
                foreach (var f in k.GetFields())
                    f.SetValue(c, f.FieldType == typeof(Transform) ? T(0, 1, z) : f.FieldType == typeof(CutsceneCamPoint) ? Pt() : f.FieldType == typeof(RaphAnimationController) ? r : f.FieldType == typeof(BasiliskAnimationController) ? b : f.GetValue(c));
                cuts.Add(c);
            }
        });
        var crate = O("Crate");
        // The crate needs its own rigidbody so entering a trigger registers.
        crate.AddComponent<Rigidbody>().useGravity = false; crate.AddComponent<BoxCollider>();
        void At(GameObject g, float z) { g.transform.position = new Vector3(0, 1, z); Host.Step(0.02f); }
        foreach (var c in cuts)
        {
            // The first camera point field, in GetFields order, is the one each trigger is
            // expected to send the camera to first.
            var first = c.GetType().GetFields().Select(f => f.GetValue(c)).OfType<CutsceneCamPoint>().First();
            float z = c.transform.position.z;
            // The crate goes in and out first, to show that only the player starts a scene.
            At(crate, z); At(crate, -50);
            Assert.NotSame(first, cam.CurrentCutscenePoint);
            At(player, z);
            Assert.Same(first, cam.CurrentCutscenePoint);
            Host.Run(3.5f);
            // After 3.5 s the player leaves and re-enters, and the first point must not be taken
            // again.
            At(player, z - 5); At(player, z);
            Assert.NotSame(first, cam.CurrentCutscenePoint);
        }
        NoErrors();
    }

    // Raphael: each clip by its name, looping or not; speed set for the state; facing flips; the first is Self.
    [Fact]
    public void RaphClipsSpeedFacing()
    {
        RaphAnimationController r = null;
        // A second Raphael is built after the first, so Self must stay on the first one.
        Scene(() => { r = Raph(0); Raph(5); });
        var s = r.GetComponent<SkeletonAnimation>();
        var clips = Clips(s); var loops = "";
        foreach (RaphAni a in Enum.GetValues(typeof(RaphAni)))
        {
            r.ChangeRaphAnimation(a, 0.5f);
            // One character per enum value in order, 1 when the clip loops; for example Idle, the
            // fifth value, gives the fifth 1 in "010010111100".
            loops += s.state.GetCurrent(0).Loop ? 1 : 0;
        }
        Assert.Equal(new[] { "BrandishStartAni", "BrandishIdleAni", "BrandishStabAni", "BrandishEndAni", "IdleAni", "InteractionAni", "InteractionIdleAni", "LaughAni", "RunOnFoursAni", "UnconciousAni", "ShockAni", "RunTransitionAni" }, clips);
        Assert.Equal("010010111100", loops);
        // The 0.5 speed passed sets the time scale, and Idle without a speed brings it back to 1.
        Assert.Equal(0.5f, s.state.TimeScale);
        r.ChangeRaphAnimation(RaphAni.Idle);
        Assert.Equal(1f, s.state.TimeScale);
        r.SetFacing(RaphFacing.Left);
        Assert.True(s.skeleton.flipX);
        r.SetFacing(RaphFacing.Right);
        Assert.False(s.skeleton.flipX);
        Assert.Same(r, RaphAnimationController.Self);
    }

    // The basilisk chains a step only when asked, and once; only flap-loop events start the wings; unfrozen runs.
    [Fact]
    public void BasiliskChainsAndFlapEvents()
    {
        BasiliskAnimationController b = null, awake = null;
        // The second basilisk is built with StartFrozen off, so its time scale is 1 from the
        // start.
        Scene(() => { b = Bas(); b.FlapPart = Ps("Flap"); awake = Bas(); awake.StartFrozen = false; });
        foreach (var n in new[] { "EmergeHighAni", "IdleHighAni", "WingFlapStartAni", "RetreatHighAni" }) SpineClips.Set(n, 0.2f);
        SpineClips.Set("RoarHighAni", 0.2f, ("roar", 0.1f)); SpineClips.Set("WingFlapLoopAni", 0.2f, ("flap", 0.1f));
        Assert.Equal(1f, awake.SkelAni.state.TimeScale);
        var clips = Clips(b.SkelAni);
        // Without chain arguments EmergeHigh plays alone; with (1, 1) it is followed by IdleHigh.
        b.ChangeBasAnimation(0, BasAnimations.EmergeHigh); Host.Run(0.5f);
        b.ChangeBasAnimation(0, BasAnimations.EmergeHigh, 1, 1); Host.Run(0.5f);
        // After 0.15 s the roar's own event at 0.1 s has fired, yet the wings are still off; they
        // start only at the flap event, 0.1 s into the flap loop, about 0.5 s after the roar.
        b.ChangeBasAnimation(0, BasAnimations.RoarHigh, 1, 1); Host.Run(0.15f);
        Assert.False(b.FlapPart.isPlaying);
        Host.Run(0.5f);
        Assert.True(b.FlapPart.isPlaying);
        b.ChangeBasAnimation(0, BasAnimations.RetreatHigh, 1, 1); Host.Run(0.5f);
        Assert.Equal(new[] { "EmergeHighAni", "EmergeHighAni", "IdleHighAni", "RoarHighAni", "WingFlapStartAni", "WingFlapLoopAni", "RetreatHighAni" }, clips);
        NoErrors();
    }

    // A rock hurts only the player, in the run, enabled, not toggled harmless (Alpha0; twice undoes).
    [Fact]
    public void BunnerRockHurtRules()
    {
        EndlessBunnerController e = null; BunnerRockLogic rock = null; GameObject crate = null;
        Scene(() =>
        {
            Base(); e = Bunner();
            rock = UnityEngine.Object.Instantiate(e.RockList[0], new Vector3(0, 1, 50), Quaternion.identity).GetComponent<BunnerRockLogic>();
            rock.GetComponent<AutoMoveAndRotate>().enabled = false;
            crate = O("Crate"); crate.AddComponent<Rigidbody>().useGravity = false; crate.AddComponent<BoxCollider>();
            crate.transform.position = new Vector3(5, 1, 0);
        });
        // Each call puts the rock on the target for one step and then 50 units away, giving one
        // trigger entry per call.
        void Hit(GameObject who) { rock.transform.position = who.transform.position; Host.Step(0.02f); rock.transform.position = Vector3.forward * 50; Host.Step(0.02f); }
        void Key() { Host.SetKey(KeyCode.Alpha0, true); Host.Step(0.04f); Host.SetKey(KeyCode.Alpha0, false); Host.Step(0.02f); }
        // This hit comes before the run starts, and the crate hit, the disabled-rock hit and the
        // harmless hit after it all leave three lives.
        Hit(player);
        e.StartEndlessBunner();
        Hit(crate);
        rock.enabled = false; Hit(player); rock.enabled = true;
        Key(); Hit(player);
        Assert.Equal(3, EndlessBunnerController.Lives);
        // A second press undoes the toggle, so this hit costs a life and plays the hurt sound.
        Key(); Hit(player);
        Assert.Equal(2, EndlessBunnerController.Lives);
        Assert.Contains("BunnerRockHurt", Sounds.Played);
        NoErrors();
    }

    // The last life lost restarts the run: sand and player raised by the drop, rocks expired, count anew; one drum at the end.
    [Fact]
    public void BunnerRestartAndRockTotal()
    {
        EndlessBunnerController e = null;
        Scene(() =>
        {
            Base(); e = Bunner();
            // With one life a single hit ends the run; twelve rocks and a lifetime of 12 keep the
            // counting easy to see.
            e.NumberOfLives = 1; e.TotalRocksForBunner = 12;
            e.RockList.ForEach(r => r.GetComponent<BunnerRockLogic>().LifeDuration = 12);
        });
        SpineClips.Set("TransformAni", 0.3f);
        var sand = e.ThingsToLower[0].transform;
        int Rocks() => UnityEngine.Object.FindObjectsOfType<BunnerRockLogic>().Length;
        e.StartEndlessBunner();
        Until(() => EndlessBunnerController.Lives == 0, 10);
        // drop is how far the sand has sunk; for example sand at -0.15 with the player at 1 means
        // the restart must put the player at 1.25.
        float drop = -sand.position.y, y = player.transform.position.y;
        Assert.True(drop > 0 && Rocks() > 0);
        // Waits for the run to stop and then start again, up to a second each.
        Until(() => !EndlessBunnerController.EndlessBunnerRunning, 1); Until(() => EndlessBunnerController.EndlessBunnerRunning, 1);
        Assert.Equal(0, sand.position.y, 4);
        Assert.Equal(y + drop + 0.1f, player.transform.position.y, 4);
        Assert.Equal(1, EndlessBunnerController.Lives);
        Host.SetKey(KeyCode.Alpha0, true); Host.Step(0.04f); Host.SetKey(KeyCode.Alpha0, false);
        Host.Run(0.15f);
        // The restart has expired every leftover rock within 0.15 s.
        Assert.Equal(0, Rocks());
        Until(() => GameObject.Find("Drum(Clone)") != null, 9);
        // When the drum appears exactly twelve rocks have been spawned, the count starting anew;
        // the run then ends with a single drum.
        Assert.Equal(12, Rocks());
        Until(() => !EndlessBunnerController.EndlessBunnerRunning, 3);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<DrumSpawnedLogic>());
        NoErrors();
    }

    // Lives mark the lowest slot first; hiding keeps losses, only a reset clears them.
    [Fact]
    public void LivesKeptUntilReset()
    {
        UIUtilityFunctions ui = null;
        Scene(() => ui = UI());
        // Two losses mark slots 0 and 1, lowest slot first.
        ui.ActivateLives(); ui.LoseLife(); ui.LoseLife();
        Assert.True(Life(1, true).enabled && !Life(2, true).enabled);
        ui.DeactivateLives();
        // Hiding and showing keeps the marks, so the next loss marks slot 2.
        ui.ActivateLives(); ui.LoseLife();
        Assert.True(Life(2, true).enabled && !Life(0, true).enabled);
        // A reset shows every life and clears the marks, so the following loss marks slot 0 again.
        ui.ResetLives();
        Assert.True(Life(2, false).enabled && !Life(2, true).enabled);
        ui.LoseLife();
        Assert.True(Life(0, true).enabled && !Life(1, true).enabled);
    }
}
