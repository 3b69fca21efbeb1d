using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J22-J28: items, puzzles, interactions, doors, tale HUD and camera, run on the stand-in's loop in a scene joined as a level joins them.
public class ItemsCameraTests
{
    /// <summary>
    /// Set only inside the "Level" builder, so they are null until Scene has loaded it. xUnit makes
    /// a new instance for each test, so these fields are never shared between tests.
    /// </summary>
    GameObject player, icon, cam;
    CameraLogic camLogic; CanvasBarBehavior top;
    ItemSelectUI ui;

    /// <summary>
    /// Tag comes first, then the parent, then the position. Because SetParent keeps the local
    /// transform and the world position is assigned afterwards, pos is a world position even under
    /// a parent: a door's Zone child given the door's own pos sits exactly on the door.
    /// </summary>
    static GameObject G(string name, Vector3 pos = default, GameObject parent = null, string tag = null)
    {
        var g = new GameObject(name);
        if (tag != null) g.tag = tag;
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.position = pos;
        return g;
    }
    /// <summary>
    /// The configure callback runs right after AddComponent and before the component is returned,
    /// so every field a test sets is in place before the next Host step.
    /// </summary>
    static T Add<T>(GameObject g, Action<T> set = null) where T : Component { var c = g.AddComponent<T>(); set?.Invoke(c); return c; }
    /// <summary>
    /// Adds a RectTransform before the Image. Txt builds on this, so each Text object also carries
    /// an Image.
    /// </summary>
    static Image Img(string name, GameObject parent = null) { var g = G(name, default, parent); g.AddComponent<RectTransform>(); return g.AddComponent<Image>(); }
    static Text Txt(string name, GameObject parent = null) => Img(name, parent).gameObject.AddComponent<Text>();
    /// <summary>
    /// Holds the button down for one 0.02 s step and up for another, so a single press spans two
    /// frames and code that reads the press on either frame sees it.
    /// </summary>
    static void Press(string b) { Host.SetButton(b, true); Host.Step(0.02f); Host.SetButton(b, false); Host.Step(0.02f); }
    /// <summary>
    /// Passes a 0.02 s frame length to Host.Run with the duration, the same frame length Press
    /// uses.
    /// </summary>
    static void Run(float s) => Host.Run(s, 0.02f);
    /// <summary>
    /// Matches a substring of any log line, so a check such as "We have ended the lock" passes
    /// whatever prefix the logger adds.
    /// </summary>
    static bool Logged(string s) => Host.Logs.Any(l => l.Contains(s));
    /// <summary>
    /// Listeners are added in argument order. J24 and the cutscene tests rely on this: the text is
    /// set before CompleteEvent starts its timer.
    /// </summary>
    static UnityEvent Ev(params UnityAction[] calls) { var e = new UnityEvent(); foreach (var c in calls) e.AddListener(c); return e; }
    /// <summary>
    /// The tolerance test is strict, so a distance exactly equal to tol fails. The default is 0.05
    /// world units.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float tol = 0.05f) => Assert.True((want - got).magnitude < tol, $"want {want} got {got}");
    /// <summary>
    /// The null-conditional gives null while no sprite is set, which is how an empty selector reads
    /// as (null, null, null).
    /// </summary>
    string Sel => ui.SelectedIcon.sprite?.name;
    string Prev => ui.PrevIcon.sprite?.name;
    string Next => ui.NextIcon.sprite?.name;

    // The level's player (status icon, inventory, door walk, fade screen), camera rig, item selector and floor.
    void Scene(Action build)
    {
        // Host.Reset alone leaves static fields alone. The constraint collections and flags below
        // keep their values from an earlier test, and a leftover constraint would make CanControl
        // or CanCamera false from the first frame.
        Host.Reset();
        foreach (var d in new[] { PlayerStatusManager.MoveConstraints, PlayerStatusManager.ControlConstraints, PlayerStatusManager.JumpConstraints,
            PlayerStatusManager.TransformConstraints, PlayerStatusManager.CameraConstraints, PlayerStatusManager.FacingConstraints, PlayerStatusManager.BlockConstraints }) d.Clear();
        PlayerStatusManager.GoingThroughDoor = PlayerStatusManager.Transformed = PlayerStatusManager.HasBook = false;
        PlayerAnimationLogic.CanChangeState = true; PlayerAnimationLogic.CurrentAnimationState = PaigeAnimation.Idle; PlayerAnimationLogic.CurrentFacing = PaigeFacing.Right;
        EndlessBunnerController.EndlessBunnerRunning = false; DialogueBehavior.nextDialogue = 0;
        // The builder runs when "Level" loads. build() is called last, so test closures can
        // already use player, cam, camLogic and ui.
        Host.RegisterScene("Level", () =>
        {
            // The box is 200 by 1 by 200 centred at y = -1, so its top is at y = -0.5 and it spans
            // x and z from -100 to 100. A player moved to z = 150 stands past its edge.
            Add<BoxCollider>(G("Floor", new Vector3(0, -1, 0), null, "Floor"), c => c.size = new Vector3(200, 1, 200));
            player = G("PlayerCharacter", default, null, "Player");
            // Gravity is off, so the player stays exactly where a test puts it rather than
            // settling onto the floor.
            Add<Rigidbody>(player, r => r.useGravity = false);
            Add<BoxCollider>(player);
            icon = G("StatusIcon", default, player);
            Add<SpriteRenderer>(icon);
            Add<StatusIconLogic>(icon, s => { s.InteractSprite = new Sprite("interact"); s.DoorSprite = new Sprite("door"); });
            // The status icon starts inactive. J22 first checks it is hidden, then that it shows
            // once a holder is in range.
            icon.SetActive(false);
            Add<PlayerStatusManager>(player, s => s.StatusIcon = icon);
            Add<InventoryLogic>(player);
            Add<PlayerStaticFuntions>(player);
            // This image is also the screen the door tests fade: J25 reads its alpha reaching 1
            // during the walk and 0 afterwards.
            Add<RespawnCodeNet>(player, r => { r.RespawnScreen = Img("RespawnScreen"); r.yposition_death = -100; });
            var anim = Add<PlayerAnimationLogic>(player, a => { a.SkelAni = Add<SkeletonAnimation>(G("Paige", default, player)); a.SkelBunAni = Add<SkeletonAnimation>(G("Bunny", default, player)); a.RunNoBookAni = "run"; });
            Add<MeshRenderer>(anim.SkelAni.gameObject); Add<MeshRenderer>(anim.SkelBunAni.gameObject);
            // At this start position, with the player at the origin, the camera has the same x
            // -10.5, y +4 offset the follow checks expect later, for example (-10.5, 4, 10) with
            // the player at z = 10.
            cam = G("Main Camera", new Vector3(-10.5f, 4, 0), null, "MainCamera");
            Add<Camera>(cam);
            var canvas = G("Canvas");
            // The canvas sits at the origin, so each bar's world position is also its local
            // position. Tests read the top bar at local y 500 (onPoint) as bars shown and at 600
            // as bars hidden.
            top = Add<CanvasBarBehavior>(G("TopBar", new Vector3(0, 600, 0), canvas), b => b.onPoint = new Vector3(0, 500, 0));
            var bottom = Add<CanvasBarBehavior>(G("BottomBar", new Vector3(0, -600, 0), canvas), b => b.onPoint = new Vector3(0, -500, 0));
            var it = Add<InteractTextBehavior>(canvas, t => t.interactText = Txt("CamText", canvas));
            camLogic = Add<CameraLogic>(cam, c => { c.targetObj = player.transform; c.topPanel = top; c.bottomPanel = bottom; c.interactText = it; c.blackBox = Img("BlackBox", canvas); });
            var sel = G("ItemSelect");
            // The default icon's sprite is named "none", so Sel, Prev and Next read "none"
            // wherever the selector shows no item.
            ui = Add<ItemSelectUI>(sel, u => { u.DefItemIcon = new Sprite("none"); u.SelectedIcon = Img("Sel", sel); u.PrevIcon = Img("Prev", sel); u.NextIcon = Img("Next", sel); });
            build();
        });
        SceneManager.LoadScene("Level");
        // One 0.02 s step after loading, so the new objects have run a frame before the test
        // starts moving or pressing.
        Host.Step(0.02f);
    }

