// Builds in code, from blank placeholders, the scene the game's scripts expect.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button is an object plus (target, message) pairs that Host sends in order when it is clicked.
/// </summary>
public class Button
{
    /// <summary>
    /// Host does not match on Name; it matches on handler messages.
    /// </summary>
    public string Name;
    public GameObject Go;
    public List<KeyValuePair<GameObject, string>> Handlers = new List<KeyValuePair<GameObject, string>>();
}

public static class Scene
{
    /// <summary>
    /// Filled by Build and read by Host; Build clears them first.
    /// </summary>
    public static List<Button> Buttons = new List<Button>();
    public static List<UIWidget> Widgets = new List<UIWidget>();
    public static List<GameObject> Panels = new List<GameObject>();
    public static GameObject Player, Camera, UIRoot, BackGround, Prefabs;

    /// <summary>
    /// Space-separated "name:seconds" entries, a trailing L meaning a looped clip: "Run:0.8L" is a
    /// 0.8 s loop, "Jump:0.96" plays once. Host.Clip checks the clips in this order.
    /// </summary>
    public const string HeroClips = "Run:0.8L Fly:1L Coast:1L Swim:1L TurnLeft:0.5 TurnRight:0.5 JumpWater:1.2 JumpFly:1.5 EndFly:1.5 Die:1.5 "
        + "Jump:0.96 Jump2:0.96 Jump3:0.96 Slide:0.8 Skate:1L Idle:2.5 Fall:1 FallLoop:1L Slide2:1 Slide2Loop:1L JumpDown:1 Roll:0.8 "
        + "Selected:1 SelectedIdle:2L DisSelected:1 JumpOutPlane:2 Head:1 Angry:1";

    /// <summary>
    /// Roots are created inactive and activated together at the end, after all fields and
    /// references between them are assigned; the random seed is fixed at 1 at the start.
    /// </summary>
    public static void Build()
    {
        Engine.Reset();
        Random.seed = 1;
        Buttons.Clear();
        Widgets.Clear();
        Panels.Clear();
        var roots = new List<GameObject>();

        // Prefabs is never added to roots, so the final loop leaves it inactive.
        Prefabs = Root("Prefabs", null);
        Transform pf = Prefabs.transform;
        GameObject coin = Go("PropCoin", pf);
        Prop cp = PropOn(coin, PropType.Coin, 8f);
        // Three coin textures.
        cp.coinTexture = new Texture[] { Tex("coin_gold"), Tex("coin_silver"), Tex("coin_jade") };
        GameObject magnet = Go("PropMagnet", pf), accel = Go("PropAccel", pf), invisible = Go("PropInvisible", pf);
        GameObject treasure = Go("PropTreasure", pf), skate = Go("PropSkate", pf);
        PropOn(magnet, PropType.Magnet, 2f);
        PropOn(accel, PropType.Accel, 2f);
        PropOn(invisible, PropType.Invisible, 2f);
        PropOn(treasure, PropType.Treasure, 2f);
        PropOn(skate, PropType.Skate, 2f);
        var ux = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            ux[i] = Go("UXObstacle" + (i + 1), pf);
            // Obstacle widths 2, 3 and 4 along x, 3 high from the ground.
            Box(ux[i], new Vector3(0, 1.5f, 0), new Vector3(2f + i, 3f, 2f), true);
            ux[i].AddComponent<Obstacle>().type = Obstacle.Type.Static;
        }
        // Only the fish gets the Dead tag and a trigger box; the shark has neither.
        GameObject fish = Fish("EnemyFish", pf, true), shark = Fish("EnemyShark", pf, false);
        GameObject dust = Effect("Dust", pf, 0.5f);
        dust.AddComponent<CFX_AutoDestructShuriken>();
        GameObject spark = Effect("AwardSpark", pf, 0.8f);
        spark.AddComponent<WFX_AutoDestructShuriken>();
        GameObject ragdoll = Go("Ragdoll", pf);
        Go("Body", ragdoll.transform).AddComponent<SkinnedMeshRenderer>();

