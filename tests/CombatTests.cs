using System;
using System.Linq;
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static TestKit;

// J29-J35: the player's combat, the tales' weapons, time stop, health, the owl and the bison, in an arena built as a scene joins them.
public class CombatTests
{
    GameObject global, player, facing;

    static BoxCollider Box(GameObject g, float size, bool trigger = true) => Add<BoxCollider>(g, c => { c.size = Vector3.one * size; c.isTrigger = trigger; });
    int Ink => global.GetComponent<InkSystem>().currentink;
    int Health => global.GetComponent<HealthSystem>().currenthealth;

    // GlobalScripts, the player ("PlayerCharacter", tag Player) with its facing, collider and attack pivot, then the job's own objects.
    void Scene(Action build)
    {
        Host.Reset();
        ClearPlayerState();
        CombatManager.CurrentCombo = ComboState.NoHits; CombatManager.lockedEnemy = CombatManager.closestEnemy = null;
        Host.RegisterScene("Arena", () =>
        {
            (global, player) = Arena(new Vector3(0, 4, -12), "PlayerCharacter", "AnthroTheme", "MainTheme", "BattleTheme", "BisonHurt", "BisonHit", "BisonRoar", "BisonCharge");
            Add<InkSystem>(global);
            facing = player.GetComponentInChildren<FacingLogic>().gameObject;
            build();
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Arena");
    }

    static GameObject Tale(string name, Vector3 pos, int health = 10)
    {
        var g = G(name, "Tale", pos);
        Add<MeshRenderer>(g); Box(g, 1, false); Add<TaleSpecialPause>(g);
        Add<TaleTakeDamage>(g, t => { t.health = health; t.damagefrombook = 3; t.blinktime = 0.1f; t.deathparticles = Prefab("Puff"); });
        return g;
    }

    // ---- J29 Melee combo and targeting ----
    // "Attack" starts the swing the combo has reached (the air attack off the ground), "Dodge" the dodge.
    CombatManager cm; BasicAttackLogic atk;
    void Melee(Action build) => Scene(() =>
    {
        cm = Add<CombatManager>(player, c => { c.LockRetPreFab = Prefab("Reticle", p => { Add<SpriteRenderer>(p); Add<TargetingLogic>(p); }); });
        GameObject Hb(string n) => Prefab(n, p => { Box(p, 2); Add<AttackHitDetection>(p); });
        atk = Add<BasicAttackLogic>(G("AttackPivot", null, default, player), a =>
        { a.FirstAttackHB = Hb("Hit1"); a.SecondAttackHB = Hb("Hit2"); a.ThirdAttackHB = Hb("Hit3"); a.AirAttackSwing = Hb("AirSwing"); a.AirAttackLand = Hb("AirLand"); a.AttackMoveDuration = 0.2f; a.AttackMoveSpeed = 0.1f; });
        cm.AttackBody = atk; PlayerStatusManager.OnGround = true;
        build();
    });
    static bool Free => PlayerStatusManager.CanMove() && PlayerStatusManager.CanControl() && PlayerAnimationLogic.CanChangeState;
    // Starts an attack: AttackLock holds movement and control, and the hitbox spawns on the attack pivot.
    GameObject Attack(string hb)
    {
        Press("Attack");
        Assert.False(PlayerStatusManager.CanMove() || PlayerStatusManager.CanControl());
        var h = GameObject.Find(hb + "(Clone)");
        Assert.Same(atk.transform, h.transform.parent);
        return h;
    }
    static ComboState Combo => CombatManager.CurrentCombo;

    [Fact]
    public void J29_MeleeComboAndTargeting()
    {
        GameObject near = null, far = null;
        Melee(() => { near = Tale("Near", new Vector3(0, 0, 2)); far = Tale("Far", new Vector3(0, 0, 6)); Box(G("Crate", null, new Vector3(0, 0, -1.5f)), 1, false); });
        Host.Run(0.1f);
        var ret = GameObject.Find("Reticle(Clone)");
        Assert.Same(near, CombatManager.closestEnemy); // the nearer untagged crate does not count
        Assert.Same(near.transform, cm.GetTarget());
        Assert.True(ret.GetComponent<SpriteRenderer>().enabled);
        Assert.True(Vector3.Distance(ret.transform.position, new Vector3(-0.6f, 0, 2)) < 1e-4f); // just left of the target

        // Three hits, each touching Near: the swings turn the pivot, the third burst grows; each hitbox's end advances the combo.
        var h = Attack("Hit1");
        Assert.False(PlayerAnimationLogic.CanChangeState);
        Host.Run(0.25f);
        Assert.InRange(atk.transform.localEulerAngles.y, 60, 170);
        Until(() => Free, 1);
        Assert.True(h == null);
        Assert.Equal(ComboState.OneHit, Combo);
        Assert.Equal(Vector3.zero, atk.transform.localEulerAngles);
        h = Attack("Hit2");
        Until(() => Free, 1);
        Assert.Equal(ComboState.TwoHits, Combo);
        h = Attack("Hit3");
        Host.Run(0.4f);
        Assert.InRange(h.transform.localScale.x, 0.6f, 1.8f);
        Until(() => Free, 1.2f);
        Assert.True(h == null);
        Assert.Equal(ComboState.Finished, Combo);

        // Near steps away: Far is now nearest and carries the reticle; the lunge toward it falls short, the miss resets the combo.
        near.transform.position = new Vector3(0, 0, 9);
        Host.Step();
        Assert.Same(far, CombatManager.closestEnemy);
        Assert.Equal(6, ret.transform.position.z);
        h = Attack("Hit1");
        Until(() => Free, 1);
        Assert.Equal(ComboState.NoHits, Combo);
        Assert.InRange(player.transform.position.z, 0.8f, 1.5f);

        // Air attack above Near: pushed down toward it, the swing hitbox gives way on landing to a burst 1.5 lower that grows and hits.
        near.transform.position = new Vector3(0, 0, 3);
        player.transform.position = new Vector3(0, 2, 1);
        PlayerStatusManager.OnGround = false;
        Host.Step();
        Assert.Same(near, CombatManager.closestEnemy);
        var rb = player.GetComponent<Rigidbody>();
        h = Attack("AirSwing");
        Host.Run(0.05f);
        Assert.True(rb.velocity.y < 0 && rb.velocity.z > 0);
        PlayerStatusManager.OnGround = true; rb.velocity = Vector3.zero; // landed
        Host.Run(0.03f);
        Assert.True(h == null);
        var land = GameObject.Find("AirLand(Clone)");
        Assert.Equal(player.transform.position.y - 1.5f, land.transform.position.y, 3);
        Host.Run(0.5f);
        Assert.True(land.transform.localScale.x > 2.5f);
        Assert.False(Free);
        Until(() => Free, 0.5f);
        Assert.True(land == null);
        Assert.Equal(ComboState.OneHit, Combo);

        // Dodge: the player darts along its facing; the cooldown runs DodgeCooldown from the dodge's end.
        var from = player.transform.position;
        Press("Dodge");
        Until(() => !PlayerStatusManager.Dodging, 0.5f);
        Assert.True(Vector3.Distance(from, player.transform.position) > 1 && PlayerAnimationLogic.CanChangeState);
        Host.Run(0.4f);
        Press("Dodge"); // still cooling down: refused
        Assert.False(PlayerStatusManager.Dodging);
        Host.Run(0.15f);
        Press("Dodge");
        Assert.True(PlayerStatusManager.Dodging);
        NoErrors();
    }

    [Fact]
    public void Melee_ComboWindowAndCap_TargetTieAndLock()
    {
        GameObject a = null, b = null, c = null;
        Melee(() => { a = Tale("A", new Vector3(2, 0, 0)); b = Tale("B", new Vector3(-2, 0, 0)); c = Tale("C", new Vector3(0, 0, 12)); });
        Host.Run(0.1f);
        var first = CombatManager.closestEnemy; // a tie keeps the one found first; C is beyond TargetRadius
        Assert.True(first == a || first == b);
        cm.ProgressCombo(); // as a hitbox that touched a tale
        Host.Run(0.45f);
        Assert.Same(first, CombatManager.closestEnemy);
        Assert.Equal(ComboState.OneHit, Combo);
        Host.Run(0.1f); // idle past ComboEndDuration
        Assert.Equal(ComboState.NoHits, Combo);
        for (int i = 0; i < 4; i++) cm.ProgressCombo();
        Assert.Equal(ComboState.Finished, Combo);
        // A lock beats the nearest and keeps the reticle shown with nothing in range; without one the reticle hides.
        var ret = GameObject.Find("Reticle(Clone)").GetComponent<SpriteRenderer>();
        CombatManager.lockedEnemy = c;
        Assert.Same(c.transform, cm.GetTarget());
        UnityEngine.Object.Destroy(a); UnityEngine.Object.Destroy(b);
        Host.Run(0.1f);
        Assert.True(CombatManager.closestEnemy == null && ret.enabled);
        Assert.Same(c.transform, cm.GetTarget());
        CombatManager.lockedEnemy = null;
        Host.Run(0.05f);
        Assert.False(ret.enabled);
        Assert.Null(cm.GetTarget());
    }

    // ---- J30 Creature weapons ----
    TaleWeaponsScript tw;
    void Arms(Action build) => Scene(() =>
    {
        tw = Add<TaleWeaponsScript>(player, w =>
        {
            w.BasicButton = "Fire1"; w.SpecialButton = "Fire2"; w.inktouse_basic = 10; w.inktouse_adv = 30; w.splatSound = new AudioClip("Splat", 1);
            w.OwlPrefabBasic = Prefab("OwlBasic", p => { Box(p, 1); Add<Bird_Basic>(p, b => { b.speed = 10; b.range = 8; b.damagetodeal = 2; }); });
            w.OwlPrefabAdvanced = Prefab("OwlSpecial", p => { Box(p, 1); Add<Bird_Special>(p, b => { b.RisingTime = 0.5f; b.AttackTime = 1; b.risespeed = 4; b.attackspeed = 10; b.damagetodeal = 4; }); });
            w.BisonPrefabBasic = Prefab("BisonBasic", p => { Box(p, 1); Add<bisonbasic>(p, b => { b.bison_speed = 10; b.bison_duration = 0.5f; b.bisonbasic_damage = 3; b.flameParts = Prefab("Flames"); }); });
            w.BisonPrefabAdvanced = Prefab("BisonSpecial", p => { p.tag = "TaleAdvancedWeapons"; Add<Rigidbody>(p, r => r.useGravity = false); Box(p, 1); Add<bisonadvanced>(p, b => { b.speed = 10; b.duration = 1; b.damagetodeal = 5; }); });
            w.FoxPrefabBasic = Prefab("FoxBasic", p => { Box(p, 1); Add<ParticleSystem>(p); Add<MeshRenderer>(p); Add<fox_basic>(p, f => { f.radius = 10; f.foxprojectilespeed = 12; }); });
            w.FoxPrefabAdvanced = Prefab("FoxSpecial", p => { Box(p, 1); Add<ParticleSystem>(p); Add<MeshRenderer>(p); Add<fox_advanced>(p, f => { f.radius = 10; f.travelspeed = 12; }); });
        });
        build();
    });
    static void Press(string b) { Host.SetButton(b, true); Host.Step(0.02f); Host.SetButton(b, false); }
    static void Key(KeyCode k) { Host.SetKey(k, true); Host.Step(); Host.SetKey(k, false); }
    static int Hp(GameObject t) => t.GetComponent<TaleTakeDamage>().health;
    static bool Paused(GameObject t) => t.GetComponent<TaleSpecialPause>().ispaused;

    [Fact]
    public void J30_CreatureWeapons()
    {
        GameObject back = null, front = null, side = null, far = null;
        Arms(() =>
        {
            back = Tale("Back", new Vector3(0, 0, -4)); front = Tale("Front", new Vector3(0, 0, 7), 12); side = Tale("Side", new Vector3(6, 0, 0)); far = Tale("Far", new Vector3(0, 0, 40));
            Add<ShieldScript>(player, s => { s.ShieldPrefab = Prefab("Shield", p => Add<ParticleSystem>(p)); s.shieldbutton = "LButton"; s.xaxisoffset = 1; });
        });
        Host.Step();
        tw.OwlEnabled = true; // as the tale pickup sets it
        Press("Fire1"); // owl: flies from the facing object along its forward
        Assert.Equal(90, Ink);
        var owl = GameObject.Find("OwlBasic(Clone)");
        Host.Run(0.7f);
        Assert.Equal((10, 10), (Hp(front), Hp(back)));
        Assert.True(owl.transform.position.z > 6);
        Host.Run(0.2f);
        Assert.True(owl == null); // gone past its range
        Press("Fire2"); // owl special: the tales stop while it rises, then it dives at the nearest
        Assert.Equal(60, Ink);
        Assert.All(new[] { back, front, side }, t => Assert.True(Paused(t)));
        owl = GameObject.Find("OwlSpecial(Clone)");
        Host.Run(0.5f);
        Assert.True(owl.transform.position.y > 1.5f);
        Assert.Equal(10, Hp(back));
        Host.Run(0.9f);
        Assert.Equal(6, Hp(back));
        Host.Run(0.2f);
        Assert.True(owl == null);
        Assert.All(new[] { back, front, side }, t => Assert.False(Paused(t)));

        tw.OwlEnabled = false; tw.BisonEnabled = true;
        Press("Fire1"); // bison dash: the player charges along its facing, locked, and tramples
        Host.Step();
        Assert.Equal(50, Ink);
        Assert.False(PlayerStatusManager.CanMove() || PlayerStatusManager.CanControl() || PlayerStatusManager.CanJump());
        Assert.Equal(new Vector3(0, 0, 10), player.GetComponent<Rigidbody>().velocity);
        Assert.Equal(player.transform, GameObject.Find("BisonBasic(Clone)").transform.parent);
        Host.Run(0.6f);
        Assert.Equal(7, Hp(front));
        Assert.True(Free && PlayerStatusManager.CanJump());
        Assert.Null(GameObject.Find("BisonBasic(Clone)"));
        player.transform.position = Vector3.zero; player.GetComponent<Rigidbody>().velocity = Vector3.zero; // as the player's movement takes over
        Key(KeyCode.O); // bison special: stops the tales, runs ahead through them, then lets them go
        Host.Step();
        var bs = GameObject.Find("BisonSpecial(Clone)");
        Assert.Equal(new Vector3(0, 0, 10), bs.GetComponent<Rigidbody>().velocity);
        Assert.True(Paused(front));
        Host.Run(0.5f);
        Assert.Equal(2, Hp(front));
        Host.Run(0.6f);
        Assert.True(bs == null);
        Assert.False(Paused(front));

        tw.BisonEnabled = false; tw.FoxEnabled = true;
        Key(KeyCode.O); // fox: to the nearest tale and it is gone
        Assert.Equal(40, Ink);
        var fb = GameObject.Find("FoxBasic(Clone)"); Host.Step(); var p0 = fb.transform.position;
        Host.Run(0.1f, 1f / 30); // the same speed at another frame rate
        Assert.Equal(1.2f, (fb.transform.position - p0).magnitude, 2);
        Until(() => back == null, 1);
        Assert.True(front != null && side != null);
        Key(KeyCode.E); // fox special: stops the tales and takes every one in range
        Assert.Equal(10, Ink);
        Assert.True(Paused(far));
        Until(() => front == null && side == null, 3);
        Host.Step();
        Assert.False(Paused(far)); // the special ends with the last one
        Press("LButton"); // the shield plays its particles
        var sh = GameObject.Find("Shield(Clone)");
        Assert.True(sh.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal((new Vector3(1, 0, 0), player.transform), (sh.transform.position, sh.transform.parent));
        Assert.Equal(new[] { "Splat" }, Sounds.Played.Distinct().Where(n => n != "MainTheme"));
        global.GetComponent<InkSystem>().currentink = 100; var gone = Tale("Gone", new Vector3(0, 0, 5));
        Host.Step(); Key(KeyCode.E); Host.Step();
        UnityEngine.Object.Destroy(gone); // its prey taken by something else: the fox stops on the spot and the special ends
        Until(() => !Paused(far), 3);
        global.GetComponent<Special_TimeStop>().PlayerUsedSpecial(); Host.Step();
        Assert.True(Paused(far)); // the dead fox ends no later special
        far.transform.position = new Vector3(0, 0, 5); Host.Run(0.1f);
        Assert.True(far != null); // nor takes a foe that walks into it
        NoErrors();
    }

    [Fact]
    public void TaleWeapons_RefuseShortInk_FireOncePerPress_FoxWithoutPreyEndsSpecial()
    {
        GameObject far = null;
        Arms(() => far = Tale("Far", new Vector3(0, 0, 20)));
        Host.Step();
        tw.OwlEnabled = true;
        global.GetComponent<InkSystem>().currentink = 25;
        Press("Fire2"); // 25 < 30: refused
        Assert.Equal(25, Ink);
        Assert.Null(GameObject.Find("OwlSpecial(Clone)"));
        Assert.False(Paused(far));
        Host.SetButton("Fire1", true); Host.Run(0.2f); Host.SetButton("Fire1", false); // held: fires once
        Assert.Equal(15, Ink);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Bird_Basic>());
        Press("Fire1"); Host.Step(); Press("Fire1"); // the second is refused at 5
        Assert.Equal(5, Ink);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Bird_Basic>().Length);
        tw.OwlEnabled = false; tw.FoxEnabled = true;
        global.GetComponent<InkSystem>().currentink = 100;
        Key(KeyCode.E); // nothing in range: the fox dies at once, hidden, and the special ends
        Assert.True(Paused(far));
        Host.Step();
        Assert.False(Paused(far));
        var fox = GameObject.Find("FoxSpecial(Clone)");
        Assert.True(fox.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(Color.clear, fox.GetComponent<MeshRenderer>().material.color);
        Key(KeyCode.O); Host.Step();
        Assert.Equal(Color.clear, GameObject.Find("FoxBasic(Clone)").GetComponent<MeshRenderer>().material.color);
        Host.Run(3.1f);
        Assert.True(fox == null && GameObject.Find("FoxBasic(Clone)") == null && far != null);
        NoErrors();
    }

    // ---- J31 Time stop ----
    static GameObject Walker<T>(string name, Vector3 pos, Action<T> set = null) where T : Component
    {
        var g = Tale(name, pos);
        Add<NavMeshAgent>(g); Add(g, set);
        return g;
    }

    [Fact]
    public void J31_TimeStop()
    {
        GameObject sloth = null, goat = null, plain = null;
        Scene(() => { sloth = Walker<sloth_ai>("Sloth", new Vector3(4, 0, 0), a => { a.damagetime = 0.3f; a.player_hit_speed = 4; }); goat = Walker<goat_ai>("Goat", new Vector3(-4, 0, 0)); plain = Tale("Plain", new Vector3(0, 0, 8)); });
        Host.Step();
        var ts = global.GetComponent<Special_TimeStop>();
        ts.UseSpecialAfterTime(0.5f); // as a weapon's special starts it
        Host.Run(0.4f);
        Assert.False(Paused(plain));
        Host.Run(0.2f);
        Assert.All(new[] { sloth, goat, plain }, t => Assert.True(Paused(t)));
        Assert.All(new[] { sloth, goat }, t => Assert.False(t.GetComponent<NavMeshAgent>().enabled));
        var late = Tale("Late", new Vector3(0, 0, -8)); // spawned during the stop: not stopped
        sloth.GetComponent<TaleTakeDamage>().TakeDamage(1); // a hit during the stop holds its knock
        Host.Run(0.5f);
        Assert.Equal(new Vector3(4, 0, 0), sloth.transform.position);
        Assert.False(Paused(late));
        UnityEngine.Object.Destroy(goat);
        ts.StopSpecialAfterTime(0.5f);
        Host.Run(0.4f);
        Assert.True(Paused(sloth));
        Host.Run(0.2f);
        Assert.False(Paused(sloth) || Paused(plain));
        Assert.True(sloth.GetComponent<NavMeshAgent>().enabled);
        NoErrors();
    }

    // ---- J32 Creature health ----
    static GameObject Drop(string n) => Prefab(n, p => Add<Rigidbody>(p));
    static GameObject Book(Vector3 at) { var b = G("Book", "PlayerBook", at); Box(b, 1); return b; }

    [Fact]
    public void J32_CreatureHealth()
    {
        GameObject t = null;
        Scene(() =>
        {
            t = Walker<sloth_ai>("Sloth", new Vector3(0, 0, 4), a => a.damagetime = 0.3f);
            t.GetComponent<MeshRenderer>().material.color = Color.green;
            Add<SpewInkPickups>(t, s => { s.smallink = Drop("SmallInk"); s.bigink = Drop("BigInk"); s.minNumberOfSmallInks = 2; s.maxNumberOfSmallInks = 3; s.minNumberOfBigInks = 5; s.maxNumberOfBigInks = 6; s.inkforce = 1; s.percentDropchance = 1; });
        });
        Host.Step();
        var mat = t.GetComponent<MeshRenderer>().material;
        var book = Book(t.transform.position); // the book swing reaches it
        Host.Step();
        Assert.Equal(7, Hp(t));
        Assert.Equal(Color.red, mat.color);
        Assert.Equal(sloth_ai.State.TAKINGDAMAGE, t.GetComponent<sloth_ai>().state);
        Host.Run(0.5f);
        Assert.Equal(Color.green, mat.color); // its own colour back
        var small = UnityEngine.Object.FindObjectsOfType<Rigidbody>().Where(r => r.name == "SmallInk(Clone)").ToList();
        Assert.InRange(small.Count, 3, 4); // one a frame until the count passes a roll of 2..3
        Assert.All(small, r => Assert.True(r.useGravity));
        book.transform.position = new Vector3(0, 0, 50); Host.Step();
        var part = UnityEngine.Object.Instantiate(t, new Vector3(0, 0, -8), Quaternion.identity); // a dragon part: stays when dead
        part.GetComponent<TaleTakeDamage>().isdragonpart = true;
        t.GetComponent<TaleTakeDamage>().health = 2;
        book.transform.position = t.transform.position; // a killing book hit
        Host.Step(); Host.Step();
        Assert.True(t == null);
        Assert.NotNull(GameObject.Find("Puff(Clone)"));
        Assert.NotNull(GameObject.Find("BigInk(Clone)"));
        int Big() => UnityEngine.Object.FindObjectsOfType<Rigidbody>().Count(r => r.name == "BigInk(Clone)");
        void Swing() { book.transform.position = new Vector3(0, 0, 50); Host.Run(0.1f); book.transform.position = part.transform.position; Host.Run(0.5f); }
        int big = Big(); part.GetComponent<TaleTakeDamage>().health = 2;
        Swing(); int dead = Big();
        Assert.True(dead > big);
        Swing(); // hit again when dead: no more damage or ink
        Assert.Equal((dead, -1), (Big(), Hp(part)));
        NoErrors();
    }

    [Fact]
    public void CreatureHealth_BookCooldown_Invulnerable_DeathOnce_DragonPartsStay()
    {
        GameObject t = null, wing = null;
        Scene(() =>
        {
            t = Tale("Tale", new Vector3(0, 0, 4)); t.GetComponent<TaleTakeDamage>().invincible_time_after_collision = 0.5f;
            wing = Tale("Wing", new Vector3(10, 0, 0));
            var w = wing.GetComponent<TaleTakeDamage>(); w.isdragonpart = true; w.deathparticles = Prefab("WingPuff", p => Add<ParticleSystem>(p)); w.targetpoint = G("WingTarget", "Tale", default, wing);
        });
        Host.Step();
        var book = Book(t.transform.position);
        void Swing() { book.transform.position = new Vector3(0, 0, 50); Host.Step(); book.transform.position = t.transform.position; Host.Step(); }
        Host.Step();
        Assert.Equal(7, Hp(t));
        Host.Run(0.2f); Swing();
        Assert.Equal(7, Hp(t)); // inside the cooldown
        Host.Run(0.4f); Swing();
        Assert.Equal(4, Hp(t));
        t.GetComponent<TaleTakeDamage>().invulnerable = true;
        Host.Run(0.6f); Swing();
        var horn = G("Horn", "TaleAdvancedWeapons", t.transform.position); Box(horn, 1); Add<Rigidbody>(horn); Add<bisonadvanced>(horn, b => { b.damagetodeal = 5; b.duration = 99; });
        Host.Step();
        Assert.Equal(4, Hp(t)); // neither the book nor a weapon
        t.GetComponent<TaleTakeDamage>().invulnerable = false;
        horn.transform.position = new Vector3(0, 0, 50); Host.Step(); horn.transform.position = t.transform.position;
        Host.Step(); Host.Step();
        Assert.True(t == null); // 4 - 5: dead
        wing.GetComponent<TaleTakeDamage>().TakeDamage(20);
        Host.Run(0.5f);
        Assert.True(wing != null); // a dragon part stays, dead once, its target point no longer a tale
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ParticleSystem>());
        Assert.Equal("Shark", GameObject.Find("WingTarget").tag);
        wing.GetComponent<TaleTakeDamage>().ResetTag();
        Assert.Equal("Tale", GameObject.Find("WingTarget").tag);
        NoErrors();
    }

    // ---- J33 Player health ----
    [Fact]
    public void J33_PlayerHealth()
    {
        GameObject spray = null;
        Scene(() => spray = Add<ParticlesDamagePlayer>(G("InkSpray"), p => { p.damage = 5; p.global = global; p.player = player; }).gameObject);
        Host.Step();
        var overlay = global.GetComponent<DamageOverlayScript>().damageoverlay;
        Assert.Equal(0, overlay.color.a);
        spray.SendMessage("OnParticleCollision", GameObject.Find("PlayerCollider")); // the engine's message for a particle hit
        spray.SendMessage("OnParticleCollision", player); // not the player's collider
        Assert.Equal(95, Health);
        global.GetComponent<DamageOverlayScript>().FadeInOutDamage(); // as the creature that hit calls it
        Host.Run(0.5f);
        Assert.Equal(1, overlay.color.a, 2);
        Host.Run(0.6f);
        Assert.Equal(0, overlay.color.a, 2);
        NoErrors();
    }

    [Fact]
    public void PlayerHealth_AtZero_RefillsLocksAndRespawns()
    {
        Scene(() => { });
        Host.Step();
        player.transform.position = new Vector3(5, 0, 0);
        var hs = global.GetComponent<HealthSystem>();
        hs.DecreaseHealth(60);
        Assert.Equal(40, Health);
        hs.DecreaseHealth(40); // exactly zero
        Assert.Equal(100, Health);
        Assert.False(PlayerStatusManager.CanControl());
        Host.Run(1.1f);
        Assert.Equal(Vector3.zero, player.transform.position);
        Assert.False(PlayerStatusManager.CanControl());
        Host.Run(1f);
        Assert.True(PlayerStatusManager.CanControl());
        NoErrors();
    }

    // ---- J34 Owl ----
    [Fact]
    public void J34_Owl()
    {
        bird_ai owl = null;
        Scene(() =>
        {
            foreach (var z in new[] { 15f, -15f }) Box(G("Roost", "RoostPoint", new Vector3(0, 4, z)), 1);
            Box(G("Floor", "Floor", new Vector3(0, -1, 0)), 1, false).size = new Vector3(60, 1, 60);
            var g = Tale("Owl", new Vector3(0, 4, 15)); g.GetComponent<BoxCollider>().isTrigger = true;
            Add<Bob>(g);
            owl = Add<bird_ai>(g, a => { a.roosttime = 1; a.groundedtime = 0.5f; a.FlyToRoostSpeed = 0.2f; a.attackspeed = 0.2f; a.AlertDistance = 8; a.attack_time = 2; a.attackhittime = 0.5f; a.attack_hit_speed = 0.1f;
                a.BobPatrolTime = 0.5f; a.damagetime = 0.3f; a.player_hit_owl_speed = 0.1f; a.attackdamage = 10; a.knockbackforce = 5; a.yboost_for_knockback = 0.5f; a.screechsound = new AudioClip("Screech", 1); });
        });
        var rb = player.GetComponent<Rigidbody>(); float bob = 0;
        Until(() => owl.state == bird_ai.State.ROOST, 0.1f); // placed on its roost
        Until(() => owl.state == bird_ai.State.PATROL, 1.2f); // the player is far: off to the other roost, bobbing as it sets off
        for (int i = 0; i < 24; i++) { Host.Step(); bob = Math.Max(bob, Math.Abs(owl.transform.position.y - 4)); }
        Assert.True(bob > 0.2f);
        Until(() => owl.state == bird_ai.State.ROOST, 4);
        Assert.InRange(owl.transform.position.z, -16, -14);
        player.transform.position = new Vector3(0, 0, -12); // near: it dives at the player
        Host.Step();
        Assert.Equal(bird_ai.State.ATTACK, owl.state);
        Assert.Contains("Screech", Sounds.Played);
        Until(() => owl.state == bird_ai.State.ATTACKHIT, 1);
        Assert.Equal(90, Health);
        Assert.True(rb.velocity.y > 0 && rb.velocity.z > 0); // knocked on along the dive and up
        var at = owl.transform.position; Host.Run(0.3f);
        Assert.True(owl.transform.position.z < at.z); // recoils
        Until(() => owl.state == bird_ai.State.PATROL, 0.3f);
        rb.velocity = Vector3.zero; player.transform.position = Vector3.zero;
        Until(() => owl.state == bird_ai.State.ROOST, 4);
        Assert.InRange(owl.transform.position.z, 14, 16);
        player.transform.position = new Vector3(0, 0, 12);
        Host.Step();
        Assert.Equal(bird_ai.State.ATTACK, owl.state);
        player.transform.position = new Vector3(20, 0, 0); // steps aside: the dive ends on the floor
        Until(() => owl.state == bird_ai.State.GROUNDED, 1);
        Assert.Equal(90, Health);
        Until(() => owl.state == bird_ai.State.PATROL, 0.6f);
        owl.GetComponent<TaleTakeDamage>().TakeDamage(3); // hit: pushed along the player's facing right, then back to what it did
        Assert.Equal(bird_ai.State.TAKEDAMAGE, owl.state);
        owl.GetComponent<TaleTakeDamage>().TakeDamage(3); // hit again while hurt
        at = owl.transform.position; Host.Run(0.2f);
        Assert.True(owl.transform.position.x > at.x + 1);
        Host.Run(0.2f);
        Assert.Equal(bird_ai.State.PATROL, owl.state);
        owl.GetComponent<TaleTakeDamage>().TakeDamage(10);
        Host.Step();
        Assert.True(owl == null);
        Assert.NotNull(GameObject.Find("Puff(Clone)"));
        NoErrors();
    }

    // ---- J35 Bison ----
    bison_ai Bison(Vector3 pos)
    {
        foreach (var (n, d) in new[] { ("Roar", 0.5f), ("PreCharge", 0.3f), ("Stomp", 0.6f) }) SpineClips.Set(n, d);
        var g = Tale("Bison", pos, 30); g.GetComponent<BoxCollider>().isTrigger = true; g.GetComponent<TaleTakeDamage>().renderer_ = g;
        Add<Rigidbody>(g, r => r.useGravity = false);
        var skel = Add<SkeletonAnimation>(g);
        Add<AIFacingLogic>(g, a => a.updatetime = 0.2f);
        ParticleSystem P(string n) => Add<ParticleSystem>(G(n, null, default, g));
        var b = Add<bison_ai>(g, a =>
        {
            a.SkelAni = skel; a.IdleAnimation = "Idle"; a.PreChargeAnimation = "PreCharge"; a.ChargeAnimation = "Charge"; a.RoarAnimation = "Roar"; a.WalkAnimation = "Walk"; a.StompAnimation = "Stomp";
            a.roarParts = P("RoarParts"); a.stompParts = P("StompParts"); a.chargeParts = P("ChargeParts"); a.crashParts = Prefab("Crash"); a.roar = new AudioClip("Roar", 1); a.wallcrash = new AudioClip("Crash", 1);
            a.chargespeed = 12; a.stomp_damage_done = 15; a.stomptime = 1; a.far_player_distance = 15; a.close_player_distance = 4; a.chargetime = 1.5f; a.roartime = 0.2f; a.idleTime = 1; a.walkspeed = 2;
            a.runawaytime = 1; a.preStompTime = 0.3f; a.playerstuntime = 0.5f; a.damagetodeal = 20; a.knockbackforce = 5; a.stunned_flyback_speed = 10; a.stomp_y_boost_knockback = 0.5f; a.shake_amount = 0.1f; a.shake_duration = 0.2f;
        });
        Add<bisonAnimation>(g);
        return b;
    }

    [Fact]
    public void J35_Bison()
    {
        bison_ai b = null;
        Scene(() => b = Bison(new Vector3(0, 0, 30)));
        var rb = b.GetComponent<Rigidbody>(); var prb = player.GetComponent<Rigidbody>();
        var seen = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 2; i++) { Host.Run(2f); seen.Add(rb.velocity.x); seen.Add(rb.velocity.z); } // the player is far: it wanders either way
        Assert.Equal(bison_ai.State.IDLE, b.state);
        Assert.Contains(-4f, seen);
        Assert.All(seen, c => Assert.Contains(c, new[] { -4f, 0f, 4f }));
        rb.velocity = Vector3.zero; player.transform.position = b.transform.position + new Vector3(0, 0, -10); // within reach: roar, then charge
        Until(() => b.state == bison_ai.State.ROAR, 1.1f);
        Assert.Contains("BisonRoar", Sounds.Played);
        Until(() => b.state == bison_ai.State.CHARGING, 1);
        Assert.True(b.roarParts.isPlaying && b.chargeParts.isPlaying);
        Assert.Equal(new Vector3(0, 0, -12), rb.velocity);
        Assert.Contains("BisonCharge", Sounds.Played);
        Host.Run(0.1f);
        Assert.Equal(Quaternion.Euler(0, 180, 0), b.transform.rotation); // faces its run
        Until(() => b.state == bison_ai.State.RUNNINGAWAY, 1); // runs the player down, then flees
        Assert.Equal(80, Health);
        Assert.True(prb.velocity.z < 0 && prb.velocity.y > 0);
        Assert.True(rb.velocity.z > 0);
        Host.Run(0.3f);
        Assert.Equal(Quaternion.identity, b.transform.rotation);
        Until(() => b.state == bison_ai.State.IDLE, 1.1f);
        prb.velocity = Vector3.zero; player.transform.position = b.transform.position + new Vector3(0, 0, -2); // close: stomp
        Until(() => b.state == bison_ai.State.CLOSE_STOMPING, 1.1f);
        Host.Run(0.35f);
        Assert.Equal(65, Health);
        Assert.True(b.stompParts.isPlaying);
        Assert.False(PlayerStatusManager.CanControl());
        Host.Run(0.5f);
        Assert.True(PlayerStatusManager.CanControl());
        Until(() => b.state == bison_ai.State.IDLE, 0.5f);
        NoErrors();
    }