    // A holder of a puzzle-cube prefab (pass/fail materials) whose solution is sol.
    static ItemHolder Holder(string name, Vector3 pos, SolutionObject sol)
    {
        // The cube prefab gets its pass and fail materials named so tests can tell them apart.
        // Unity's renderer.material returns an instance whose name gains an " (Instance)" suffix,
        // which is why the checks split on the space.
        var prefab = Host.Prefab(name + "Cube");
        Add<BoxCollider>(prefab); Add<MeshRenderer>(prefab); Add<PuzzleItem>(prefab);
        Add<TestCubePuzzleBehavior>(prefab, t => { t.PassMat = new Material((Shader)null) { name = "pass" }; t.FailMat = new Material((Shader)null) { name = "fail" }; });
        // The item's sprite carries the item's own name, so the selector properties return item
        // names directly.
        return Add<ItemHolder>(G(name + "Holder", pos), h => h.ItemHeld = new Item(name, new Sprite(name), prefab, sol));
    }
    static SolutionObject Solution(Vector3 pos, UnityEvent e) => Add<SolutionObject>(G("Pedestal", pos), s => s.SolvedEvent = e);
    /// <summary>
    /// Scans the whole scene, so spawned clones are counted too, and a destroyed cube drops out of
    /// the array on the next call.
    /// </summary>
    static PuzzleItem[] Cubes => UnityEngine.Object.FindObjectsOfType<PuzzleItem>();
    List<Item> Inv => player.GetComponent<InventoryLogic>().ItemList;

    [Fact]
    public void J22_Inventory()
    {
        // The three holders sit 20 units from the origin along +z, -z and +x. Each spot the player
        // visits is 4 units from one holder and at least 20 from the others, so each X press picks
        // up exactly one item.
        Scene(() => { var far = Solution(new Vector3(90, 0, 90), Ev()); Holder("Key", new Vector3(0, 0, 20), far); Holder("Gem", new Vector3(0, 0, -20), far); Holder("Orb", new Vector3(20, 0, 0), far); });
        Assert.False(icon.activeSelf);
        player.transform.position = new Vector3(0, 0, 16);
        Host.Step();
        Assert.True(icon.activeSelf);
        Assert.Equal("interact", icon.GetComponent<SpriteRenderer>().sprite.name);
        Press("XButton");
        Assert.Equal("Key", Sel);
        player.transform.position = new Vector3(0, 0, -16);
        Host.Step();
        Press("XButton");
        // The newly added item is selected; previous shows the one before it (InventoryLogic.cs:232), next wraps to item 0.
        Assert.Equal(("Gem", "Key", "Key"), (Sel, Prev, Next));
        player.transform.position = new Vector3(16, 0, 0);
        Host.Step();
        Press("XButton");
        Assert.Equal(new[] { "Key", "Gem", "Orb" }, Inv.Select(i => i.Name));
        Assert.Equal(("Orb", "Gem", "Key"), (Sel, Prev, Next));
        // RButton moves forward with wrap: from Orb, index 2, it goes to Key, index 0. LButton
        // goes back the same way.
        Press("RButton");
        Assert.Equal(("Key", "Orb", "Gem"), (Sel, Prev, Next));
        Press("LButton");
        Assert.Equal(("Orb", "Gem", "Key"), (Sel, Prev, Next));
        Press("LButton");
        Assert.Equal(("Gem", "Key", "Orb"), (Sel, Prev, Next));
        // The player is still beside the Orb holder. A second pickup is refused with a warning and
        // does not grow the list.
        Press("XButton");
        Assert.Equal(3, Inv.Count);
        Assert.True(Logged("WARNING: Item already in inventory"));
        // B spawns the selected item SpawnDist in front (facing Right is -z) on clear floor, and holds control until the check.
        Press("BButton");
        var cube = Assert.Single(Cubes);
        Assert.Equal("GemCube(Clone)", cube.name);
        Near(new Vector3(16, 0, -3), cube.transform.position);
        Assert.False(PlayerStatusManager.CanControl());
        // While the first cube holds control, another B spawns nothing; a single cube remains.
        Press("BButton");
        Assert.Single(Cubes);
        // The check lands about 1 s after the spawn. The Gem's solution is the far pedestal, so
        // the cube fails and control returns.
        Run(1.1f);
        Assert.Equal("fail", cube.GetComponent<Renderer>().material.name.Split(" ")[0]);
        Assert.True(PlayerStatusManager.CanControl());
        // About 2.7 s after spawning, the failed cube is gone while the item stays in the
        // inventory, still three entries.
        Run(1.6f);
        Assert.Empty(Cubes);
        Assert.Equal(3, Inv.Count);
    }