        GameObject gm = Root("GameMaster", roots);
        gm.AddComponent<GameMaster>();
        GameObject dmGo = Root("DataManager", roots);
        DataManager dm = dmGo.AddComponent<DataManager>();
        // DataManager's props hold the magnet, accel and invisible props only.
        dm.props = new GameObject[] { magnet, accel, invisible };
        dm.UXObstacles = ux;
        dm.accFlame = Go("AccFlame", dmGo.transform, false);
        dm.man1 = Mat("man1");
        dm.man2 = Mat("man2");
        dm.girl1 = Mat("girl1");
        dm.girl2 = Mat("girl2");
        GameObject smGo = Root("SoundManager", roots);
        smGo.AddComponent<AudioSource>();
        SoundManager sm = smGo.AddComponent<SoundManager>();
        sm.backSound = AudioClip.Create("music", 60f);
        sm.fishJump = AudioClip.Create("fishJump", 1f);
        sm.fishRush = AudioClip.Create("fishRush", 1f);
        Root("PlayerData", roots).AddComponent<PlayerData>();
        GameObject amGo = Root("AssetManager", roots);
        AssetManager am = amGo.AddComponent<AssetManager>();
        // Map pieces are built here, under the inactive prefab root.
        am.MapList = Maps.Build(pf);
        am.PropCoin = coin;
        am.PropTreasure = treasure;
        am.PropMagnet = magnet;
        am.PropAccel = accel;
        am.PropSkate = skate;
        // All five obstacle lists point to the same array.
        am.ObstacleList1 = am.ObstacleList2 = am.ObstacleList3 = am.ObstacleList4 = am.ObstacleList5 = ux;
        MapManager mm = Root("MapManager", roots).AddComponent<MapManager>();
        mm.asset = am;
        mm.data = dm;
        EnemyFishManager em = Root("EnemyFishManager", roots).AddComponent<EnemyFishManager>();
        em.enemyFish = fish;
        em.enemyShark = shark;
        Root("ObjectPool", roots).AddComponent<ObjectPool>().prefabs = new GameObject[] { dust, spark };

