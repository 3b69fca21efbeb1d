// J49-J51: the drum rhythm game, cutscene actors and the spotlight mask, built as the levels join them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestKit;

public class DrumSpotlightTests
{
    // Prompts in spawn order, recorded as they appear; frames are one fixed step.
    static readonly List<BunDrumButtonLogic> seen = new List<BunDrumButtonLogic>();
    static void S(int n = 1)
    {
        for (int i = 0; i < n; i++)
        {
            Host.Step(0.02f);
            foreach (var b in Object.FindObjectsOfType<BunDrumButtonLogic>().OrderBy(b => -b.transform.position.x))
                if (!seen.Any(x => ReferenceEquals(x, b))) seen.Add(b);
        }
    }
    static void Tap(string button) { Host.SetButton(button, true); S(); Host.SetButton(button, false); S(); }
    static void Alpha8() { Host.SetKey(KeyCode.Alpha8, true); S(); Host.SetKey(KeyCode.Alpha8, false); S(); }
    static string Last => Host.Logs.LastOrDefault();
    static void Near(Vector3 want, Vector3 got) => Assert.True((want - got).magnitude <= 0.05f, want + " vs " + got + ", off " + (want - got).magnitude);

    // The drum level: UI, three nested 2D target zones round x=0, the controller spawning at x=500 and its four prompts
    // (an outer box, and a small "true" box on a child).
    static BunDrumController DrumScene(string verse)
    {
        Host.Reset(); ClearPlayerState(); seen.Clear();
        BunDrumController.BunDrumRunning = false; BunDrumController.ButtonMoveSpeed = 250;
        var ui = Add<UIUtilityFunctions>(G("UI"));
        ui.DrumUI = Add<BunDrumUILogic>(G("DrumUI"));
        for (int i = 0; i < 2; i++) { var im = Img("DrumImg" + i); im.enabled = false; ui.DrumUI.UIObjects.Add(im); }
        foreach (var (tag, w) in new[] { ("BunDrumOuterTarget", 200f), ("BunDrumInnerTarget", 80f), ("BunDrumTrueTarget", 20f) })
            Add<BoxCollider2D>(G(tag, tag), b => { b.isTrigger = true; b.size = new Vector2(w, 60); });
        var c = Add<BunDrumController>(G("DrumGame"), d => { d.ButtonSpawnPoint = G("Spawn", null, new Vector3(500, 0, 0)).transform; d.Verse1File = new TextAsset(verse); });
        foreach (var t in new[] { DrumButton.AButton, DrumButton.BButton, DrumButton.XButton, DrumButton.YButton })
            c.DrumButtonsList.Add(Prefab(t + "Prompt", p =>
            {
                Add<BoxCollider2D>(p, b => { b.isTrigger = true; b.size = new Vector2(40, 40); });
                Add<BunDrumButtonLogic>(p, b => b.ButtonType = t);
                var core = G("True", null, default, p);
                Add<BoxCollider2D>(core, b => { b.isTrigger = true; b.size = new Vector2(10, 10); });
                Add<BunDrumButtonCollisionLogic>(core);
            }));
        S();
        return c;
    }

    // Waits until prompt i has slid to x (it moves 5 a frame; the press is judged on the zones one frame back), presses.
    static void Judge(int i, float x, string button, string verdict)
    {
        for (int n = 0; n < 1000 && (seen.Count <= i || seen[i].transform.position.x > x); n++) S();
        Tap(button);
        Assert.Equal("LOG: " + verdict, Last);
    }