    [Fact]
    public void J23_Puzzles()
    {
        DoorSolutionBehavior door = null; int solved = 0;
        Scene(() =>
        {
            door = Add<DoorSolutionBehavior>(G("Door", new Vector3(5, 0, 0)));
            // Listeners run in order: OpenDoor first, then the counter. So solved is 1 exactly
            // when the door has been told to open.
            var sol = Solution(new Vector3(0, 0, -5), Ev(door.OpenDoor, () => solved++));
            // Both holders share one spot 2 units from the player, so one X picks up both. Gem is
            // added last and becomes the selected item.
            Holder("Key", new Vector3(0, 0, 2), Solution(new Vector3(90, 0, 90), Ev()));
            Holder("Gem", new Vector3(0, 0, 2), sol);
        });
        Press("XButton");
        Assert.Equal(("Gem", "Key"), (Sel, Prev));
        Press("BButton"); // the newest, selected
        // Together with Run(0.2f) below, this brackets the check between 0.9 s and 1.1 s after the
        // press.
        Run(0.9f);
        Assert.Equal(0, solved);
        Run(0.2f);
        var cube = Assert.Single(Cubes);
        Assert.True(cube.Solved);
        Assert.Equal(1, solved);
        Assert.Equal("pass", cube.GetComponent<Renderer>().material.name.Split(" ")[0]);
        // A solved item leaves the inventory, and the selector then shows the default icon even
        // though Key is still held.
        Assert.Equal(new[] { "Key" }, Inv.Select(i => i.Name));
        Assert.Equal("none", Sel);
        Assert.True(PlayerStatusManager.CanControl());
        Run(1f);
        // The door starts at x = 5 and ends near x = 11. After about 1 s it is partway, between 7
        // and 9.5.
        Assert.InRange(door.transform.position.x, 7f, 9.5f);
        Run(1.2f);
        Near(new Vector3(11, 0, 0), door.transform.position);
        Run(2f);
        Assert.Single(Cubes);
        // The solved cube occupies the spot in front of the origin. Moving to z = 10 gives clear
        // floor ahead, so Key can be placed.
        player.transform.position = new Vector3(0, 0, 10); // clear floor ahead: the item left is placed
        Press("BButton");
        Assert.Equal("KeyCube(Clone)", Cubes.Single(c => !c.Solved).name);
        Run(1.1f);
        Assert.True(PlayerStatusManager.CanControl());
    }

    [Fact]
    public void J24_Interactions()
    {
        CutscenePerformer perf = null; Text shown = null; InteractionLogic il = null; GameObject ex = null; DialogueBehavior dlg = null;
        Scene(() =>
        {
            var npc = G("Raph", new Vector3(0, 0, 6));
            shown = Txt("NpcText", npc);
            var txt = Add<InteractTextBehavior>(npc, t => t.interactText = shown);
            perf = Add<CutscenePerformer>(npc, c => c.cutScenes.Add(new Cutscene { cutSceneName = "Meet", firstEvent = "Hello", lastEvent = "Bye" }));
            il = Add<InteractionLogic>(npc, l =>
            {
                // Each C# foreach iteration captures its own n, so every interaction shows its own
                // name, then asks the performer to complete the event after 0.5 s.
                foreach (var n in new[] { "Hello", "Ask", "Bye", "Later" })
                    l.InteractionList.Add(new Interaction { InteractionName = n, InteractionEvent = Ev(() => txt.NewTextMessage(n), () => perf.CompleteEvent(0.5f)) });
            });
            dlg = Add<DialogueBehavior>(npc);
            // ExPoint starts inactive; the test later activates it to see its rotation reset and
            // spin.
            ex = G("ExPoint", new Vector3(0, 3, 6), npc); Add<ExPointBehavior>(ex); ex.SetActive(false);
        });
        // Starting shows the first event's text at once and takes control from the player.
        perf.CutsceneStart();
        Assert.Equal(("Hello", true), (shown.text, shown.enabled));
        Assert.False(PlayerStatusManager.CanControl());
        // With Hello's completion still pending, X only hides the text.
        Press("XButton");
        Assert.False(shown.enabled);
        Run(1f);
        // During the cutscene the camera settles near (-12.5, 3, 3) and the top bar is at its
        // shown point, 500.
        Near(new Vector3(-12.5f, 3, 3), cam.transform.position, 0.5f);
        Assert.Equal(new Vector3(0, 500, 0), top.transform.localPosition);
        var said = new List<string>();
        // Each press after an event has completed shows the next interaction, here in list order.
        // After Bye, the last event, the cutscene ends and a further press leaves Bye as the
        // recorded text.
        for (int k = 0; k < 3; k++) { Press("XButton"); said.Add(shown.text); Run(0.6f); }
        Assert.Equal(new[] { "Ask", "Bye", "Bye" }, said);
        Assert.False(perf.cutSceneActive);
        Assert.True(perf.cutScenes[0].wasViewed);
        Assert.Equal(("", false), (shown.text, shown.enabled));
        Assert.True(PlayerStatusManager.CanControl());
        Assert.Equal(new Vector3(0, 600, 0), top.transform.localPosition);
        Assert.True(Logged("Meet Event #3: Bye is complete."));
        // first and last event are the same, so completing "Later" alone ends this cutscene.
        perf.cutScenes.Add(new Cutscene { cutSceneName = "Solo", firstEvent = "Later", lastEvent = "Later" }); // one event
        perf.CutsceneStart();
        Assert.Equal(("Later", false), (shown.text, PlayerStatusManager.CanControl()));
        Run(0.6f); Host.SetButton("XButton", true); Host.Step(0.005f); Host.SetButton("XButton", false); Run(0.3f); // a frame with no physics step
        Assert.True(perf.cutScenes[1].wasViewed && PlayerStatusManager.CanControl());
        // Both cutscenes are now viewed, so starting again changes nothing and control stays with
        // the player.
        perf.CutsceneStart();
        Assert.True(PlayerStatusManager.CanControl());
        // Perform runs a named interaction directly, outside any cutscene. An unknown name only
        // logs a warning naming the object.
        il.Perform("Later");
        Assert.Equal("Later", shown.text);
        il.Perform("Nope");
        Assert.True(Logged("WARNING: HEY LISTEN! Raph does not have an Interaction Logic Event for Nope"));
        // Tuple elements are evaluated left to right: NextEvent first returns true, canNextEvent
        // then reads true, and a second NextEvent returns false.
        Assert.Equal((true, true, false), (dlg.NextEvent(), dlg.canNextEvent, dlg.NextEvent()));
        ex.transform.rotation = Quaternion.Euler(0, 77, 0);
        ex.SetActive(true);
        Assert.Equal(Quaternion.identity, ex.transform.rotation);
        // Six default steps turn the mark from identity to 30 degrees about y.
        for (int k = 0; k < 6; k++) Host.Step();
        Assert.Equal(30f, ex.transform.eulerAngles.y, 2);
    }

