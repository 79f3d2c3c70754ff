// Runs frames on the engine stand-in from typed commands and tells what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Drives the game from typed commands: Execute splits a line into a verb and one argument, turns
/// it into input (axis, acceleration, key, mouse, button messages) and advances the engine in fixed
/// 0.02 s frames, then reports what happened. Show builds a text snapshot of the visible panels,
/// widgets, HUD, player, camera, menu, music and ad requests. The adsSeen counter is set in the
/// constructor and advanced by each Show, so every snapshot lists only the ad requests made since
/// the one before. Frames and Ended both watch Application.quitRequested, so a quit during
/// simulated frames stops the frame loop and sets Quit for the reading loop.
/// </summary>
public class Host
{
    /// <summary>
    /// Set by the quit command or by Ended when the game asked to quit; Program's loop stops
    /// reading input once it is true.
    /// </summary>
    public bool Quit;
    /// <summary>
    /// Index into the ad request list up to which requests have already been reported; Show prints
    /// the entries from here on and then moves it to the end.
    /// </summary>
    int adsSeen;

    public Host()
    {
        // Starting at the current count keeps requests made while the scene was being built out of
        // the first show.
        adsSeen = Adunion4Unity.Instance.Requests.Count;
        // Puts input in a level state before any command runs: horizontal axis 0 and acceleration
        // (-0.3, 0, -0.95).
        Tilt(0f);
    }

    public string Execute(string line)
    {
        // Empty entries are dropped, so runs of spaces or tabs count as one separator; only the
        // first two words are used.
        string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # return an empty string, which Program does not
        // print.
        if (w.Length == 0 || w[0].StartsWith("#"))
            return "";
        string arg = w.Length > 1 ? w[1] : "";
        float f;
        // Invariant culture makes "0.5" parse as one half under any locale; num is false for an
        // empty or non-numeric argument, and only wait and tilt check it.
        bool num = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
        switch (w[0])
        {
            case "wait":
                if (!num) return "usage: wait SECONDS";
                // Fifty 0.02 s frames make one second: wait 1.5 runs 75 frames, wait 0.02 runs
                // one, and a negative time rounds below zero so no frame runs.
                Frames(Mathf.RoundToInt(f * 50));
                return Ended("");
            case "click":
                return Ended(Click(arg));
            case "swipe":
                return Ended(Swipe(arg));
            case "tilt":
                if (!num) return "usage: tilt X (-1..1)";
                // Out-of-range values are clamped, so tilt 3 steers as tilt 1 and the reply shows
                // 1.
                Tilt(Mathf.Clamp(f, -1f, 1f));
                return "tilt " + Mathf.Clamp(f, -1f, 1f).ToString(CultureInfo.InvariantCulture);
            case "key":
                KeyCode k;
                if (!Enum.TryParse(arg, true, out k)) return "no key " + arg;
                // The key is set down and one frame runs so the game's scripts can read it before
                // the reply.
                Input.SetKeyDown(k);
                Frames(1);
                return Ended("pressed " + k);
            case "show":
                return Show();
            case "buttons":
                return "buttons: " + string.Join(" ", Tappable());
            case "quit":
                Quit = true;
                return "";
        }
        // Any other verb gets the usage summary.
        return "unknown command: " + w[0] + " (wait S, click NAME, swipe DIR, tilt X, key NAME, show, buttons, quit)";
    }

    /// <summary>
    /// Adds a quit notice when the frames just run ended in a quit request and raises Quit; an
    /// empty text gives only the notice, with no leading newline.
    /// </summary>
    string Ended(string text)
    {
        if (!Application.quitRequested)
            return text;
        Quit = true;
        return (text.Length > 0 ? text + "\n" : "") + "the game quit";
    }

    static void Frames(int n)
    {
        // Stops as soon as the game asks to quit, so no frame runs after a quit request.
        for (int i = 0; i < n && !Application.quitRequested; i++)
            Engine.RunFrame(0.02f);
    }

    static void Tilt(float x)
    {
        Input.SetAxis("Horizontal", x);
        // Tilt x sets acceleration y to -x, so tilt 0.5 gives (-0.3, -0.5, -0.95); the axis and
        // the acceleration are set together, so scripts that read either one see the same steer.
        Input.SetAcceleration(new Vector3(-0.3f, -x, -0.95f));
    }