    [Fact]
    public void Bison_CrashesIntoWalls_FleesOnlyFromIdleHits_HoldsInTimeStop_DiesOnce()
    {
        bison_ai b = null;
        Scene(() => { b = Bison(new Vector3(0, 0, 12)); Box(G("Wall", "Wall", new Vector3(0, 0, 6)), 1).size = new Vector3(10, 4, 1); });
        var rb = b.GetComponent<Rigidbody>(); var face = b.GetComponent<AIFacingLogic>();
        Until(() => b.state == bison_ai.State.CHARGING, 2.5f);
        Until(() => GameObject.Find("Crash(Clone)") != null, 1); // the wall stops the charge
        Assert.True(rb.velocity == new Vector3(0, 2, 5)); // thrown back against its facing
        Assert.True(face.dontupdate);
        Assert.Contains("Crash", Sounds.Played);
        b.GetComponent<TaleTakeDamage>().TakeDamage(1); // a hit while charging: no flight
        Assert.Equal(bison_ai.State.CHARGING, b.state);
        Host.Run(1f);
        Assert.False(face.dontupdate);
        Until(() => b.state == bison_ai.State.IDLE, 0.6f);
        b.GetComponent<TaleTakeDamage>().TakeDamage(1); // a hit while idle: it flees
        Assert.Equal(bison_ai.State.RUNNINGAWAY, b.state);
        Assert.Equal(3, Sounds.Played.Count(n => n == "BisonHit")); // the crash and both hits
        global.GetComponent<Special_TimeStop>().PlayerUsedSpecial();
        Host.Run(2f);
        Assert.Equal(bison_ai.State.RUNNINGAWAY, b.state); // held
        global.GetComponent<Special_TimeStop>().PlayerIsDoneUsingSpecial();
        Until(() => b.state == bison_ai.State.IDLE, 0.1f);
        b.GetComponent<TaleTakeDamage>().TakeDamage(30);
        Host.Run(0.5f);
        Assert.True(b == null);
        Assert.Equal(1, Sounds.Played.Count(n => n == "BisonHurt"));
        Assert.Equal("MainTheme", Sounds.Played.Last(n => n.EndsWith("Theme"))); // the barriers drop
        NoErrors();
    }
}
