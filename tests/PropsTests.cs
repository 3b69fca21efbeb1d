/*
 * Scene tests for props: material group swaps, ambient motion, lifetimes, debris, particle zones
 * and sample scripts. Each test calls Host.Reset, builds objects with the small helpers below,
 * then advances time with Host.Step or Host.Run and asserts on transforms, materials, particles,
 * sounds and Host.Logs. Host.Run plays many frames; Host.Step plays one.
 */
using System.Linq;
using ProBuilder2.Common;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J52-J55: material swaps, ambient motion, lifetimes and debris, and the samples, on the stand-in.
public class PropsTests
{
    /// <summary>
    /// Makes a tagged object at (x, y, 0); every prop in these tests lies on the z = 0 plane.
    /// </summary>
    static GameObject Go(string n, float x = 0, float y = 0, string tag = "Untagged") { var g = new GameObject(n) { tag = tag }; g.transform.position = new Vector3(x, y, 0); return g; }
    /// <summary>
    /// Names the material so tests can match it by name after Unity appends " (Instance)" to
    /// per-renderer copies.
    /// </summary>
    static Material Mat(string n) => new Material(Shader.Find("Standard")) { name = n };
    static BoxCollider Box(GameObject g, bool trigger) { var b = g.AddComponent<BoxCollider>(); b.isTrigger = trigger; return b; }
    // A body sliding along x (no gravity) into the triggers ahead of it.
    static Rigidbody Mover(string n, string tag, float x, float vx) { var g = Go(n, x, 0, tag); Box(g, false); var rb = g.AddComponent<Rigidbody>(); rb.useGravity = false; rb.velocity = new Vector3(vx, 0, 0); return rb; }
    /// <summary>
    /// Vectors count as equal when their difference is shorter than 1e-3; on failure the message
    /// shows both values.
    /// </summary>
    static void Near(Vector3 a, Vector3 b) => Assert.True((a - b).magnitude < 1e-3f, a + " vs " + b);
    /// <summary>
    /// Adds a child object named "Parts" carrying the particle system. Passing false to SetParent
    /// gives it a zero local offset, so it sits at the parent's position. GetChild(0) on the parent
    /// later finds this child.
    /// </summary>
    static ParticleSystem Parts(GameObject parent) { var g = new GameObject("Parts"); g.transform.SetParent(parent.transform, false); return g.AddComponent<ParticleSystem>(); }

    [Fact]
    public void J52_MaterialSwaps()
    {
        // The manager's change list is static and outlives Reset, so it is emptied by hand before
        // props register.
        Host.Reset(); MaterialChangeManager.ChangeList.Clear(); // Reset destroys without OnDestroy
        var off = Mat("Off");
        // Each prop gets the same OffMat; a group switched off replaces every slot of the renderer
        // with it.
        MeshRenderer Prop(string n, ChangeGroup[] gs, params Material[] ms)
        {
            var g = Go(n); var r = g.AddComponent<MeshRenderer>(); r.materials = ms;
            var i = g.AddComponent<MaterialChangerInfo>(); i.OffMat = off; i.ChangeGroups.AddRange(gs); return r;
        }
        // A trigger box at x that sets each listed group on (true) or off (false) when the player
        // passes through.
        void Swap(float x, params (ChangeGroup, bool)[] s)
        {
            var t = Go("Swap" + x, x); Box(t, true);
            t.AddComponent<MaterialChangeOnPlayerCollision>().MatStates.AddRange(s.Select(p => new MatStateInfo { GroupToChange = p.Item1, MatSate = p.Item2 }));
        }
        // Reading renderer.materials yields copies named "<name> (Instance)". The suffix is
        // stripped so the expected lists stay short.
        string Names(Renderer r) => string.Join(",", r.materials.Select(m => m.name.Replace(" (Instance)", "")));
        var a = Prop("A", new[] { ChangeGroup.A }, Mat("Wood"), Mat("Stone"));
        var b = Prop("B", new[] { ChangeGroup.B }, Mat("Glass"));
        var ab = Prop("AB", new[] { ChangeGroup.A, ChangeGroup.B }, Mat("Moss"));
        Swap(5, (ChangeGroup.A, false));
        Swap(10, (ChangeGroup.A, true), (ChangeGroup.B, false));
        // The crate starts at x 3 with speed 5, so after one second it reaches x 8 and crosses the
        // trigger at 5. Its tag is not Player, so nothing changes.
        Mover("Crate", "Untagged", 3, 5);                 // not the player: no swap
        Host.Run(1f);
        Assert.Equal("Wood,Stone", Names(a)); Assert.Equal("Moss", Names(ab));
        // The player starts at 0 with speed 5. After 1.2 s she is at x 6, past the first trigger
        // only, so group A is off: both of A's slots and AB's one slot show Off, and B is
        // untouched.
        Mover("Player", "Player", 0, 5);
        Host.Run(1.2f);
        Assert.Equal("Off,Off", Names(a)); Assert.Equal("Glass", Names(b)); Assert.Equal("Off", Names(ab));
        // One more second takes her to x 11, past the second trigger: A turns back on and B turns
        // off.
        Host.Run(1f);
        Assert.Equal("Wood,Stone", Names(a)); Assert.Equal("Off", Names(b)); Assert.Equal("Off", Names(ab)); // B's later entry wins for AB
    }

