/*
 * These xUnit tests check game rules through the helpers of the Play base class. Launch takes
 * name/value pairs that the tests later read back from DataManager. Do runs text commands such as
 * "wait", "click" and "show", and the tests search the text it returns for labels. Sky and Die
 * begin and end a run. Each test compares that text, or fields on DataManager, MapManager and
 * other singletons, against one rule, and Field reads or sets private members. Theories repeat one
 * rule over several inline cases.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : Play
{
    [Theory]
    [InlineData("UpgradeMultiCoin", "CoinGroup", "LevelTreasure")]
    [InlineData("UpgradeMagnet", "MagnetGroup", "LevelMagnet")]
    [InlineData("UpgradeIgnore", "IgnoreGroup", "LevelAccel")]
    [InlineData("UpgradeInvisible", "HideGroup", "LevelInvisible")]
    public void UpgradePricesRiseToTheLevelCap(string upgrade, string group, string level)
    {
        // 60000 covers all five prices, 2000+5000+8000+15000+25000 = 55000, which leaves the 5000
        // asserted after the refused purchase.
        Launch("TotalCoin", 60000);
        Do("wait 4.5", "click OnStore");
        // coins is the expected balance: 58000 after the first buy, 53000 after the second.
        int coins = 60000;
        foreach (int price in new[] { 2000, 5000, 8000, 15000, 25000 })
        {
            Assert.Contains("label StoreUI/" + group + "/cost: " + price, Do("show"));
            coins -= price;
            Assert.Contains("label StoreUI/Coins: " + coins, Do("click " + upgrade, "show"));
        }
        // After the fifth buy the group shows levelNode5 and no cost label, and clicking the
        // button is refused.
        string top = Do("show");
        Assert.Contains(group + "/levelNode5", top);
        Assert.DoesNotContain(group + "/cost", top);
        Assert.StartsWith("can't click", Do("click " + upgrade));
        // Sending the message straight to the panel skips the disabled button, so the asserts
        // below show that the handler itself leaves the coins at 5000 and the level at 5.
        Scene.Panels.Find(p => p.name == "StoreUI").SendMessage(upgrade);
        Assert.Equal(5000, DataManager.self.TotalCoin);
        // The level field is found by name through reflection, so each row must name the
        // DataManager field that belongs to its upgrade.
        Assert.Equal(5, typeof(DataManager).GetField(level).GetValue(DataManager.self));
    }

    [Fact]
    public void RevivePriceDoublesEachReviveAndResetsNextRun()
    {
        // 5000 covers three revives costing 500+1000+2000 = 3500.
        Launch("TotalCoin", 5000);
        Sky();
        foreach (int price in new[] { 500, 1000, 2000 })
        {
            Assert.Contains("label ReviveUI/Cost: " + price, Die());
            int before = DataManager.self.TotalCoin;
            Do("click Revive", "wait 3.1");
            // Each revive takes exactly the shown price, which doubles within one run.
            Assert.Equal(before - price, DataManager.self.TotalCoin);
        }
        Die();
        // After a fourth, unrevived death and a restart, the first death of the new run shows 500
        // again; the assert searches the show text and Die's text together.
        Assert.Contains("label ReviveUI/Cost: 500", Do("wait 10", "click Restart", "wait 2.1", "show") + Die());
    }

    [Fact]
    public void BestValuesKeepTheHigherOfSavedAndRun()
    {
        // The saved score and coin are higher than a one-second run can reach, while a MaxDistance
        // of 1 is lower, so the stats must show the saved score and coin but the run's own
        // distance.
        Launch("MaxScore", 90000, "MaxCoin", 30, "MaxDistance", 1f);
        Sky();
        Do("wait 1");
        Die();
        int distance = DataManager.self.Distance;
        Launch();
        string stats = Do("wait 4.5", "click OnStat", "show");
        Assert.Contains("StatUI/BestScore: 90000", stats);
        Assert.Contains("StatUI/BestCoin: 30", stats);
        Assert.Contains("StatUI/BestDistance: " + distance, stats);
    }

    [Fact]
    public void PowerUpTimersFollowUpgradeLevelsAndBlinkAtTheEnd()
    {
        // With these levels the timers read magnet 14.0 s, boost 9.0 s and invincibility 9.0 s, as
        // asserted next.
        Launch("LevelMagnet", 2, "LevelAccel", 3, "LevelInvisible", 4);
        Sky();
        DataManager d = DataManager.self;
        d.SetMagnet();
        d.SetAccel();
        d.SetInvisible();
        Assert.Contains("power-ups: magnet 14.0 s, boost 9.0 s, invincibility 9.0 s", Do("show"));
        Do("wait 1");
        d.SetMagnet();
        d.SetAccel();
        // One second later, setting the magnet again brings it back to 14.0, but setting boost
        // again leaves it at 8.0, the same as the invincibility that was not set again.
        Assert.Contains("power-ups: magnet 14.0 s, boost 8.0 s, invincibility 8.0 s", Do("show"));
        Renderer body = PlayerCtrl.self.normal.GetComponentInChildren<SkinnedMeshRenderer>();
        bool hidden = false;
        // 300 steps of 0.02 s span 6 s, taking boost from 8 s down to 2 s; the body may be hidden
        // only while TimeAccel is under 3 s, and it must be hidden at least once.
        for (int i = 0; i < 300; i++)
        {
            Do("wait 0.02");
            Assert.True(body.enabled || d.TimeAccel < 3f, "at " + d.TimeAccel + " " + d.TimeInvisible);
            hidden |= !body.enabled;
        }
        Assert.True(hidden, "never hidden");
        // 2.5 s later boost and invincibility have ended and the body is visible with material
        // man1. The magnet has 14-1-6-2.5 = 4.5 s left, so the 6 s wait below ends it.
        string over = Do("wait 2.5", "show");
        Assert.Contains("power-ups: magnet", over);
        Assert.DoesNotContain("boost", over);
        Assert.DoesNotContain("invincibility", over);
        Assert.True(body.enabled);
        Assert.Equal("man1", body.material.name);
        Assert.Contains("power-ups: none", Do("wait 6", "show"));
    }

    [Theory]
    [InlineData(0, 100000, "0")]
    [InlineData(3, 14001, "2")]
    [InlineData(3, 8001, "12")]
    [InlineData(3, 4001, "1")]
    [InlineData(3, 1, "01")]
    [InlineData(3, 0, "0")]
    public void CoinTierFollowsDistanceAndTreasureLevel(int level, int distance, string tiers)
    {
        Do("wait 0.1");
        // The coin is placed far from the player so that it is not picked up before its tier is
        // read.
        GameObject coin = (GameObject)Object.Instantiate(AssetManager.self.PropCoin, Vector3.one * 500, Quaternion.identity);
        Do("wait 0.02");
        DataManager d = DataManager.self;
        d.LevelTreasure = level;
        d.Distance = distance;
        coin.SetActive(false);
        // The coin is toggled after level and distance are set, and the test expects its tier to
        // reflect these new values.
        coin.SetActive(true);
        string[] names = { "coin_gold", "coin_silver", "coin_jade" };
        // The tier is the index of the texture name: 0 gold, 1 silver, 2 jade.
        int tier = System.Array.IndexOf(names, coin.GetComponentInChildren<Renderer>().material.mainTexture.name);
        Assert.Contains(tier.ToString(), tiers);
        // The scale grows 0.02 per tier: 0.17, 0.19, 0.21.
        Assert.Equal(0.17f + tier * 0.02f, coin.transform.localScale.x, 3);
        coin.transform.position = d.Player.position;
        Do("wait 0.04");
        // Picking up a coin adds 1 + tier, so a jade coin is worth 3.
        Assert.Equal(1 + tier, d.Coin);
        Assert.Equal(1 + tier, d.TotalCoin);
    }
    [Theory]
    [InlineData(0, 0, 0, "")]
    [InlineData(2, 0, 0, "Magnet")]
    [InlineData(0, 1, 0, "Accel")]
    [InlineData(0, 0, 3, "Invisible")]
    [InlineData(1, 1, 1, "Magnet Accel Invisible")]
    public void OnlyUpgradedPropsSpawnAtLeastFiftySecondsApart(int magnet, int accel, int invisible, string kinds)
    {
        Launch("LevelMagnet", magnet, "LevelAccel", accel, "LevelInvisible", invisible);
        CreateProps maker = ((GameObject)Object.Instantiate(AssetManager.self.GetMap(5, 2))).GetComponent<CreateProps>();
        Do("wait 49");
        // At 49 s, thirty spawn attempts must still leave prop null.
        for (int i = 0; i < 30; i++)
            maker.SendMessage("crateProp");
        Assert.Null(Field(maker, "prop"));
        Do("wait 20");
        // At 69 s, up to sixty attempts are made; with all three levels at 0, no prop appears.
        for (int i = 0; i < 60 && Field(maker, "prop") == null; i++)
            maker.SendMessage("crateProp");
        GameObject made = (GameObject)Field(maker, "prop");
        Assert.Equal(kinds == "", made == null);
        if (made == null)
            return;
        Assert.Contains(made.GetComponent<Prop>().type.ToString(), kinds);
        Assert.Equal(maker.createPoint.position, made.transform.position);
        // Thirty more attempts right after a spawn must keep the same prop.
        for (int i = 0; i < 30; i++)
            maker.SendMessage("crateProp");
        Assert.Equal(made, Field(maker, "prop"));
    }

    [Fact]
    public void FishWavesWidenFromOneLaneToTwoThenThree()
    {
        Sky();
        DataManager.self.SetInvisible();
        // The long invincibility keeps the player alive for the whole watch.
        DataManager.self.TimeInvisible = 100;
        EnemyFishManager.self.Init(PlayerCtrl.self.transform);
        GameObject[] fish = (GameObject[])Field(typeof(EnemyFishManager), "fishes");
        var waves = new System.Collections.Generic.List<float>();
        var lanes = new System.Collections.Generic.List<int[]>();
        for (int i = 0; i < 400 && waves.Count < 18; i++)
        {
            GameObject[] before = (GameObject[])fish.Clone();
            Do("wait 0.1");
            Transform shark = fish[0].transform;
            // Slots from index 1 that changed during the step hold a new wave. Each fish's lane is
            // its offset from fish[0] along fish[0]'s right axis, divided by 2 and rounded, so an
            // offset of 4.1 gives lane 2.
            int[] hit = Enumerable.Range(1, fish.Length - 1).Where(k => fish[k] != before[k])
                .Select(k => Mathf.RoundToInt(Vector3.Dot(before[k].transform.position - shark.position, shark.right) / 2f)).OrderBy(l => l).ToArray();
            if (hit.Length == 0)
                continue;
            waves.Add(Time.time);
            lanes.Add(hit);
            Assert.InRange(hit.Min(), -2, 2);
            Assert.InRange(hit.Max(), -2, 2);
            // A wave's lanes lie in -2..2, and their spread is at least the fish count minus one
            // but no more than 2.
            Assert.InRange(hit.Max() - hit.Min(), hit.Length - 1, 2);
        }
        float[] gaps = { 3.5f, 3f, 2.5f, 2f, 1.5f, 1f };
        for (int w = 1; w < waves.Count; w++)
            Assert.InRange(waves[w] - waves[w - 1], w <= 6 ? gaps[w - 1] - 0.15f : 0.9f, w <= 6 ? gaps[w - 1] + 0.15f : 2.1f);
        // The first nine waves have one fish, at least three of the next five have two, and some
        // later wave has three.
        Assert.All(lanes.Take(9), l => Assert.Single(l));
        Assert.All(lanes.Skip(9).Take(5), l => Assert.InRange(l.Length, 1, 2));
        Assert.True(lanes.Skip(9).Take(5).Count(l => l.Length == 2) >= 3);
        Assert.Contains(lanes.Skip(14), l => l.Length == 3);
    }

    [Theory]
    [InlineData(5, 1, "4")]
    [InlineData(4, 2, "3")]
    [InlineData(3, 3, "2")]
    [InlineData(2, 4, "35")]
    [InlineData(6, 2, "24")]
    [InlineData(1, 1, "5")]
    [InlineData(5, 6, "6")]
    [InlineData(3, 7, "6")]
    [InlineData(3, 8, "2456")]
    public void ThemeTransitionsFollowTheSceneCountAndTheMatrix(int theme, int scenes, string next)
    {
        MapManager m = MapManager.self;
        Do("wait 0.1");
        m.InitMap(5);
        m.CurMapTheme = theme;
        Field(m, "mapCount", 100);
        Field(m, "sceneCount", scenes);
        MapNode piece = m.AddMapToScene(1).GetComponent<MapNode>();
        Assert.Equal(theme, piece.ThemeID);
        // next lists the allowed target themes; for example, theme 3 after 8 scenes may move to 2,
        // 4, 5 or 6.
        Assert.Contains(piece.transitionType.ToString(), next);
        Assert.Equal(piece.transitionType, m.CurMapTheme);
        // Adding the piece switches CurMapTheme to its transition and increases sceneCount by one.
        Assert.Equal(scenes + 1, Field(m, "sceneCount"));
    }

    [Fact]
    public void MapChoiceFollowsEachThemesOrder()
    {
        MapManager m = MapManager.self;
        Do("wait 0.1");
        m.InitMap(2);
        string water = string.Concat(Enumerable.Range(0, 26).Select(i => m.AddMapToScene(1).GetComponent<MapNode>().ID));
        // On theme 2, six pieces with ID 1 or 2 come first, then 3, then fourteen 4s, then 5.
        Assert.Matches("^[12]{6}3(4){14}5", water);
        m.InitMap(4);
        string land = string.Concat(Enumerable.Range(0, 14).Select(i => m.AddMapToScene(1).GetComponent<MapNode>().ID + ","));
        // On theme 4, ten pieces with IDs 1–6 are followed by 16, 10 and 7.
        Assert.Matches("^([1-6],){10}16,10,7,", land);
        m.InitMap(5);
        string run = string.Concat(Enumerable.Range(0, 25).Select(i => m.AddMapToScene(1).GetComponent<MapNode>().ID));
        Assert.Equal("6222252222322224222282222", run);
    }

    [Fact]
    public void GuideFlagsStartOnAndEachEndIsSaved()
    {
        DataManager d = DataManager.self;
        Assert.True(d.isFlyGuide && d.isRunGuide && d.isHorizontalGuide && d.isFishGuide);
        Do("wait 0.1");
        MapManager m = MapManager.self;
        m.InitMap(1);
        GameObject[] chain = (GameObject[])Field(m, "SceneMaps");
        for (int i = 0; i < 6; i++)
            m.AddMapToScene(1);
        // While isFlyGuide is on, the loaded chain holds no active parachute prop; once it is off,
        // six more pieces must bring one in.
        Assert.DoesNotContain(chain.SelectMany(p => p.GetComponentsInChildren<Prop>()), p => p.isParachuteActive);
        d.isFlyGuide = false;
        for (int i = 0; i < 6; i++)
            m.AddMapToScene(1);
        Assert.Contains(chain.SelectMany(p => p.GetComponentsInChildren<Prop>()), p => p.isParachuteActive);
        foreach (Action end in new[] { Action.EndRunGuide, Action.EndEnemyFish, Action.OpenParachute })
        {
            GameObject gate = new GameObject("gate");
            gate.AddComponent<PlayerAction>().actionName = end;
            // Each end action is fired by a PlayerAction gate that the player's collider enters.
            gate.SendMessage("OnTriggerEnter", PlayerCtrl.self.collider);
        }
        Launch();
        d = DataManager.self;
        // After a relaunch the three ended flags stay false, while isHorizontalGuide, which no
        // action ended, stays true.
        Assert.False(d.isRunGuide || d.isFishGuide || d.isFlyGuide);
        Assert.True(d.isHorizontalGuide);
    }

    [Fact]
    public void BestValuesOfAFirstRunAreItsOwn()
    {
        Sky();
        Do("wait 1");
        Die();
        string result = Do("wait 10", "show");
        // With no saved bests, the account screen shows this run's own score and distance as its
        // bests.
        Assert.Contains("AccountUI/BestScore: " + DataManager.self.Score, result);
        Assert.Contains("AccountUI/BestDistance: " + DataManager.self.Distance, result);
    }
}