        Player = Root("Player", roots);
        Player.tag = "Player";
        Transform pt = Player.transform;
        // Controller centre at height 1.
        CharacterController cc = Player.AddComponent<CharacterController>();
        cc.center = new Vector3(0, 1, 0);
        Player.AddComponent<Rigidbody>().useGravity = false;
        Player.AddComponent<AudioSource>();
        PlayerCtrl pc = Player.AddComponent<PlayerCtrl>();
        Player.AddComponent<DeadCollider>();
        SplineCtrl sc = Player.AddComponent<SplineCtrl>();
        sc.data = dm;
        sc.mapMgr = mm;
        dm.Player = pt;
        pc.data = dm;
        pc.mapMgr = mm;
        GameObject hit = Go("HitBox", pt);
        hit.tag = "hitCollider";
        // The hit box is 1.58 high centred at 0.8, spanning y 0.01 to 1.59.
        pc.boxCollider = Box(hit, new Vector3(0, 0.8f, 0), new Vector3(0.48f, 1.58f, 0.6f), true);
        pc.m_headTransform = Go("Head", pt).transform;
        pc.m_headTransform.localPosition = new Vector3(0, 1.7f, 0);
        pc.Roles = new GameObject[2];
        pc.maps = new GameObject[2];
        pc.magnetParticel = new ParticleSystem[2];
        for (int i = 0; i < 2; i++)
        {
            // Index 0 is the man with man1, index 1 the woman with girl1; both get the same
            // components.
            GameObject hero = Hero(i == 0 ? "Man" : "Women", pt, i == 0 ? dm.man1 : dm.girl1);
            ModelControl mc = hero.AddComponent<ModelControl>();
            mc.ani = hero.animation;
            mc.jumpName = new string[] { "Jump" };
            mc.slideName = new string[] { "Slide" };
            mc.skateName = "Skate";
            mc.idleName = "Idle";
            mc.ragdollPrefab = ragdoll;
            mc.Dust = dust;
            mc.book = Go("Book", hero.transform, false);
            // All eight sounds are separate AudioSources on the one Sounds object; only run and
            // swim loop.
            Transform snd = Go("Sounds", hero.transform).transform;
            mc.hitWallSound = Sound(snd, "hitWall", 0.5f, false);
            mc.slideSound = Sound(snd, "slide", 0.8f, false);
            mc.fallSound = Sound(snd, "fall", 1f, false);
            mc.runSound = Sound(snd, "run", 0.8f, true);
            mc.jumpSound = Sound(snd, "jump", 0.5f, false);
            mc.swimSound = Sound(snd, "swim", 1f, true);
            mc.dieSound = Sound(snd, "die", 1f, false);
            mc.turnSound = Sound(snd, "turn", 0.4f, false);
            pc.maps[i] = Go("FortuneMap", hero.transform);
            // Fortune map starts scaled to zero.
            pc.maps[i].transform.localScale = Vector3.zero;
            // Effect makes MagnetEffect loop; emission starts off.
            pc.magnetParticel[i] = Effect("MagnetEffect", hero.transform, 1f).particleSystem;
            pc.magnetParticel[i].enableEmission = false;
            pc.Roles[i] = hero;
        }
        // The man is the active hero at start.
        pc.normal = pc.Roles[0];
        pc.skateBrd = Go("Skateboard", pt, false);
        pc.parachute = Go("Parachute", pt, false);
        Anim(pc.parachute, "open:1.5");
        // Names ending in Particle loop in Effect; both start inactive.
        pc.swimParticle = Effect("SwimParticle", pt, 1f);
        pc.swimParticle.SetActive(false);
        pc.windParticle = Effect("WindParticle", pt, 1f);
        pc.windParticle.SetActive(false);
        pc.coinTrigger = new AudioClip[] { AudioClip.Create("coin", 0.3f) };
        pc.awardSpark = spark;

        Camera = Root("Main Camera", roots);
        Camera.AddComponent<Camera>();
        Camera.AddComponent<Skybox>();
        CameraFollow cf = Camera.AddComponent<CameraFollow>();
        cf.target = pt;
        cf.lookatOffset = new Vector2(0, 2);
        cf.attributes = new CameraAttribute[7];
        // Attribute i takes entry i of each table, so attribute 3 is distance 9, height 4, far 160
        // and fog end 96, which is 0.6 of far.
        float[] dist = { 10, 12, 8, 9, 10, 8, 9 }, high = { 5, 0, 3, 4, 5, 4, 4 }, far = { 100, 300, 150, 160, 180, 200, 220 };
        for (int i = 0; i < 7; i++)
        {
            CameraAttribute a = new CameraAttribute();
            a.distance = dist[i];
            a.height = high[i];
            // Attribute 1 aims at height 0; all others at 1.5.
            a.targetHeight = i == 1 ? 0 : 1.5f;
            a.fogEnd = far[i] * 0.6f;
            a.cameraFarValue = far[i];
            // Fog red rises 0.05 per index, from 0.5 to 0.8.
            a.fogColor = new Color(0.5f + i * 0.05f, 0.6f, 0.7f, 1f);
            // Attribute 0 has no skybox, which Show prints as "none".
            a.skybox = i > 0 ? Mat("Skybox" + i) : null;
            cf.attributes[i] = a;
        }
        cf.screenFlash = Go("ScreenFlash", Camera.transform, false);
        // The top and bottom flash parts tween to y ±400 over 1.5 s.
        for (int i = 0; i < 2; i++)
        {
            TweenPosition tw = Go(i == 0 ? "FlashTop" : "FlashBottom", cf.screenFlash.transform).AddComponent<TweenPosition>();
            tw.to = new Vector3(0, i == 0 ? 400 : -400, 0);
            tw.duration = 1.5f;
        }