    [Fact]
    public void MaterialSwapSkipsDisabledTriggerAndGoneProps()
    {
        Host.Reset(); MaterialChangeManager.ChangeList.Clear();
        var g = Go("Prop"); var r = g.AddComponent<MeshRenderer>(); r.materials = new[] { Mat("Wood") };
        var info = g.AddComponent<MaterialChangerInfo>(); info.OffMat = Mat("Off"); info.ChangeGroups.Add(ChangeGroup.B);
        var t = Go("Swap", 3); Box(t, true); var sw = t.AddComponent<MaterialChangeOnPlayerCollision>();
        // The switch is disabled before any frame runs, so the player's crossing must not apply
        // it.
        sw.MatStates.Add(new MatStateInfo { GroupToChange = ChangeGroup.B, MatSate = false }); sw.enabled = false;
        Mover("Player", "Player", 0, 5); Host.Run(1f);
        Assert.StartsWith("Wood", r.material.name);       // the disabled swap is ignored
        // This second prop sets no OffMat. It registers on the first step and is destroyed before
        // the second.
        var g2 = Go("Doomed"); g2.AddComponent<MeshRenderer>().materials = new[] { Mat("Tin") };
        g2.AddComponent<MaterialChangerInfo>().ChangeGroups.Add(ChangeGroup.B);
        Host.Step(); Object.Destroy(g2); Host.Step();
        // Switching B off directly must reach the surviving prop, skip the destroyed one and log
        // no error.
        MaterialChangeManager.ChangeGroupMat(ChangeGroup.B, false);
        Assert.Equal("Off (Instance)", r.material.name);
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR"));
    }