    static TransitionLogic Door(string name, Vector3 pos, Vector3 exit)
    {
        var d = G(name, pos, null, "Door");
        // A 4-high door with a solid collider. A BoxCollider's size is scaled by the object's
        // scale, so the child zone's 4 by 1 by 4 box becomes 4 by 4 by 4 in the world: z from 8 to
        // 12 for DoorA, which contains the player at z = 8.5.
        d.transform.localScale = new Vector3(1, 4, 1);
        Add<BoxCollider>(d);
        var z = G("Zone", pos, d); Add<BoxCollider>(z, c => { c.isTrigger = true; c.size = new Vector3(4, 1, 4); }); Add<TransitionActivation>(z);
        // The exit point is set in world coordinates, regardless of the door's scale, and it is
        // where the player is expected to arrive.
        G("ExitPoint", exit, d);
        return Add<TransitionLogic>(d, t => t.fadetime = 0.5f);
    }

    [Fact]
    public void J25_Doors()
    {
        TransitionLogic a = null, b = null; Transform lockT = null;
        Scene(() =>
        {
            a = Door("DoorA", new Vector3(0, 2, 10), new Vector3(0, 0, 8));
            b = Door("DoorB", new Vector3(40, 2, 0), new Vector3(40, 0, 3));
            // The doors link both ways. Only DoorA drops the camera lock on entering, so the lock
            // ends on the way out and stays on the way back.
            a.ConnectedDoor = b.gameObject; b.ConnectedDoor = a.gameObject; a.DisableCamLockOnEnter = true;
            lockT = G("Lock", new Vector3(-5, 10, 10)).transform;
        });
        // The camera is locked first, so the walk through A can be seen ending the lock.
        camLogic.SetLockCam(new CameraLockPoint { LockPoint = lockT, TravelDur = 0.5f });
        Run(1f);
        Near(lockT.position, cam.transform.position);
        player.transform.position = new Vector3(0, 0, 8.5f);
        Run(0.04f);
        Assert.True(icon.activeSelf);
        Assert.Equal("door", icon.GetComponent<SpriteRenderer>().sprite.name);
        var screen = player.GetComponent<RespawnCodeNet>().RespawnScreen;
        // While Transformed is set, X at the door gives control back after a second instead of
        // starting the walk.
        PlayerStatusManager.Transformed = true;
        Press("XButton");
        Run(1f);
        Assert.True(PlayerStatusManager.CanControl());
        PlayerStatusManager.Transformed = false;
        Press("XButton");
        Assert.False(PlayerStatusManager.CanControl());
        Run(0.82f); // the door's timers start on the physics step after the press's frame
        Assert.True(PlayerStatusManager.GoingThroughDoor);
        Run(1f);
        // The player is moved to DoorB's side while the screen is fully black.
        Assert.Equal(40, player.transform.position.x, 3);
        Assert.Equal(1f, screen.color.a, 3);
        Assert.True(Logged("We have ended the lock"));
        Assert.False(Logged("couldn't be called"));
        Run(1f);
        // After the walk the camera has left the lock and follows the player toward x = 40.
        Assert.True(cam.transform.position.x > 15);
        Near(new Vector3(40, 0, 3), player.transform.position);
        Assert.True(PlayerStatusManager.CanControl());
        Assert.False(PlayerStatusManager.GoingThroughDoor);
        Assert.False(icon.activeSelf);
        Run(1.5f);
        Assert.Equal(0f, screen.color.a, 3);
        Assert.False(a.GetComponent<Collider>().isTrigger || b.GetComponent<Collider>().isTrigger); // both doors closed solid
        Near(new Vector3(29.5f, 4, 1.5f), cam.transform.position, 1f);
        // Back through door B with E (key up).
        player.transform.position = new Vector3(40, 0, 1);
        Run(0.04f);
        // E works as a door key here; it is released a frame after being pressed.
        Host.SetKey(KeyCode.E, true); Run(0.04f); Host.SetKey(KeyCode.E, false); Run(4f);
        Near(new Vector3(0, 0, 8), player.transform.position);
        Host.SetButton("XButton", true); Host.Step(0.01f); Host.SetButton("XButton", false); Host.Step(0.01f); // a press in a frame with no physics step
        Assert.False(PlayerStatusManager.CanControl());
    }