    [Fact]
    public void J49_DrumRhythmGame()
    {
        var c = DrumScene(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Verse1.txt")));
        var ui = UIUtilityFunctions.Self.DrumUI.UIObjects;
        Host.SetKey(KeyCode.Alpha8, true); Host.Step(0.04f); Host.SetKey(KeyCode.Alpha8, false); S();   // a long frame: one press, one toggle
        Assert.True(BunDrumController.BunDrumRunning && ui.All(i => i.enabled));
        Judge(0, 0, "Jump", "Perfect!");                  // A over the true target
        Assert.Same(c.ButtonSpawnPoint, seen[0].transform.parent);
        Assert.True(seen[1].transform.position.x < 500);    // the next one slides in from the spawn point
        float x1 = seen[1].transform.position.x; Host.Step(0.01f);
        Assert.Equal(x1 - 2.5f, seen[1].transform.position.x, 3);   // 250 units a second at any frame rate
        S(5);
        Assert.True(seen[0] == null);                       // judged prompts go
        Judge(1, 30, "BButton", "Good!");                 // B in the inner zone
        Judge(2, 110, "XButton", "TooSoon!");             // X only just in the outer zone
        Judge(3, -70, "YButton", "TooLate!");             // Y passed the target
        Judge(4, 0, "XButton", "Ouch!");                  // A asked, X pressed
        Assert.Equal("ABXYABX", string.Concat(seen.Take(7).Select(b => b.ButtonType.ToString()[0])));
        Assert.Equal(5, Host.Logs.Count);
        Alpha8();
        Assert.False(BunDrumController.BunDrumRunning || ui.Any(i => i.enabled));
        S(6);
        Assert.Empty(Object.FindObjectsOfType<BunDrumButtonLogic>());

        // The drum the run hands out: thrown up and forward, it lands on the floor and freezes.
        var floor = G("Floor", "Floor", new Vector3(0, -0.5f, 0)); Add<BoxCollider>(floor, b => b.size = new Vector3(20, 1, 200));
        var prefab = Prefab("Drum", p => { Add<Rigidbody>(p).mass = 10; Add<BoxCollider>(p); Add<DrumSpawnedLogic>(p).DrumPartList.Add(Add<ParticleSystem>(G("Dust", null, default, p))); });
        var drum = Object.Instantiate(prefab, new Vector3(0, 2, 0), Quaternion.identity);
        S();
        Assert.True(drum.transform.position.y > 2 && !drum.GetComponent<Rigidbody>().isKinematic);
        Host.Run(3f);
        Assert.True(drum.GetComponent<Rigidbody>().isKinematic && drum.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.Equal(0.5f, drum.transform.position.y, 2);
        Assert.True(drum.transform.position.z > 2);
        NoErrors();
    }

    [Fact]
    public void DrumJudgesOnlyTheOldestPromptAndReplaysTheVerse()
    {
        var c = DrumScene("AQ_Y");                          // Q and _ are rests
        c.StartBunDrumGame();
        for (int n = 0; n < 100 && seen.Count == 0; n++) S();
        S(10);
        Tap("Jump");                                        // far from every zone: not judged
        Assert.Empty(Host.Logs);
        Judge(1, 0, "YButton", "Perfect!");                 // Y over the target: the A let pass left the list unjudged
        Assert.True(seen[0] == null);
        S(20);
        Assert.Equal(2, seen.Count);
        Assert.Equal("LOG: Verse1 Is Done Man", Last);
        Alpha8(); Host.Logs.Clear();
        c.StartBunDrumGame();
        S(40);
        Assert.Equal(3, seen.Count);                        // the verse starts again from the top
        Assert.Equal(DrumButton.AButton, seen[2].ButtonType);
        NoErrors();
    }

    [Fact]
    public void J50_CutsceneActors()
    {
        Host.Reset(); ClearPlayerState();
        var a = Add<CutsceneActor>(G("Raphael"), x => x.mySprite = Add<SpriteRenderer>(G("RaphSprite")));
        a.AddMovePoint(G("P1", null, new Vector3(4, 0, 0)).transform);
        a.AddMovePoint(G("P2", null, new Vector3(4, 0, 6)).transform);
        a.BeginMove(2f); a.BeginFade(false);
        Host.Run(0.2f);
        float x = a.transform.position.x;
        Assert.True(x > 1 && x < 4 && a.transform.position.z == 0);     // eased towards the first point
        Assert.True(a.mySprite.color.g < 1 && a.mySprite.color.g > 0);
        Host.Run(0.45f);
        Assert.Equal(4, a.transform.position.x, 3);                      // first leg done, second under way
        Assert.True(a.transform.position.z > 0 && a.transform.position.z < 6);
        Host.Run(0.6f);
        Near(new Vector3(4, 0, 6), a.transform.position);
        Assert.Equal(Color.black, a.mySprite.color);
        a.BeginMove(2f); a.BeginFade(true);                              // the walked route was emptied
        Host.Run(0.3f);
        Near(new Vector3(4, 0, 6), a.transform.position);
        Assert.True(a.mySprite.color.g > 0.2f && a.mySprite.color.g < 0.95f);
        Host.Run(1f);
        Assert.Equal(Color.white, a.mySprite.color);
        a.AddMovePoint(G("P3", null, new Vector3(0, 2, 6)).transform); a.BeginMove(4f);
        Host.Run(0.4f);
        Near(new Vector3(0, 2, 6), a.transform.position);
        NoErrors();
    }

    [Fact]
    public void J51_Spotlight()
    {
        Host.Reset(); ClearPlayerState();
        Add<Camera>(G("Main Camera", "MainCamera"));
        var player = G("PlayerCharacter", "Player", new Vector3(0, 0, 10));
        Add<BoxCollider>(player); Add<PlayerStatusManager>(player);
        G("PaigeSpot", "PixelMaskLookAt", default, player);
        var raph = G("RaphSpot", "PixelMaskLookAt", new Vector3(2, 1, 10));
        var black = Img("BigBlack_WithCircles");
        var mask = Add<PixelMask>(black.gameObject, m => { m.displayTime = 1; m.radius = 50; });
        var trig = G("SpotTrigger", null, new Vector3(0, 0, 10));
        Add<BoxCollider>(trig, b => { b.isTrigger = true; b.size = Vector3.one * 4; }); Add<PixelMaskTrigger>(trig);
        var crate = G("Crate", null, new Vector3(0, 0, 11)); Add<BoxCollider>(crate);
        Host.Step();
        Assert.Equal(0, black.color.a);                                  // the overlay starts hidden
        crate.transform.position = new Vector3(0, 0, 30); Host.Step();    // not the player: nothing
        Assert.True(PlayerStatusManager.CanControl());
        var tex = mask.texture;
        Color Px(int x, int y) => tex.GetPixel(x, y);
        var r = Camera.main.WorldToScreenPoint(raph.transform.position);
        var faded = new Color(0, 0, 0, 0.5f);

        player.transform.position = new Vector3(0, 0, 20); Host.Step();  // the player leaves the trigger
        Assert.False(PlayerStatusManager.CanControl());
        Assert.Same(tex, black.material.mainTexture);
        Assert.Equal(1, black.color.a);                                  // the overlay shows
        Assert.Equal(Color.clear, Px(960, 540));                          // circles round the looked-at objects
        Assert.Equal(Color.clear, Px(960 + 35, 540 - 35));
        Assert.Equal(Color.clear, Px((int)r.x, (int)r.y));
        Assert.Equal(faded, Px(960 + 60, 540));                           // black everywhere else
        Assert.Equal(faded, Px(100, 100));
        Host.Run(1.1f);
        Assert.True(PlayerStatusManager.CanControl());                   // hidden and unlocked after displayTime
        Assert.Equal(0, black.color.a);

        player.transform.position = new Vector3(0, 0, 10); Host.Step();
        player.transform.position = new Vector3(0, 0, 20); Host.Step();  // the trigger re-runs it
        Assert.Equal(1, black.color.a);
        Assert.Equal(Color.clear, Px((int)r.x, (int)r.y));
        Assert.True(r.x - 960 > 150);
        NoErrors();
    }
}