    [Fact]
    public void J53_AmbientMotion()
    {
        Host.Reset();
        // Bobbing is scheduled for 0.5 s, so the check at 0.4 s still sees the starting height of
        // 5.
        var owl = Go("Owl", 0, 5).AddComponent<Bob>(); owl.TurnOnBobbingAfterTime(0.5f);
        var coin = Go("Coin", 2, 1).AddComponent<SpinBob>();
        var clouds = new GameObject[6];
        for (int i = 0; i < 6; i++) { clouds[i] = Host.Prefab("Cloud" + i); clouds[i].AddComponent<cloudmovement>(); }
        // The emitter spawns clones of these six prefabs and passes on its speed; timeToErase is
        // the lifetime the clones are given.
        var em = Go("Sky", 0, 20).AddComponent<cloudemitter>(); em.ar = clouds; em.speed = 0.1f; em.timeToErase = 1f;
        var water = Go("Water").AddComponent<MeshRenderer>(); water.gameObject.AddComponent<AnimateTexture>().speedoftexturemovementfactor = 0.5f;
        var rune = Go("Rune").AddComponent<MeshRenderer>(); var glow = rune.gameObject.AddComponent<emissive_glow_change>();
        (glow.baseColor, glow.finalColor, glow.speed) = (Color.black, Color.red, 1f);
        var text = Go("Title").AddComponent<Text>(); text.gameObject.AddComponent<changecolortext>();
        Go("Paige", 5).AddComponent<PlayerStaticFuntions>();
        var tree = Go("Tree", 3).AddComponent<MeshRenderer>(); tree.gameObject.AddComponent<SortingLayerChangeLogic>();

        Host.Run(0.4f);
        Assert.Equal(5f, owl.transform.position.y);          // not bobbing yet
        Assert.Equal(Color.green, text.color); Assert.Equal(10, tree.sortingOrder);
        // The offset grows by time × factor on x and its negative on y: 0.4 × 0.5 gives (0.2,
        // -0.2).
        Near(new Vector2(0.2f, -0.2f), water.material.mainTextureOffset);
        // With speed 1 the red emission channel follows (sin(2πt) + 1) / 2 at the current
        // Time.time, from black to red.
        Assert.Equal((System.Math.Sin(Time.time * 2 * System.Math.PI) + 1) / 2, rune.material.GetColor("_EmissionColor").r, 3);
        Assert.Equal(0, Object.FindObjectsOfType<cloudmovement>().Length);
        // After 0.55 s bobbing has begun near the owl's own height of 5 rather than jumping to
        // another point.
        Host.Run(0.15f); Assert.InRange(owl.transform.position.y, 5f, 5.3f); // bobbing starts from its height
        // With Paige at x 5 the tree at x 3 had sorting order 10. Moving her to x 1 must bring it
        // to 0 by the end of the loop.
        PlayerStaticFuntions.Self.transform.position = new Vector3(1, 0, 0);
        float lo = 9, hi = 0, clo = 9, chi = 0;
        for (int i = 0; i < 120; i++)
        {
            Host.Step();
            lo = System.Math.Min(lo, owl.transform.position.y); hi = System.Math.Max(hi, owl.transform.position.y);
            clo = System.Math.Min(clo, coin.transform.position.y); chi = System.Math.Max(chi, coin.transform.position.y);
        }
        // The owl swings about ±0.75 around y 5 and the coin about ±0.75 around y 1, so the
        // extremes fall in these narrow windows.
        Assert.InRange(lo, 4.2f, 4.3f); Assert.InRange(hi, 5.7f, 5.8f); Assert.InRange(clo, 0.2f, 0.3f); Assert.InRange(chi, 1.7f, 1.8f);
        // Each spawned cloud is a clone placed behind the plane (negative z) with the emitter's
        // speed. Only one is alive at this point.
        Assert.NotEqual(0f, coin.transform.eulerAngles.y); Assert.Equal(0, tree.sortingOrder);
        var c = Object.FindObjectsOfType<cloudmovement>().Single();
        Assert.EndsWith("(Clone)", c.name); Assert.True(c.transform.position.z < 0); Assert.Equal(0.1f, c.speed);
        // Turning bobbing off freezes the owl where it is; it does not snap back to y 5.
        owl.TurnOffBobbing(); float y = owl.transform.position.y; Host.Run(0.3f); Assert.Equal(y, owl.transform.position.y);

        // A pillar between the camera and the player is see-through while she stands behind it, then fades back.
        var cam = Go("Main Camera", 10, 0, "MainCamera"); cam.AddComponent<Camera>(); cam.AddComponent<Invisible_Behind_Obstacles>();
        // The girl at x 0 and the camera at x 10 put the pillar at x 5 on the line of sight
        // between them.
        var girl = Go("Girl", 0, 0, "Player"); Box(girl, false);
        var pillar = Go("Pillar", 5); Box(pillar, false); var r = pillar.AddComponent<MeshRenderer>(); r.material.color = Color.blue;
        Host.Run(0.5f);
        // While blocked, the pillar switches to the Transparent/Diffuse shader at alpha 0.3.
        Assert.Equal(0.3f, r.material.color.a, 3); Assert.Equal("Transparent/Diffuse", r.material.shader.name);
        girl.transform.position = new Vector3(0, 10, 0);
        Host.Run(0.2f);
        // Once the girl moves out of line, the pillar returns to opaque blue on Standard and the
        // helper component removes itself.
        Assert.Equal(Color.blue, r.material.color); Assert.Equal("Standard", r.material.shader.name); Assert.Null(pillar.GetComponent<TurnTransparentWhen>());
        // The extra Step lets the component's Start run first, so BeTransparent acts on a set-up
        // component.
        var tw = pillar.AddComponent<TurnTransparentWhen>(); Host.Step(); tw.BeTransparent(); // called after its Start
        Assert.Equal("Transparent/Diffuse", r.material.shader.name);
        // Without a blocked line to renew it, the manual transparency fades back to blue within
        // 0.2 s.
        Host.Run(0.2f); Assert.Equal(Color.blue, r.material.color);
    }

