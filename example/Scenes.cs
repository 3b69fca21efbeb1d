// The game's scenes, built as the engine loads them: the game's own components with the field values the
// scenes give them; art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each builder creates one scene's objects when Host loads that scene. Buttons is filled only by
/// MainMenu, and Program's click and submit look handlers up in it by the selected object.
/// </summary>
public static class Scenes
{
    // The menu buttons' onClick, as the scene wires them: button object -> handler.
    public static readonly Dictionary<GameObject, Action> Buttons = new Dictionary<GameObject, Action>();
    /// <summary>
    /// Preamble makes one illustration per entry, so these eight strings set the page count.
    /// </summary>
    public static readonly string[] Captions = { "", "Caption 1", "Caption 2", "Caption 3", "Caption 4", "Caption 5", "Caption 6", "Caption 7" };

    /// <summary>
    /// The names must match the strings passed to SceneManager.LoadScene. Program loads "MainMenu"
    /// right after this, so Register has to run first.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("Preamble", Preamble);
        Host.RegisterScene("SeasonTwo_WhiteWash", SeasonTwo_WhiteWash);
        Host.RegisterScene("Credits", Credits);
    }

    /// <summary>
    /// SetParent with false keeps the new object's local transform, so a localPosition set
    /// afterwards is relative to the parent.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, string tag = null)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        if (tag != null) g.tag = tag;
        return g;
    }

    static T Ui<T>(string name, Transform parent, Color c) where T : Graphic { var g = Obj(name, parent).AddComponent<T>(); g.color = c; return g; }

    /// <summary>
    /// The name is what SetUIState is called with, and selected is the object the state selects.
    /// Each (obj, on) pair becomes a MenuUIObjects entry in ObjectsToAlter.
    /// </summary>
    static MenuUIState State(string name, GameObject selected, params (GameObject obj, bool on)[] alter)
    {
        var s = new MenuUIState { StateName = name, SelectedGameObject = selected };
        foreach (var (obj, on) in alter) s.ObjectsToAlter.Add(new MenuUIObjects { Object = obj, Active = on });
        return s;
    }

    public static void MainMenu()
    {
        // Program's Frame reports the loading screen as "black" while LoadingScreenBlack's alpha
        // is above 0.5.
        var cross = Obj("CrossLevelObject");
        var loader = cross.AddComponent<SceneLoader>();
        loader.LoadingScreenBlack = Ui<Image>("LoadingBlack", cross.transform, Color.black);
        loader.LoadingScreenAni = Ui<Image>("LoadingSpinner", cross.transform, Color.white);
        var spin = loader.LoadingScreenAni.gameObject.AddComponent<LoadingAniLogic>();
        for (int i = 0; i < 4; i++) spin.AniFrames.Add(new Sprite("Spinner" + i));
        loader.LoadingScreenText = Ui<Text>("LoadingText", cross.transform, Color.white);
        loader.LoadingScreenText.text = "Loading";
        loader.LoadingScreenText.gameObject.AddComponent<LoadingTextLogic>();

        // Program's click and submit throw while EventSystem.current is null, so the menu scene
        // needs this object.
        Obj("EventSystem").AddComponent<EventSystem>();
        var canvas = Obj("Canvas");
        var menu = canvas.AddComponent<MainMenuLogic>();
        var fns = canvas.AddComponent<MainMenuUtilityFunctions>();
        // Registers the handler under the new button object; click then finds the button by its
        // name among Buttons' keys.
        GameObject Button(string name, GameObject panel, Action onClick) { var b = Obj(name, panel.transform); b.AddComponent<Image>(); Buttons[b] = onClick; return b; }
        var main = Obj("MainButtons", canvas.transform);
        var play = Button("Play", main, fns.PlayGame);
        Button("HowToPlay", main, fns.HowToPlay);
        Button("Credits", main, fns.Credits);
        // Quit does not end the game; it switches to the "Quit" state, which shows QuitPanel and
        // selects QuitYes.
        Button("Quit", main, () => menu.SetUIState("Quit"));
        var quit = Obj("QuitPanel", canvas.transform);
        quit.AddComponent<SubMenuLogic>();
        var yes = Button("QuitYes", quit, fns.QuitGame);
        Button("QuitNo", quit, () => menu.SetUIState("Default"));
        // The panel starts hidden to match the Default state. Program only clicks buttons that are
        // activeInHierarchy, so QuitYes and QuitNo can't be pressed before "Quit" is entered.
        quit.SetActive(false);
        menu.UIStatesList.Add(State("Default", play, (main, true), (quit, false)));
        menu.UIStatesList.Add(State("Quit", yes, (main, false), (quit, true)));
        fns.howToPlay = Ui<Image>("HowToPlayOverlay", canvas.transform, Color.white).gameObject;
        fns.howToPlay.SetActive(false);

        // The splashes are built backwards so each one's nextFade points at the one built before
        // it. Splash3 gets null, Splash2 gets Splash3, and Splash1 gets Splash2.
        FadeOutBehavior next = null;
        for (int i = 3; i >= 1; i--)
        {
            var s = Ui<Image>("Splash" + i, canvas.transform, Color.black).gameObject.AddComponent<FadeOutBehavior>();
            s.fadeOutColor = Color.white; s.fadeOutTime = 1f; s.fadeInColor = Color.clear; s.fadeInTime = 1f; s.nextFade = next;
            next = s;
        }
        // After the loop, next is Splash1, the chain's head. It is the only one started, and it is
        // the one Frame reports as no other fade's nextFade.
        next.startFade = true;
    }

    public static void Preamble()
    {
        var cam = Obj("Main Camera", null, "MainCamera");
        cam.AddComponent<Camera>();
        var banner = Obj("CaptionBanner");
        banner.transform.localPosition = new Vector3(0, -700, 0);
        banner.AddComponent<SpriteRenderer>();
        banner.AddComponent<PanelBehavior>();
        // Program's Frame reads the caption through myBanner.GetChild(0), so Caption must stay the
        // banner's first child.
        Obj("Caption", banner.transform).AddComponent<Text>();
        var pre = Obj("Preamble").AddComponent<PreambleBehavior>();
        pre.myCam = cam.transform; pre.myBanner = banner.transform;
        for (int i = 0; i < Captions.Length; i++)
        {
            var img = Obj("Illustration" + i).AddComponent<SpriteRenderer>();
            img.sprite = new Sprite("Page" + i);
            // Even pages come from the left and odd pages from the right. For i = 1, side is 1, so
            // the page starts at (900, -300), moves to (300, -300) and is flipped.
            float side = i % 2 == 0 ? -1 : 1;
            pre.myIllustrations.Add(new Illustration { myName = "Page" + i, storyLine = Captions[i], holdTime = 2f, myImage = img,
                myNewPos = new Vector3(900 * side, -300, 0), myNewMoveTo = new Vector3(300 * side, -300, 0), flipX = side > 0 });
        }
    }

    public static void SeasonTwo_WhiteWash()
    {
        // HealthSystem, InkSystem, Cheats and SoundManager all sit on this one object.
        var global = Obj("GlobalScripts", null, "globalscripts");
        global.AddComponent<AudioSource>();
        var sound = global.AddComponent<SoundManager>();
        // Effects get 0.5-second clips. The themes get 120-second clips and are marked isTheme.
        foreach (var n in new[] { "PaigeJump", "PaigeLand", "PaigeTransform", "PageFlipOne", "PageFlipTwo", "BookClose" })
            sound.audioList.Add(new Audio { myName = n, myAudio = new AudioClip(n, 0.5f) });
        foreach (var n in new[] { "AnthroTheme", "MainTheme", "BattleTheme" })
            sound.audioList.Add(new Audio { myName = n, isTheme = true, myAudio = new AudioClip(n, 120f) });
        global.AddComponent<HealthSystem>();
        global.AddComponent<InkSystem>();
        global.AddComponent<Cheats>();
        var narrative = Obj("NarrativeManager");
        narrative.AddComponent<NarrativeManager>();
        var parser = narrative.AddComponent<TextParser>();
        parser.QuillFileName = "Quill.txt"; parser.IdaFileName = "Ida.txt"; parser.PaigeFileName = "Paige.txt"; parser.RaphFileName = "Raph.txt";

        // The floor box is 1 high around y = -0.5, so its top is at y = 0.
        var floor = Obj("Floor", null, "Floor");
        floor.transform.position = new Vector3(0, -0.5f, 0);
        floor.AddComponent<BoxCollider>().size = new Vector3(20, 1, 200);

        // The collider is 2 high around the player's origin at y = 1, so its bottom rests on the
        // floor's top at y = 0.
        var player = Obj("PlayerCharacter", null, "Player");
        player.transform.position = new Vector3(0, 1, 0);
        player.AddComponent<Rigidbody>().freezeRotation = true;
        player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        var icon = Obj("StatusIcon", player.transform);
        icon.transform.localPosition = new Vector3(0, 2, 0);
        icon.AddComponent<SpriteRenderer>();
        icon.AddComponent<StatusIconLogic>();
        // The icon starts hidden. PlayerStatusManager is given it as StatusIcon to show and hide.
        icon.SetActive(false);
        player.AddComponent<PlayerStatusManager>().StatusIcon = icon;
        player.AddComponent<PlayerStaticFuntions>();
        player.AddComponent<PlayerMovement>().MoveSpeed = 6f;
        var jump = player.AddComponent<PlayerJumping>();
        jump.JumpStrength = 9f; jump.MaxJumpLength = 0.35f; jump.FallAccel = 0.5f;
        jump.landingparticles = Host.Prefab("LandingParticles");
        // The landing particles play once per landing rather than looping.
        jump.landingparticles.AddComponent<ParticleSystem>().loop = false;
        Obj("Facing", player.transform).AddComponent<FacingLogic>();
        var anim = player.AddComponent<PlayerAnimationLogic>();
        // Program prints the name of the clip on this skeleton's track 0 after every command.
        anim.SkelAni = Obj("PaigeSkeleton", player.transform).AddComponent<SkeletonAnimation>();
        anim.SkelAni.gameObject.AddComponent<MeshRenderer>();
        anim.SkelBunAni = Obj("BunnySkeleton", player.transform).AddComponent<SkeletonAnimation>();
        anim.SkelBunAni.gameObject.AddComponent<MeshRenderer>();
        anim.StepPart = Obj("StepParticles", player.transform).AddComponent<ParticleSystem>();
        // Each field holds the clip name played for one animation; PlayerAnimationLogic reads them
        // when it switches clips.
        anim.IdleAni = "idle"; anim.IdleNoBookAni = "idle_nobook"; anim.IdleLongAni = "idle_long"; anim.RunAni = "run"; anim.RunNoBookAni = "run_nobook";
        anim.JumpAni = "jump"; anim.JumpNoBookAni = "jump_nobook"; anim.InteractStartAni = "interact_start"; anim.InteractIdleAni = "interact_idle";
        anim.InteractEndAni = "interact_end"; anim.TransformAni = "transform"; anim.DrumRunAni = "drum_run"; anim.DrumBeatAni = "drum_beat";
        anim.DrumStartAni = "drum_start"; anim.ShockedAni = "shocked"; anim.PointAni = "point"; anim.YellStartAni = "yell_start";
        anim.YellIdleAni = "yell_idle"; anim.YellEndAni = "yell_end"; anim.BunRunAni = "bun_run"; anim.BunIdleAni = "bun_idle"; anim.BunJumpAni = "bun_jump";
        player.AddComponent<InventoryLogic>();

        var cam = Obj("Main Camera", null, "MainCamera");
        // The camera starts 10.5 units along -x and 5 up. CameraLogic gets the player as
        // targetObj.
        cam.transform.position = new Vector3(-10.5f, 5, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraLogic>().targetObj = player.transform;
        cam.AddComponent<CameraShake>();
    }

    /// <summary>
    /// The last scene holds only a "Credits" text and the component that runs the roll.
    /// </summary>
    public static void Credits()
    {
        var roll = Obj("CreditsRoll");
        roll.AddComponent<Text>().text = "Credits";
        roll.AddComponent<CreditsBehavior>();
    }
}
