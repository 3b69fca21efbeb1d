// The start: does the engine's part and no more. It registers the scenes, loads the title scene, runs frames
// in real time and takes the player's input from standard input, one line at a time:
//   press NAME          down for one frame, then up        hold NAME [VALUE]   down (an axis: VALUE, default 1)
//   release NAME        up (an axis: back to 0)            wait SECONDS        let the game run
//   submit              press the menu button the EventSystem has selected
//   click BUTTON        select that menu button and press it (as a mouse click)          # starts a comment
// NAME is a key (Space, Escape, E ...), an axis (Horizontal, Vertical) or a button (Jump, XButton, BButton ...).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

static class Program
{
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double last;
    static string scene, splash, menu, caption, loading;

    static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        var lines = new BlockingCollection<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
        while (!lines.IsCompleted && !Host.QuitRequested)
        {
            if (!lines.TryTake(out var line, 1)) { Frame(); continue; }
            var w = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            Console.WriteLine("> " + string.Join(" ", w));
            try { Do(w); } catch (Exception e) { Console.WriteLine("  ? " + e.Message); }
            var p = GameObject.FindGameObjectWithTag("Player");
            if (p != null)
                Console.WriteLine($"  player at {p.transform.position}, animation {PlayerAnimationLogic.Self?.SkelAni.state.GetCurrent(0)?.Animation.Name ?? "-"}, "
                    + (PlayerStatusManager.OnGround ? "grounded" : "in the air"));
        }
        Console.WriteLine(Host.QuitRequested ? "The application quit." : "End of input.");
    }

    static void Do(string[] w)
    {
        float Num(int i, float d) => w.Length > i ? float.Parse(w[i], CultureInfo.InvariantCulture) : d;
        switch (w[0])
        {
            case "press": Set(w[1], true, 1); Frame(); Set(w[1], false, 0); Frame(); break;
            case "hold": Set(w[1], true, Num(2, 1)); Frame(); break;
            case "release": Set(w[1], false, 0); Frame(); break;
            case "wait": for (double end = clock.Elapsed.TotalSeconds + Num(1, 0); clock.Elapsed.TotalSeconds < end && !Host.QuitRequested;) Frame(); break;
            case "click":
                var b = Scenes.Buttons.Keys.FirstOrDefault(k => k != null && k.activeInHierarchy && k.name == w[1]);
                if (b == null || EventSystem.current == null) throw new Exception("no button " + w[1] + " on screen");
                EventSystem.current.SetSelectedGameObject(b);
                goto case "submit";
            case "submit":
                var sel = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
                if (sel == null || !sel.activeInHierarchy || !Scenes.Buttons.TryGetValue(sel, out var onClick)) throw new Exception("no menu button selected");
                onClick(); Frame(); break;
            default: throw new Exception("use press/hold/release NAME, wait SECONDS, submit or click BUTTON");
        }
    }

    static void Set(string name, bool down, float value)
    {
        if (!char.IsDigit(name[0]) && Enum.TryParse(name, out KeyCode k)) Host.SetKey(k, down);
        else if (name == "Horizontal" || name == "Vertical") Host.SetAxis(name, value);
        else Host.SetButton(name, down);
    }

    // One frame at the target frame rate (the game sets 30), stepped with the real time that passed.
    static void Frame()
    {
        int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
        while (clock.Elapsed.TotalSeconds < last + 1.0 / fps) Thread.Sleep(1);
        double now = clock.Elapsed.TotalSeconds;
        Host.Step((float)Math.Min(now - last, 0.1));
        last = now;
        Show("scene", SceneManager.GetActiveScene().name, ref scene);
        Show("loading screen", SceneLoader.Self == null ? null : SceneLoader.Self.LoadingScreenBlack.color.a > 0.5f ? "black" : "clear", ref loading);
        var fades = UnityEngine.Object.FindObjectsOfType<FadeOutBehavior>();
        var fade = fades.FirstOrDefault(f => !fades.Any(g => g.nextFade == f)); // the chain's head: the screen showing
        Show("splash", fade == null ? null : fade.name, ref splash);
        var fns = UnityEngine.Object.FindObjectOfType<MainMenuUtilityFunctions>();
        var sel = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
        Show("menu", fns == null ? null : fns.howToPlay.activeSelf ? "how-to-play shown" : sel == null ? "nothing selected" : sel.name + " selected", ref menu);
        var pre = UnityEngine.Object.FindObjectOfType<PreambleBehavior>();
        Show("caption", pre == null ? null : pre.myBanner.GetChild(0).GetComponent<UnityEngine.UI.Text>().text, ref caption);
    }

    static void Show(string what, string now, ref string was)
    {
        if (now == was) return;
        was = now;
        if (!string.IsNullOrEmpty(now)) Console.WriteLine($"[{Time.time:F1}s] {what}: {now}");
    }
}