        UIRoot = Root("UI Root", roots);
        Transform ur = UIRoot.transform;
        UI ui = UIRoot.AddComponent<UI>();
        // BackGround is a root and is also registered as a panel, so Show lists it while it is
        // active.
        BackGround = Root("BackGround", roots);
        Panels.Add(BackGround);
        MainUI mu = BackGround.AddComponent<MainUI>();
        ui.BackGround = BackGround;

        // Panels are children of UI Root and start inactive; only GuideUI starts active.
        GameObject menu = Panel("MainMenu", ur, false);
        ui.MainMenuUI = mu.MainMenu = menu;
        Btn(menu, "PlayButton", BackGround, "OnPlay");
        Btn(menu, "StoreButton", BackGround, "OnStore");
        Btn(menu, "StatButton", BackGround, "OnStat");
        // The music button's Icon sprite becomes musicBtn.
        mu.musicBtn = Sprite(Btn(menu, "MusicButton", BackGround, "OnMusic").Go.transform, "Icon", "12");
        // These three send their messages to UI Root, not BackGround.
        Btn(menu, "MoreGameButton", UIRoot, "MoreGame");
        Btn(menu, "RateButton", UIRoot, "Rate");
        Btn(menu, "AdBoxButton", UIRoot, "AdBox");

        GameObject choose = Panel("ChooseUI", ur, false);
        ui.ChooseUI = mu.ChoosePlayer = choose;
        Label(choose.transform, "Title", "Choose your hero");
        Btn(choose, "ManButton", BackGround, "ClickMan");
        Btn(choose, "WomenButton", BackGround, "ClickWomen");
        Btn(choose, "GoButton", BackGround, "ChoosePlayerPlay");
        Btn(choose, "BackButton", BackGround, "ChoosePlayerBack");

        GameObject role = Panel("ActiveRoleUI", ur, false);
        ui.ActiveRoleUI = role;
        Label(role.transform, "Title", "Unlock her for 50000 coins?");
        role.AddComponent<ActiveRoleUI>().tip = Tip(role.transform);
        Btn(role, "YesButton", role, "ActiveYes");
        Close(role);

        GameObject playing = Panel("PlayingUI", ur, false);
        ui.PlayingUI = pc.UI_Playing = playing;
        UI_ShowData sd = playing.AddComponent<UI_ShowData>();
        sd.labelCoin = Label(playing.transform, "Coins", "0");
        sd.labelScore = Label(playing.transform, "Score", "0");
        sd.labelDistance = Label(playing.transform, "Distance", "0");
        Btn(playing, "PauseButton", UIRoot, "Pause");
        ui.CountNum = Sprite(ur, "CountNum", "num3");

        GameObject pause = Panel("PauseUI", ur, false);
        ui.PauseUI = pause;
        pause.AddComponent<PauseUI>();
        Label(pause.transform, "Title", "Paused");
        Btn(pause, "ResumeButton", pause, "Resume");
        // Home sends MainMenu to UI Root, then OnMainMenu to the pause panel.
        Btn(pause, "HomeButton", UIRoot, "MainMenu").Handlers.Add(new KeyValuePair<GameObject, string>(pause, "OnMainMenu"));

        GameObject revive = Panel("ReviveUI", ur, false);
        ui.ReviveUI = revive;
        ReviveUI rv = revive.AddComponent<ReviveUI>();
        // The timer slider is what Show scales by 10 as seconds left.
        rv.timer = Go("Timer", revive.transform).AddComponent<UISlider>();
        rv.cost = Label(revive.transform, "Cost", "500");
        rv.tip = Tip(revive.transform);
        revive.AddComponent<GameRunUI>().money = Label(revive.transform, "Money", "0");
        Btn(revive, "ReviveButton", revive, "Revive");