    [Fact]
    public void J26_TaleHud()
    {
        ItemSystem sys = null; TaleWeaponsScript w = null; Image bot = null; Text text = null; GameObject pick = null;
        Scene(() =>
        {
            w = Add<TaleWeaponsScript>(player);
            // The player gets an extra trigger child tagged "PlayerCollider", separate from the
            // player's solid box.
            Add<BoxCollider>(G("PlayerCollider", default, player, "PlayerCollider"), c => c.isTrigger = true);
            pick = G("BisonPickup", new Vector3(0, 0, 5));
            Add<BoxCollider>(pick, c => c.isTrigger = true); Add<PickupItem>(pick, p => p.item_name = "bison");
            var hud = G("HUD");
            // One image per tale, named after it and coloured. The bottom image takes the current
            // tale's colour, as the green, red and blue checks show.
            foreach (var (n, c) in new[] { ("bird", Color.blue), ("bison", Color.green), ("fox", Color.red) }) Img(n, hud).color = c;
            // "orig" at screen (100, 50) is the slot the picked-up icon slides to.
            Img("orig", hud).transform.position = new Vector3(100, 50, 0);
            bot = Img("bot", hud);
            text = Txt("CurrentItemText", hud);
            sys = Add<ItemSystem>(hud); Add<ItemToUI>(hud);
        });
        Image I(string n) => sys.ItemsUIDictionary[n].GetComponent<Image>();
        // The pickup's screen position before the camera moves, used as the slide's start.
        var start = cam.GetComponent<Camera>().WorldToScreenPoint(new Vector3(0, 0, 5));
        player.transform.position = new Vector3(0, 0, 4.5f); // walks into the pickup
        Host.Step(0.02f);
        // Walking into the pickup destroys it within one step and makes bison the current tale.
        Assert.True(pick == null);
        Assert.Equal(("bison", "Current Tale: bison"), (sys.currentItem, text.text));
        Assert.Equal(Color.green, bot.color);
        Assert.Equal((false, false, true), (w.FoxEnabled, w.OwlEnabled, w.BisonEnabled));
        // Only the current tale's icon is opaque; the others have alpha 0.
        Assert.Equal(new[] { 0f, 1f, 0f }, new[] { "bird", "bison", "fox" }.Select(n => I(n).color.a));
        Host.Step(0.1f); // the icon slides from the pickup's place on screen to its slot
        Near(Vector3.Lerp(start, new Vector3(100, 50, 0), 0.396f), I("bison").transform.position, 10); // the camera follows the player a little meanwhile
        Run(0.4f);
        Near(new Vector3(100, 50, 0), I("bison").transform.position);
        sys.PickUpItemFunction("fox");
        Assert.Equal(Color.red, bot.color);
        sys.PickUpItemFunction("bird");
        Assert.Equal(Color.blue, bot.color);
        Assert.Equal((false, true), (w.FoxEnabled, w.OwlEnabled));
        Assert.Equal(new[] { 1f, 0f }, new[] { "bird", "fox" }.Select(n => I(n).color.a));
        // Clearing empties currentItem, resets the label to "Empty" and hides every icon.
        sys.DisableAllItems();
        Assert.Equal(("", "Current Tale: Empty", 0f), (sys.currentItem, text.text, I("bird").color.a));
        // An unknown tale name has no HUD entry: the indexer throws, as the class says.
        Assert.Throws<KeyNotFoundException>(() => sys.PickUpItemFunction("rat"));
    }

    [Fact]
    public void J27_CameraModes()
    {
        RailObjBehavior r1 = null, r2 = null; Transform lockT = null;
        Scene(() =>
        {
            lockT = G("LockPt", new Vector3(-6, 8, 20)).transform;
            // A BoxCollider's default size is 1, so this lock zone covers z from 19.5 to 20.5. The
            // walk below lands the player at z = 20 inside it.
            Add<CamLockSetter>(G("LockZone", new Vector3(0, 0, 20)), s => s.LockPoint = new CameraLockPoint { LockPoint = lockT, TravelDur = 0.5f }).gameObject.AddComponent<BoxCollider>().isTrigger = true;
            // This zone at z = 30 has inTransHall false, and reaching it returns the camera to
            // free follow.
            Add<CamLockSetter>(G("FreeZone", new Vector3(0, 0, 30)), s => s.inTransHall = false).gameObject.AddComponent<BoxCollider>().isTrigger = true;
            Transform P(float x, float y, float z) => G("rp", new Vector3(x, y, z)).transform;
            // Rail1 runs along z from 0 to 10 at x = -10 and hands over to Rail2 after its own
            // travel. Rail2 climbs from y = 5 to y = 9.
            r1 = Add<RailObjBehavior>(G("Rail1"), r => { r.railOne = P(-10, 5, 0); r.railTwo = P(-10, 5, 10); r.lookObj = player.transform; r.newRailTime = 0.3f; });
            r2 = Add<RailObjBehavior>(G("Rail2"), r => { r.railOne = P(-20, 5, 0); r.railTwo = P(-20, 9, 0); r.lookObj = player.transform; r.railSpeed = 0.5f; });
            r1.nextRail = r2;
        });
        // The player moves in 2-unit jumps with half a second between, so the camera follow has
        // time to catch up at each stop.
        for (int z = 2; z <= 16; z += 2) { player.transform.position = new Vector3(0, 0, z); Run(0.5f); }
        Near(new Vector3(-10.5f, 4, 13), cam.transform.position, 1f);
        // Side-on follow holds the camera at euler (15, 90, 0).
        Assert.Equal(new Vector3(15, 90, 0), cam.transform.eulerAngles);
        for (int z = 18; z <= 22; z += 2) { player.transform.position = new Vector3(0, 0, z); Run(0.5f); }
        Near(lockT.position, cam.transform.position);
        for (int z = 24; z <= 32; z += 2) { player.transform.position = new Vector3(0, 0, z); Run(0.5f); }
        Run(2f);
        Near(new Vector3(-10.5f, 4, 31), cam.transform.position, 1.5f);
        // Starting a rail snaps the camera to railOne at once and brings the bars in.
        camLogic.StartEndFollowLine(true, r1);
        Assert.Equal(new Vector3(-10, 5, 0), cam.transform.position);
        Run(0.5f);
        // After half a second the camera is near the middle of Rail1, around z = 5.
        Near(new Vector3(-10, 5, 5), cam.transform.position, 0.3f);
        Assert.Equal(new Vector3(0, 500, 0), top.transform.localPosition);
        Run(0.8f);
        Assert.True(Logged("RailCam transitioning to Rail2"));
        Run(2.2f);
        Near(new Vector3(-20, 9, 0), cam.transform.position);
        // Ending the rail sets the rotation to (0, 90, 0) at once. The bars take about half a
        // second to go out.
        camLogic.StartEndFollowLine(false);
        Near(new Vector3(0, 90, 0), cam.transform.eulerAngles);
        Run(0.6f);
        Assert.Equal(new Vector3(0, 600, 0), top.transform.localPosition);
        var ev = new List<string>();
        UnityEvent E(string n) => Ev(() => ev.Add(n));
        var p2 = new CutsceneCamPoint(new Vector3(0, 10, 0), 0.5f, new Vector3(30, 0, 0), 0.5f, null) { TravelStartedEvent = E("t2"), DestinationReachedEvent = E("d2") };
        // p1 chains to p2. Each point fires its travel event and then its arrival event, so the
        // recorded order is t1, d1, t2, d2.
        var p1 = new CutsceneCamPoint(new Vector3(-5, 2, 5), 1f, new Vector3(0, 90, 0), 0.4f, p2) { TravelStartedEvent = E("t1"), DestinationReachedEvent = E("d1") };
        camLogic.SetCutscenePoint(p1);
        Run(1.1f);
        Assert.Equal(new[] { "t1", "d1" }, ev);
        Near(new Vector3(-5, 2, 5), cam.transform.position);
        Run(1.2f);
        Assert.Equal(new[] { "t1", "d1", "t2", "d2" }, ev);
        Near(new Vector3(0, 10, 0), cam.transform.position);
        Run(1f);
        Assert.Equal(new Vector3(15, 90, 0), cam.transform.eulerAngles);
        // Fades the black box fully in over the second, so its alpha reads 1 afterwards.
        camLogic.StartCoroutine(camLogic.FadeCam(1f, 1f, false));
        Run(1.2f);
        Assert.Equal(1f, camLogic.blackBox.color.a, 2);
        // A lock zone entered at once still locks; a cutscene it cut short leaves the next one its whole travel.
        var p3 = new CutsceneCamPoint(new Vector3(0, 20, 0), 1f, Vector3.zero, 0f, null) { TravelStartedEvent = E("t3"), DestinationReachedEvent = E("d3") };
        camLogic.SetCutscenePoint(p3);
        Run(0.5f);
        // The zone is created around the player, who is therefore already inside it when it
        // appears.
        Add<CamLockSetter>(G("NewZone", player.transform.position), s => s.LockPoint = new CameraLockPoint { LockPoint = lockT, TravelDur = 0.1f }).gameObject.AddComponent<BoxCollider>().isTrigger = true;
        Run(0.2f);
        Near(lockT.position, cam.transform.position);
        // Restarting p3 after the lock interrupted it: a tenth of a second later the camera is
        // still near the lock point.
        camLogic.SetCutscenePoint(p3);
        Run(0.1f);
        Near(lockT.position, cam.transform.position, 1f);
    }

