// Builds the map pieces of every theme as prefabs from blank placeholders: empty objects and boxes.
// A ground piece runs along its local +x from StartPoint, its floor top at y 0 and 20 wide between side
// walls; a corner sits 10 before the piece's end with a wall past it and its exits toward +z (left) and
// -z (right), where the side walls open. A sky piece falls 80 along -y between walls 20 apart; its
// triggers are wide plates, so a steered hero still meets them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every piece is built by Piece, which replaces cur, node and sky; the helpers that take
/// coordinates (Go, Box, Gate, Floor, Wall, End, Branch) place objects under the piece started
/// last, so each piece's decorations must follow its Ground, Sky or Trans call.
/// </summary>
public static class Maps
{
    /// <summary>
    /// W is the width of the way between the side walls; Obs is the distance from the start at
    /// which jump barriers, slide bars and the half-road blocker stand.
    /// </summary>
    const float W = 20f, Obs = 40f;
    /// <summary>
    /// Prefab root that every piece is parented to.
    /// </summary>
    static Transform holder;
    /// <summary>
    /// Pieces in creation order; Build returns them as an array.
    /// </summary>
    static List<GameObject> list;
    /// <summary>
    /// cur is the piece under construction; dropProp is one shared obstacle object handed to the
    /// drop zone.
    /// </summary>
    static GameObject cur, dropProp;
    static MapNode node;
    /// <summary>
    /// True while a Fall piece is built; switches Gate and Floor to their sky shapes.
    /// </summary>
    static bool sky;