        GameObject account = Panel("AccountUI", ur, false);
        ui.AccountUI = pc.UI_Account = account;
        account.AddComponent<AccountUI>();
        Stats(account);
        Btn(account, "RestartButton", account, "Restart");
        Btn(account, "HomeButton", UIRoot, "MainMenu").Handlers.Add(new KeyValuePair<GameObject, string>(account, "OnMainMenu"));
        Btn(account, "StoreButton", UIRoot, "AcountToShore");
        // Three handlers in order: MainMenu to UI Root, OnMainMenu to the panel, AccountMainMenu
        // to UI Root.
        Button menuButton = Btn(account, "MenuButton", UIRoot, "MainMenu");
        menuButton.Handlers.Add(new KeyValuePair<GameObject, string>(account, "OnMainMenu"));
        menuButton.Handlers.Add(new KeyValuePair<GameObject, string>(UIRoot, "AccountMainMenu"));

        GameObject store = Panel("StoreUI", ur, false);
        ui.StoreUI = store;
        StoreUI su = store.AddComponent<StoreUI>();
        su.coins = Label(store.transform, "Coins", "0");
        // Each group has a name label, five star sprites, an empty cost label and an upgrade
        // button that sends its message to the store panel.
        su.coinGroup = Group(store, "CoinGroup", "Lucky coins", "UpgradeMultiCoin");
        su.magnetGroup = Group(store, "MagnetGroup", "Magnet", "UpgradeMagnet");
        su.ignoretLGroup = Group(store, "IgnoreGroup", "Boost", "UpgradeIgnore");
        su.hideGroup = Group(store, "HideGroup", "Invincibility", "UpgradeInvisible");
        Btn(store, "ExitButton", UIRoot, "ExitStore");

        GameObject stat = Panel("StatUI", ur, false);
        ui.StatUI = stat;
        Stats(stat);
        Btn(stat, "ExitButton", UIRoot, "ExitStat");

        // Gestures are inactive children, so GuideUI shows in Show only while a gesture is
        // switched on.
        GameObject guide = Panel("GuideUI", ur, true);
        ui.GuideUI = guide;
        GuideUI gu = guide.AddComponent<GuideUI>();
        gu.swapPhone = Gesture(guide, "SwapPhone", true);
        gu.swapLeft = Gesture(guide, "SwapLeft", true);
        gu.up = Gesture(guide, "Up", false);
        gu.down = Gesture(guide, "Down", false);
        gu.left = Gesture(guide, "Left", false);
        gu.right = Gesture(guide, "Right", false);

        GameObject exit = Panel("ConfirmExitUI", ur, false);
        ui.ConfirmExitUI = exit;
        Label(exit.transform, "Title", "Quit the game?");
        Btn(exit, "ConfirmButton", UIRoot, "ConfirmExit");
        Close(exit);
        exit.AddComponent<AdunionEntry>();