    string Click(string name)
    {
        // Buttons are matched by the message names of their handlers, not by Button.Name, so
        // "click OnPlay" finds the play button; several buttons can share a message, such as
        // MainMenu on the pause and result panels.
        List<Button> named = Scene.Buttons.FindAll(b => b.Handlers.Exists(h => h.Value == name));
        if (named.Count == 0)
            return "no button " + name;
        // Among buttons sharing the message, the first one whose object is active in the hierarchy
        // is clicked.
        Button on = named.Find(b => b.Go.activeInHierarchy);
        if (on == null)
            return "can't click " + name + ": " + string.Join(", ", named.ConvertAll(b => Path(b.Go.transform.parent))) + " not showing";
        // Every handler of the button gets its message, in the order added; the pause panel's
        // HomeButton sends MainMenu to UI Root, then OnMainMenu to the pause panel.
        foreach (KeyValuePair<GameObject, string> h in on.Handlers)
            h.Key.SendMessage(h.Value);
        // One frame runs so the reply follows the effects of the click.
        Frames(1);
        return "clicked " + name;
    }

    string Swipe(string dir)
    {
        // Any word other than the four directions yields the zero vector, which is caught next.
        Vector3 d = dir == "up" ? Vector3.up : dir == "down" ? Vector3.down : dir == "left" ? Vector3.left : dir == "right" ? Vector3.right : Vector3.zero;
        if (d == Vector3.zero)
            return "usage: swipe up|down|left|right";
        // The drag starts at screen point (400, 240), moves three steps of 40 with a frame each,
        // then releases and runs one more frame; swipe up ends at (400, 360).
        Vector3 p = new Vector3(400, 240, 0);
        Input.SetMousePosition(p);
        Input.SetMouseButton(0, true);
        Frames(1);
        for (int i = 1; i <= 3; i++)
        {
            Input.SetMousePosition(p + d * 40 * i);
            Frames(1);
        }
        Input.SetMouseButton(0, false);
        Frames(1);
        return "swiped " + dir;
    }

    /// <summary>
    /// Lists the handler messages of every button whose object is active in the hierarchy; a button
    /// with two handlers contributes both names.
    /// </summary>
    static List<string> Tappable()
    {
        var names = new List<string>();
        foreach (Button b in Scene.Buttons)
            if (b.Go.activeInHierarchy)
                foreach (KeyValuePair<GameObject, string> h in b.Handlers)
                    names.Add(h.Value);
        return names;
    }

    /// <summary>
    /// Joins names with slashes from the object up to, but not including, its topmost ancestor: a
    /// label Coins under PlayingUI under UI Root gives "PlayingUI/Coins", and a root object gives
    /// only its own name.
    /// </summary>
    static string Path(Transform t)
    {
        string p = t.name;
        for (t = t.parent; t != null && t.parent != null; t = t.parent)
            p = t.name + "/" + p;
        return p;
    }