    public static GameObject[] Build(Transform prefabRoot)
    {
        holder = prefabRoot;
        list = new List<GameObject>();
        // Given an explicit parent, because no piece exists yet for the coordinate form of Go.
        dropProp = Go(prefabRoot, "DropProp", Vector3.zero);
        dropProp.AddComponent<BoxCollider>().size = V(2, 2, 2);
        dropProp.AddComponent<Obstacle>();

        // Sky pieces in the order 1, 2, 0, named Map_1_1, Map_1_2 and Map_1_T5.
        Sky(1);
        Sky(2);
        Sky(0);

        // Water theme 2, pieces 1 to 5, then its transitions to themes 3 and 5.
        for (int i = 1; i <= 5; i++)
            Water(i);
        Trans(2, 3, 5);

        // Piece i of theme 3 takes t3[i - 1], so piece 4 turns left, piece 6 is a T-road and piece
        // 7 carries the eagle and crates.
        TurnMode[] t3 = { TurnMode.Straight, TurnMode.Jump, TurnMode.Down, TurnMode.Left, TurnMode.Right, TurnMode.TRoad, TurnMode.Straight };
        for (int i = 1; i <= t3.Length; i++)
        {
            Ground(3, i, t3[i - 1], 60, 0);
            Trees();
            if (i == 7)
            {
                GameObject e = Go("Eagle", 40, 8, 12);
                Clips(e, 2f, "fly");
                e.AddComponent<AudioSource>();
                e.AddComponent<LaoyingMove>().sound = AudioClip.Create("eagle", 1f);
                // The eagle serves as its own hide point and gets no show points; its manager gate
                // stands 10 in.
                Manager(e, 10, e.transform);
                Crates(45);
            }
        }
        Trans(3, 2, 4, 5, 6);

        for (int i = 1; i <= 17; i++)
        {
            // Theme 4 turns: piece 2 left, 4 right, 6, 9 and 10 jump, 7 and 11 slide, all others
            // straight.
            TurnMode t = i == 2 ? TurnMode.Left : i == 4 ? TurnMode.Right : i == 6 || i == 9 || i == 10 ? TurnMode.Jump
                : i == 7 || i == 11 ? TurnMode.Down : TurnMode.Straight;
            Ground(4, i, t, 60, 0);
            // The belt lies at z -14, beyond the right side wall at z -11.
            Show(Go("Belt", 30, -0.5f, -14)).AddComponent<TextureMove>();
            // Pieces 1 to 6 get a two-node obstacle spline from x 6 to x 20 and keep Normal mode;
            // continue skips the mode gates below.
            if (i <= 6)
            {
                GameObject ux = Go("UX", 0, 0, 0);
                SplineController sc = ux.AddComponent<SplineController>();
                sc.SplineRoot = Go(ux.transform, "Path", Vector3.zero);
                Go(sc.SplineRoot.transform, "Node00", V(6, 0, 0));
                Go(sc.SplineRoot.transform, "Node01", V(20, 0, 0));
                ux.AddComponent<UXObstacleManager>().obstacleSpline = sc;
                continue;
            }
            // Pieces 7 to 17 start Horizontal; a gate at 40 keeps Horizontal, except on piece 17,
            // where it turns back to Normal before the transitions.
            node.mode = MapMode.Horizontal;
            Mode(i == 17 ? MapMode.Normal : MapMode.Horizontal, 40);
        }
        Trans(4, 3, 5);

        TurnMode[] t5 = { TurnMode.Straight, TurnMode.Straight, TurnMode.Jump, TurnMode.Down, TurnMode.Left, TurnMode.Right,
            TurnMode.Straight, TurnMode.LeftHalf, TurnMode.Jump, TurnMode.TRoad };
        for (int i = 1; i <= t5.Length; i++)
        {
            // Piece 1 is 100 long and its floor starts at -20 for the ground start; piece 9 has a
            // hole from 35 to 45 instead of a barrier.
            Ground(5, i, t5[i - 1], i == 1 ? 100 : 60, i == 9 ? 35 : 0);
            if (i == 1)
                GroundStart();
            if (i == 2 || i == 7)
                cur.AddComponent<CreateProps>().createPoint = Go("PropPoint", 40, 1.5f, 0).transform;
            if (i == 7)
            {
                Crates(40);
                // The fence box spans x 17 to 23 and z -10 to -6, closing the right edge of the
                // way.
                Solid("Fence", 20, 2, -8, 6, 4, 4).AddComponent<ObstacleCollider>();
                GameObject crane = Go("Crane", 40, 0, 16);
                Clips(crane, 2f, "Take 001");
                ActiveAni aa = crane.AddComponent<ActiveAni>();
                aa.Target = crane.transform;
                aa.ActiveDis = 40;
                Effect("Dust", 30).AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
                // The drop zone's prop list holds only the shared dropProp.
                Gate("DropZone", 12, 3).AddComponent<CreateDynamicProp>().Props = new GameObject[] { dropProp };
            }
            if (i == 9)
                Trig("Skate", 12, 1, 0, 2, 2, 2).AddComponent<Prop>().type = PropType.Skate;
            if (i == 8)
                Solid("Blocker", Obs, 2, -W / 4, 4, 4, W / 2).AddComponent<ObstacleCollider>();
        }
        Trans(5, 2, 3, 4, 6);

        TurnMode[] t6 = { TurnMode.Straight, TurnMode.Left, TurnMode.Right, TurnMode.Jump, TurnMode.Down, TurnMode.TRoad };
        for (int i = 1; i <= t6.Length; i++)
        {
            // Piece 4 is a jump with a hole at 35, so it gets a trap rather than a barrier.
            Ground(6, i, t6[i - 1], 60, i == 4 ? 35 : 0);
            if (i == 1)
            {
                GameObject b = Go("Bats", 40, 6, 0);
                // The bat cloud starts with emission off.
                b.AddComponent<ParticleSystem>().enableEmission = false;
                b.AddComponent<BatsCloud>();
                Manager(b, 10, b.transform);
                Effect("Spark", 20).AddComponent<WFX_AutoDestructShuriken>().OnlyDeactivate = true;
            }
            if (i == 2 || i == 5)
            {
                GameObject ic = Go("Icicle", 30, 8, 6);
                Clips(ic, 1.5f, "Move");
                ic.AddComponent<AniIcicle>();
                Manager(ic, 10, ic.transform);
            }
        }
        Trans(6, 2, 4);
        // Pieces come back in creation order, sky first and theme 6 transitions last.
        return list.ToArray();
    }

    static Vector3 V(float x, float y, float z)
    {
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// The position is local to the parent.
    /// </summary>
    static GameObject Go(Transform parent, string name, Vector3 pos)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = pos;
        return g;
    }

    /// <summary>
    /// Coordinates are in the current piece's frame: +x along the way, +z to the left.
    /// </summary>
    static GameObject Go(string name, float x, float y, float z)
    {
        return Go(cur.transform, name, V(x, y, z));
    }