        Transform bg = BackGround.transform;
        mu.camera = Go("MenuCamera", bg);
        mu.camera.AddComponent<Camera>();
        Anim(mu.camera, "action1:1.5 action2:2");
        mu.arrow = Go("Arrow", bg);
        // The man is also curRole and the woman preRole.
        mu.PlayerMan = mu.curRole = Hero("PlayerMan", bg, Mat("man1"));
        mu.PlayerWomen = mu.preRole = Hero("PlayerWomen", bg, Mat("girl1"));
        GameObject heli = Go("Helicopter", bg);
        Anim(heli, "idle:2 idle0:1L");
        AudioSource ha = heli.AddComponent<AudioSource>();
        ha.clip = AudioClip.Create("helicopter", 2f);
        ha.loop = true;
        heli.AddComponent<HelicopterAnim>();
        GameObject prop = Go("Propeller", heli.transform);
        prop.AddComponent<MeshRenderer>().material = Mat("propeller");
        prop.AddComponent<propeller>();
        // Activates the roots in the order they were created.
        foreach (GameObject r in roots)
            r.SetActive(true);
    }

    /// <summary>
    /// Starts inactive; recorded in roots when a list is given.
    /// </summary>
    static GameObject Root(string name, List<GameObject> roots)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        if (roots != null)
            roots.Add(g);
        return g;
    }

    /// <summary>
    /// Local position zero; even when active itself, an object under an inactive root is not active
    /// in the hierarchy until the root is.
    /// </summary>
    static GameObject Go(string name, Transform parent, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = Vector3.zero;
        g.SetActive(active);
        return g;
    }

    static GameObject Panel(string name, Transform parent, bool active)
    {
        GameObject g = Go(name, parent, active);
        Panels.Add(g);
        return g;
    }

    static Button Btn(GameObject panel, string name, GameObject target, string message)
    {
        Button b = new Button();
        b.Name = name;
        b.Go = Go(name, panel.transform);
        // A null target falls back to the button's own object.
        b.Handlers.Add(new KeyValuePair<GameObject, string>(target ?? b.Go, message));
        Buttons.Add(b);
        return b;
    }

    // A dialog's close button: NGUI's UIButtonActivate on it hides the dialog on click.
    static void Close(GameObject panel)
    {
        // With a null target, OnClick goes to the close button's own object.
        UIButtonActivate a = Btn(panel, "CloseButton", null, "OnClick").Go.AddComponent<UIButtonActivate>();
        a.target = panel;
        a.state = false;
    }

    static UILabel Label(Transform parent, string name, string text)
    {
        // Registering in Widgets makes Show print the label while it is visible and non-empty.
        UILabel l = Go(name, parent).AddComponent<UILabel>();
        l.text = text;
        Widgets.Add(l);
        return l;
    }

    static UISprite Sprite(Transform parent, string name, string sprite)
    {
        UISprite s = Go(name, parent).AddComponent<UISprite>();
        s.spriteName = sprite;
        Widgets.Add(s);
        return s;
    }

    static UILabel Tip(Transform parent)
    {
        // Empty, so Show omits it until text is set; both tweens start disabled.
        UILabel tip = Label(parent, "Tip", "");
        TweenPosition tp = tip.gameObject.AddComponent<TweenPosition>();
        tp.from = new Vector3(0, -40, 0);
        tp.duration = 0.5f;
        tp.enabled = false;
        TweenAlpha ta = tip.gameObject.AddComponent<TweenAlpha>();
        ta.from = 0f;
        ta.duration = 0.5f;
        ta.enabled = false;
        return tip;
    }

    static void Stats(GameObject panel)
    {
        // Both panels get labels with the same names; Path keeps them apart as AccountUI/LastCoin
        // and StatUI/LastCoin.
        UI_ShowStat s = panel.AddComponent<UI_ShowStat>();
        Transform p = panel.transform;
        s.labelCoin = Label(p, "LastCoin", "0");
        s.labelScore = Label(p, "LastScore", "0");
        s.labelDistance = Label(p, "LastDistance", "0");
        s.labelMaxCoin = Label(p, "BestCoin", "0");
        s.labelMaxScore = Label(p, "BestScore", "0");
        s.labelMaxDistance = Label(p, "BestDistance", "0");
        s.labelTatalCoin = Label(p, "TotalCoin", "0");
    }

    static GameObject Group(GameObject store, string name, string title, string upgrade)
    {
        GameObject g = Go(name, store.transform);
        Label(g.transform, "Name", title);
        for (int i = 1; i <= 5; i++)
            Sprite(g.transform, "levelNode" + i, "star");
        Label(g.transform, "cost", "");
        Btn(g, "upgrade", store, upgrade);
        return g;
    }

    static GameObject Gesture(GameObject guide, string name, bool tilt)
    {
        // Starts inactive; tilt gestures use the phone sprite, the others the hand sprite.
        GameObject g = Go(name, guide.transform, false);
        UISprite hand = Sprite(g.transform, "Hand", tilt ? "phone" : "hand");
        TweenAlpha ta = hand.gameObject.AddComponent<TweenAlpha>();
        ta.from = 0f;
        ta.duration = 0.5f;
        if (tilt)
        {
            TweenRotation tr = hand.gameObject.AddComponent<TweenRotation>();
            // Rocks between 20 and -20 degrees about z.
            tr.from = new Vector3(0, 0, 20);
            tr.to = new Vector3(0, 0, -20);
        }
        else
        {
            TweenPosition tp = hand.gameObject.AddComponent<TweenPosition>();
            // Slides 100 toward its direction; any name other than Up, Down or Left goes right.
            tp.to = name == "Up" ? new Vector3(0, 100, 0) : name == "Down" ? new Vector3(0, -100, 0)
                : name == "Left" ? new Vector3(-100, 0, 0) : new Vector3(100, 0, 0);
            TweenScale ts = hand.gameObject.AddComponent<TweenScale>();
            ts.from = Vector3.one * 0.8f;
        }
        return g;
    }

    static GameObject Hero(string name, Transform parent, Material mat)
    {
        GameObject h = Go(name, parent);
        // Every hero carries the full HeroClips set.
        Anim(h, HeroClips);
        Go("Body", h.transform).AddComponent<SkinnedMeshRenderer>().material = mat;
        return h;
    }

    static Animation Anim(GameObject g, string clips)
    {
        Animation a = g.AddComponent<Animation>();
        foreach (string c in clips.Split(' '))
        {
            string[] p = c.Split(':');
            // "idle0:1L" gives a looping 1 s clip named idle0; without L the clip plays once.
            bool loop = p[1].EndsWith("L");
            AnimationClip clip = new AnimationClip(p[0], float.Parse(p[1].TrimEnd('L'), System.Globalization.CultureInfo.InvariantCulture));
            clip.wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
            a.AddClip(clip, p[0]);
        }
        return a;
    }

    static AudioSource Sound(Transform parent, string name, float length, bool loop)
    {
        // The source is added to the parent itself, not to a child, so sounds sharing a parent
        // share one object.
        AudioSource s = parent.gameObject.AddComponent<AudioSource>();
        s.clip = AudioClip.Create(name, length);
        s.loop = loop;
        return s;
    }

    static GameObject Effect(string name, Transform parent, float duration)
    {
        GameObject g = Go(name, parent);
        ParticleSystem ps = g.AddComponent<ParticleSystem>();
        ps.duration = duration;
        // Names ending in Particle and MagnetEffect loop; Dust, AwardSpark and WaterSpark play
        // once.
        ps.loop = name.EndsWith("Particle") || name == "MagnetEffect";
        return g;
    }

    static GameObject Fish(string name, Transform parent, bool deadly)
    {
        GameObject f = Go(name, parent);
        EnemyFish ef = f.AddComponent<EnemyFish>();
        ef.aniObj = Go("Model", f.transform);
        Anim(ef.aniObj, "idle:1L play:1 jump:1.5 attack:1.7");
        ef.waterSpark = Effect("WaterSpark", f.transform, 1f).particleSystem;
        if (deadly)
        {
            f.tag = "Dead";
            Box(f, new Vector3(0, 1f, 0), new Vector3(1f, 3f, 2f), true);
        }
        return f;
    }

    static Prop PropOn(GameObject g, PropType type, float size)
    {
        // A trigger cube of the given size, with a Mesh child whose material takes the prop's
        // name.
        Box(g, Vector3.zero, Vector3.one * size, true);
        Go("Mesh", g.transform).AddComponent<MeshRenderer>().material = Mat(g.name);
        Prop p = g.AddComponent<Prop>();
        p.type = type;
        return p;
    }

    static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider b = g.AddComponent<BoxCollider>();
        b.center = center;
        b.size = size;
        b.isTrigger = trigger;
        return b;
    }

    static Material Mat(string name)
    {
        // Every material uses Diffuse and differs only in name.
        Material m = new Material(Shader.Find("Diffuse"));
        m.name = name;
        return m;
    }

    static Texture Tex(string name)
    {
        // A 64 by 64 texture named for its lookup.
        Texture2D t = new Texture2D(64, 64);
        t.name = name;
        return t;
    }
}
