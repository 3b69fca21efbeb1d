using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Shared scene-building helpers for the tests: objects, components, prefabs, the player's static state.
public static class TestKit
{
    public static GameObject G(string name, string tag = null, Vector3 pos = default, GameObject parent = null)
    {
        var g = new GameObject(name);
        if (tag != null) g.tag = tag;
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = pos;
        return g;
    }
    public static T Add<T>(GameObject g, Action<T> set = null) where T : Component { var c = g.AddComponent<T>(); set?.Invoke(c); return c; }
    public static Image Img(string name) { var g = G(name); g.AddComponent<RectTransform>(); return g.AddComponent<Image>(); }
    public static GameObject Prefab(string name, Action<GameObject> build = null) { var p = Host.Prefab(name); build?.Invoke(p); return p; }
    public static void NoErrors() => Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR"));
    public static void Until(Func<bool> done, float max) { for (float t = 0; !done() && t < max; t += 1f / 60) Host.Step(); Assert.True(done()); }

    // An arena as the levels join it: the camera, "GlobalScripts" (the named sounds, health, barriers, tales' health reset,
    // time stop, damage overlay) and the player with its status, moves, shake, respawn, facing and trigger collider.
    public static (GameObject global, GameObject player) Arena(Vector3 camPos, string playerName, params string[] sounds)
    {
        Add<Camera>(G("Main Camera", "MainCamera", camPos));
        var global = G("GlobalScripts", "globalscripts");
        Add<AudioSource>(global);
        var sm = Add<SoundManager>(global);
        foreach (var n in sounds)
            sm.audioList.Add(new Audio { myName = n, isTheme = n.EndsWith("Theme"), myAudio = new AudioClip(n, 60) });
        Add<HealthSystem>(global); Add<Barriers>(global); Add<ResetAllTalesHealth>(global); Add<Special_TimeStop>(global);
        Add<DamageOverlayScript>(global, d => { d.damageoverlay = Img("DamageOverlay"); d.timeToDisplay = 0.5f; });
        var player = G(playerName, "Player");
        Add<Rigidbody>(player, r => r.useGravity = false);
        Add<BoxCollider>(player);
        Add<PlayerStatusManager>(player); Add<PlayerStaticFuntions>(player); Add<ScreenShake>(player);
        Add<RespawnCodeNet>(player, r => { r.RespawnScreen = Img("RespawnScreen"); r.yposition_death = -100; });
        Add<FacingLogic>(G("Facing", null, default, player));
        Add<BoxCollider>(G("PlayerCollider", "PlayerCollider", default, player), c => c.isTrigger = true);
        return (global, player);
    }

    // The player's static state outlives scenes, as in the game: each test starts it fresh.
    public static void ClearPlayerState()
    {
        foreach (var d in new[] { PlayerStatusManager.MoveConstraints, PlayerStatusManager.ControlConstraints, PlayerStatusManager.JumpConstraints,
            PlayerStatusManager.TransformConstraints, PlayerStatusManager.CameraConstraints, PlayerStatusManager.FacingConstraints, PlayerStatusManager.BlockConstraints }) d.Clear();
        PlayerStatusManager.KnockedBack = PlayerStatusManager.OnGround = PlayerStatusManager.Dodging = PlayerStatusManager.UsingMoveSpecial = false;
        PlayerAnimationLogic.CanChangeState = true; PlayerAnimationLogic.CurrentFacing = PaigeFacing.Left;
    }
}
