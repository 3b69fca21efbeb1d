/*
 * Tests for foxes, sloth and goat, quill dragon, wolf boss, dragon boss, arena barriers and
 * sharks. Each test passes a builder to Scene, which loads an Arena scene with the shared camera,
 * GlobalScripts and player before the test's own objects. The test then drives the loop with
 * Host.Step, Host.Run and Until, and asserts on AI states, positions, velocities, health, sounds
 * and logs. The fields global, player, drag and zone are filled inside the builder, and tests read
 * them as soon as Scene returns. All tests but the wing-swipe test end with NoErrors, which checks
 * the run logged nothing wrong.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestKit;

// J36-J42: creatures and bosses, run on the stand-in's loop in a scene built as the arena joins them.
public class CreatureTests
{
    /// <summary>
    /// Set by the Arena callback in Scene, so both are null until a test has called Scene.
    /// </summary>
    GameObject global, player;
    /// <summary>
    /// Filled only by DragonArena; the fox, wolf, barrier and shark tests never touch them.
    /// </summary>
    RealDragon drag; GameObject zone;

    /// <summary>
    /// Any collider marked isTrigger fires trigger events on overlap. The tests use this both for
    /// the player's book hitting a creature and for non-player "Rock" intruders that must be
    /// ignored.
    /// </summary>
    static GameObject Trigger(string name, string tag, Vector3 pos) { var g = G(name, tag, pos); Add<BoxCollider>(g, c => c.isTrigger = true); return g; }
    /// <summary>
    /// Counts live instances of a component, so Until can wait for spawns (three quills) or for
    /// destruction (no blackball left).
    /// </summary>
    static int Count<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().Length;
    /// <summary>
    /// Read from GlobalScripts' HealthSystem. Tests compare against a start of 100; for example,
    /// one wolf touch with damagetodeal 5 leaves 95.
    /// </summary>
    int Health => global.GetComponent<HealthSystem>().currenthealth;

    // The arena's shared objects (camera, GlobalScripts, player), then the job's own; Awake waits for the builder's end.
    void Scene(Action build)
    {
        // Clearing the host and player status first keeps objects, scenes and stun or knockback
        // flags from leaking between tests.
        Host.Reset();
        ClearPlayerState();
        // The menu holds one "Title" object, so J40 can tell the end sequence returned to the menu
        // by finding it.
        Host.RegisterScene("MainMenu", () => G("Title"));
        Host.RegisterScene("Arena", () =>
        {
            (global, player) = Arena(new Vector3(-16, 4, 0), "Player", "AnthroTheme", "MainTheme", "BattleTheme", "DragonRoar", "DragonBreath", "DragonSwipe", "DragonGlob");
            // Runs after Arena has set global and player, so the job's builder can place the
            // player and wire objects to it.
            build();
        });
        SceneManager.LoadScene("Arena");
    }

    // ---- J36 Foxes ----
    static GameObject Fox(Vector3 pos)
    {
        // The parent carries the physics and AI; the tagged "Fox" child is the trigger body and
        // the facing logic.
        var f = G("FoxParent", null, pos);
        // Without gravity, the fox moves only by the velocities the AI sets, so the tests can
        // check them exactly.
        Add<Rigidbody>(f, r => r.useGravity = false);
        Add<TaleSpecialPause>(f);
        Add<Fox_AI>(f, a => { a.circleradius = 4; a.circlespeed = 3; a.dartspeed = 8; a.darttime = 0.5f; a.attack_hit_speed = 6; a.damagetime = 0.3f; });
        // Health 10 and damagefrombook 3 mean one book hit leaves 7, as J36 asserts.
        Add<TaleTakeDamage>(f, t => { t.health = 10; t.damagefrombook = 3; t.blinktime = 0.1f; t.deathparticles = Prefab("FoxPuff"); });
        var body = G("Fox", "Fox", default, f);
        Add<MeshRenderer>(body); Add<BoxCollider>(body, c => c.isTrigger = true);
        Add<AIFacingLogic>(body, a => a.updatetime = 0.2f);
        return f;
    }

    [Fact]
    public void J36_Foxes()
    {
        // Two foxes start 6 from the origin and one about 4.24 away, so all must move in or out to
        // reach circleradius 4.
        var pos = new[] { new Vector3(0, 0, 6), new Vector3(6, 0, 0), new Vector3(-3, 0, -3) };
        Fox_AI[] foxes = null;
        Scene(() => { foxes = pos.Select(p => Fox(p).GetComponent<Fox_AI>()).ToArray(); Add<FoxConttrol>(G("FoxControl"), c => c.DartTime = 2); });
        // 1.9 s is just short of DartTime 2, so no dart has fallen yet.
        Host.Run(1.9f);
        Assert.All(foxes, f => Assert.Equal(Fox_AI.State.CIRCLING, f.state));
        Assert.All(foxes, f => Assert.InRange(f.transform.position.magnitude, 3.5f, 4.5f)); // closed in on circleradius
        // The dart must start within 0.3 s of the 2 s mark; Single then asserts that exactly one
        // fox darts.
        Until(() => foxes.Any(f => f.state == Fox_AI.State.DARTING), 0.3f);
        var dart = foxes.Single(f => f.state == Fox_AI.State.DARTING);
        var v = dart.GetComponent<Rigidbody>().velocity;
        // Speed equals dartspeed 8, to three decimals.
        Assert.Equal(8, v.magnitude, 3);
        Assert.True(Vector3.Dot(v.normalized, -dart.transform.position.normalized) > 0.99f); // at the player
        // 0.6 s is longer than darttime 0.5, so the darter is circling again.
        Host.Run(0.6f);
        Assert.All(foxes, f => Assert.Equal(Fox_AI.State.CIRCLING, f.state));
        // A PlayerBook trigger placed on fox 1 at (6,0,0) counts as a book hit.
        Trigger("Book", "PlayerBook", foxes[1].transform.position);
        Host.Step();
        Assert.Equal(Fox_AI.State.TAKINGDAMAGE, foxes[1].state);
        // The magnitude 6 comes from attack_hit_speed.
        Assert.Equal(new Vector3(0, 0, 6), foxes[1].GetComponent<Rigidbody>().velocity); // along the player's facing
        // 10 minus damagefrombook 3.
        Assert.Equal(7, foxes[1].GetComponent<TaleTakeDamage>().health);
        // 0.4 s is past damagetime 0.3, so the hurt state has ended.
        Host.Run(0.4f);
        Assert.Equal(Fox_AI.State.CIRCLING, foxes[1].state);
        NoErrors();
    }

    [Fact]
    public void FoxControl_SkipsBusyFoxes_AndCopesWithNone()
    {
        Fox_AI fox = null;
        // A single fox with DartTime 1, so every dart must go to this fox or to none.
        Scene(() => { fox = Fox(new Vector3(4, 0, 0)).GetComponent<Fox_AI>(); Add<FoxConttrol>(G("FoxControl"), c => c.DartTime = 1); });
        Host.Step();
        fox.GetComponent<TaleTakeDamage>().TakeDamage(1);
        Host.Run(1.1f); // the dart falls while the fox is still hurt (damagetime 0.3 restarted below)
        // The second call comes 0.2 s after the first, so circling is expected within 0.4 s of the
        // second call, not the first.
        fox.GoToTakeDamage(); Host.Run(0.2f); fox.GoToTakeDamage();
        Until(() => fox.state == Fox_AI.State.CIRCLING, 0.4f);
        // While paused, the fox must hold zero velocity and keep DARTING, even though 1 s is past
        // darttime 0.5.
        fox.GetComponent<TaleSpecialPause>().ispaused = true;
        fox.GoToDarting();
        Host.Run(1f); // paused: stands still and keeps its state
        Assert.Equal(Vector3.zero, fox.GetComponent<Rigidbody>().velocity);
        Assert.Equal(Fox_AI.State.DARTING, fox.state);
        // 20 exceeds the 9 health left, so the fox dies. The next 2.5 s let FoxConttrol tick with
        // no fox at all.
        fox.GetComponent<TaleTakeDamage>().TakeDamage(20);
        Host.Run(2.5f); // dead: no foxes left for FoxConttrol
        Assert.Equal(0, Count<Fox_AI>());
        // The death particles are instantiated, so a clone of the FoxPuff prefab must exist.
        Assert.NotNull(GameObject.Find("FoxPuff(Clone)"));
        NoErrors();
    }

    // ---- J37 Sloth and goat ----
    [Fact]
    public void J37_SlothAndGoat()
    {
        var tales = new List<GameObject>();
        Scene(() =>
        {
            // x 3 builds the Sloth and x -3 the Goat, so tales[0] is the sloth and tales[1] the
            // goat.
            foreach (var x in new[] { 3f, -3f })
            {
                var g = G(x > 0 ? "Sloth" : "Goat", "Tale", new Vector3(x, 0, 0));
                Add<NavMeshAgent>(g); Add<TaleSpecialPause>(g); Add<MeshRenderer>(g); Add<BoxCollider>(g);
                Add<TaleTakeDamage>(g, t => { t.health = 10; t.damagefrombook = 3; t.blinktime = 0.1f; t.deathparticles = Prefab("Puff"); });
                if (x > 0) Add<sloth_ai>(g, a => { a.damagetime = 0.5f; a.player_hit_speed = 4; });
                else Add<goat_ai>(g, a => { a.damagetime = 0.5f; a.player_hit_speed = 4; });
                tales.Add(g);
            }
        });
        // One step lets the creatures start before the book triggers appear.
        Host.Step();
        foreach (var t in tales) Trigger("Book", "PlayerBook", t.transform.position);
        Host.Step();
        var sloth = tales[0].GetComponent<sloth_ai>(); var goat = tales[1].GetComponent<goat_ai>();
        Assert.Equal(sloth_ai.State.TAKINGDAMAGE, sloth.state);
        Assert.Equal(goat_ai.State.TAKINGDAMAGE, goat.state);
        // Both nav agents must be off while the creature is knocked back.
        Assert.All(tales, t => Assert.False(t.GetComponent<NavMeshAgent>().enabled));
        Assert.All(tales, t => Assert.Equal(7, t.GetComponent<TaleTakeDamage>().health));
        Host.Run(0.3f);
        // 0.3 s at player_hit_speed 4 gives about 1.2 along z, hence the range 1 to 1.4.
        Assert.All(tales, t => Assert.InRange(t.transform.position.z, 1f, 1.4f)); // knocked along the facing (+z)
        global.GetComponent<Special_TimeStop>().PlayerUsedSpecial(); // a time stop holds the knock
        float z = tales[0].transform.position.z;
        Host.Run(1f);
        // Under the time stop, z must not change over a whole second.
        Assert.Equal(z, tales[0].transform.position.z);
        global.GetComponent<Special_TimeStop>().PlayerIsDoneUsingSpecial();
        // With 0.3 s before the stop and 0.3 s after it, 0.6 s of knock have run, which is past
        // damagetime 0.5. Both creatures must be IDLE again with their agents on.
        Host.Run(0.3f);
        Assert.Equal(sloth_ai.State.IDLE, sloth.state);
        Assert.Equal(goat_ai.State.IDLE, goat.state);
        Assert.All(tales, t => Assert.True(t.GetComponent<NavMeshAgent>().enabled));
        NoErrors();
    }

    // ---- J38 Quill dragon ----
    [Fact]
    public void J38_QuillDragon()
    {
        QuillDragon_AI q = null;
        Scene(() =>
        {
            // The player sits at (0,0,8), so the firing checks need the dragon facing that point.
            player.transform.position = new Vector3(0, 0, 8);
            // Spawn height 10 is the centre of the y bounds checked in the loop.
            var g = G("QuillDragon", "Tale", new Vector3(0, 10, 0));
            Add<Rigidbody>(g, r => r.useGravity = false); Add<TaleSpecialPause>(g); Add<MeshRenderer>(g);
            Add<TaleTakeDamage>(g, t => { t.health = 10; t.blinktime = 0.1f; t.deathparticles = Prefab("Puff"); });
            var parts = Add<ParticleSystem>(G("Quills", null, default, g));
            q = Add<QuillDragon_AI>(g, a => { a.MovementRadius = 5; a.VerticalRadius = 2; a.FireTime = 1; a.flyspeed = 3; a.flytime = 1.5f; a.damagetime = 0.4f; a.attack_hit_speed = 5; a.parts = parts; });
        });
        // 1200 steps. Each step checks the position bounds and the facing; fired counts the steps
        // spent stopped in FIRING.
        var rb = q.GetComponent<Rigidbody>(); int fired = 0;
        for (int i = 0; i < 60 * 20; i++)
        {
            Host.Step();
            var p = q.transform.position;
            // For example, y must stay within 10 ± (2 + 4.5), that is 3.5 to 16.5.
            Assert.InRange(p.y, 10 - 2 - 4.5f, 10 + 2 + 4.5f); // flies to points around its spawn (one flight is 4.5)
            Assert.InRange(Math.Max(Math.Abs(p.x), Math.Abs(p.z)), 0, 5 + 4.5f);
            // While moving, the dragon must face along its velocity.
            if (q.state == QuillDragon_AI.State.MOVING) Assert.True(Vector3.Dot(rb.velocity.normalized, q.transform.forward) > 0.999f);
            // Only stopped firing steps count, so the particles must play and the dragon must face
            // the player.
            if (q.state == QuillDragon_AI.State.FIRING && rb.velocity == Vector3.zero)
            {
                fired++;
                Assert.True(q.parts.isPlaying);
                Assert.True(Vector3.Dot(q.transform.forward, (player.transform.position - p).normalized) > 0.99f);
            }
        }
        // More than 60 such steps over the run.
        Assert.True(fired > 60);
        Until(() => q.state == QuillDragon_AI.State.MOVING, 3);
        Until(() => q.state == QuillDragon_AI.State.FIRING, 3);
        // 2 damage against health 10 leaves the dragon alive and knocked back.
        q.GetComponent<TaleTakeDamage>().TakeDamage(2);
        Assert.Equal(QuillDragon_AI.State.TAKINGDAMAGE, q.state);
        Assert.Equal(new Vector3(0, 0, 5), rb.velocity); // knocked back along the player's facing
        // The second hit lands one step into the first knockback.
        Host.Step(); q.GetComponent<TaleTakeDamage>().TakeDamage(2); // hit again while knocked back
        // 0.5 s is past damagetime 0.4 from the second hit.
        Host.Run(0.5f);
        Assert.Equal(QuillDragon_AI.State.FIRING, q.state); // resumes what it was doing
        q.GetComponent<TaleSpecialPause>().ispaused = true;
        // 3 s is well past FireTime 1, yet the paused dragon must stay in FIRING.
        Host.Run(3);
        Assert.Equal(QuillDragon_AI.State.FIRING, q.state);
        NoErrors();
    }

    // ---- J39 Wolf boss ----
    wolf_ai Wolf()
    {
        // The player starts at (0,0,-8), away from the wolf's 2×2×2 trigger at (5,0,0).
        player.transform.position = new Vector3(0, 0, -8);
        var g = G("Wolf", null, new Vector3(5, 0, 0));
        Add<BoxCollider>(g, c => { c.isTrigger = true; c.size = new Vector3(2, 2, 2); });
        // Contact costs 5 health, with 1 s of invincibility before contact can cost health again.
        Add<wolfdamage>(g, d => { d.invincibilitytime = 1; d.damagetodeal = 5; });
        var hit = G("BiteHitBox", null, default, g);
        // Minions move at speed 2, deal 10 to the player and explode after 3 s. Boom is the
        // explosion prefab checked in J39.
        var minion = Prefab("WolfMinion", m =>
        {
            Add<Rigidbody>(m, r => r.useGravity = false); Add<BoxCollider>(m, c => c.isTrigger = true);
            Add<WolfMinion>(m, x => { x.speed = 2; x.particles = Prefab("Boom"); x.damageToDealToPlayer = 10; x.timetoexplode = 3; x.walktime = 1; });
        });
        // Two spawners at z -2 and 2 share the minion prefab; J39 expects one minion from each.
        foreach (var z in new[] { -2f, 2f }) Add<WolfSpawner>(G("Spawner", "wolfspawner", new Vector3(8, 0, z)), s => s.wolfminion = minion);
        // idletime 1 sets the first minion call; biteTime 0.8 sets how long BITING lasts.
        return Add<wolf_ai>(g, a => { a.MinionTime = 1; a.biteTime = 0.8f; a.idletime = 1; a.BiteHitBox = hit; });
    }

    [Fact]
    public void J39_WolfBoss()
    {
        wolf_ai w = null;
        Scene(() => w = Wolf());
        // At 0.9 s the wolf is still inside idletime 1.
        Host.Run(0.9f);
        Assert.Equal(wolf_ai.State.IDLE, w.state);
        Until(() => w.state == wolf_ai.State.CALLMINIONS, 3);
        var minions = UnityEngine.Object.FindObjectsOfType<WolfMinion>();
        // The minions' z values, sorted, must match the two spawners exactly, so there are two
        // minions and neither is a duplicate.
        Assert.Equal(new[] { -2f, 2f }, minions.Select(m => m.transform.position.z).OrderBy(z => z)); // one from every spawner
        Host.Step();
        // After one step, each minion's velocity must point at the player.
        Assert.All(minions, m => Assert.True(Vector3.Dot(m.GetComponent<Rigidbody>().velocity.normalized, (player.transform.position - m.transform.position).normalized) > 0.99f));
        Until(() => minions.All(m => m == null), 4); // charge and explode on the player or on time
        // At least 20 lost, so both minions' 10 damage must have reached the player.
        Assert.True(Health <= 80);
        Assert.True(PlayerStatusManager.KnockedBack);
        Assert.True(GameObject.Find("Boom(Clone)") != null);
        var hit = w.BiteHitBox.transform; float reach = 0;
        Until(() => w.state == wolf_ai.State.BITING, 6);
        // Steps through the whole bite, keeping the farthest local z the hit box reached.
        while (w.state == wolf_ai.State.BITING) { Host.Step(); reach = Math.Max(reach, hit.localPosition.z); }
        Assert.True(reach > 0.5f); // out along the wolf's facing
        Assert.Equal(Vector3.zero, hit.localPosition); // and back on the wolf
        NoErrors();
    }

    [Fact]
    public void WolfContactDamage_HasInvincibilityTime()
    {
        // idletime 99 keeps the wolf idle, so no minions or bites interfere with the contact
        // checks.
        Scene(() => { Wolf().idletime = 99; });
        Host.Step();
        // A trigger with no player tag enters the wolf's box; health must stay 100.
        var minion = Prefab("Minion2", m => Add<BoxCollider>(m, c => c.isTrigger = true));
        UnityEngine.Object.Instantiate(minion, new Vector3(5, 0, 0), Quaternion.identity); // not the player: no damage
        Host.Step();
        Assert.Equal(100, Health);
        // The wolf's box spans x 4 to 6, so this puts the player at it.
        player.transform.position = new Vector3(4, 0, 0);
        Host.Step();
        // 100 minus damagetodeal 5.
        Assert.Equal(95, Health);
        Assert.True(player.GetComponent<Rigidbody>().velocity.y > 0); // knocked away and upward
        // Leaving (x 0) and re-entering (x 4) happens within the 1 s of invincibility, so no
        // further damage.
        foreach (var x in new[] { 0f, 4f }) { player.transform.position = new Vector3(x, 0, 0); Host.Step(); Host.Step(); }
        Assert.Equal(95, Health); // re-entry inside invincibilitytime
        // After 1 s the invincibility has run out, so the next re-entry costs 5 more: 95 becomes
        // 90.
        Host.Run(1f);
        foreach (var x in new[] { 0f, 4f }) { player.transform.position = new Vector3(x, 0, 0); Host.Step(); Host.Step(); }
        Assert.Equal(90, Health);
        NoErrors();
    }

    // ---- J40 Dragon boss ----
    // Both wings fall, then the body they no longer shield: the dragon goes down.
    void Slay()
    {
        // 10 equals each wing's health, so both wings die.
        drag.leftwing.GetComponent<TaleTakeDamage>().TakeDamage(10); drag.rightwing.GetComponent<TaleTakeDamage>().TakeDamage(10);
        // The step lets the body react to its dead wings before it is hit.
        Host.Step();
        Assert.False(drag.GetComponent<TaleTakeDamage>().invulnerable);
        // 30 equals the body's full health.
        drag.GetComponent<TaleTakeDamage>().TakeDamage(30);
        Host.Step();
        Assert.Equal(RealDragon.State.DEAD, drag.state);
    }
    void DragonArena()
    {
        // The Spine clip lengths set how long each attack lasts; for example, Roar 1.5 is why J40
        // waits 1.6 s after ROAR.
        foreach (var (n, len) in new[] { ("Idle", 1f), ("WingSwipe", 1f), ("InkSpew", 2.5f), ("Slam", 2f), ("SmallBalls", 3f), ("QuillShot", 3f), ("BigBall", 3f), ("Defeat", 2f), ("Roar", 1.5f) }) SpineClips.Set(n, len);
        // The player starts outside the 4×4×4 zone at the origin, so the fight has not started.
        player.transform.position = new Vector3(0, 0, -10);
        Add<CameraLogic>(GameObject.Find("Main Camera"), c => c.targetObj = player.transform);
        // Ten non-looping systems serve as the EndSequence fireworks; J40 checks that Firework0
        // plays.
        var fx = Enumerable.Range(0, 10).Select(i => Add<ParticleSystem>(G("Firework" + i), p => p.loop = false)).ToArray();
        var text = G("VictoryText"); Add<RectTransform>(text); Add<Text>(text, t => t.text = "Victory");
        Add<EndSequence>(global, e => { e.victorytext = text; e.playerobj = player; e.endpos = G("EndPoint", null, new Vector3(0, 0, 30)).transform;
            e.red = fx[0]; e.blue = fx[1]; e.green = fx[2]; e.pink = fx[3]; e.yellow = fx[4]; e.orange = fx[5]; e.purple = fx[6]; e.white = fx[7]; e.cyan = fx[8]; e.pink2 = fx[9]; });
        // The floor carries the DragonFloor tag; the black ball bursts on it and the red balls
        // start fading after meeting it.
        Add<BoxCollider>(G("DragonFloor", "DragonFloor", new Vector3(0, -1, 0)), c => c.size = new Vector3(40, 1, 40));
        // The body starts at the same point as rightPosition, facing back along x.
        var d = G("Dragon", "Tale", new Vector3(10, 2, -6));
        d.transform.rotation = Quaternion.Euler(0, 180, 0);
        var skel = Add<SkeletonAnimation>(d);
        // ismaindragon marks the body's damage component; health 30 is what Slay deals.
        Add<TaleTakeDamage>(d, t => { t.health = 30; t.ismaindragon = true; t.renderer_ = d; t.blinktime = 0.1f; t.deathparticles = Prefab("Puff"); });
        GameObject Wing(string n, float z)
        {
            var w = G(n, null, new Vector3(0, 1, z), d);
            Add<BoxCollider>(w, c => { c.isTrigger = true; c.size = new Vector3(2, 1, 3); }); Add<MeshRenderer>(w);
            // Each wing's targetpoint starts tagged Tale; the black-ball test expects it retagged
            // once the wing dies.
            Add<TaleTakeDamage>(w, t => { t.health = 10; t.isdragonpart = true; t.blinktime = 0.1f; t.deathparticles = Prefab("Puff"); t.targetpoint = G(n + "Target", "Tale", default, w); });
            Add<wing>(w, x => { x.speedofswipe = 90; x.timeofswipe = 0.5f; x.dragonMain = d; x.damagetodeal = 10; x.knockbackforce = 4; x.camshakeamount = 0.1f; x.camshakeduration = 0.3f; });
            return w;
        }
        GameObject Pt(string n, Vector3 p) => G(n, null, p);
        // The emit point also serves as SlamPoint. The weights test puts the player on it to count
        // as within closeRadius 5.
        var emit = Pt("EmitPoint", new Vector3(9, 2, -6));
        var shooter = G("InkStream", null, default, emit); Add<ParticleSystem>(shooter);
        var big = Prefab("BlackBall", b => { Add<Rigidbody>(b); Add<BoxCollider>(b, c => c.isTrigger = true);
            Add<blackball>(b, x => { x.strengthOfAttraction = 0.1f; x.launchSpeed = 5; x.damagetodeal = 15; x.explosionParts = Prefab("InkBlast"); x.explodesound = new AudioClip("BallBoom", 1); }); });
        drag = Add<RealDragon>(d, r =>
        {
            r.SkelAni = skel; r.player = player; r.vulnerabletime = 1; r.RedBalls_To_shoot = 3; r.deadtime = 2; r.slamtime = 2; r.flyspeed = 0.2f;
            r.BigBlackBall = big; r.ParticleShooter = shooter; r.EmitPoint = emit; r.SlamPoint = emit; r.leftwing = Wing("leftwing", 2); r.rightwing = Wing("rightwing", -2);
            r.RedBall = Prefab("RedBall", b => { Add<Rigidbody>(b); Add<BoxCollider>(b, c => c.isTrigger = true); Add<MeshRenderer>(b); Add<fadeaftertime>(b, f => f.timetofade = 2); });
            // All weights start equal at 1; J40 expects phase 1 to double the wing slam and wing
            // swipe weights.
            r.Weight_InkStream = r.Weight_QuillMines = r.Weight_InkBlast = r.Weight_WingSlam = r.Weight_QuillVomit = r.Weight_WingSwipe = 1;
            r.leftFlyPoint = Pt("LeftFly", new Vector3(10, 6, 12)).transform; r.rightFlyPoint = Pt("RightFly", new Vector3(10, 6, -12)).transform;
            r.leftPosition = Pt("LeftPos", new Vector3(10, 2, 6)).transform; r.rightPosition = Pt("RightPos", new Vector3(10, 2, -6)).transform;
            r.IdleAnimation = "Idle"; r.WingSwipeAnimation = "WingSwipe"; r.InkSpewAnimation = "InkSpew"; r.SlamAnimation = "Slam"; r.SmallProjectilesAnimation = "SmallBalls";
            r.QuillShotAnimation = "QuillShot"; r.BigBallAnimation = "BigBall"; r.DefeatAnimation = "Defeat"; r.RoarAnimation = "Roar";
            r.quillshot = Prefab("Quill", q => Add<quillshot>(q, x => x.speed = 12)); r.QuillsToVomit = 3; r.timeBetweenVomits = 0.3f;
            r.slamdamage = 10; r.slamStuntime = 1; r.closeRadius = 5; r.slamParts = Add<ParticleSystem>(G("SlamParts", null, default, d));
            r.quillemitpoint = Pt("QuillEmit", new Vector3(9, 3, -6)); r.bigballpoint = Pt("BigBallPoint", new Vector3(9, 3, -6));
        });
        // The zone is a 4×4×4 trigger at the origin, so placing the player at the origin starts
        // the fight.
        zone = Trigger("DragonZone", null, Vector3.zero);
        zone.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
        Add<dragonzone>(zone, z => z.drag = d);
    }

    [Fact]
    public void J40_DragonBoss()
    {
        Scene(DragonArena);
        // Before the player enters the zone, the dragon must stay NOTACTIVATED.
        Host.Run(0.5f);
        Assert.Equal(RealDragon.State.NOTACTIVATED, drag.state);
        player.transform.position = Vector3.zero; // into the arena trigger
        Until(() => drag.state != RealDragon.State.NOTACTIVATED, 0.1f);
        Assert.Equal(RealDragon.State.QUILLVOMIT, drag.state); // phase 0 draws quill mines or quill vomit
        Assert.True(UnityEngine.Object.FindObjectOfType<CameraLogic>().bossfight);
        // QuillsToVomit is 3.
        Until(() => Count<quillshot>() == 3, 3);
        Assert.All(UnityEngine.Object.FindObjectsOfType<quillshot>(), q => Assert.Equal(Vector3.zero, q.target));
        Until(() => drag.state == RealDragon.State.VULNERABLE, 1);
        // vulnerabletime 1 passes, then the next phase 0 attack is drawn.
        Until(() => drag.state == RealDragon.State.QUILLVOMIT || drag.state == RealDragon.State.REDBALLS, 1.1f);
        Slay();
        // 2.1 s covers deadtime 2, after which phase 1 starts.
        Host.Run(2.1f);
        Assert.Equal(1, drag.currentPhase);
        Assert.Equal(new[] { 30, 10, 10 }, new[] { drag.gameObject, drag.leftwing, drag.rightwing }.Select(g => g.GetComponent<TaleTakeDamage>().health)); // whole again
        // Each weight goes from 1 to 2.
        Assert.Equal((2, 2), (drag.Weight_WingSlam, drag.Weight_WingSwipe));
        Until(() => drag.state == RealDragon.State.ROAR, 6); // flown across, back in the left position
        Assert.Equal(drag.leftPosition.position.z, drag.transform.position.z, 0);
        drag.Weight_QuillMines = drag.Weight_QuillVomit = drag.Weight_InkBlast = 0; // only the swipe keeps a weight
        Until(() => drag.state != RealDragon.State.ROAR, 1.6f); // the roar's end picks the next attack
        // With the swipe the only weighted attack, 20 draws in a row must all give WINGSWIPE.
        for (int i = 0; i < 20; i++) { Assert.Equal(RealDragon.State.WINGSWIPE, drag.state); drag.ChooseRandomAttack(); }
        // Setting phase 2 first makes this death the final one, starting the end sequence.
        drag.currentPhase = 2; Slay();
        Assert.False(drag.leftwing.GetComponent<TaleTakeDamage>().invulnerable); // the swipe's guard ends with the body
        Host.Run(2.1f);
        var screen = player.GetComponent<RespawnCodeNet>().RespawnScreen;
        Host.Run(0.2f);
        Assert.True(screen.color.a > 0.1f); // fading to black
        Host.Run(0.1f);
        // The player is moved to EndPoint.
        Assert.Equal(new Vector3(0, 0, 30), player.transform.position);
        Host.Run(2.8f);
        Assert.Equal(1, GameObject.Find("VictoryText").GetComponent<Text>().color.a, 2);
        Assert.True(GameObject.Find("Firework0").GetComponent<ParticleSystem>().isPlaying);
        // After the end sequence, the menu scene has replaced the arena.
        Host.Run(5f);
        Assert.NotNull(GameObject.Find("Title"));
        Assert.Null(GameObject.Find("Dragon"));
        NoErrors();
    }

    [Fact]
    public void DragonAttacks_AreWeightedByPhase()
    {
        Scene(DragonArena);
        Host.Step();
        // Draws 80 attacks in the given phase. The set of states drawn must equal want exactly:
        // nothing outside it, and every member seen.
        void Pick(int phase, params RealDragon.State[] want)
        {
            drag.currentPhase = phase;
            var got = new HashSet<RealDragon.State>();
            for (int i = 0; i < 80; i++) { drag.ChooseRandomAttack(); got.Add(drag.state); }
            Assert.Equal(want.OrderBy(x => x), got.OrderBy(x => x));
        }
        // Phase 0 offers only red balls and quill vomit.
        Pick(0, RealDragon.State.REDBALLS, RealDragon.State.QUILLVOMIT);
        Pick(1, RealDragon.State.REDBALLS, RealDragon.State.QUILLVOMIT, RealDragon.State.BLACKBALL, RealDragon.State.WINGSWIPE);
        Pick(2, RealDragon.State.BLACKBALL, RealDragon.State.WINGSWIPE, RealDragon.State.SHOOTINGPISS, RealDragon.State.WINGSLAM);
        drag.Weight_InkBlast = drag.Weight_WingSwipe = drag.Weight_InkStream = drag.Weight_WingSlam = 0;
        Pick(2, RealDragon.State.BLACKBALL); // all zero: the first of the phase
        // This places the player within closeRadius 5 of the emit point.
        player.transform.position = drag.EmitPoint.transform.position; // close: slam +3, swipe +1
        Pick(2, RealDragon.State.BLACKBALL, RealDragon.State.WINGSWIPE, RealDragon.State.WINGSLAM);
        NoErrors();
    }

    [Fact]
    public void DragonSlam_HurtsAndStunsOnlyClosePlayers_WingsGuarded()
    {
        Scene(DragonArena);
        Host.Step();
        var lw = drag.leftwing.GetComponent<TaleTakeDamage>();
        // Offset -9 puts the player about 8 from the emit point, outside closeRadius 5; offset -3
        // puts them about 2 away, inside it.
        foreach (var x in new[] { -9f, -3f })
        {
            player.transform.position = drag.transform.position + new Vector3(x, 0, 0);
            drag.currentPhase = 2;
            // Redraws until the phase 2 pool yields a slam.
            do drag.ChooseRandomAttack(); while (drag.state != RealDragon.State.WINGSLAM);
            Assert.Equal(RealDragon.State.WINGSLAM, drag.state);
            Assert.True(lw.invulnerable);
            // After 1.05 s the slam has landed and its particles play.
            Host.Run(1.05f);
            Assert.True(drag.slamParts.isPlaying);
        }
        Assert.Equal(90, Health); // only the close one hurt
        // The close player is stunned, with no control, movement or jumping.
        Assert.False(PlayerStatusManager.CanControl() || PlayerStatusManager.CanMove() || PlayerStatusManager.CanJump());
        // 1 s matches slamStuntime, after which control returns. The dragon must be VULNERABLE
        // with its wing guard off.
        Host.Run(1f);
        Assert.True(PlayerStatusManager.CanControl());
        Assert.Equal(RealDragon.State.VULNERABLE, drag.state);
        Assert.False(lw.invulnerable);
        NoErrors();
    }

    [Fact]
    public void DragonWingSwipe_HitsOnlyWhileSwiping()
    {
        Scene(DragonArena);
        Host.Step();
        var w = drag.leftwing;
        // Touching a wing that is not swiping must not cost health.
        player.transform.position = w.transform.position; // touching, not swiping
        Host.Step();
        Assert.Equal(100, Health);
        player.transform.position = Vector3.zero; Host.Step();
        Assert.Equal(100, Health);
        w.GetComponent<wing>().Swipe();
        var rot = w.transform.rotation;
        // 0.5 s matches timeofswipe, so the wing must have rotated.
        Host.Run(0.5f);
        Assert.NotEqual(rot, w.transform.rotation);
        player.transform.position = w.transform.position;
        Host.Step();
        // 100 minus the wing's damagetodeal 10.
        Assert.Equal(90, Health);
        Assert.True(player.GetComponent<ScreenShake>().is_shaking);
        Assert.True(player.GetComponent<Rigidbody>().velocity.y > 0);
        Host.Run(0.6f);
        // By now the wing has swung back and reported the swipe done.
        Assert.True(drag.wingswipeisdone);
        Assert.True(Vector3.Dot(rot * Vector3.up, w.transform.up) > 0.99f); // swung back
        // Both wings destroyed: a swipe ends at once.
        UnityEngine.Object.Destroy(drag.leftwing); UnityEngine.Object.Destroy(drag.rightwing);
        // Phase 1 with only the swipe weighted makes the next draw a wing swipe.
        drag.currentPhase = 1; drag.Weight_QuillMines = drag.Weight_QuillVomit = drag.Weight_InkBlast = 0; drag.Weight_WingSwipe = 5;
        Host.Step();
        drag.ChooseRandomAttack();
        Host.Step();
        Assert.Equal(RealDragon.State.VULNERABLE, drag.state);
        Assert.Contains(Host.Logs, l => l.StartsWith("ERROR")); // the body's wing check reads the destroyed wings
    }

    [Fact]
    public void DragonBlackBall_InkStream_AndBodyGuard()
    {
        Scene(DragonArena);
        Host.Step();
        // In phase 2 with these weights zeroed, only the black ball is left.
        drag.currentPhase = 2; drag.Weight_WingSlam = drag.Weight_InkStream = drag.Weight_WingSwipe = 0;
        drag.ChooseRandomAttack();
        Assert.Equal(RealDragon.State.BLACKBALL, drag.state);
        // The ball must not exist at 1.85 s, but must exist by 1.95 s.
        Host.Run(1.85f);
        Assert.Equal(0, Count<blackball>());
        Host.Run(0.1f);
        var ball = UnityEngine.Object.FindObjectOfType<blackball>();
        float y0 = ball.transform.position.y;
        Host.Run(0.3f);
        Assert.True(ball.transform.position.y > y0); // launched upward, drawn to the player
        Until(() => ball == null, 3); // bursts on the dragon floor
        Assert.Contains("BallBoom", Sounds.Played);
        Assert.NotNull(GameObject.Find("InkBlast(Clone)"));
        Until(() => drag.state == RealDragon.State.VULNERABLE, 2.5f);
        // The ink stream becomes the only phase 2 attack with weight.
        drag.Weight_InkBlast = 0; drag.Weight_InkStream = 2;
        // 1.05 s covers vulnerabletime 1, so the next attack is drawn.
        Host.Run(1.05f);
        Assert.Equal(RealDragon.State.SHOOTINGPISS, drag.state);
        var ink = drag.ParticleShooter.GetComponent<ParticleSystem>();
        // The ink particles must start between 1.0 and 1.2 s into the spew.
        Host.Run(1f); Assert.False(ink.isPlaying);
        Host.Run(0.2f); Assert.True(ink.isPlaying);
        Until(() => drag.state == RealDragon.State.VULNERABLE, 1.5f); // the spew clip has ended
        var body = drag.GetComponent<TaleTakeDamage>();
        Assert.True(body.invulnerable);
        // 10 kills the left wing, but one living wing keeps the body guarded.
        drag.leftwing.GetComponent<TaleTakeDamage>().TakeDamage(10);
        Host.Step(); Assert.True(body.invulnerable);
        // 12 is more than the right wing's 10 health; with both wings dead, the body loses its
        // guard.
        drag.rightwing.GetComponent<TaleTakeDamage>().TakeDamage(12);
        Host.Step();
        Assert.False(body.invulnerable);
        Assert.True(body.wingsaredead);
        Assert.Equal("Shark", GameObject.Find("leftwingTarget").tag); // dead wings drop out of targeting
        NoErrors();
    }

    [Fact]
    public void DragonZone_StartsOnceAndOnlyForThePlayer_RedBallsFade()
    {
        Scene(DragonArena);
        Host.Step();
        // A non-player trigger in the zone must not start the fight.
        Trigger("Rock", null, Vector3.zero);
        Host.Step();
        Assert.Equal(RealDragon.State.NOTACTIVATED, drag.state);
        // With quill vomit weighted 0, phase 0 can only draw red balls.
        drag.Weight_QuillVomit = 0;
        player.transform.position = Vector3.zero;
        Host.Step();
        Assert.Equal(RealDragon.State.REDBALLS, drag.state);
        // Leaving and re-entering the zone must not restart the red-ball attack.
        player.transform.position = new Vector3(0, 0, -10); Host.Step();
        player.transform.position = Vector3.zero; Host.Step();
        Assert.Equal(RealDragon.State.REDBALLS, drag.state); // not restarted
        Host.Run(2.5f);
        var balls = UnityEngine.Object.FindObjectsOfType<fadeaftertime>();
        // RedBalls_To_shoot is 3.
        Assert.Equal(3, balls.Length);
        // timetofade is 2, so after 2.5 s the ball's alpha has dropped below 1.
        Assert.True(balls[0].GetComponent<Renderer>().material.color.a < 1); // fading since it met the floor
        Host.Run(8.5f);
        Assert.All(balls, b => Assert.True(b == null)); // gone within 8 s
        NoErrors();
    }

    // ---- J41 Arena barriers ----
    [Fact]
    public void J41_ArenaBarriers()
    {
        GameObject fox = null; var bars = new List<GameObject>(); activatebarriertrigger trig = null;
        Scene(() =>
        {
            player.transform.position = new Vector3(0, 0, -10);
            // Two barriers at z ±6 start with their colliders off.
            foreach (var z in new[] { -6f, 6f }) { var b = G("Barrier", "barrier", new Vector3(0, 0, z)); Add<ParticleSystem>(b); Add<BoxCollider>(b, c => { c.enabled = false; c.size = new Vector3(10, 4, 0.5f); }); bars.Add(b); }
            trig = Add<activatebarriertrigger>(Trigger("BarrierTrigger", null, new Vector3(0, 0, -5)));
            // The fox inside the arena is the creature whose death must drop the barriers.
            fox = Fox(new Vector3(0, 0, 4));
        });
        var src = global.GetComponent<AudioSource>(); var bar = global.GetComponent<Barriers>();
        // Before the trigger, the main theme plays.
        Host.Run(2f);
        Assert.Equal("MainTheme", src.clip.name);
        Trigger("Rock", null, new Vector3(0, 0, -5)); // not the player
        Host.Run(0.1f);
        Assert.False(trig.hasactivated);
        player.transform.position = new Vector3(0, 0, -5);
        Until(() => trig.hasactivated, 0.1f);
        Assert.All(bars, b => Assert.True(b.GetComponent<BoxCollider>().enabled && b.GetComponent<ParticleSystem>().isPlaying));
        // About 1.6 s after the trigger, the battle theme must be playing.
        Host.Run(1.6f);
        Assert.Equal("BattleTheme", src.clip.name);
        // 20 is more than the fox's 10 health.
        fox.GetComponent<TaleTakeDamage>().TakeDamage(20);
        // Within 1.7 s of the fox dying, the barriers are down and the main theme is back.
        Host.Run(1.7f);
        Assert.False(bar.ratbarriers);
        Assert.Equal("MainTheme", src.clip.name);
        Assert.All(bars, b => Assert.False(b.GetComponent<BoxCollider>().enabled || b.GetComponent<ParticleSystem>().isPlaying)); // dropped
        // 100 damage from full health kills the player.
        global.GetComponent<HealthSystem>().DecreaseHealth(100); // death: respawn re-arms the triggers
        Host.Run(1.1f);
        Assert.False(trig.hasactivated); // re-armed, the player back at the start
        Assert.Equal(new Vector3(0, 0, -10), player.transform.position);
        player.transform.position = new Vector3(0, 0, -5);
        Until(() => trig.hasactivated, 0.1f);
        NoErrors();
    }

    // ---- J42 Sharks ----
    [Fact]
    public void J42_Sharks()
    {
        Scene(() =>
        {
            // Each shark is tagged Shark and flocks at sharkspeed 2, with separation 1.5 and
            // cohesion and alignment 6.
            var shark = Prefab("Shark", g => { g.tag = "Shark"; Add<flocking>(g, f => { f.sharkspeed = 2; f.separationdistance = 1.5f; f.cohesiondistance = 6; f.alignmentdistance = 6; f.cohesionweight = 0.05f; f.separationweight = 0.1f; f.alignmentweight = 0.05f; }); });
            Add<SpawnObjects>(global, s => { s.sharkprefab = shark; s.amountofsharks = 6; s.spawnsharks = true; s.xmin = -5; s.xmax = 5; s.ymin = 0; s.ymax = 4; s.zmin = -5; s.zmax = 5; });
        });
        // One step is enough for SpawnObjects to place all six sharks inside its box.
        Host.Step();
        var sharks = UnityEngine.Object.FindObjectsOfType<flocking>();
        Assert.Equal(6, sharks.Length);
        Assert.All(sharks, s => { var p = s.transform.position; Assert.True(p.x >= -5 && p.x <= 5 && p.y >= 0 && p.y <= 4 && p.z >= -5 && p.z <= 5); });
        // Headings are recorded as transform.right, which the sharks use as forward.
        var heads = sharks.Select(s => s.transform.right).ToArray();
        Host.Run(10f);
        Assert.All(sharks, s => Assert.InRange(s.transform.position.magnitude, 0, 12)); // the walls keep them near the box
        // The lower bound 1.9 sits just under sharkspeed 2.
        Assert.All(sharks, s => Assert.InRange(s.velocity.magnitude, 1.9f, 12.1f)); // measured from the moves, at its own speed
        Assert.All(sharks.Select((s, i) => Vector3.Dot(heads[i], s.transform.right)), d => Assert.True(d < 0.999f)); // steered
        var lone = sharks[0];
        // The lone shark is put 30 out and faced away from the box.
        lone.transform.position = new Vector3(30, 2, 0); lone.transform.right = new Vector3(1, 0.3f, 0.2f); // far outside, heading out
        Host.Run(6f);
        Assert.True(lone.transform.position.x < 30); // turned back by the wall
        // At timeScale 0, the shark must not move at all.
        Time.timeScale = 0; var at = lone.transform.position;
        Host.Run(1f);
        Assert.Equal(at, lone.transform.position);
        // Back at timeScale 1 but with dostuff off, the shark must still hold its place.
        Time.timeScale = 1; lone.dostuff = false;
        Host.Run(1f);
        Assert.Equal(at, lone.transform.position);
        NoErrors();
    }
}