    [Fact]
    public void J28_CameraShake()
    {
        CameraShake sh = null; CamShakeEventLogic ev = null; ScreenShake ss = null;
        Scene(() =>
        {
            Add<AudioSource>(cam);
            // Two rumble clips. A big shake plays one, as the Sounds.Played check shows.
            sh = Add<CameraShake>(cam, c => { c.RumbleSound.Add(new AudioClip("RumbleA", 0.2f)); c.RumbleSound.Add(new AudioClip("RumbleB", 0.2f)); });
            ev = Add<CamShakeEventLogic>(cam);
            ss = Add<ScreenShake>(player);
        });
        Run(2f);
        var home = cam.transform.position;
        // Steps frame by frame and returns the largest distance the camera reached from its rest
        // position.
        float Shake(int frames) { float m = 0; for (int k = 0; k < frames; k++) { Host.Step(); m = Math.Max(m, (cam.transform.position - home).magnitude); } return m; }
        ev.ShakeCamBigForXSeconds(0.5f);
        // A big shake peaks between 0.2 and 0.87 units from rest, ends back at rest, and leaves
        // Magnitude at 2.
        Assert.InRange(Shake(40), 0.2f, 0.5f * 1.74f);
        Near(home, cam.transform.position);
        Assert.Equal(2f, sh.Magnitude);
        Assert.Contains(Sounds.Played, s => s.StartsWith("Rumble"));
        ev.ShakeCamSmallForXSeconds(0.3f);
        // A small shake moves far less, between 0.001 and about 0.026.
        Assert.InRange(Shake(30), 0.001f, 0.015f * 1.74f);
        Near(home, cam.transform.position);
        sh.ShakeStart(0.3f); Host.Step(); sh.ShakeStart(0.3f);          // a shake asked for during one rests where it did
        Shake(30);
        Near(home, cam.transform.position);
        // A creature's hit shakes through the player's ScreenShake: the camera follow pauses under "ScreenShake" and resumes after.
        ss.Shake(0.2f, 0.5f);
        Assert.False(PlayerStatusManager.CanCamera());
        Assert.True(Shake(20) > 0.05f);
        Run(0.3f);
        Assert.True(PlayerStatusManager.CanCamera());
        Assert.False(ss.is_shaking);
        Run(2f);
        Near(home, cam.transform.position, 0.2f);
        sh.RumbleSound.Clear(); sh.ShakeStart(0.3f);                    // no rumble clips: a silent shake
        Assert.True(Shake(20) > 0.5f);
    }

    // The rules under J22-J28: guards, wrap ends, refusals, hand-overs.
    [Fact]
    public void Inventory_WrapEndsAndSpawnRefusals()
    {
        // Key is 4 units from the origin and in range; Gem at x = 40 is out of range. The crate at
        // z = 3 sits where a left-facing spawn would go.
        Scene(() => { var far = Solution(new Vector3(90, 0, 90), Ev()); Holder("Key", new Vector3(4, 0, 0), far); Holder("Gem", new Vector3(40, 0, 0), far); Add<BoxCollider>(G("Crate", new Vector3(0, 0, 3))); });
        // Empty: bumpers and B do nothing.
        foreach (var b in new[] { "RButton", "LButton", "BButton" }) Press(b);
        // With an empty inventory, none of these presses sets a sprite or spawns a cube.
        Assert.Equal((null, null, null, 0), (Sel, Prev, Next, Cubes.Length));
        Press("XButton");
        // One item: both wraps show the default icon either side.
        Press("RButton");
        Assert.Equal(("Key", "none", "none"), (Sel, Prev, Next));
        // The sprites are cleared first, so the next check shows LButton itself sets "none" on
        // both sides.
        ui.PrevIcon.sprite = ui.NextIcon.sprite = null;
        Press("LButton");
        Assert.Equal(("Key", "none", "none"), (Sel, Prev, Next));
        // B refused by a crate in front (facing Left is +z), then off the stage (no floor); control comes back.
        PlayerAnimationLogic.CurrentFacing = PaigeFacing.Left;
        Press("BButton");
        Assert.True(PlayerStatusManager.CanControl());
        // z = 150 is past the floor's edge at 100, so there is no floor ahead and the spawn is
        // refused.
        player.transform.position = new Vector3(0, 0, 150); Host.Step();
        Press("BButton");
        Assert.Equal((0, true), (Cubes.Length, PlayerStatusManager.CanControl()));
        // Two items, no wrap: the end stepped onto shows the default beyond it.
        player.transform.position = new Vector3(40, 0, 0); Host.Step();
        Press("XButton");
        Press("LButton");
        Assert.Equal(("Key", "none", "Gem"), (Sel, Prev, Next));
        Press("RButton");
        Assert.Equal(("Gem", "Key", "none"), (Sel, Prev, Next));
        TestKit.NoErrors();
    }

