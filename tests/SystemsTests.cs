/*
 * Sound, the level and arena pause menus, respawn music and the cheats are exercised by building
 * small scenes from game components. Each test drives them with Host frame steps and simulated
 * buttons and keys, then asserts on component state, Sounds.Played and Host.Logs. Each test calls
 * Host.Reset first, and its exact Sounds.Played sequences rely on that reset starting the record
 * empty. Global builds the shared GlobalScripts object most tests reuse. The Level builder fills
 * the static menu, howTo and resume fields that J09 reads back after loading the scene.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using FX = UnityStandardAssets.ImageEffects;

// J08-J11: sound, the two pause menus and the cheats, run through the game's classes on the stand-in.
public class SystemsTests
{
    /// <summary>
    /// Every clip lasts 2 seconds; the assertions only compare clip names.
    /// </summary>
    static AudioClip Clip(string n) => new AudioClip(n, 2f);
    /// <summary>
    /// The tag is set before parenting, and SetParent is skipped when p is null through Unity's
    /// bool conversion of Transform.
    /// </summary>
    static GameObject Go(string n, Transform p = null, string tag = "Untagged") { var g = new GameObject(n) { tag = tag }; if (p) g.transform.SetParent(p); return g; }
    static T Ui<T>(string n, Transform p = null) where T : Component => Go(n, p).AddComponent<T>();
    /// <summary>
    /// Reads a private instance field by reflection and casts it, so T must be the field's type or
    /// a base of it.
    /// </summary>
    static T Fld<T>(object o, string f) => (T)o.GetType().GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);

    // "GlobalScripts": SoundManager with the two themes and four sounds, its looping AudioSource, Cheats.
    static SoundManager Global()
    {
        // Named and tagged so GameObject.Find and tag lookups can locate it.
        var g = Go("GlobalScripts", null, "globalscripts");
        // Added before SoundManager and set to loop; the themes play on this source, which the
        // tests read back with GetComponent<AudioSource>.
        g.AddComponent<AudioSource>().loop = true;
        var sm = g.AddComponent<SoundManager>();
        // isTheme comes from the name suffix, so AnthroTheme and MainTheme are themes and the
        // other four are effects.
        foreach (var n in new[] { "AnthroTheme", "MainTheme", "PaigeJump", "PageFlipOne", "PageFlipTwo", "BookClose" })
            sm.audioList.Add(new Audio { myName = n, isTheme = n.EndsWith("Theme"), myAudio = Clip(n) });
        g.AddComponent<Cheats>();
        return sm;
    }

    /// <summary>
    /// Holds the button for one step and releases it on the next, so a button-down reaction happens
    /// exactly once and the release frame also runs.
    /// </summary>
    static void Press(string button) { Host.SetButton(button, true); Host.Step(); Host.SetButton(button, false); Host.Step(); }
    /// <summary>
    /// dt sets the frame length: J11 passes 0.02 for one fixed step a frame, and 0.005 for frames
    /// with no physics step.
    /// </summary>
    static void Press(KeyCode k, float dt = 1f / 60f) { Host.SetKey(k, true); Host.Step(dt); Host.SetKey(k, false); Host.Step(dt); }

    [Fact]
    public void J08_Sound()
    {
        Host.Reset();
        var sm = Global(); var src = sm.GetComponent<AudioSource>();
        Host.Run(1f);
        Assert.Null(src.clip);                        // the Start theme waits out its 1.5 s fade
        // By 4 s in total the theme is playing at volume 0.2, the full music volume the later
        // assertions compare against.
        Host.Run(3f);
        Assert.Equal("AnthroTheme", src.clip.name); Assert.True(src.isPlaying); Assert.Equal(0.2f, src.volume, 3);
        sm.PlaySFX("PaigeJump"); sm.PlaySFXCutscene("BookClose");
        // PauseMusic(true) divides the volume by three, so 0.2 becomes about 0.0667; false
        // restores 0.2.
        sm.PauseMusic(true); Assert.Equal(0.2f / 3, src.volume, 4);
        sm.PauseMusic(false); Assert.Equal(0.2f, src.volume, 4);
        // NextTrack fades the current theme out before swapping clips: after one second
        // AnthroTheme still holds the source near zero volume, and after the next MainTheme is in.
        sm.NextTrack("MainTheme"); Host.Run(1f);
        Assert.Equal("AnthroTheme", src.clip.name); Assert.True(src.volume < 0.01f); // fading out
        Host.Run(1f);
        Assert.Equal("MainTheme", src.clip.name);
        // Each clip is recorded as it starts, in order; PauseMusic adds nothing to the record.
        Assert.Equal(new[] { "AnthroTheme", "PaigeJump", "BookClose", "MainTheme" }, Sounds.Played);
        // An unknown name makes the lookup throw KeyNotFoundException rather than play nothing.
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => sm.PlaySFX("Nope"));

        // A separate GameMusic object has its own AudioSource and Cheats; one step starts the
        // first clip of Musics.
        var mm = Go("GameMusic"); var ms = mm.AddComponent<AudioSource>(); var cheats = mm.AddComponent<Cheats>();
        var music = mm.AddComponent<MusicManager>(); music.Musics = new[] { Clip("m0"), Clip("m1") };
        Host.Step(); Assert.Equal("m0", ms.clip.name);
        Press(KeyCode.Y); Assert.Equal("m0", ms.clip.name); // cheats off: Y ignored
        cheats.cheatsenabled = true;
        // With two clips, Y wraps from m1 back to m0 and the source keeps playing.
        Press(KeyCode.Y); Assert.Equal("m1", ms.clip.name);
        Press(KeyCode.Y); Assert.Equal("m0", ms.clip.name); Assert.True(ms.isPlaying);
    }

    [Fact]
    public void SoundThemeSwitchesNewestWins()
    {
        Host.Reset();
        var sm = Global(); var src = sm.GetComponent<AudioSource>();
        Host.Run(4f);
        // A second NextTrack issued during the first fade replaces it, so MainTheme never reaches
        // Sounds.Played and AnthroTheme is recorded again when the newer switch finishes.
        sm.NextTrack("MainTheme"); Host.Run(0.5f); sm.NextTrack("AnthroTheme");
        Host.Run(2f);
        Assert.Equal(new[] { "AnthroTheme", "AnthroTheme" }, Sounds.Played); // MainTheme's switch was cut
        // The second Dup object is unrelated; the AudioSource on the next line goes on the
        // SoundManager's own object.
        var dup = Go("Dup").AddComponent<SoundManager>(); Go("Dup").AddComponent<AudioSource>();
        dup.gameObject.AddComponent<AudioSource>();
        // Two entries named X make setup log an error mentioning "same key", the wording of .NET's
        // duplicate-key ArgumentException.
        dup.audioList.Add(new Audio { myName = "X", myAudio = Clip("X") }); dup.audioList.Add(new Audio { myName = "X", myAudio = Clip("Y") });
        Host.Step();
        Assert.Contains(Host.Logs, l => l.StartsWith("ERROR") && l.Contains("same key"));
    }

    // ---- J09: the level's pause menu ----
    static GameObject menu, howTo, resume;

    /// <summary>
    /// Builds Level1: a SceneLoader with its three loading-screen parts, an EventSystem for
    /// selection, GlobalScripts with PauseLogic, and the pause objects kept in the static fields.
    /// </summary>
    static void Level()
    {
        var cl = Go("CrossLevelObject"); var sl = cl.AddComponent<SceneLoader>();
        sl.LoadingScreenBlack = Ui<Image>("Black", cl.transform); sl.LoadingScreenAni = Ui<Image>("Ani", cl.transform); sl.LoadingScreenText = Ui<Text>("Dots", cl.transform);
        Go("EventSystem").AddComponent<EventSystem>();
        var sm = Global(); var pl = sm.gameObject.AddComponent<PauseLogic>();
        // Both panels start hidden; only the UI states switch them.
        menu = Go("PauseMenu"); menu.SetActive(false);
        resume = Go("Resume", menu.transform); resume.AddComponent<PauseMenuUtilityFunctions>();
        howTo = Go("HowTo"); howTo.SetActive(false); howTo.AddComponent<SubPauseMenuLogic>();
        // Each state names the objects to switch and the object to select: DefaultOn shows the
        // menu and selects Resume, Off hides both, HowToPlay shows only howTo and selects it.
        MenuUIState S(string n, GameObject sel, bool m, bool h) => new MenuUIState { StateName = n, SelectedGameObject = sel,
            ObjectsToAlter = { new MenuUIObjects { Object = menu, Active = m }, new MenuUIObjects { Object = howTo, Active = h } } };
        pl.UIStatesList.AddRange(new[] { S("DefaultOn", resume, true, false), S("Off", null, false, false), S("HowToPlay", howTo, false, true) });
    }

    [Fact]
    public void J09_PauseLevel()
    {
        Host.Reset();
        // LoadScene and each reload call Level to build fresh objects, so after a reload the old
        // GlobalScripts is destroyed and a new one exists.
        Host.RegisterScene("Level1", Level);
        SceneManager.LoadScene("Level1");
        Host.Run(4f);
        var gs = GameObject.Find("GlobalScripts"); var src = gs.GetComponent<AudioSource>(); var pl = gs.GetComponent<PauseLogic>();
        Assert.Same(pl, PauseLogic.Self);
        // StartButton pauses: timeScale 0, the DefaultOn state, music at a third, Resume selected,
        // and two page flips recorded after the theme.
        Press("StartButton");
        Assert.Equal(0f, Time.timeScale); Assert.True(menu.activeSelf); Assert.Equal(0.2f / 3, src.volume, 4);
        Assert.Same(resume, EventSystem.current.currentSelectedGameObject);
        Assert.Equal(new[] { "AnthroTheme", "PageFlipTwo", "PageFlipOne" }, Sounds.Played);
        pl.SetUIState("HowToPlay"); Assert.False(menu.activeSelf); Assert.True(howTo.activeSelf);
        // An unknown state name leaves both the shown panel and the selection unchanged.
        pl.SetUIState("NoSuchState"); Assert.True(howTo.activeSelf); Assert.Same(howTo, EventSystem.current.currentSelectedGameObject);
        Press("BButton"); Assert.True(menu.activeSelf); Assert.False(howTo.activeSelf);
        // A second StartButton unpauses, restores the music volume and records BookClose second to
        // last.
        Press("StartButton");
        Assert.Equal(1f, Time.timeScale); Assert.False(menu.activeSelf); Assert.Equal(0.2f, src.volume, 4);
        Assert.Equal("BookClose", Sounds.Played[^2]);

        // Reloading from the open menu resets timeScale and hides the menu at once, and
        // StartButton is ignored until the load completes.
        Press("StartButton");
        resume.GetComponent<PauseMenuUtilityFunctions>().ReloadLevel();
        Assert.Equal(1f, Time.timeScale); Assert.False(menu.activeSelf);
        Press("StartButton"); Assert.Equal(1f, Time.timeScale);  // no pausing while the level loads
        // Half a second into the reload, the loader's black screen is fully opaque.
        Host.Run(0.5f); Assert.Equal(Color.black, SceneLoader.Self.LoadingScreenBlack.color);
        Host.Run(2f);
        // Assert.False(gs) relies on Unity's destroyed-object check: the old GlobalScripts is gone
        // and Level has rebuilt it.
        Assert.False(gs); Assert.True(GameObject.Find("GlobalScripts"));
        Assert.NotSame(pl, PauseLogic.Self); Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(Color.clear, SceneLoader.Self.LoadingScreenBlack.color);
        // One step after the load, the new PauseLogic answers StartButton again.
        Host.Step(); Press("StartButton"); Assert.Equal(0f, Time.timeScale);
        gs = GameObject.Find("GlobalScripts");
        resume.GetComponent<PauseMenuUtilityFunctions>().ReloadLevel(); Host.Run(2.5f); // a second reload loads again
        Assert.False(gs); Assert.True(GameObject.Find("GlobalScripts")); Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Host.Reset();                                            // no loader in the scene: the pause logic makes its own
        // With SceneLoaderObj pointing at a prefab, PauseLogic creates its own loader when the
        // scene has none, and pausing works with no error logs.
        var lp = Host.Prefab("CrossLevelObject"); lp.AddComponent<SceneLoader>();
        Global().gameObject.AddComponent<PauseLogic>().SceneLoaderObj = lp;
        Host.Step(); Press("StartButton"); Assert.Equal(0f, Time.timeScale); TestKit.NoErrors();
    }

    [Fact]
    public void RespawnFadesToMainThemeAtOnce()
    {
        Host.Reset();
        var sm = Global(); var src = sm.GetComponent<AudioSource>();
        // BattleTheme is an extra theme, so the respawn's switch to MainTheme is visible.
        sm.audioList.Add(new Audio { myName = "BattleTheme", isTheme = true, myAudio = Clip("BattleTheme") });
        sm.gameObject.AddComponent<Barriers>(); sm.gameObject.AddComponent<ResetAllTalesHealth>();
        var scr = Go("Fade"); scr.AddComponent<RectTransform>();
        var paige = Go("Paige"); paige.SetActive(false);
        // The component is added while Paige is inactive, so RespawnScreen and yposition_death are
        // set before its Awake or OnEnable can run.
        var rc = paige.AddComponent<RespawnCodeNet>(); rc.RespawnScreen = scr.AddComponent<Image>(); rc.yposition_death = -10;
        paige.SetActive(true);
        Host.Run(4f); sm.NextTrack("BattleTheme"); Host.Run(4f);
        Assert.Equal("BattleTheme", src.clip.name);
        // At y -20, below yposition_death -10, the respawn starts; the theme fades with the
        // screen, then MainTheme plays and Paige is back at the origin.
        paige.transform.position = new Vector3(0, -20, 0); Host.Run(0.5f);
        Assert.True(src.volume < 0.01f);                 // the theme fades out with the screen
        Host.Run(3f);
        Assert.Equal("MainTheme", src.clip.name); Assert.Equal(Vector3.zero, paige.transform.position);
    }

    // ---- J10: the arena's pause menu ----
    static GameObject Panel(string n) => Go(n);
    /// <summary>
    /// The child Text is where pausemenu writes the button label, which it finds through
    /// GetComponentInChildren.
    /// </summary>
    static GameObject Labelled(string n) { var g = Go(n); Ui<Text>(n + "Text", g.transform); return g; }
    static Image Screen(string n) { var i = Ui<Image>(n); Ui<Text>(n + "Text", i.transform); return i; }

    static void Arena()
    {
        // gameUI starts at (1,2,0) so the move to (9999,9999,9999) on pause and the return on
        // resume can both be checked.
        Go("gameUI").transform.position = new Vector3(1, 2, 0);
        Go("GameMusic").AddComponent<AudioSource>().clip = Clip("music"); Go("beachsounds").AddComponent<AudioSource>().clip = Clip("beach");
        Go("Player");
        // pausemenu shares its object with Special_TimeStop; its Canvas stays disabled until
        // Escape.
        var o = Go("PauseMenu"); o.AddComponent<Special_TimeStop>(); var p = o.AddComponent<pausemenu>();
        p.pauseMenu = o.AddComponent<Canvas>();
        p.muteaudiobutton = Labelled("Audio"); p.fullscreenbutton = Labelled("Full"); p.musicbutton = Labelled("MusicB");
        p.restartPanel = Panel("Restart"); p.pausePanel = Panel("Pause"); p.quitPanel = Panel("Quit"); p.quitpanel2 = Panel("Quit2"); p.optionsPanel = Panel("Options");
        p.howToPlayScreen = Screen("Tut"); p.creditsImage = Screen("CreditsImg"); p.background = Ui<Image>("Bg");
        p.menusound = Clip("menusound"); p.menuclick = Clip("menuclick");
        // The Sloth's NavMeshAgent is disabled while paused and re-enabled on resume.
        var s = Go("Sloth", null, "Tale"); s.AddComponent<TaleSpecialPause>(); s.AddComponent<sloth_ai>(); s.AddComponent<NavMeshAgent>();
        Go("Bird", null, "Tale").AddComponent<TaleSpecialPause>();
    }

    [Fact]
    public void J10_PauseMenuArena()
    {
        Host.Reset();
        Host.RegisterScene("Arena", Arena);
        SceneManager.LoadScene("Arena"); Host.Step();
        var p = Object.FindObjectOfType<pausemenu>(); var ui = GameObject.Find("gameUI");
        var pauses = Object.FindObjectsOfType<TaleSpecialPause>(); var agent = Object.FindObjectOfType<NavMeshAgent>();
        Assert.Equal(1f, Time.timeScale); Assert.False(p.pausePanel.activeSelf); Assert.False(p.pauseMenu.enabled);
        Assert.Equal("MUSIC: on", p.musicbutton.GetComponentInChildren<Text>().text);
        Press(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale); Assert.True(p.pauseMenu.enabled); Assert.True(p.pausePanel.activeSelf);
        Assert.Equal(new Vector3(9999, 9999, 9999), ui.transform.position);
        Assert.All(pauses, t => Assert.True(t.ispaused)); Assert.False(agent.enabled);

        p.OptionsPressed(); Assert.True(p.optionsPanel.activeSelf); Assert.False(p.pausePanel.activeSelf); Assert.Equal(0f, Time.timeScale);
        // The assertion assumes Screen.fullScreen starts true, so one toggle turns it off and
        // relabels the button.
        p.ToggleFullScreen(); Assert.False(UnityEngine.Screen.fullScreen); Assert.Equal("FULLSCREEN: off", p.fullscreenbutton.GetComponentInChildren<Text>().text);
        p.MuteMusic(); Assert.False(GameObject.Find("GameMusic").GetComponent<AudioSource>().isPlaying);
        p.MuteAllAudio(); Assert.Equal(0f, AudioListener.volume); Assert.Equal("AUDIO: off", p.muteaudiobutton.GetComponentInChildren<Text>().text);
        p.CancelOptions(); Assert.False(p.optionsPanel.activeSelf); Assert.True(p.pausePanel.activeSelf);
        // The tutorial screen fades to full alpha within 1.1 s, and Space then closes it back to
        // the pause panel.
        p.HowToPlayPressed(); Host.Run(1.1f);
        Assert.Equal(1f, p.howToPlayScreen.color.a, 3); Assert.True(p.isTutDisplaying);
        Press(KeyCode.Space); Assert.False(p.isTutDisplaying); Assert.True(p.pausePanel.activeSelf);
        Press(KeyCode.Space); Assert.Equal(0f, Time.timeScale); Assert.True(p.pausePanel.activeSelf); // nothing open: a key does nothing
        p.CreditPressed(); Assert.True(p.isCreditsDisplaying); Host.Run(1.1f); Assert.Equal(1f, p.creditsImage.color.a, 3);
        // XButton closes the credits as Space closes the tutorial.
        Press("XButton"); Assert.False(p.isCreditsDisplaying);
        p.QuitPressed(); Assert.True(p.quitPanel.activeSelf); p.CancelQuit(); Assert.False(p.quitPanel.activeSelf);
        // The second quit panel opens over the pause panel without hiding it.
        p.QuitPressed2(); Assert.True(p.quitpanel2.activeSelf); Assert.True(p.pausePanel.activeSelf);
        p.QuitGame(); Assert.True(Host.QuitRequested);
        Assert.Contains("menuclick", Sounds.Played);

        // The lowercase startbutton resumes: timeScale 1, tales unpaused, the agent back on, the
        // second quit panel closed and gameUI restored.
        Press("startbutton");
        Assert.Equal(1f, Time.timeScale); Assert.All(pauses, t => Assert.False(t.ispaused)); Assert.True(agent.enabled);
        Assert.False(p.quitpanel2.activeSelf); Assert.Equal(new Vector3(1, 2, 0), ui.transform.position);

        Press(KeyCode.Escape); p.ResetPressed(); Assert.True(p.restartPanel.activeSelf);
        // RestartGame reloads Arena: after one step the old pausemenu is destroyed and a fresh one
        // has its pause panel hidden at timeScale 1.
        p.RestartGame(); Host.Step();
        Assert.False(p); Assert.Equal(1f, Time.timeScale); Assert.False(Object.FindObjectOfType<pausemenu>().pausePanel.activeSelf);
    }

    // ---- J11: cheats ----
    [Fact]
    public void J11_Cheats()
    {
        Host.Reset();
        // HasBook and HasDrum are static and would outlive this test, so they are saved here and
        // restored in finally.
        bool book = PlayerStatusManager.HasBook, drum = PlayerStatusManager.HasDrum;
        PlayerStatusManager.HasBook = PlayerStatusManager.HasDrum = false;
        try
        {
            var player = Go("PlayerCharacter", null, "Player"); var cb = Go("Cheater").AddComponent<CheatBehavior>();
            cb.playerCharacter = player.transform; cb.myStatus = player.AddComponent<PlayerStatusManager>();
            var marks = new Transform[9];
            // Mark i sits at x = 10*(i+1), y = i, so each target is distinct: Alpha3 sends the
            // player to marks[2] at (30,2,0).
            for (int i = 0; i < 9; i++) { marks[i] = Go("Mark" + i).transform; marks[i].position = new Vector3(10 * (i + 1), i, 0); }
            (cb.foyerCheat, cb.transitoryStartCheat, cb.transitoryEndCheat, cb.sandRoomCheat, cb.interiorCheat) = (marks[0], marks[1], marks[2], marks[3], marks[4]);
            (cb.obeliskStartCheat, cb.obeliskMidCheat, cb.obeliskEndCheat, cb.planetariumCheat) = (marks[5], marks[6], marks[7], marks[8]);
            const float dt = 0.02f; // one fixed step a frame
            Host.Step(dt);
            // Without LeftControl held, digit keys do not move the player.
            Press(KeyCode.Alpha3, dt); Assert.Equal(Vector3.zero, player.transform.position); // no LeftCtrl
            Host.SetKey(KeyCode.LeftControl, true);
            Press(KeyCode.Alpha3, dt); Assert.Equal(marks[2].position, player.transform.position);
            Press(KeyCode.Alpha9, dt); Assert.Equal(marks[8].position, player.transform.position);
            // Two digits pressed in the same frame resolve to the smaller one.
            Host.SetKey(KeyCode.Alpha1, true); Host.SetKey(KeyCode.Alpha7, true); Host.Step(dt);
            Assert.Equal(marks[0].position, player.transform.position); // lower digit first
            Assert.False(PlayerStatusManager.HasBook);
            // B grants the book and N the drum.
            Press(KeyCode.B, dt); Press(KeyCode.N, dt);
            Assert.True(PlayerStatusManager.HasBook); Assert.True(PlayerStatusManager.HasDrum);
            Press(KeyCode.Alpha5, 0.005f); Assert.Equal(marks[4].position, player.transform.position); // frames with no physics step

            // Global supplies a Cheats with cheatsenabled still off.
            var cheats = Global().GetComponent<Cheats>();
            var cam = Go("Main Camera", null, "MainCamera"); cam.AddComponent<ToggleEffects>();
            foreach (var t in new[] { typeof(FX.Grayscale), typeof(FX.EdgeDetection), typeof(FX.ColorCorrectionCurves), typeof(FX.SepiaTone), typeof(FX.SunShafts),
                typeof(FX.VignetteAndChromaticAberration), typeof(FX.BloomOptimized), typeof(FX.Fisheye), typeof(FX.Vortex) })
                ((Behaviour)cam.AddComponent(t)).enabled = false;
            // Names the enabled components from the image-effects namespace, joined by commas; an
            // empty string means none.
            string On() => string.Join(",", cam.GetComponentsInChildren<MonoBehaviour>().Where(b => b.enabled && b.GetType().Namespace == typeof(FX.Vortex).Namespace).Select(b => b.GetType().Name));
            Press(KeyCode.P); Assert.Equal("", On());       // cheats off
            // Enabling cheats turns on Grayscale at the next frame without any key.
            cheats.cheatsenabled = true; Host.Step(); Assert.Equal("Grayscale", On());
            // Each P advances one effect in the listed order with one on at a time: three presses
            // reach SepiaTone at index 3, five more reach Vortex at index 8, one more turns all
            // off, and the next wraps to Grayscale.
            for (int i = 0; i < 3; i++) Press(KeyCode.P);
            Assert.Equal("SepiaTone", On());
            for (int i = 0; i < 5; i++) Press(KeyCode.P);
            Assert.Equal("Vortex", On());
            Press(KeyCode.P); Assert.Equal("", On());
            Press(KeyCode.P); Assert.Equal("Grayscale", On());
        }
        finally { PlayerStatusManager.HasBook = book; PlayerStatusManager.HasDrum = drum; }
    }
}