    /// <summary>
    /// The collider size is centred on the object's position, so a box 4 high at y 2 covers y 0 to
    /// 4.
    /// </summary>
    static GameObject Box(string name, float x, float y, float z, float sx, float sy, float sz, bool trigger)
    {
        GameObject g = Go(name, x, y, z);
        BoxCollider b = g.AddComponent<BoxCollider>();
        b.size = V(sx, sy, sz);
        b.isTrigger = trigger;
        return g;
    }

    static GameObject Trig(string name, float x, float y, float z, float sx, float sy, float sz)
    {
        return Box(name, x, y, z, sx, sy, sz, true);
    }

    static GameObject Solid(string name, float x, float y, float z, float sx, float sy, float sz)
    {
        return Box(name, x, y, z, sx, sy, sz, false);
    }

    static GameObject Tagged(GameObject g, string tag)
    {
        g.tag = tag;
        return g;
    }

    // A trigger across the way at distance d from the start, facing the way on (its forward is the
    // piece's +x); in the sky a wide plate at depth d.
    static GameObject Gate(string name, float d, float thick)
    {
        // On the ground the box is W across, 8 high from y -1 to 7 and thick along x; the
        // 90-degree yaw turns its size so the W side runs across z. In the sky it is a 1000 by
        // 1000 plate at depth -d.
        GameObject g = sky ? Trig(name, 0, -d, 0, 1000, thick, 1000) : Trig(name, d, 3, 0, W, 8, thick);
        g.transform.localEulerAngles = V(0, 90, 0);
        return g;
    }

    // The fish waves start from the InitEnemyFish gate, so it stands at the swimmer's height.
    static void Act(Action a, float d)
    {
        // The gate is named after the action, e.g. OpenParachute.
        GameObject g = Gate(a.ToString(), d, 3);
        g.AddComponent<PlayerAction>().actionName = a;
        if (a == Action.InitEnemyFish)
            g.transform.localPosition = V(d, 0, 0);
    }

    static GameObject Mode(MapMode m, float d)
    {
        // Named after the mode, e.g. ModeHorizontal.
        GameObject g = Gate("Mode" + m, d, 3);
        g.AddComponent<PlayerStatusSwitch>().mode = m;
        return g;
    }

    static GameObject Show(GameObject g)
    {
        // Gives a placeholder a renderer with a Diffuse material so it can be seen.
        g.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
        return g;
    }

    static void Clips(GameObject g, float length, params string[] names)
    {
        // Every clip gets the same length and is stored under its own name.
        Animation a = g.AddComponent<Animation>();
        foreach (string n in names)
            a.AddClip(new AnimationClip(n, length), n);
    }

    static GameObject Effect(string name, float x)
    {
        GameObject g = Go(name, x, 0, 0);
        ParticleSystem ps = g.AddComponent<ParticleSystem>();
        // A single one-second burst.
        ps.loop = false;
        ps.duration = 1f;
        return g;
    }

    static void Manager(GameObject obstacle, float d, Transform hide, params Transform[] shows)
    {
        // The manager's trigger is a gate at distance d; the obstacle, its hide point and its show
        // points are assigned to the manager as given.
        ObstacleManager om = Gate("ObstacleManager", d, 3).AddComponent<ObstacleManager>();
        om.obstacle = obstacle;
        om.hidePos = hide;
        om.VShowPos = shows;
    }

    static void Crates(float x)
    {
        // Three lane points at z -6, 0 and 6, height 1.5.
        Transform[] lanes = new Transform[3];
        for (int i = 0; i < 3; i++)
            lanes[i] = Go("Lane" + i, x, 1.5f, i * 6 - 6).transform;
        // The crate starts 20 below the floor, at the same place as its hide point.
        GameObject crate = Trig("Crate", x, -20, 0, 3, 3, 3);
        crate.AddComponent<Obstacle>();
        GameObject dust = Go(crate.transform, "Dust", Vector3.zero);
        dust.AddComponent<ParticleSystem>().enableEmission = false;
        dust.AddComponent<BatsCloud>();
        // The crate manager's gate stands at 8, before the lanes.
        Manager(crate, 8, Go("Hide", x, -20, 0).transform, lanes);
    }

