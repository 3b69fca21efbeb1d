using System;
using System.Linq;
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static TestKit;
using Xunit.Abstractions;

// J29-J35: the player's combat, the tales' weapons, time stop, health, the owl and the bison, in an arena built as a scene joins them.
public class CombatTests
{
    readonly ITestOutputHelper o;
    public CombatTests(ITestOutputHelper o) { this.o = o; }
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
            global = G("GlobalScripts", "globalscripts");
            Add<AudioSource>(global);
            var sm = Add<SoundManager>(global);
            foreach (var n in new[] { "AnthroTheme", "MainTheme", "BattleTheme", "BisonHurt", "BisonHit", "BisonRoar", "BisonCharge" })
                sm.audioList.Add(new Audio { myName = n, isTheme = n.EndsWith("Theme"), myAudio = new AudioClip(n, 60) });
            Add<HealthSystem>(global); Add<InkSystem>(global); Add<Special_TimeStop>(global); Add<Barriers>(global); Add<ResetAllTalesHealth>(global);
            Add<DamageOverlayScript>(global, d => { d.damageoverlay = Img("DamageOverlay"); d.timeToDisplay = 0.5f; });
            player = G("PlayerCharacter", "Player");
            Add<Rigidbody>(player, r => r.useGravity = false);
            Add<BoxCollider>(player);
            Add<PlayerStatusManager>(player); Add<PlayerStaticFuntions>(player); Add<ScreenShake>(player);
            Add<RespawnCodeNet>(player, r => { r.RespawnScreen = Img("RespawnScreen"); r.yposition_death = -100; });
            facing = G("Facing", null, default, player); Add<FacingLogic>(facing);
            Box(G("PlayerCollider", "PlayerCollider", default, player), 1);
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
    CombatManager cm; BasicAttackLogic atk;
    void Melee(Action build) => Scene(() =>
    {
        cm = Add<CombatManager>(player, c => c.LockRetPreFab = Prefab("Reticle", p => { Add<SpriteRenderer>(p); Add<TargetingLogic>(p); }));
        GameObject Hb(string n) => Prefab(n, p => { Box(p, 2); Add<AttackHitDetection>(p); });
        atk = Add<BasicAttackLogic>(G("AttackPivot", null, default, player), a =>
        { a.FirstAttackHB = Hb("Hit1"); a.SecondAttackHB = Hb("Hit2"); a.ThirdAttackHB = Hb("Hit3"); a.AirAttackSwing = Hb("AirSwing"); a.AirAttackLand = Hb("AirLand"); a.AttackMoveDuration = 0.2f; a.AttackMoveSpeed = 0.1f; });
        build();
    });

    [Fact]
    public void J29_MeleeComboAndTargeting()
    {
        GameObject near = null, far = null;
        Melee(() => { near = Tale("Near", new Vector3(0, 0, 2)); far = Tale("Far", new Vector3(0, 0, 6)); });
        Host.Run(0.1f);
        var ret = GameObject.Find("Reticle(Clone)");
        o.WriteLine($"closest {CombatManager.closestEnemy?.name} ret {ret.transform.position} en {ret.GetComponent<SpriteRenderer>().enabled}");
        foreach (var s in new Action[] { atk.StartFirstSwing, atk.StartSecondSwing, atk.StartThirdAttack })
        {
            s();
            o.WriteLine($"move {PlayerStatusManager.CanMove()} ctl {PlayerStatusManager.CanControl()}");
            for (int i = 0; i < 60 && !PlayerStatusManager.CanMove(); i++) Host.Step();
            o.WriteLine($"combo {CombatManager.CurrentCombo} move {PlayerStatusManager.CanMove()} t {Time.time} pos {player.transform.position}");
            Host.Run(0.1f);
        }
        o.WriteLine(string.Join("\n", Host.Logs));
    }
}
