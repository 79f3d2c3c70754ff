/*
 * Base class for xUnit game tests. Each instance resets shared static game state, points
 * PlayerPrefs at its own temporary file, and builds the scene and a Host; Dispose resets the
 * engine and deletes that file. Tests drive the game with text commands through Do, and Line and
 * Alpha read the results. Parallel runs are disabled because every test shares these statics.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    /// <summary>
    /// A new file name for each instance keeps saved values from passing between tests.
    /// </summary>
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    protected Host host;

    protected Play()
    {
        Launch();
    }

    protected void Launch()
    {
        // These static counters and timers keep their values across tests, so they are reset
        // before the scene is built.
        Field(typeof(CreateCoins), "offsetCount", 1);
        Field(typeof(CreateCoins), "offSetId", 0);
        Field(typeof(CreateProps), "timer", 0f);
        Field(typeof(EnemyFishManager), "attackTime", 0f);
        Field(typeof(CameraFollow), "startShakeTime", 0f);
        Field(typeof(CameraFollow), "shakeTime", 2f);
        AssetManager.createIndex = 0;
        PlayerCtrl.reviveCount = 0;
        PlayerPrefs.SetFile(prefs);
        Scene.Build();
        host = new Host();
    }

    protected void Launch(params object[] saved)
    {
        PlayerPrefs.SetFile(prefs);
        // Arguments alternate key and value. A float value goes to SetFloat and any other value is
        // cast to int, so an odd count or a non-int value throws.
        for (int i = 0; i < saved.Length; i += 2)
            if (saved[i + 1] is float)
                PlayerPrefs.SetFloat((string)saved[i], (float)saved[i + 1]);
            else
                PlayerPrefs.SetInt((string)saved[i], (int)saved[i + 1]);
        Launch();
    }

    protected string Do(params string[] lines)
    {
        return string.Join("\n", lines.Select(host.Execute));
    }

    protected string Sky()
    {
        return Do("wait 4.5", "click OnPlay", "wait 1.5", "click ChoosePlayerPlay", "wait 2.1", "show");
    }

    protected string Die()
    {
        PlayerCtrl.self.SetDie();
        return Do("wait 2.1", "show");
    }

    protected string Ground()
    {
        Sky();
        PlayerCtrl.self.IsPassCloud = true;
        Die();
        Field(typeof(CreateCoins), "offSetId", 1);
        return Do("wait 10", "click Restart", "show");
    }

    static readonly string[] gesture = { "", "swipe right", "swipe left", "swipe right", "swipe up", "swipe down" };
    static readonly string[] answer = { "", "swipe up", "swipe down", "swipe left", "swipe right", "tilt -1" };
    MapNode seen, swiped;

    protected void Run(float seconds, bool turn = true, bool leap = true)
    {
        // Each pass advances 0.1 s, so 3 seconds gives 30 steps. The loop stops early on GameOver.
        for (int i = 0; i < seconds * 10 && GameMaster.gameState != GameState.GameOver; i++)
        {
            if (GameMaster.gameState == GameState.Guide)
            {
                Do(answer[GuideUI.self.guideId], "wait 0.1", "tilt 0");
                continue;
            }
            MapNode n = MapManager.self.GetCurMap().GetComponent<MapNode>();
            int t = (int)n.turnType;
            // Once the hero has turned away from the node's right axis, steering follows MidPoint
            // instead of StartPoint.
            bool turned = n.MidPoint != null && Vector3.Dot(Hero.forward, n.transform.right) < 0.7f;
            bool corner = t >= 1 && t <= 3, due = Vector3.Dot(Hero.position - n.StartPoint.position, n.transform.right) > 43f;
            // && binds tighter than ||. A plain node gets one gesture when it is entered. A corner
            // gets one once the hero is 43 units past StartPoint, but only if turn is set and the
            // hero has not turned yet.
            if (n != seen && !corner || corner && turn && !turned && due && n != swiped)
            {
                // When leap is false, types 4 and up send an empty command instead of a gesture.
                Do(t < gesture.Length && (leap || t < 4) ? gesture[t] : "");
                swiped = n;
            }
            seen = n;
            Vector3 line = (turned ? n.MidPoint : n.StartPoint).position;
            float side = Vector3.Dot(Hero.position - line, Hero.right);
            float aim = n.turnType == TurnMode.LeftHalf ? -4f : n.turnType == TurnMode.RightHalf ? 4f : 0f;
            ObstacleManager om = n.GetComponentInChildren<ObstacleManager>();
            if (om != null && Vector3.Distance(om.obstacle.transform.position, om.hidePos.position) > 1f)
            {
                float o = Vector3.Dot(om.obstacle.transform.position - line, Hero.right);
                // A visible obstacle within 4 units of the target moves the target 6 units toward
                // the centre: aim 0 with o -2 gives aim 4.
                if (Mathf.Abs(o - aim) < 4f)
                    aim = o < 0f ? o + 6f : o - 6f;
            }
            // Tilt grows with the sideways error and is clamped: aim 4 with side -1 gives 5/25 =
            // 0.2. Invariant culture keeps '.' as the decimal mark.
            Do("tilt " + Mathf.Clamp((aim - side) / 25f, -0.2f, 0.2f).ToString(CultureInfo.InvariantCulture), "wait 0.1");
        }
        Do("tilt 0");
    }

    protected static GameObject Drop(GameObject prefab, float ahead)
    {
        return (GameObject)UnityEngine.Object.Instantiate(prefab, Hero.position + Hero.forward * ahead + Vector3.up, Hero.rotation);
    }

    protected static object Field(object o, string name, object value = null)
    {
        // Passing a Type reaches static fields. A null value only reads, so this method cannot set
        // a field to null.
        System.Reflection.FieldInfo f = (o as Type ?? o.GetType()).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static
            | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        if (value != null)
            f.SetValue(o, value);
        return f.GetValue(o);
    }

    protected static Transform Hero
    {
        get { return PlayerCtrl.self.transform; }
    }

    protected static string Line(string screen, string start)
    {
        return screen.Split('\n').FirstOrDefault(l => l.StartsWith(start));
    }

    protected static float Alpha(string panel, string widget)
    {
        return Scene.Widgets.Find(w => w.name == widget && w.transform.parent.name == panel).alpha;
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(prefs);
    }
}