    static void Trees()
    {
        GameObject t = Go("Trees", 0, 0, 0);
        // Six trees every 10 from x 5 to 55, alternating sides at z 14 and -14.
        for (int i = 0; i < 6; i++)
            Go(t.transform, "Tree0" + (i + 1), V(i * 10 + 5, 0, i % 2 == 0 ? 14 : -14));
        t.AddComponent<TreeInit>();
    }

    static void Floor(float x0, float x1, float y)
    {
        // Centred at y - 1 and scaled 2 high, so the top sits at y; the floor is W wide on the
        // ground and 120 wide in the sky.
        GameObject g = Tagged(Go("Ground", (x0 + x1) / 2, y - 1, 0), "Terrain");
        g.transform.localScale = V(x1 - x0, 2, sky ? 120 : W);
        g.AddComponent<MeshCollider>();
    }

    // A non-trigger side wall, 12 high from under the floor.
    static void Wall(float x, float z, float sx, float sz)
    {
        // Centred at height 4 and 12 high, so it spans y -2 to 10.
        Solid("SideWall", x, 4, z, sx, 12, sz);
    }

    // The catcher below a piece: a solid tagged Player, on which the player's DeadCollider ends the run
    // whatever power-up is on.
    static void DeadZone(float x, float y, float sx, float sz)
    {
        // The catcher is 4 thick, centred at y.
        Tagged(Solid("DeadZone", x, y, 0, sx, 4, sz), "Player");
    }

    static Transform End(string name, float x, float y, float z, float yaw)
    {
        // Size 4 by 8 by W with centre (-2, 3, 0), so the trigger covers x from -4 to 0 behind the
        // point and y from -1 to 7 in the end's frame; the yaw turns it for the side exits.
        GameObject g = Tagged(Trig(name, x, y, z, 4, 8, W), "end");
        g.GetComponent<BoxCollider>().center = V(-2, 3, 0);
        g.transform.localEulerAngles = V(0, yaw, 0);
        return g.transform;
    }

    /// <summary>
    /// Every piece gets a 1-unit StartPoint trigger at its origin and a CreateCoins component; sky
    /// is derived from the mode, so only Fall pieces use the sky shapes.
    /// </summary>
    static void Piece(int theme, string id, int nid, int next, TurnMode turn, MapMode mode)
    {
        cur = Go(holder, "Map_" + theme + "_" + id, Vector3.zero);
        list.Add(cur);
        node = cur.AddComponent<MapNode>();
        node.ThemeID = theme;
        node.ID = nid;
        node.transitionType = next;
        node.turnType = turn;
        node.mode = mode;
        node.isSpline = sky = mode == MapMode.Fall;
        node.StartPoint = Trig("StartPoint", 0, 0, 0, 1, 1, 1).transform;
        cur.AddComponent<CreateCoins>();
    }

