// Jobs J01-J07: the title scene, its menu, scene loading, the preamble, the credits and the dialogue files,
// driven through the example's scene builders.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TitleFlowTests
{
    const float Dt = 0.02f; // one fixed step a frame
    static void Run(float s) => Host.Run(s, Dt);
    static void Press(string b) { Host.SetButton(b, true); Host.Step(Dt); Host.SetButton(b, false); Host.Step(Dt); }
    static void Press(KeyCode k) { Host.SetKey(k, true); Host.Step(Dt); Host.SetKey(k, false); Host.Step(Dt); }
    static GameObject Go(string n) => GameObject.Find(n) ?? GameObject.Find("Canvas")?.transform.Find(n)?.gameObject
        ?? Scenes.Buttons.Keys.Last(k => k && k.name == n); // inactive ones: under the canvas, or a menu button
    static void Click(string n) { var b = Go(n); EventSystem.current.SetSelectedGameObject(b); Scenes.Buttons[b](); Host.Step(Dt); }
    static string Selected => EventSystem.current.currentSelectedGameObject?.name;
    static string Active => SceneManager.GetActiveScene().name;

    static void Load(string scene) { Host.Reset(); Scenes.Register(); SceneManager.LoadScene(scene); }
    static FadeOutBehavior[] Splashes() => new[] { "Splash1", "Splash2", "Splash3" }.Select(n => Go(n).GetComponent<FadeOutBehavior>()).ToArray();
    // The title scene with its splash screens skipped by the player, so the menu takes input.
    static void Menu() { Load("MainMenu"); SkipSplash(); }
    static void SkipSplash() { Run(3.1f); Press("Jump"); Press("Jump"); Press("Jump"); Host.Step(Dt); }

    [Fact]
    public void J01_SplashScreens()
    {
        Load("MainMenu");
        var s = Splashes();
        Image Img(int i) => s[i].GetComponent<Image>();
        Host.Step(Dt);
        Assert.Equal(0f, SceneLoader.Self.LoadingScreenBlack.color.a);   // the first removes the black screen
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Press("Jump");                                                   // too early: nothing is fading yet
        Assert.True(s[0] && s[1] && s[2]);
        Run(3.5f);
        Assert.True(Img(0).color.r > 0.9f && Img(0).color.a == 1f);        // eased to fadeOutColor (white)
        Assert.Equal(Color.black, Img(1).color);
        Run(1f);
        Assert.True(Img(0).color.a < 0.1f);                              // then to fadeInColor (clear)
        Run(1.6f);
        Assert.False(s[0]);                                              // handed over and gone
        Run(0.5f);
        Assert.True(Img(1).color.r > 0.9f);                              // the second screen fades
        Press(KeyCode.Escape);                                           // skip it
        Assert.False(s[1]);
        Assert.False(MainMenuLogic.Self.LoadingScreensDone);
        Run(2.1f);
        Assert.True(MainMenuLogic.Self.LoadingScreensDone);              // the last reports done and stays
        Assert.True(s[2]);
        Assert.Equal("Play", Selected);
        Load("MainMenu"); s = Splashes(); Run(3.5f);                     // a skip on a frame with no physics step
        Host.SetKey(KeyCode.Space, true); Host.Step(0.005f); Host.SetKey(KeyCode.Space, false); Host.Step(0.005f);
        Assert.False(s[0]); Assert.True(s[1]);
    }

    [Fact]
    public void J02_TitleMenuStates()
    {
        Menu();
        GameObject main = Go("MainButtons"), quit = Go("QuitPanel");
        Assert.Equal("Play", Selected);
        Click("Quit");                                                   // a button opens the sub-screen
        Assert.False(main.activeSelf); Assert.True(quit.activeSelf);
        Assert.Equal("QuitYes", Selected);
        Press("BButton");                                                // BButton in the sub-screen: back to Default
        Assert.True(main.activeSelf); Assert.False(quit.activeSelf);
        Assert.Equal("Play", Selected);
        EventSystem.current.SetSelectedGameObject(Go("Credits"));
        MainMenuLogic.Self.SetUIState("Options");                        // unknown state: nothing changes
        Assert.True(main.activeSelf); Assert.False(quit.activeSelf);
        Assert.Equal("Credits", Selected);
        EventSystem.current.SetSelectedGameObject(null);
        Host.Step(Dt);
        Assert.Equal("Play", Selected);                                  // focus returns to Default's object
        Click("Quit"); Click("QuitNo");
        Assert.True(main.activeSelf); Assert.Equal("Play", Selected);
    }

    [Fact]
    public void J03_TitleMenuActions()
    {
        Load("MainMenu");
        Host.Step(Dt);
        EventSystem.current.SetSelectedGameObject(Go("Play"));
        Click("Play"); Click("HowToPlay");                               // before the splash is done: nothing
        Assert.False(SceneLoader.Self.loadingLevel);
        Assert.False(Go("HowToPlayOverlay").activeSelf);
        SkipSplash();
        Click("HowToPlay");
        var overlay = Go("HowToPlayOverlay");
        Assert.True(overlay.activeSelf);
        Press(KeyCode.Space);                                            // within 0.1 s: stays open
        Assert.True(overlay.activeSelf);
        Click("Play");                                                   // the menu takes no input meanwhile
        Assert.False(SceneLoader.Self.loadingLevel);
        Run(0.1f); Press(KeyCode.E);
        Assert.False(overlay.activeSelf);
        Assert.True(MainMenuLogic.Self.LoadingScreensDone);
        Click("Quit"); Click("QuitYes");
        Assert.True(Host.QuitRequested);
        Host.QuitRequested = false;
        Click("QuitNo"); Click("Play");
        Assert.True(SceneLoader.Self.loadingLevel);
        Run(2.4f);
        Assert.Equal("MainMenu", Active);
        Run(0.3f);
        Assert.Equal("Preamble", Active);
        Assert.False(SceneManager.GetSceneByName("MainMenu").isLoaded);
    }

    [Fact]
    public void J04_SceneLoading()
    {
        Menu();
        var sl = SceneLoader.Self;
        var frames = new List<string>(); var texts = new List<string>();
        for (int i = 0; i < 80; i++) { Host.Step(Dt); frames.Add(sl.LoadingScreenAni.sprite.name); texts.Add(sl.LoadingScreenText.text); }
        frames = frames.Where((f, i) => i == 0 || f != frames[i - 1]).ToList();   // the spinner cycles its frames
        Assert.True(frames.Count >= 5 && frames.Zip(frames.Skip(1)).All(p => p.Second == "Spinner" + ((p.First[7] - '0' + 1) % 4)));
        Assert.Equal(new[] { "Loading", "Loading.", "Loading..", "Loading...", "Loading" }, texts.Where((t, i) => i == 0 || t != texts[i - 1]).SkipWhile(t => t != "Loading").Take(5));
        sl.LoadLevelAfterXSeconds("Credits", 1f, true);
        sl.LoadLevelAfterXSeconds("Credits", 1f, true);                  // a second call reuses the running load
        Run(0.12f);
        Assert.InRange(sl.LoadingScreenBlack.color.a, 0.35f, 0.65f);     // fading to black over FadeDur 0.25
        Run(0.2f);
        Assert.Equal(Color.black, sl.LoadingScreenBlack.color);
        Assert.Equal(Color.white, sl.LoadingScreenText.color);
        Assert.False(SceneManager.GetSceneByName("Credits").isLoaded);   // loaded but held back
        Run(0.5f);
        Assert.Equal("MainMenu", Active);
        Run(0.3f);
        Assert.Equal("Credits", Active);
        Assert.False(SceneManager.GetSceneByName("MainMenu").isLoaded);  // old scene unloaded
        Assert.Equal(0f, sl.LoadingScreenBlack.color.a);                 // black removed
        Assert.Single(Object.FindObjectsOfType<CreditsBehavior>());
        Press("XButton");                                                // back to the title: a new SceneLoader comes and goes
        Host.Step(Dt);
        Assert.Equal("MainMenu", Active);
        Assert.Same(sl, Assert.Single(Object.FindObjectsOfType<SceneLoader>()));
        sl.LoadLevelAfterXSeconds("Credits", 0.5f, false); sl.LoadLevelAfterXSeconds("Preamble", 0.5f, false); // another level asked meanwhile
        Run(1f);
        Assert.Equal(("Credits", false), (Active, sl.loadingLevel));
    }

    [Fact]
    public void J05_StoryPreamble()
    {
        Load("MainMenu"); Host.Step(Dt);
        SceneManager.LoadScene("Preamble");                              // the title's SceneLoader stays
        var pre = Object.FindObjectOfType<PreambleBehavior>();
        var banner = pre.myBanner;
        var caption = banner.GetChild(0).GetComponent<Text>();
        var cam = pre.myCam.GetComponent<Camera>();
        Host.Step(Dt);
        Assert.Equal(Scenes.Captions[1], caption.text);
        Assert.True(banner.GetComponent<SpriteRenderer>().flipX);
        Run(0.6f);
        Assert.True(Vector3.Distance(banner.localPosition, pre.myIllustrations[1].myNewMoveTo) < 1f); // slid to its target
        Assert.NotEqual(Color.clear, pre.myIllustrations[0].myImage.color);
        Run(2f);
        Assert.Equal(Color.clear, pre.myIllustrations[0].myImage.color);  // previous image cleared
        Assert.Equal(Scenes.Captions[2], caption.text);
        Assert.False(banner.GetComponent<SpriteRenderer>().flipX);
        var seen = new List<string> { caption.text }; float fov = 0; Color last = default;
        for (int i = 0; i < 1500 && Active == "Preamble"; i++)
        {
            fov = cam.fieldOfView; last = pre.myIllustrations[7].myImage.color;
            Host.Step(Dt);
            if (seen.Last() != caption.text) seen.Add(caption.text);
        }
        Assert.Equal(Scenes.Captions.Skip(2), seen);                     // panels in list order
        Assert.True(fov < 40f && last.r < 0.5f);                         // zoom and darken, then the level
        Assert.Equal("SeasonTwo_WhiteWash", Active);
        Assert.False(SceneManager.GetSceneByName("Preamble").isLoaded);
        SceneManager.LoadScene("Preamble"); Host.Step(Dt);               // a skip released on a frame with no physics step
        Host.SetKey(KeyCode.Escape, true); Host.Step(0.005f); Host.SetKey(KeyCode.Escape, false); Host.Step(0.005f);
        Assert.True(SceneLoader.Self.loadingLevel);
    }

    [Fact]
    public void J06_Credits()
    {
        Menu(); Click("Credits");
        Run(2.1f);
        Assert.Equal("Credits", Active);
        var roll = Object.FindObjectOfType<CreditsBehavior>().transform;
        float y = roll.position.y;
        Host.Step(Dt); Host.Step(Dt);
        Assert.Equal(y - 6, roll.position.y, 3);                         // 3 units a frame
        Press("BButton");                                                // not a skip input
        Assert.Equal("Credits", Active);
        roll.position = new Vector3(0, -4199, 0);
        Host.Step(Dt);
        Assert.Equal("Credits", Active);
        Host.Step(Dt);                                                   // past -4200: the title scene
        Assert.Equal("MainMenu", Active);
        SkipSplash(); Click("Credits"); Run(2.1f);
        Press(KeyCode.Space);                                            // a skip input
        Assert.Equal("MainMenu", Active);
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR"));
    }

    [Fact]
    public void J07_DialogueText()
    {
        Load("SeasonTwo_WhiteWash");
        Host.Step(Dt);
        var d = NarrativeManager.Self.Dialogue;
        Assert.Equal(new[] { "Q1", "Q2", "Q3", "I1", "I2", "P1", "P2", "P3", "R1", "R2" }, d.Keys);
        Assert.Equal(("Quill", "The pages remember what you forget."), (d["Q1"].Speaker, d["Q1"].Contents));
        Assert.Equal(("Ida", "The drum keeps the time for all of us."), (d["I2"].Speaker, d["I2"].Contents));
        Assert.Equal(("Paige", "Where did everyone go?"), (d["P1"].Speaker, d["P1"].Contents));
        Assert.Equal(("Raphael", "Ha! Did you see that?"), (d["R2"].Speaker, d["R2"].Contents));
        Load("SeasonTwo_WhiteWash");
        var parser = Object.FindObjectOfType<TextParser>();
        parser.IdaFileName = "Quill.txt";                                // a file read twice: duplicates
        parser.PaigeFileName = "Missing.txt";                            // and one that is not there
        Host.Step(Dt);
        d = NarrativeManager.Self.Dialogue;
        Assert.Equal(new[] { "Q1", "Q2", "Q3", "R1", "R2" }, d.Keys);
        Assert.Equal("Quill", d["Q1"].Speaker);                          // the first kept
        Assert.Equal(3, Host.Logs.Count(l => l.StartsWith("WARNING: You are trying to create a duplicate clip")));
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR"));
        Load("SeasonTwo_WhiteWash");
        var path = System.IO.Path.Combine(Application.streamingAssetsPath, "Crlf.txt");
        System.IO.File.WriteAllText(path, "--\r\nT1--\r\nA well-known line.--\r\n--\r\nT2--Next--\r\n"); // Windows line ends, a hyphen
        Object.FindObjectOfType<TextParser>().RaphFileName = "Crlf.txt";
        Host.Step(Dt); System.IO.File.Delete(path);
        d = NarrativeManager.Self.Dialogue;
        Assert.Equal(("A well-known line.", "Next"), (d["T1"].Contents, d["T2"].Contents));
    }

    [Fact]
    public void Loading_CutsToBlackWithoutFade_AndHeldSkipLoadsOnce()
    {
        Menu();
        var sl = SceneLoader.Self;
        sl.LoadLevelAfterXSeconds("Credits", 0.1f, false);
        var alpha = new List<float>();
        while (Active == "MainMenu" && alpha.Count < 20) { Host.Step(Dt); alpha.Add(sl.LoadingScreenBlack.color.a); }
        Assert.InRange(alpha.Count, 6, 8);                               // activation once 0.1 s have passed
        Assert.All(alpha.SkipLast(2), a => Assert.Equal(0f, a));         // no fade asked
        Assert.Equal(new[] { 1f, 0f }, alpha.TakeLast(2));               // cut to black while the scene comes, then removed
        Assert.Equal("Credits", Active);
        SceneManager.LoadScene("Preamble");
        Host.SetButton("Jump", true);                                    // a skip held over many ticks
        Run(1.5f);
        Assert.Equal("SeasonTwo_WhiteWash", Active);
        Assert.Single(GameObject.FindGameObjectsWithTag("globalscripts"));
        Assert.False(sl.loadingLevel);
    }
}