    [Fact]
    public void Puzzle_OwnSolutionOnlyCheckedOnce()
    {
        int near = 0, far = 0; SolutionObject farSol = null;
        Scene(() =>
        {
            var nearSol = Solution(new Vector3(0, 0, -3), Ev(() => near++));
            farSol = Solution(new Vector3(90, 0, 90), Ev(() => far++));
            // Gem at (2, 0, 0) and Orb at (0, 0, 2) are both 2 units away, so one X picks up both.
            Holder("Gem", new Vector3(2, 0, 0), farSol);
            // No solution given: SolutionObj is the fallback.
            Holder("Orb", new Vector3(0, 0, 2), null).ItemHeld.SolutionObj = nearSol;
        });
        Press("XButton");
        // The wrong item on the pedestal fails; moved onto its own after the check, it is not checked again.
        Press("LButton");
        // The selected Gem is spawned 3 units ahead, on the pedestal at (0, 0, -3) that is Orb's
        // solution, so the check fails.
        Press("BButton");
        Run(1.1f);
        var cube = Assert.Single(Cubes);
        Assert.Equal("fail", cube.GetComponent<Renderer>().material.name.Split(" ")[0]);
        // The failed cube is moved onto its own pedestal after the check. Neither event fires, and
        // the cube stays unsolved.
        cube.transform.position = farSol.transform.position;
        Run(0.3f);
        // Both items remain; the failed cube does not consume its item.
        Assert.Equal((0, 0, false, 2), (near, far, cube.Solved, Inv.Count));
        Run(1.3f);
        Assert.Empty(Cubes);
        // RButton goes back to Orb. Placing it on its own pedestal fires near once and removes Orb
        // from the inventory.
        Press("RButton");
        Press("BButton");
        Run(1.1f);
        Assert.Equal((1, 0), (near, far));
        Assert.Equal(new[] { "Gem" }, Inv.Select(i => i.Name));
    }

    [Fact]
    public void Cutscene_ViewedSkippedAndStaleTimerCancelled()
    {
        CutscenePerformer perf = null; Text shown = null; InteractionLogic il = null;
        Scene(() =>
        {
            var npc = G("Owl", new Vector3(0, 0, 6));
            shown = Txt("NpcText", npc);
            var txt = Add<InteractTextBehavior>(npc, t => t.interactText = shown);
            // Two cutscenes with the same events. The first is already viewed, the second is not.
            perf = Add<CutscenePerformer>(npc, c => { foreach (var v in new[] { true, false }) c.cutScenes.Add(new Cutscene { cutSceneName = "C", firstEvent = "Hi", lastEvent = "Bye", wasViewed = v }); });
            il = Add<InteractionLogic>(npc, l =>
            {
                // "Hi" passes after 0.1 s, leaving a 1 s timer; "Wait" never completes.
                l.InteractionList.Add(new Interaction { InteractionName = "Hi", InteractionEvent = Ev(() => txt.NewTextMessage("Hi"), () => perf.CompleteEvent(0.1f), () => perf.CompleteEvent(1f)) });
                foreach (var n in new[] { "Wait", "Bye" }) l.InteractionList.Add(new Interaction { InteractionName = n, InteractionEvent = Ev(() => txt.NewTextMessage(n)) });
            });
        });
        // X with no cutscene leaves the text; a viewed cutscene is skipped.
        il.Perform("Wait");
        // No cutscene is running, so X does not hide the "Wait" text.
        Press("XButton");
        Assert.True(shown.enabled);
        // The first start is skipped because that cutscene was viewed; control stays with the
        // player.
        perf.CutsceneStart();
        Assert.Equal((false, true), (perf.cutSceneActive, PlayerStatusManager.CanControl()));
        // The second start runs the unviewed cutscene and shows "Hi".
        perf.CutsceneStart();
        Assert.Equal("Hi", shown.text);
        // Hi's 0.1 s completion has passed, so X moves on to "Wait".
        Run(0.3f);
        Press("XButton");
        Assert.Equal("Wait", shown.text);
        // The next event cancels the stale 1 s timer: X only ends the text, it does not move on.
        Run(1.5f);
        Press("XButton");
        Assert.Equal(("Wait", false, true, false), (shown.text, shown.enabled, perf.cutSceneActive, PlayerStatusManager.CanControl()));
    }