    // Sky piece 1 (start) and 2 (repeated) fall 80; piece 0 is the sky's way down to theme 5, whose
    // first piece starts under the falling hero, so he lands on it.
    static void Sky(int id)
    {
        // Piece 0 is named T5 and leads to theme 5; pieces 1 and 2 have transitionType 0.
        Piece(1, id == 0 ? "T5" : "" + id, id, id == 0 ? 5 : 0, TurnMode.Straight, MapMode.Fall);
        // The start is rolled 270 degrees about z, as is the EndPoint of the other sky pieces.
        node.StartPoint.localEulerAngles = V(0, 0, 270);
        for (int s = -1; s <= 1; s += 2)
            Solid("SideWall", 0, -40, s * (W / 2 + 1), 120, 100, 2);
        if (id != 1)
            (node.SplineStart = Gate("SplineStart", 4, 4).transform).gameObject.AddComponent<SplineStart>();
        if (id == 0)
        {
            // Going down, the hero meets jump into sky at 8, open parachute at 24, end fly at 44,
            // then at 50 the change to camera attribute and theme 5.
            Act(Action.JumpIntoSky, 8);
            Act(Action.OpenParachute, 24);
            Act(Action.EndFly, 44);
            ChangeAttribute ca = Gate("ChangeAttribute", 50, 3).AddComponent<ChangeAttribute>();
            ca.nextCameraAttribute = ca.nextTheme = 5;
            // The Normal gate at 67 starts inactive and is handed to the landing trigger at 62.
            GameObject normal = Mode(MapMode.Normal, 67);
            normal.SetActive(false);
            Gate("Landing", 62, 3).AddComponent<PlayerLanding>().changeSceneTrigger = normal;
            // The landing floor runs from x -60 to 60, its top at y -70, with the catcher 40 below
            // it.
            Floor(-60, 60, -70);
            DeadZone(0, -110, 400, 400);
            // The EndPoint sits on the landing floor.
            node.EndPoint = End("EndPoint", -1, -70, 0, 0);
            return;
        }
        // Sky pieces 1 and 2 end 80 straight down.
        node.EndPoint = Go("EndPoint", 0, -80, 0).transform;
        node.EndPoint.localEulerAngles = V(0, 0, 270);
        GameObject para = Trig("Parachute", 0, -40, 0, 16, 16, 16);
        // The parachute prop starts scaled to zero.
        para.transform.localScale = Vector3.zero;
        para.AddComponent<Prop>().type = PropType.Parachute;
        CreateParachute cp = cur.AddComponent<CreateParachute>();
        cp.parachute = para;
        cp.startPos = Go("ParachutePos", 0, -40, 0).transform;
        Show(Go("Clouds", 0, -40, 40)).AddComponent<ScrollUV>();
        if (id == 1)
            Show(Go("Propeller", 6, 4, 8)).AddComponent<propeller>();
    }

    static void Ground(int theme, int id, TurnMode turn, float len, float hole)
    {
        Ground(theme, "" + id, id, 0, turn, len, hole);
    }

    static void Ground(int theme, string id, int nid, int next, TurnMode turn, float len, float hole)
    {
        Piece(theme, id, nid, next, turn, MapMode.Normal);
        bool start = theme == 5 && nid == 1;
        // c is where the corner turns; a side that opens stops its wall at c - 10. For len 60
        // turning left, c is 50 and the left wall runs from 0 to 40, leaving 40 to 60 open for the
        // branch, which spans c ± 10.
        float x0 = start ? -20 : 0, c = len - 10, left = turn == TurnMode.Left || turn == TurnMode.TRoad ? c - 10 : len;
        float right = turn == TurnMode.Right || turn == TurnMode.TRoad ? c - 10 : len;
        // With a hole the floor stops at the hole; for len 60 and hole 35 the floor covers 0 to
        // 35, Trap and HoleCover 35 to 45, and Ground2 45 to 60, centred at 52.5 and 15 long.
        Floor(x0, hole > 0 ? hole : len, 0);
        Wall((x0 + left) / 2, W / 2 + 1, left - x0, 2);
        Wall((x0 + right) / 2, -W / 2 - 1, right - x0, 2);
        if (hole > 0)
        {
            Tagged(Solid("Ground2", (hole + 10 + len) / 2, -1, 0, len - hole - 10, 2, W), "Terrain");
            // The trap spans y -3.9 to -0.1, just under the cover, which spans y -0.1 to 0.
            Trig("Trap", hole + 5, -2, 0, 10, 3.8f, W).AddComponent<TrapColiider>();
            Show(Solid("HoleCover", hole + 5, -0.05f, 0, 10, 0.1f, W)).AddComponent<HoleCover>();
        }
        else if (turn == TurnMode.Jump)
            Tagged(Trig("Barrier", Obs, 0.6f, 0, 2, 1.2f, W), "Dead");
        if (turn == TurnMode.Down)
            Tagged(Trig("SlideBar", Obs, 2.9f, 0, 2, 3.4f, W), "DeadDown").AddComponent<SlideTrigger>();
        // The catcher lies 30 below and reaches 200 past each side of the piece.
        DeadZone(len / 2, -30, len + 400, W + 400);
        if (!start)
            (node.SplineStart = Trig("SplineStart", 1.1f, 3, 0, 2.2f, 8, W).transform).gameObject.AddComponent<SplineStart>();
        // Straight, Jump, Down and LeftHalf pieces end at len; turning pieces go on to the corner.
        if (turn != TurnMode.Left && turn != TurnMode.Right && turn != TurnMode.TRoad)
        {
            node.EndPoint = End("EndPoint", len, 0, 0, 0);
            return;
        }
        node.MidPoint = Go("MidPoint", c, 0, 0).transform;
        // The end wall spans x len to len + 6 and W + 4 across.
        Solid("Wall", len + 3, 4, 0, 6, 14, W + 4);
        string box = turn == TurnMode.Left ? "turn_left" : turn == TurnMode.Right ? "turn_right" : "turn_both";
        // The turn box covers x c - 8 to c + 4; before_turn covers 1 to c - 8, so for c 50 they
        // meet at 42.
        node.TurnBox = Tagged(Trig(box, c - 2, 3, 0, 12, 6, W), "turn_box").transform;
        Tagged(Trig("before_turn", (c - 7) / 2, 3, 0, c - 9, 6, W), "turn_box");
        GameObject tc = Go("TurnCollider", c - 2, 0, 0);
        tc.transform.localEulerAngles = V(0, 90, 0);
        tc.transform.localScale = V(20, 10, 12);
        tc.AddComponent<TurnCollider>().type = turn;
        // A right turn builds only branch 2 and makes it EndPoint; a T-road builds branch 2 as
        // EndPoint2, then branch 1 as EndPoint.
        if (turn != TurnMode.Left)
            Branch(2, c, turn == TurnMode.Right);
        if (turn != TurnMode.Right)
            Branch(1, c, true);
    }