    [Fact]
    public void J54_LifetimesAndDebris()
    {
        Host.Reset();
        var spark = Go("Spark").AddComponent<DestroyAfterTime>(); spark.timeToDestroy = 1f;
        // The rock has a Rigidbody and falls past y -2 under gravity. The shelf has none and stays
        // at y 0.
        var rock = Go("Rock", 0, 0); rock.AddComponent<Rigidbody>(); rock.AddComponent<DestroyIfOffWorld>().ybound = -2;
        var shelf = Go("Shelf", 0, 0); shelf.AddComponent<DestroyIfOffWorld>().ybound = -2;
        var pillar = Go("Pillar", 10); Box(pillar, true); pillar.AddComponent<MeshRenderer>();
        var px = pillar.AddComponent<pillarexplode>();
        var ink = Go("Ink"); Parts(ink).loop = false;
        // Debris prefabs get Rigidbodies so the explosion force can push the spawned clones.
        GameObject Debris(string n) { var d = Host.Prefab(n); d.AddComponent<Rigidbody>(); return d; }
        (px.pillarDebris, px.pillarDebris2, px.inkparticl, px.countofdebris, px.timeInBetweenDebris, px.finaltime, px.explosionforce, px.crumblesound)
            = (Debris("Chunk"), Debris("Slab"), ink.transform.GetChild(0).gameObject, 3, 0.2f, 2f, 5f, new AudioClip("crumble", 1));
        var paper = Go("Paper", 20); Box(paper, true); var pp = paper.AddComponent<ParticleSystem>(); paper.AddComponent<paperexplosion>();
        var snow = Go("Snow", 30); Box(snow, true).size = new Vector3(4, 4, 4); var sp = Parts(snow); snow.AddComponent<SnowZone>();
        var floor = Go("InkFloor", 0, -1); var splat = Go("Splat"); var sps = Parts(splat); splat.AddComponent<SetCollisionPlaneForParticles>();
        var blood = Go("Blood_Screen"); var fx = Go("Preview"); var b1 = Parts(fx); var b2 = Parts(fx.transform.GetChild(0).gameObject); fx.AddComponent<EffectPreview>();
        // The fox's tag, Tale, is what sets off the pillar; the player tag alone does not (see
        // ParticleZonesAnswerOnlyTheirTags).
        var tale = Mover("Fox", "Tale", 8, 5);
        // Paige moves at speed 10 from x 17. She reaches the paper at x 20, then the snow box
        // spanning x 28 to 32, and leaves it well before the last checks.
        var paige = Mover("Paige", "Player", 17, 10); Box(Go("Body"), false).transform.SetParent(paige.transform, false); paige.transform.GetChild(0).tag = "PlayerCollider";
        // Once kinematic, the ice keeps its position even though its velocity was set.
        var ice = Mover("Ice", "Untagged", -30, 1); ice.gameObject.AddComponent<ManipulateRigidBody>().TurnOnKinematicAfterTime(0.5f);

        Host.Step();
        // After one step the blood screen starts hidden, and the splat's first collision plane is
        // the InkFloor transform.
        Assert.False(blood.activeSelf); Assert.Same(floor.transform, sps.collision.GetPlane(0));
        Host.Run(0.5f);
        Assert.True(ink.GetComponentInChildren<ParticleSystem>().isPlaying); Assert.Contains("crumble", Sounds.Played);
        Assert.True(pp.isPlaying);
        Host.Run(0.6f);
        // Spark and rock are gone 1.1 s in, past the spark's one-second timer and after the rock's
        // fall.
        Assert.False(spark); Assert.False(rock); Assert.True(shelf);
        Assert.True(sp.isPlaying);                       // Paige is in the snow
        Assert.True(ice.isKinematic); float iceX = ice.transform.position.x; Host.Step(); Assert.Equal(iceX, ice.transform.position.x);
        var bits = Object.FindObjectsOfType<Rigidbody>().Where(rb => rb.name.EndsWith("(Clone)")).ToArray();
        // Four debris clones exist and all fly in −x, away from the fox that came from that side.
        Assert.Equal(4, bits.Length); Assert.All(bits, d => Assert.True(d.velocity.x <= 0));
        // The pillar's alpha sits partway through its fade; after finaltime of 2 s the pillar
        // itself is destroyed.
        Assert.InRange(pillar.GetComponent<Renderer>().material.color.a, 0.6f, 0.8f); // fades only while debris comes
        Host.Run(1.2f);
        Assert.False(pillar); Assert.False(sp.isPlaying);   // Paige has left the snow

        // Backspace starts both preview systems, the one on the object and the one on its child.
        Host.SetKey(KeyCode.Backspace, true); Host.Step();
        Assert.True(b1.isPlaying && b2.isPlaying);
        Host.SetKey(KeyCode.Backslash, true); Host.Step(); Assert.True(blood.activeSelf);
        // The key is released and pressed again, so the second press toggles the blood screen back
        // off.
        Host.SetKey(KeyCode.Backslash, false); Host.Step(); Host.SetKey(KeyCode.Backslash, true); Host.Step(); Assert.False(blood.activeSelf);
        // A particle collision message makes this component log "g".
        Go("Blot").AddComponent<particlemessagetest>().SendMessage("OnParticleCollision", splat);
        Assert.Contains("LOG: g", Host.Logs);
    }