    [Fact]
    public void Doors_RefusedIconHandOverLockKept()
    {
        TransitionLogic a = null; Transform lockT = null;
        Scene(() =>
        {
            a = Door("DoorA", new Vector3(0, 2, 10), new Vector3(0, 0, 8));
            var b = Door("DoorB", new Vector3(40, 2, 0), new Vector3(40, 0, 3));
            a.ConnectedDoor = b.gameObject; b.ConnectedDoor = a.gameObject;
            // The holder is 2.5 units from the door spot and 1 from z = 5, so it is in range in
            // both places.
            Holder("Key", new Vector3(0, 0, 6), Solution(new Vector3(90, 0, 90), Ev()));
            lockT = G("Lock", new Vector3(-5, 10, 10)).transform;
        });
        // The camera is locked before the walk, to show that DoorA keeps the lock when
        // DisableCamLockOnEnter is off.
        camLogic.SetLockCam(new CameraLockPoint { LockPoint = lockT, TravelDur = 0.2f });
        // Out of range: X is ignored.
        Press("XButton");
        // The player at the origin is outside DoorA's zone, which covers z from 8 to 12.
        Assert.True(PlayerStatusManager.CanControl());
        // In door zone and holder range the holder's icon wins; leaving the zone does not hide it.
        player.transform.position = new Vector3(0, 0, 8.5f);
        Run(0.04f);
        Assert.Equal("interact", icon.GetComponent<SpriteRenderer>().sprite.name);
        // At z = 5 the player is outside the door zone but still near the holder, so the icon
        // stays shown.
        player.transform.position = new Vector3(0, 0, 5);
        Run(0.04f);
        Assert.True(icon.activeSelf);
        // Refused while another door's walk holds GoingThroughDoor.
        player.transform.position = new Vector3(0, 0, 8.5f);
        Run(0.04f);
        PlayerStatusManager.GoingThroughDoor = true;
        Press("XButton");
        Assert.True(PlayerStatusManager.CanControl());
        PlayerStatusManager.GoingThroughDoor = false;
        // OpenDoor alone fades but moves no one.
        a.OpenDoor();
        Run(1.2f);
        // The screen reaches full black, but GoingThroughDoor stays false and the player is not
        // moved.
        Assert.Equal((1f, false), (player.GetComponent<RespawnCodeNet>().RespawnScreen.color.a, PlayerStatusManager.GoingThroughDoor));
        // Without DisableCamLockOnEnter the camera lock stays.
        Press("XButton");
        // A full walk through A then lands the player at DoorB's exit point.
        Run(3f);
        Near(new Vector3(40, 0, 3), player.transform.position);
        Near(lockT.position, cam.transform.position);
        Assert.False(Logged("We have ended the lock"));
    }

    [Fact]
    public void Camera_LockHandOverCutsceneAndRelease()
    {
        Transform la = null, lb = null;
        // LockB has both a different position and a rotation, so the hand-over can be checked for
        // both.
        Scene(() => { la = G("LockA", new Vector3(-8, 6, 0)).transform; lb = G("LockB", new Vector3(-8, 10, 8)).transform; lb.rotation = Quaternion.Euler(20, 45, 0); });
        camLogic.SetLockCam(new CameraLockPoint { LockPoint = la, TravelDur = 0.5f });
        Run(1f);
        // A null lock point is ignored: still locked, the walk does not pull the camera.
        camLogic.SetLockCam(null);
        player.transform.position = new Vector3(0, 0, 10);
        Run(1f);
        Near(la.position, cam.transform.position);
        // Hand-over starts where the camera is.
        camLogic.SetLockCam(new CameraLockPoint { LockPoint = lb, TravelDur = 1f });
        Run(0.5f);
        // Halfway through the 1 s travel, the camera is near the midpoint of (-8, 6, 0) and (-8,
        // 10, 8), which is (-8, 8, 4).
        Near((la.position + lb.position) / 2, cam.transform.position, 0.3f);
        Run(0.6f);
        Near(lb.position, cam.transform.position);
        Assert.Equal(lb.rotation, cam.transform.rotation);
        // Released: side-on follow again.
        camLogic.DisableLockCam();
        Run(4f);
        // Released from the lock, the camera returns to side-on follow of the player at z = 10.
        Assert.Equal(new Vector3(15, 90, 0), cam.transform.eulerAngles);
        Near(new Vector3(-10.5f, 4, 10), cam.transform.position, 1.5f);
        // A shot of negative length holds against the follow; a new lock ends it.
        camLogic.SetCutscenePoint(new CutsceneCamPoint(new Vector3(5, 5, 5), 0.2f, Vector3.zero, -1f, null) { TravelStartedEvent = Ev(), DestinationReachedEvent = Ev() });
        Run(2f);
        Near(new Vector3(5, 5, 5), cam.transform.position);
        // A new lock replaces the held shot and pulls the camera to LockA within a second.
        camLogic.SetLockCam(new CameraLockPoint { LockPoint = la, TravelDur = 0.5f });
        Run(1f);
        Near(la.position, cam.transform.position);
        TestKit.NoErrors();
    }

    [Fact]
    public void Shake_ReturnsAndCancels()
    {
        CameraShake sh = null; ScreenShake ss = null;
        Scene(() => { sh = Add<CameraShake>(cam); ss = Add<ScreenShake>(player); });
        // Follow is off, so only the shake moves the camera and its rest position stays fixed.
        camLogic.enabled = false;
        var home = cam.transform.position;
        // A shake returns the camera to rest; a zero-length big one moves nothing, Magnitude restored.
        sh.ShakeStart(0.3f);
        // Half a second after a 0.3 s shake, the camera is back within 0.0001 of rest.
        Run(0.5f);
        Near(home, cam.transform.position, 1e-4f);
        // A zero-length big shake leaves the camera at rest and Magnitude at 2.
        sh.BigShakeStart(0f);
        Run(0.1f);
        Assert.Equal((home, 2f), (cam.transform.position, sh.Magnitude));
        // ScreenShake: the first end cancels a second shake too; zero magnitude only holds the camera.
        ss.Shake(0.3f, 0.2f);
        Run(0.1f);
        // A second shake starts while the first is running. The first one's end, about 0.3 s in,
        // stops both.
        ss.Shake(0.3f, 0.5f);
        Run(0.15f);
        var stop = cam.transform.position;
        // Shaking has stopped and camera control is back, before the second shake's own time is
        // up.
        Assert.Equal((false, true), (ss.is_shaking, PlayerStatusManager.CanCamera()));
        Run(0.6f);
        // Nothing moves the camera afterwards: it stays where the shake stopped.
        Assert.Equal(stop, cam.transform.position);
        // A zero-magnitude shake moves nothing but still holds camera control until its 0.2 s end.
        ss.Shake(0f, 0.2f);
        Run(0.1f);
        Assert.Equal((stop, false), (cam.transform.position, PlayerStatusManager.CanCamera()));
        Run(0.2f);
        Assert.True(PlayerStatusManager.CanCamera());
    }
}