    // The exit of a corner: id 1 turns left (+z, EndPoint), id 2 right (-z, EndPoint2 on a T-road).
    // The right branch's spline comes first, the one a boost takes through a T-road.
    static void Branch(int id, float c, bool first)
    {
        // s is +1 for the left exit and -1 for the right.
        float s = id == 1 ? 1 : -1;
        // The branch floor covers z 10 to 20 on its side and spans W along x around the corner.
        Tagged(Solid("Branch" + id, c, -1, s * 15, W, 2, 10), "Terrain");
        // Walls at c ± 11 close the branch on both x sides.
        Wall(c - W / 2 - 1, s * 15, 2, 10);
        Wall(c + W / 2 + 1, s * 15, 2, 10);
        // The exit end is at z ±20, turned 270 degrees for the left and 90 degrees for the right.
        Transform e = End("EndPoint" + id, c, 0, s * 20, id == 1 ? 270 : 90);
        if (first)
            node.EndPoint = e;
        else
            node.EndPoint2 = e;
        SplineController sc = cur.AddComponent<SplineController>();
        sc.id = id;
        sc.SplineRoot = Go("Spline" + id, 0, 0, 0);
        // Spline nodes (c - 20, 0), (c - 8, 0), (c - 8, ±20); for c 50 turning left: (30, 0), (42,
        // 0), (42, 20).
        float[] p = { c - 20, 0, c - 8, 0, c - 8, s * 20 };
        for (int i = 0; i < 3; i++)
            Go(sc.SplineRoot.transform, "Node0" + i, V(p[2 * i], 0, p[2 * i + 1]));
        // Only branch 1's end gets a SplineEnd component; branch 2's is stored as SplineEnd2
        // alone.
        Transform se = Trig("SplineEnd" + id, c, 3, s * 18, W, 8, 2).transform;
        if (id == 1)
            (node.SplineEnd = se).gameObject.AddComponent<SplineEnd>();
        else
            node.SplineEnd2 = se;
    }

