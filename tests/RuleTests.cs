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
        Launch("TotalCoin", 60000);
        Do("wait 4.5", "click OnStore");
        int coins = 60000;
        foreach (int price in new[] { 2000, 5000, 8000, 15000, 25000 })
        {
            Assert.Contains("label StoreUI/" + group + "/cost: " + price, Do("show"));
            coins -= price;
            Assert.Contains("label StoreUI/Coins: " + coins, Do("click " + upgrade, "show"));
        }
        string top = Do("show");
        Assert.Contains(group + "/levelNode5", top);
        Assert.DoesNotContain(group + "/cost", top);
        Assert.StartsWith("can't click", Do("click " + upgrade));
        Scene.Panels.Find(p => p.name == "StoreUI").SendMessage(upgrade);
        Assert.Equal(5000, DataManager.self.TotalCoin);
        Assert.Equal(5, typeof(DataManager).GetField(level).GetValue(DataManager.self));
    }

    [Fact]
    public void RevivePriceDoublesEachReviveAndResetsNextRun()
    {
        Launch("TotalCoin", 5000);
        Sky();
        foreach (int price in new[] { 500, 1000, 2000 })
        {
            Assert.Contains("label ReviveUI/Cost: " + price, Die());
            int before = DataManager.self.TotalCoin;
            Do("click Revive", "wait 3.1");
            Assert.Equal(before - price, DataManager.self.TotalCoin);
        }
        Die();
        Assert.Contains("label ReviveUI/Cost: 500", Do("wait 10", "click Restart", "wait 2.1", "show") + Die());
    }

    [Fact]
    public void BestValuesKeepTheHigherOfSavedAndRun()
    {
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
        Assert.Contains("power-ups: magnet 14.0 s, boost 8.0 s, invincibility 8.0 s", Do("show"));
        Renderer body = PlayerCtrl.self.normal.GetComponentInChildren<SkinnedMeshRenderer>();
        bool hidden = false;
        for (int i = 0; i < 300; i++)
        {
            Do("wait 0.02");
            Assert.True(body.enabled || d.TimeAccel < 3f, "at " + d.TimeAccel + " " + d.TimeInvisible);
            hidden |= !body.enabled;
        }
        Assert.True(hidden, "never hidden");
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
        GameObject coin = (GameObject)Object.Instantiate(AssetManager.self.PropCoin, Vector3.one * 500, Quaternion.identity);
        Do("wait 0.02");
        DataManager d = DataManager.self;
        d.LevelTreasure = level;
        d.Distance = distance;
        coin.SetActive(false);
        coin.SetActive(true);
        string[] names = { "coin_gold", "coin_silver", "coin_jade" };
        int tier = System.Array.IndexOf(names, coin.GetComponentInChildren<Renderer>().material.mainTexture.name);
        Assert.Contains(tier.ToString(), tiers);
        Assert.Equal(0.17f + tier * 0.02f, coin.transform.localScale.x, 3);
        coin.transform.position = d.Player.position;
        Do("wait 0.04");
        Assert.Equal(1 + tier, d.Coin);
        Assert.Equal(1 + tier, d.TotalCoin);
    }
}