    /// <summary>
    /// One decimal place with invariant formatting, so output does not depend on the locale.
    /// </summary>
    static string V(Vector3 v)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", v.x, v.y, v.z);
    }

    static string F(float f)
    {
        return f.ToString("0.0", CultureInfo.InvariantCulture);
    }

    string Show()
    {
        var s = new StringBuilder();
        DataManager d = DataManager.self;
        s.Append("state: " + GameMaster.gameState + "\npanels:");
        // Active panels are listed; GuideUI appears only while one of its gesture children is
        // active, followed by that gesture's name.
        foreach (GameObject p in Scene.Panels)
            if (p.activeInHierarchy && (p.name != "GuideUI" || Gesture(p) != null))
                s.Append(" " + p.name + (p.name == "GuideUI" ? " (gesture " + Gesture(p) + ")" : ""));
        // Widgets that are inactive or have alpha below 0.01 are skipped, labels with empty text
        // are omitted, and any other widget is printed as a sprite, since Scene registers only
        // labels and sprites.
        foreach (UIWidget w in Scene.Widgets)
        {
            if (!w.gameObject.activeInHierarchy || w.alpha < 0.01f)
                continue;
            UILabel l = w as UILabel;
            if (l != null && l.text.Length > 0)
                s.Append("\n  label " + Path(w.transform) + ": " + l.text);
            else if (l == null)
                s.Append("\n  sprite " + Path(w.transform) + ": " + ((UISprite)w).spriteName);
        }
        // Scene always registers ReviveUI, so the lookup finds it; the slider value times 10 is
        // printed as seconds, so 0.45 shows 4.5 s left.
        GameObject revive = Scene.Panels.Find(p => p.name == "ReviveUI");
        if (revive.activeInHierarchy)
            s.Append("\n  revive offer: " + F(revive.GetComponentInChildren<UISlider>().sliderValue * 10f) + " s left");
        if (d != null)
        {
            s.Append("\nhud: score " + d.Score + ", distance " + d.Distance + ", coins " + d.Coin + ", total coins " + d.TotalCoin + ", lives " + d.Life);
            var on = new List<string>();
            if (d.isMagnet) on.Add("magnet " + F(d.TimeMagnet) + " s");
            if (d.isAccel) on.Add("boost " + F(d.TimeAccel) + " s");
            if (d.isInvisible) on.Add("invincibility " + F(d.TimeInvisible) + " s");
            if (d.isSkate) on.Add("skate");
            // The shield comes from the player controller's invincible flag, apart from the
            // DataManager power-ups above.
            if (PlayerCtrl.self != null && PlayerCtrl.self.invincible) on.Add("shielded");
            s.Append("\npower-ups: " + (on.Count > 0 ? string.Join(", ", on) : "none"));
        }
        PlayerCtrl pc = PlayerCtrl.self;
        MapManager mm = MapManager.self;
        // The player line needs an active player and a current map piece.
        if (pc != null && pc.gameObject.activeInHierarchy && mm.GetCurMap() != null)
        {
            Transform t = pc.transform;
            // "ragdoll" when the normal hero object is inactive, "hidden" when its skinned
            // renderer is disabled, nothing otherwise.
            string look = !pc.normal.activeInHierarchy ? ", ragdoll" : pc.normal.GetComponentInChildren<SkinnedMeshRenderer>().enabled ? "" : ", hidden";
            s.Append("\nplayer: at " + V(t.position) + " heading " + F(t.eulerAngles.y) + ", mode " + pc.CurMapMode + ", status " + d.status
                + ", playing " + Clip(pc.normal) + look + ", theme " + mm.GetCurMapTheme() + ", on " + mm.GetCurMap().name);
        }
        CameraFollow cf = CameraFollow.self;
        // The camera line is left out during GameStart unless the start animation is running.
        if (cf != null && (GameMaster.gameState != GameState.GameStart || CameraFollow.isStartAnim))
        {
            Skybox sky = cf.GetComponent<Skybox>();
            Vector3 e = cf.transform.eulerAngles;
            // Reads the private curAttribute field by reflection and prints its index in
            // attributes; Array.IndexOf gives -1 when it is none of them.
            object cur = typeof(CameraFollow).GetField("curAttribute", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cf);
            s.Append("\ncamera: at " + V(cf.transform.position) + " pitch " + F(e.x) + " yaw " + F(e.y) + ", attribute "
                + Array.IndexOf(cf.attributes, cur) + ", far " + F(cf.camera.farClipPlane)
                + ", fog to " + F(RenderSettings.fogEndDistance) + ", skybox " + (sky.material != null ? sky.material.name : "none")
                + (CameraFollow.isShake || (d != null && d.isShakeCamera()) ? ", shaking" : "") + (cf.screenFlash.activeInHierarchy ? ", flash" : ""));
        }
        MainUI mu = MainUI.self;
        // The menu line appears while BackGround is active; selectedId 2 means the woman, any
        // other value the man.
        if (mu != null && Scene.BackGround.activeInHierarchy)
            s.Append("\nmenu: hero " + (mu.selectedId == 2 ? "woman" : "man") + " (" + Clip(mu.PlayerMan) + ", " + Clip(mu.PlayerWomen) + ")"
                + ", highlighted " + (Lit(mu.PlayerWomen) ? Lit(mu.PlayerMan) ? "both" : "woman" : Lit(mu.PlayerMan) ? "man" : "none")
                + ", arrow at " + V(mu.arrow.transform.localPosition)
                + ", woman " + (d.isWomenActive ? "unlocked" : "locked"));
        if (PlayerData.self != null && SoundManager.self != null)
        {
            AudioSource a = SoundManager.self.audio;
            s.Append("\nmusic: " + (PlayerData.self.musicOn ? "on" : "off") + ", volume " + F(a.volume) + (a.isPlaying ? ", playing" : ", not playing"));
        }
        List<string> ads = Adunion4Unity.Instance.Requests;
        // Only requests past adsSeen are printed, joined by "; ", and adsSeen then jumps to the
        // end, so a second show with nothing new prints "none".
        s.Append("\nads: " + (ads.Count > adsSeen ? string.Join("; ", ads.GetRange(adsSeen, ads.Count - adsSeen)) : "none"));
        adsSeen = ads.Count;
        return s.ToString();
    }

    static bool Lit(GameObject hero)
    {
        // A hero counts as highlighted when its body's shared material uses this shader name.
        return hero.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.shader.name == "iPhone/SolidTexture";
    }

    static string Clip(GameObject hero)
    {
        // Walks HeroClips in order and strips each entry's ":length" part, so "Run:0.8L" checks
        // Run; when several clips play, the one listed first is reported.
        foreach (string c in Scene.HeroClips.Split(' '))
            if (hero.animation.IsPlaying(c.Split(':')[0]))
                return c.Split(':')[0];
        return "no clip";
    }

    static string Gesture(GameObject guide)
    {
        // Returns the first child that is active by itself; null when none is, which keeps GuideUI
        // out of the panel list.
        foreach (Transform g in guide.transform)
            if (g.gameObject.activeSelf)
                return g.name;
        return null;
    }
}