    static void Water(int id)
    {
        // Pieces 1 and 2 are 180 long, the rest 60; all are Swim except piece 4, which is
        // SwimFlip.
        Ground(2, id, TurnMode.Straight, id <= 2 ? 180 : 60, 0);
        node.mode = id == 4 ? MapMode.SwimFlip : MapMode.Swim;
        Show(Go("Water", 30, 8, 0)).AddComponent<ScrollUV>();
        if (id == 1)
            Gate("CreateEnemyFish", 20, 3).AddComponent<CreateEnemyFish>().createPos = Go("FishPos", 50, 1, 0).transform;
        if (id == 2)
        {
            GameObject sh = Trig("Shark", 55, -20, 0, 2, 2, 4);
            Clips(sh, 1f, "idle", "jump");
            sh.AddComponent<AudioSource>();
            SharkMove sm = sh.AddComponent<SharkMove>();
            sm.sound = AudioClip.Create("shark", 1f);
            sm.speed = 15;
            Transform[] lanes = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                // Shark lanes at z -4, 0 and 4, turned 270 degrees.
                lanes[i] = Go("Lane" + i, 55, 1, i * 4 - 4).transform;
                lanes[i].localEulerAngles = V(0, 270, 0);
            }
            Manager(sh, 8, Go("Hide", 55, -20, 0).transform, lanes);
        }
        if (id == 3)
        {
            // Piece 3 ends the fish waves at 10, removes them at 14, ends the fish combat at 18
            // with the gate at 40, and switches to SwimFlip at 24, ahead of SwimFlip piece 4.
            Act(Action.EndEnemyFish, 10);
            Act(Action.DestroyEnemyFish, 14);
            GameObject gate = Go("FishGate", 40, 0, 0);
            Clips(gate, 1f, "Move");
            Gate("EndFishCombat", 18, 3).AddComponent<EndFishCombat>().obstacle = gate;
            Mode(MapMode.SwimFlip, 24);
        }
        if (id == 5)
        {
            // Piece 5 returns to Swim at 20 and starts the fish again at 26.
            Mode(MapMode.Swim, 20);
            Act(Action.InitEnemyFish, 26);
        }
    }

    // The transition pieces of a theme, one per theme that may follow it.
    static void Trans(int theme, params int[] nexts)
    {
        foreach (int next in nexts)
        {
            // Named Map_theme_Tnext, with ID 0 and the next theme as transitionType; its camera
            // attribute and theme change at 30.
            Ground(theme, "T" + next, 0, next, TurnMode.Straight, 60, 0);
            ChangeAttribute ca = Gate("ChangeAttribute", 30, 3).AddComponent<ChangeAttribute>();
            ca.nextCameraAttribute = ca.nextTheme = next;
            if (theme == 2)
            {
                Act(Action.EndEnemyFish, 10);
                Act(Action.DestroyEnemyFish, 14);
            }
            // Leaving water or the Horizontal theme 4, the mode goes back to Normal at 20;
            // entering water, Swim is set at 20, so theme 4's transition to 2 gets both gates at
            // that distance.
            if (theme == 2 || theme == 4)
                Mode(MapMode.Normal, 20);
            if (theme == 5)
                Act(Action.EndRunGuide, 10);
            if (next == 2)
            {
                Mode(MapMode.Swim, 20);
                Act(Action.InitEnemyFish, 26);
            }
        }
    }

    // The ground start: the camera's opening move, a river with its bank, a windmill and a car circling beside the way.
    static void GroundStart()
    {
        // The start camera stands 15 behind the start at height 6; its Camera begins disabled.
        GameObject cam = Go("StartCamera", -15, 6, 0);
        Clips(cam, 1.5f, "start", "move");
        Camera c = Go(cam.transform, "Camera", Vector3.zero).AddComponent<Camera>();
        c.enabled = false;
        StartMapMotion sm = cur.AddComponent<StartMapMotion>();
        sm.cameraCotainer = cam;
        sm.camera = c;
        Show(Go("River", 50, -0.5f, -18)).AddComponent<TextureMove>();
        Tagged(Solid("Bank", 50, -1, -24, 60, 2, 8), "Terrain").AddComponent<TerrainCollide>();
        Show(Go("Windmill", 70, 10, 25)).AddComponent<propeller>();
        GameObject path = Go("CarPath", 0, 0, 0);
        SplineController sc = path.AddComponent<SplineController>();
        sc.SplineRoot = path;
        sc.WrapMode = eWrapMode.LOOP;
        // The car loop is a closed rectangle from x 0 to 80 and z 30 to 45, left of the way; the
        // car starts inactive.
        float[] p = { 0, 30, 80, 30, 80, 45, 0, 45, 0, 30 };
        for (int i = 0; i < 5; i++)
            Go(path.transform, "Node0" + i, V(p[2 * i], 0, p[2 * i + 1]));
        GameObject car = Go("Car", 0, 0, 30);
        car.SetActive(false);
        car.AddComponent<ObstacleGuideMove>().scontrol = sc;
    }
}