    [Fact]
    public void ParticleZonesAnswerOnlyTheirTags()
    {
        Host.Reset();
        var paper = Go("Paper", 5); Box(paper, true); var pp = paper.AddComponent<ParticleSystem>(); paper.AddComponent<paperexplosion>();
        var snow = Go("Snow", 5); var sp = Parts(snow); snow.AddComponent<SnowZone>();
        var splat = Go("Splat"); var sps = Parts(splat); splat.AddComponent<SetCollisionPlaneForParticles>();
        var pillar = Go("Pillar", 5); Box(pillar, true); pillar.AddComponent<pillarexplode>();
        // No Tale object exists, so the pillar survives. No InkFloor exists, so the collision
        // plane stays unset.
        Mover("Paige", "Player", 0, 5);                  // tagged Player, not PlayerCollider; the snow zone has no trigger box
        Host.Run(2f);
        Assert.False(pp.isPlaying); Assert.False(sp.isPlaying); Assert.Null(sps.collision.GetPlane(0)); Assert.True(pillar);
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR"));
    }

    [Fact]
    public void J55_Samples()
    {
        Host.Reset();
        var cam = Go("Main Camera", 0, 0, "MainCamera"); cam.AddComponent<Camera>();
        // The marker's first step builds one ProBuilder plane and moves the main camera to (25,
        // 40, 0).
        var marker = Go("Marker").AddComponent<HighlightNearestFace>();
        Host.Step();
        Assert.Equal(new Vector3(25, 40, 0), cam.transform.position);
        var plane = Object.FindObjectsOfType<pb_Object>().Single();
        int Blue() => plane.colors.Count(c => c == Color.blue);
        // Exactly one face's four vertices are blue at a time.
        Assert.Equal(4, Blue());
        var p = plane.transform.InverseTransformPoint(marker.transform.position);
        // Picks the face whose centroid, the mean of its four distinct vertices in plane-local
        // space, is closest to the marker. That face must be the blue one.
        var near = plane.faces.OrderBy(f => Vector3.Distance(p, f.distinctIndices.Aggregate(Vector3.zero, (s, i) => s + plane.vertices[i]) / 4)).First();
        Assert.All(near.distinctIndices, i => Assert.Equal(Color.blue, plane.colors[i]));
        var first = marker.transform.position; Host.Run(5f);
        Assert.NotEqual(first, marker.transform.position); Assert.Equal(4, Blue());
        // Two steps pass after the destroy before the component reports its missing target.
        Object.Destroy(plane.gameObject); Host.Step(); Host.Step();
        Assert.Contains("WARNING: Missing the ProBuilder Mesh target!", Host.Logs);

        new GameObject("Hue").AddComponent<ProBuilder2.Examples.HueCube>(); Host.Step();
        var cube = Object.FindObjectsOfType<pb_Object>().Single();
        // The cube's 24 vertices fall into 8 shared corners. Each corner has one color, and the 8
        // corners all differ.
        Assert.Equal(8, cube.sharedIndices.Length);
        Assert.All(cube.sharedIndices, s => Assert.Single(s.array.Select(i => cube.colors[i]).Distinct()));
        Assert.Equal(8, cube.sharedIndices.Select(s => cube.colors[s.array[0]]).Distinct().Count());
        // Corner 0 is pure red and corner 2 is (0.5, 1, 0), so the hue changes from corner to
        // corner.
        Assert.Equal(new Color(1, 0, 0, 1), cube.colors[cube.sharedIndices[0].array[0]]);
        Assert.Equal(new Color(0.5f, 1, 0, 1), cube.colors[cube.sharedIndices[2].array[0]]);

        var follow = Go("Follow").AddComponent<Spine.Unity.Examples.ConstrainedCamera>();
        (follow.target, follow.offset, follow.min, follow.max) = (Go("Hero", 4, 0).transform, new Vector3(0, 1, -10), new Vector3(-5, 0, -20), new Vector3(5, 3, 0));
        Host.Step();
        // The target (4, 0, 0) plus the offset gives (4, 1, −10). One step moves the camera 5/60
        // of the way there from the origin.
        Near(new Vector3(4, 1, -10) * (5f / 60), follow.transform.position);
        follow.target.position = new Vector3(50, 9, 0); Host.Run(5f);
        // The goal (50, 10, −10) is clamped to max x 5 and max y 3, while z −10 is within [−20,
        // 0].
        Near(new Vector3(5, 3, -10), follow.transform.position);

        var look = Go("Look").AddComponent<MouseLook>(); var body = look.gameObject.AddComponent<Rigidbody>();
        var yaw = Go("Yaw").AddComponent<MouseLook>(); yaw.axes = MouseLook.RotationAxes.MouseX;
        var pitch = Go("Pitch").AddComponent<MouseLook>(); pitch.axes = MouseLook.RotationAxes.MouseY;
        // Both mouse axes are held at 1 for half a second.
        Host.SetAxis("Mouse X", 1); Host.SetAxis("Mouse Y", 1); Host.Run(0.5f);
        Assert.True(body.freezeRotation);
        // Yaw reaches 90°. Pitch reaches −60°, which Unity reports as 300 in the 0–360 range. The
        // Rigidbody's rotation is frozen so physics does not turn the body.
        Assert.Equal(300f, look.transform.localEulerAngles.x, 2); Assert.Equal(90f, look.transform.localEulerAngles.y, 2);
        // A yaw-only look turns about y alone and leaves x at 0; a pitch-only look turns only its
        // local x.
        Assert.Equal(90f, yaw.transform.eulerAngles.y, 2); Assert.Equal(0f, yaw.transform.eulerAngles.x, 2);
        Near(new Vector3(300, 0, 0), pitch.transform.localEulerAngles);
    }
}
