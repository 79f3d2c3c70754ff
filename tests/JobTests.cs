/*
 * Drives the game end to end through text commands (waits, clicks on named buttons, key presses,
 * swipes and tilts) and checks the text that a "show" command returns, together with singletons
 * such as DataManager.self, MapManager.self and PlayerCtrl.self. Each test either walks the menus
 * from launch or uses Sky and Ground to put the hero straight into a run, then advances time with
 * waits or Run and reads the state back. Launch is called again partway through several tests to
 * check that coins, flags and stats written to PlayerPrefs outlast a restart. Field reads and
 * writes private members to force rare cases, such as a set piece count or fish timer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests : Play
{
    [Fact]
    public void Launch_ShowsMenuWithManPickedAndStartAds()
    {
        // At 3 s the start ads have already been requested but the menu is not up yet. It appears
        // by 4.5 s, which is why most tests open with "wait 4.5".
        string early = Do("wait 3", "show");
        Assert.DoesNotContain("MainMenu", early);
        Assert.Contains("showInterstitialAd gamestart; showBannerAd 7; showBannerAd 7", early);
        string screen = Do("wait 1.5", "show");
        Assert.Contains("panels: BackGround MainMenu", screen);
        Assert.Contains("hero man", screen);
        Assert.Contains("arrow at (-140.0, 210.0, 0.0)", screen);
        // Restarts with music off, 1234 coins and the woman unlocked. Each value must show on the
        // menu, and the selected hero must still be the man even though the woman is unlocked.
        Launch("musicOn", 0, "TotalCoin", 1234, "isWomenActive", 1);
        string saved = Do("wait 4.5", "show");
        Assert.Contains("total coins 1234", saved);
        Assert.Contains("hero man", saved);
        Assert.Contains("woman unlocked", saved);
        Assert.Contains("music: off, volume 0.0", saved);
    }

    [Fact]
    public void HeroChoice_CameraClipThenChoiceArrowHighlightAndBack()
    {
        // For the first 1.4 s after OnPlay only the background shows while the camera clip runs;
        // the 0.2 s step after it shows ChooseUI has appeared.
        string clip = Do("wait 4.5", "click OnPlay", "wait 1.4", "show");
        Assert.Contains("panels: BackGround\n", clip);
        Assert.Contains("panels: BackGround ChooseUI\n", Do("wait 0.2", "show"));
        // Tapping the locked woman opens the unlock panel and leaves the hero and the arrow on the
        // man.
        string locked = Do("click ClickWomen", "show");
        Assert.Contains("panels: BackGround ChooseUI ActiveRoleUI", locked);
        Assert.Contains("hero man", locked);
        Assert.Contains("arrow at (-140.0, 210.0, 0.0)", locked);
        Assert.Contains("panels: BackGround ChooseUI\n", Do("click OnClick", "show"));
        // Unlocks the woman directly, so the next tap selects her without going through the coin
        // panel.
        DataManager.self.isWomenActive = true;
        string woman = Do("click ClickWomen", "wait 1.1", "show");
        Assert.Contains("hero woman", woman);
        Assert.Contains("highlighted woman, arrow at (160.0, 200.0, 0.0)", woman);
        string man = Do("click ClickMan", "wait 1.1", "show");
        Assert.Contains("hero man", man);
        Assert.Contains("highlighted man, arrow at (-140.0, 210.0, 0.0)", man);
        AnimationState camera = MainUI.self.camera.animation[MainUI.self.choosePlayer];
        Assert.DoesNotContain("MainMenu", Do("click ChoosePlayerBack", "wait 0.5", "show"));
        // Going back plays the camera clip in reverse: 0.5 s later its time sits 0.5 s short of
        // the clip's length, and the menu returns between 1.4 s and 1.6 s after the tap.
        Assert.Equal(camera.length - 0.5f, camera.time, 1);
        Assert.DoesNotContain("MainMenu", Do("wait 0.9", "show"));
        Assert.Contains("panels: BackGround MainMenu", Do("wait 0.2", "show"));
        // Playing again runs the same clip forward from the start, so 0.5 s in its time reads 0.5.
        Do("click OnPlay", "wait 0.5");
        Assert.Equal(0.5f, camera.time, 1);
    }

    [Fact]
    public void UnlockWoman_TakesFiftyThousandForGoodOrTipsTooFew()
    {
        // 49999 is one coin short of the 50000 unlock price, so the first Yes must be refused and
        // change nothing.
        Launch("TotalCoin", 49999);
        Do("wait 4.5", "click OnPlay", "wait 1.5", "click ClickWomen");
        string poor = Do("click ActiveYes", "wait 1", "show");
        Assert.Contains("label ActiveRoleUI/Tip: Not Enough Coin!", poor);
        Assert.Contains("total coins 49999", poor);
        Assert.Contains("woman locked", poor);
        // One second after the refusal the tip is fully opaque, and a second tap straight away
        // leaves it under 0.1 alpha.
        Assert.Equal(1f, Alpha("ActiveRoleUI", "Tip"));
        Do("click ActiveYes");
        Assert.True(Alpha("ActiveRoleUI", "Tip") < 0.1f);
        // Exactly 50000 is enough, and paying leaves 0; the relaunch below checks that both the
        // balance and the unlock were saved.
        DataManager.self.TotalCoin = 50000;
        string paid = Do("click ActiveYes", "show");
        Assert.DoesNotContain("ActiveRoleUI", paid);
        Assert.Contains("total coins 0", paid);
        Assert.Contains("woman unlocked", paid);
        Launch();
        string later = Do("wait 4.5", "show");
        Assert.Contains("total coins 0", later);
        Assert.Contains("woman unlocked", later);
    }

    [Fact]
    public void Store_UpgradeSavedTooFewCoinsChangesNothingExitBack()
    {
        // The first magnet upgrade costs 2000: 6999 − 2000 = 4999, and one star is lit.
        Launch("TotalCoin", 6999);
        string bought = Do("wait 4.5", "click OnStore", "click UpgradeMagnet", "show");
        Assert.Contains("label StoreUI/Coins: 4999", bought);
        Assert.Contains("sprite StoreUI/MagnetGroup/levelNode1: star", bought);
        Assert.Contains("label StoreUI/MagnetGroup/cost: 5000", bought);
        // The next level costs 5000, more than 4999, so the coins, the cost label and the stars
        // must all stay as they were.
        string poor = Do("click UpgradeMagnet", "show");
        Assert.Contains("label StoreUI/Coins: 4999", poor);
        Assert.Contains("label StoreUI/MagnetGroup/cost: 5000", poor);
        Assert.DoesNotContain("MagnetGroup/levelNode2", poor);
        Launch();
        string later = Do("wait 4.5", "click OnStore", "show");
        Assert.Contains("label StoreUI/Coins: 4999", later);
        Assert.Contains("MagnetGroup/levelNode1", later);
        Assert.DoesNotContain("MagnetGroup/levelNode2", later);
        Assert.Contains("panels: BackGround MainMenu", Do("click ExitStore", "show"));
    }

    [Fact]
    public void Stats_ShowCurrentValuesEachTime()
    {
        // MaxDistance is stored as a float while the others are ints; its label still prints 620
        // with no decimals.
        Launch("LastScore", 300, "LastCoin", 7, "LastDistance", 150, "MaxScore", 900, "MaxCoin", 40, "MaxDistance", 620f, "TotalCoin", 2500);
        string stats = Do("wait 4.5", "click OnStat", "show");
        Assert.Contains("panels: BackGround StatUI", stats);
        foreach (string l in new[] { "LastScore: 300", "LastCoin: 7", "LastDistance: 150", "BestScore: 900", "BestCoin: 40", "BestDistance: 620", "TotalCoin: 2500" })
            Assert.Contains("label StatUI/" + l, stats);
        Assert.Contains("panels: BackGround MainMenu", Do("click ExitStat", "show"));
        // The magnet upgrade takes 2000 of the 2500 coins, and reopening the stats shows 500, so
        // the labels are refilled each time the panel opens.
        Assert.Contains("label StatUI/TotalCoin: 500", Do("click OnStore", "click UpgradeMagnet", "click ExitStore", "click OnStat", "show"));
    }

    [Fact]
    public void Music_TogglesSavesVolumeAndSprite()
    {
        // Music off gives icon sprite 7 and volume 0; on gives sprite 12 and volume 1. Each
        // relaunch checks that the choice was saved.
        string off = Do("wait 4.5", "click OnMusic", "show");
        Assert.Contains("sprite MainMenu/MusicButton/Icon: 7", off);
        Assert.Contains("music: off, volume 0.0", off);
        Launch();
        Assert.Contains("music: off, volume 0.0", Do("wait 4.5", "show"));
        string on = Do("click OnMusic", "show");
        Assert.Contains("sprite MainMenu/MusicButton/Icon: 12", on);
        Assert.Contains("music: on, volume 1.0", on);
        Launch();
        Assert.Contains("music: on, volume 1.0", Do("wait 4.5", "show"));
    }

    [Fact]
    public void SavedProgress_LastsAcrossLaunches()
    {
        // Quitting to the menu from pause must still record the run: the Last values come from
        // this run, while the totals add to the saved 5 score and 3 coins.
        Launch("MaxScore", 90000, "TotalScore", 5, "TotalCoin", 3, "LevelAccel", 2, "isWomenActive", 1, "isRunGuide", 0);
        Sky();
        Do("wait 1");
        int score = DataManager.self.Score, distance = DataManager.self.Distance;
        Assert.True(distance > 0);
        Do("click Pause", "click MainMenu");
        Launch();
        string stats = Do("wait 4.5", "click OnStat", "show");
        // No MaxDistance was saved, so the one-second run's distance becomes the best, while the
        // saved MaxScore of 90000 must stay as the best score.
        Assert.Contains("StatUI/BestScore: 90000", stats);
        Assert.Contains("StatUI/BestDistance: " + distance, stats);
        Assert.Contains("StatUI/LastScore: " + score, stats);
        Assert.Contains("StatUI/LastDistance: " + distance, stats);
        Assert.Contains("StatUI/TotalCoin: 3", stats);
        Assert.Contains("woman unlocked", stats);
        DataManager d = DataManager.self;
        Assert.Equal(5 + score, d.TotalScore);
        Assert.Equal(distance, d.TotalDistance);
        Assert.Equal(2, d.LevelAccel);
        // The run guide was saved as done. The fly guide only shows about 2 s into a fall, so
        // after 1 s it has not finished and stays on.
        Assert.False(d.isRunGuide);
        Assert.True(d.isFlyGuide);
    }

    [Fact]
    public void ExitAndAdButtons_ReachTheAdSdkAndQuit()
    {
        // Each of the three extra buttons leaves one call in the ads log, in tap order.
        Assert.Contains("linkTo moregame; linkTo gamescore; showInterstitialAd gamegift", Do("wait 4.5", "click MoreGame", "click Rate", "click AdBox", "show"));
        // Escape on the menu opens the exit confirmation and requests an exit ad, but must not
        // quit until ConfirmExit.
        string exit = Do("key Escape", "show");
        Assert.Contains("ConfirmExitUI", exit);
        Assert.Contains("ads: showInterstitialAd gameexit", exit);
        Assert.False(host.Quit);
        string quit = Do("click ConfirmExit", "show");
        Assert.Contains("the game quit", quit);
        Assert.Contains("ads: closeBannerAd", quit);
        Launch();
        // OnClick on the confirmation closes it and returns to the bare menu without quitting.
        Assert.Contains("panels: BackGround MainMenu\n", Do("wait 4.5", "key Escape", "click OnClick", "show"));
        Assert.False(host.Quit);
        string again = Do("key Escape", "show");
        Assert.Contains("panels: BackGround MainMenu ConfirmExitUI\n", again);
        Assert.False(host.Quit);
        // Escape pressed while the confirmation is already open quits at once, and the output also
        // reports destroy.
        string sdk = Do("key Escape", "show");
        Assert.Contains("the game quit", sdk);
        Assert.Contains("destroy", sdk);
    }

    [Fact]
    public void Pause_ShowsPanelResumeCountsAndMainMenu()
    {
        Sky();
        string paused = Do("click Pause", "show");
        Assert.Contains("state: Pause\npanels: PauseUI", paused);
        Assert.Contains("ads: showInterstitialAd gamepause", paused);
        Assert.Contains("music: on, volume 1.0, not playing", paused);
        // While paused the player line must not change over a second, so the hero does not move.
        Assert.Equal(Line(paused, "player:"), Line(Do("wait 1", "show"), "player:"));
        // Resume starts a countdown instead of running at once: num3 straight away, num2 after 1
        // s, num1 after 2 s, and running after 3 s.
        Assert.Contains("sprite CountNum: num3", Do("click Resume", "show"));
        // Pause tapped during the countdown neither stops it nor requests another pause ad.
        string counting = Do("click Pause", "wait 1", "show");
        Assert.Contains("sprite CountNum: num2", counting);
        Assert.Contains("ads: none", counting);
        Assert.Contains("sprite CountNum: num1", Do("wait 1", "show"));
        string running = Do("wait 1", "show");
        Assert.Contains("state: Running", running);
        Assert.Contains("music: on, volume 1.0, playing", running);
        Assert.DoesNotContain("CountNum", running);
        // Once running, the player line changes within 0.5 s.
        Assert.NotEqual(Line(running, "player:"), Line(Do("wait 0.5", "show"), "player:"));
        // Going to the main menu from pause ends the run, so no player line is left.
        string menu = Do("click Pause", "click MainMenu", "show");
        Assert.Contains("panels: BackGround MainMenu", menu);
        Assert.DoesNotContain("player:", menu);
    }

    [Fact]
    public void ResultScreen_LastAndBestsRestartStoreAndMenu()
    {
        // No coins are saved, and after death the test waits out the 10 s revive offer so that the
        // results screen opens.
        Launch("MaxScore", 90000, "MaxCoin", 70);
        Sky();
        Do("wait 1");
        Die();
        string result = Do("wait 10", "show");
        DataManager d = DataManager.self;
        Assert.Contains("panels: AccountUI", result);
        Assert.Contains("AccountUI/LastScore: " + d.Score, result);
        Assert.Contains("AccountUI/LastDistance: " + d.Distance, result);
        Assert.Contains("AccountUI/BestScore: 90000", result);
        Assert.Contains("AccountUI/BestCoin: 70", result);
        // No MaxDistance was saved, so the run's distance is the new best, while the saved 90000
        // score and 70 coins stay as bests.
        Assert.Contains("AccountUI/BestDistance: " + d.Distance, result);
        // The store opened from the results returns to the results, not to the main menu.
        Assert.Contains("panels: StoreUI", Do("click AcountToShore", "show"));
        Assert.Contains("panels: AccountUI", Do("click ExitStore", "show"));
        // Restart begins a new sky run on theme 1 at Map_1_1, running within 2 s.
        string again = Do("click Restart", "wait 2", "show");
        Assert.Contains("state: Running\npanels: PlayingUI", again);
        Assert.Contains("theme 1, on Map_1_1", again);
        Die();
        string menu = Do("wait 10", "click OnMainMenu", "show");
        Assert.Contains("panels: BackGround MainMenu", menu);
        Assert.DoesNotContain("player:", menu);
        // Reaches the results again through the hero-choice path, then checks that the results
        // menu button followed by Play lands on ChooseUI with no run left.
        Do("click OnPlay", "wait 1.5", "click ChoosePlayerPlay", "wait 2.1");
        Die();
        string choice = Do("wait 10", "click AccountMainMenu", "click OnPlay", "wait 1.5", "show");
        Assert.Contains("panels: BackGround ChooseUI", choice);
        Assert.DoesNotContain("AccountUI", choice);
        Assert.DoesNotContain("player:", choice);
    }

    [Fact]
    public void Revive_CountsDownPaysResumesShieldedOrTipsThenResults()
    {
        // 1400 coins cover the first 500-coin revive but not the second at 1000: 1400 − 500 = 900
        // < 1000.
        Launch("TotalCoin", 1400);
        Sky();
        // The offer shows 9.9 s left right after death and 5.9 s after 4 s more, so it counts down
        // in real time from 10 s.
        string offer = Die();
        Assert.Contains("panels: ReviveUI", offer);
        Assert.Contains("label ReviveUI/Cost: 500", offer);
        Assert.Contains("revive offer: 9.9 s left", offer);
        Assert.Contains("revive offer: 5.9 s left", Do("wait 4", "show"));
        // Paying takes 500 coins and resumes through the same 3 s countdown used after a pause.
        string paid = Do("click Revive", "show");
        Assert.Contains("state: Pause\npanels: PlayingUI", paid);
        Assert.Contains("sprite CountNum: num3", paid);
        Assert.Contains("total coins 900", paid);
        // 0.1 s after the countdown ends, 4.9 s of invincibility remain, which fits a 5 s shield
        // that starts when running resumes.
        string running = Do("wait 3.1", "show");
        Assert.Contains("state: Running", running);
        Assert.Contains("power-ups: invincibility 4.9 s", running);
        Die();
        // The second revive would cost 1000, more than the 900 left, so a tip shows, no coins go,
        // and the results follow once the offer runs out.
        string poor = Do("click Revive", "show");
        Assert.Contains("panels: ReviveUI", poor);
        Assert.Contains("label ReviveUI/Cost: 1000", poor);
        Assert.Contains("label ReviveUI/Tip: Not Enough Coin!", poor);
        Assert.Contains("total coins 900", poor);
        Assert.Contains("panels: AccountUI", Do("wait 10", "show"));
    }

    [Fact]
    public void Revive_AfterATurnAtATRoadTheSwipeTurnsAgainOntoTheAddedBranch()
    {
        Launch("isRunGuide", 0, "TotalCoin", 500);
        Ground();
        Do("wait 2.6");
        MapNode t = null;
        // Runs in 0.1 s steps until the current piece is a T road whose right axis the hero is no
        // longer facing along (dot under 0.5), that is, after a turn has been made there.
        for (int i = 0; i < 3000 && t == null; i++)
        {
            Run(0.1f);
            MapNode n = MapManager.self.GetCurMap().GetComponent<MapNode>();
            if (n.turnType == TurnMode.TRoad && Vector3.Dot(Hero.forward, n.transform.right) < 0.5f)
                t = n;
        }
        // Dies and revives (500 coins) so that the hero is placed back where the later checks
        // expect the T road ahead.
        Die();
        Do("click Revive", "wait 3.1");
        // Waits, for at most 4 s, while the hero is more than 25 units short of the T road's mid
        // point measured along its right axis.
        for (int i = 0; i < 40 && Vector3.Dot(Hero.position - t.MidPoint.position, t.transform.right) < -25; i++)
            Do("wait 0.1");
        // The swipe right must take the branch added at the T road: 4 s later the run is still
        // going and the T piece has been switched off.
        Do("swipe right");
        Run(4);
        Assert.Equal(GameState.Running, GameMaster.gameState);
        Assert.False(t.gameObject.activeSelf);
    }

    [Fact]
    public void SkyStart_JumpOutFallSteerParachuteHazardAndCloud()
    {
        Launch("TotalCoin", 500, "isRunGuide", 0);
        // 1.9 s after ChoosePlayerPlay the hero is jumping out of the plane, still in GameStart,
        // and the banner has been closed. 0.2 s later the fall has begun.
        string jump = Do("wait 4.5", "click OnPlay", "wait 1.5", "click ChoosePlayerPlay", "wait 1.9", "show");
        Assert.Contains("state: GameStart\npanels: BackGround\n", jump);
        Assert.Contains("hero man (JumpOutPlane", jump);
        Assert.Contains("closeBannerAd", jump);
        string sky = Do("wait 0.2", "show");
        Assert.Contains("state: Running\npanels: PlayingUI", sky);
        Assert.Contains("mode Fall", sky);
        Assert.Contains("theme 1, on Map_1_1", sky);
        Assert.Contains("music: on, volume 1.0, playing", sky);
        // Records the starting point so that the next checks can show a drop of over 30 units in 2
        // s, with distance and score both rising during the fall.
        Vector3 top = Hero.position;
        int distance = DataManager.self.Distance, score = DataManager.self.Score;
        Assert.Contains("GuideUI (gesture SwapPhone)", Do("wait 2", "show"));
        Assert.True(Hero.position.y < top.y - 30 && DataManager.self.Distance > distance && DataManager.self.Score > score);
        // Tilting 0.5 for one second must move the hero sideways (along z in the sky) by 3 to 9
        // units.
        Do("tilt 0.5", "wait 1", "tilt 0");
        Assert.InRange(Mathf.Abs(Hero.position.z - top.z), 3f, 9f);
        // Forces a parachute hazard from the current piece to be active, shrinks it to a quarter
        // and puts it 8 units below the falling hero, so that the hero hits it within 0.6 s.
        Prop hazard = MapManager.self.GetCurMap().GetComponentsInChildren<Prop>().First(p => p.type == PropType.Parachute);
        hazard.isParachuteActive = true;
        hazard.transform.localScale = Vector3.one * 0.25f;
        hazard.transform.position = Hero.position + Vector3.down * 8;
        Assert.Contains("state: GameOver", Do("wait 0.6", "show"));
        // After reviving, the loop below waits up to 60 s for the hero to pass the cloud.
        Do("wait 2", "click Revive", "wait 3.1", "tilt 0.5", "wait 0.3", "tilt 0");
        for (int i = 0; i < 600 && !PlayerCtrl.self.IsPassCloud; i++)
            Do("wait 0.1");
        Assert.Contains("shielded", Do("show"));
        Assert.True(PlayerCtrl.self.parachute.activeSelf);
        // Passing the cloud marks the fly guide as done in PlayerPrefs (the default of 1 would
        // show it was never written).
        Assert.Equal(0, PlayerPrefs.GetInt("isFlyGuide", 1));
        // Theme 5 is the ground part, where the hero switches from falling to the Normal mode.
        for (int i = 0; i < 100 && MapManager.self.GetCurMapTheme() != 5; i++)
            Run(0.1f);
        Assert.Contains("mode Normal", Do("show"));
        Assert.Equal(GameState.Running, GameMaster.gameState);
        // A restart after the cloud starts on theme 5 at Map_5_1, whereas a restart before it (see
        // the result-screen test) starts on theme 1.
        Assert.Contains("theme 5, on Map_5_1", Die() + Do("wait 10", "click Restart", "show"));
    }

    [Fact]
    public void GroundRun_StartsOnTheme5AfterTheCloudAndChainsPieces()
    {
        Launch("isRunGuide", 0);
        // Ground starts on theme 5 with the hero idle while the start camera moves; the camera
        // line must change within 0.5 s.
        string start = Ground();
        Assert.Contains("state: GameStart\npanels: PlayingUI", start);
        Assert.Contains("playing Idle, theme 5, on Map_5_1", start);
        Assert.NotEqual(Line(start, "camera:"), Line(Do("wait 0.5", "show"), "camera:"));
        GameObject first = MapManager.self.GetCurMap();
        string run = Do("wait 2.1", "show");
        Assert.Contains("state: Running", run);
        Assert.Contains("playing Run, theme 5", run);
        Assert.Contains("music: on, volume 1.0, playing", run);
        Run(12);
        DataManager d = DataManager.self;
        Assert.Equal(GameState.Running, GameMaster.gameState);
        Assert.True(d.Distance > 500 && d.Score > d.Distance && d.Coin > 0);
        Assert.Contains("hud: score " + d.Score + ", distance " + d.Distance + ", coins " + d.Coin, Do("show"));
        // The first piece, once left behind, is switched off and parked at (1000, 1000, 1000)
        // rather than left in place.
        Assert.False(first.activeSelf);
        Assert.Equal(Vector3.one * 1000, first.transform.position);
        // The last piece placed must lie ahead of the hero (positive dot with his forward) and
        // differ from the piece he is on.
        GameObject end = MapManager.self.getEndMapAtScene();
        Assert.NotEqual(MapManager.self.GetCurMap(), end);
        Assert.True(Vector3.Dot(end.transform.position - Hero.position, Hero.forward) > 0);
    }

    [Fact]
    public void Coins_LinesFromThePoolCountUpAndMagnetPulls()
    {
        Launch("isRunGuide", 0, "LevelTreasure", 5);
        Ground();
        Do("wait 2.6");
        DataManager d = DataManager.self;
        int total = d.TotalCoin;
        Run(5);
        Assert.True(d.Coin > 0);
        // Every coin picked up in the run is also added to the saved total at once: total before +
        // run coins = total after.
        Assert.Equal(total + d.Coin, d.TotalCoin);
        Transform pool = AssetManager.self.transform;
        // Coin lines placed on the map pieces are objects taken from AssetManager's Coins pool,
        // scaled to 0.19.
        Prop line = ((GameObject[])Field(MapManager.self, "SceneMaps")).SelectMany(m => m.GetComponentsInChildren<Prop>()).First(p => p.type == PropType.Coin);
        Assert.Contains(line.gameObject, (GameObject[])Field(AssetManager.self, "Coins"));
        Assert.Equal(0.19f, line.transform.localScale.x, 3);
        // Places two pool coins 10 units ahead, one 15 and one 25 units to the right. Without a
        // magnet, the one at 15 is still there 0.1 s later.
        GameObject side = AssetManager.self.GetCoin();
        side.transform.position = Hero.position + Hero.forward * 10 + Hero.right * 15;
        GameObject far = AssetManager.self.GetCoin();
        far.transform.position = Hero.position + Hero.forward * 10 + Hero.right * 25;
        Do("wait 0.1");
        Assert.True(side.activeSelf);
        // Puts both coins back in place after the magnet starts: the near one must be pulled to
        // within 5 to 8 units of a point 1 unit above the hero within 0.08 s and be collected by
        // 0.3 s. The one at 25 units is out of reach.
        d.SetMagnet();
        side.transform.position = Hero.position + Hero.forward * 10 + Hero.right * 15;
        far.transform.position = Hero.position + Hero.forward * 10 + Hero.right * 25;
        Do("wait 0.08");
        Assert.InRange(Vector3.Distance(side.transform.position, Hero.position + Vector3.up), 5f, 8f);
        Do("wait 0.22");
        Assert.False(side.activeSelf);
        Assert.True(far.activeSelf);
        // A collected coin goes back under the pool's transform, and the coin count and the total
        // stay in step.
        Assert.Equal(pool, side.transform.parent);
        Assert.Equal(total + d.Coin, d.TotalCoin);
    }

    [Fact]
    public void WaterAndFish_SwimWavesEndAndClearThenSwimFlipThenAFishInHisLaneKills()
    {
        Launch("isRunGuide", 0);
        Ground();
        // Forces theme 3 and sets the private mapCount to 100 so that the run reaches the water
        // part. A 100 s shield keeps hits from ending the run.
        MapManager.self.CurMapTheme = 3;
        Field(MapManager.self, "mapCount", 100);
        Do("wait 2.6");
        DataManager d = DataManager.self;
        d.SetInvisible();
        d.TimeInvisible = 100;
        for (int i = 0; i < 300 && PlayerCtrl.self.CurMapMode != MapMode.Swim; i++)
            Run(0.1f);
        Run(0.5f);
        string swim = Do("show");
        Assert.Contains("mode Swim", swim);
        Assert.Contains("playing JumpWater, theme 3, on Map_3_T2", swim);
        Assert.Contains("GuideUI (gesture SwapPhone)", swim);
        // In the water a swipe down does not start a slide.
        Do("swipe down", "wait 1");
        Assert.False(PlayerCtrl.self.IsSlide());
        // fishes is a private static array on EnemyFishManager, and a wave starts with 15 fish in
        // it.
        GameObject[] fish = (GameObject[])Field(typeof(EnemyFishManager), "fishes");
        Assert.Equal(15, fish.Count(f => f != null));
        var waves = new System.Collections.Generic.List<float>();
        // Steps until the fish are no longer active. A slot whose object changes during a step
        // held a fish that left; that fish must have been playing attack or jump, and the time is
        // recorded as a wave.
        for (int i = 0; i < 600 && EnemyFishManager.self.active; i++)
        {
            GameObject[] before = (GameObject[])fish.Clone();
            Run(0.1f);
            for (int k = 1; k < fish.Length; k++)
                if (fish[k] != before[k])
                {
                    Animation a = before[k].GetComponent<EnemyFish>().aniObj.animation;
                    Assert.True(a.IsPlaying("attack") || a.IsPlaying("jump"));
                    waves.Add(Time.time);
                }
        }
        Assert.True(waves.Distinct().Count() >= 15);
        // The first gap between waves is about 3.5 s and the next about 3 s, so the waves come
        // faster.
        Assert.InRange(waves[1] - waves[0], 3.3f, 3.7f);
        Assert.InRange(waves[2] - waves[1], 2.8f, 3.2f);
        Assert.False(d.isFishGuide);
        Assert.Equal(0, PlayerPrefs.GetInt("isFishGuide", 1));
        // One second after the fish end, every slot is empty, the hero is swimming on his back and
        // the camera shakes.
        string flip = Do("wait 1", "show");
        Assert.True(fish.All(f => f == null));
        Assert.Contains("mode SwimFlip", flip);
        Assert.Contains("shaking", flip);
        for (int i = 0; i < 600 && !EnemyFishManager.self.active; i++)
            Run(0.1f);
        // Setting the private attackTime far in the past forces the next wave at once, and the
        // shield is left to run out after 0.1 s.
        Field(typeof(EnemyFishManager), "attackTime", -100f);
        d.TimeInvisible = 0.1f;
        Run(1);
        Transform shark = ((GameObject[])Field(typeof(EnemyFishManager), "fishes"))[0].transform;
        // Lanes are 2 units apart across the first fish's right axis: for example, an offset of
        // 4.1 along it rounds to lane 2.
        int lane = Mathf.RoundToInt(Vector3.Dot(Hero.position - shark.position, shark.right) / 2f);
        // An attack in the next lane must miss the hero, while one in his own lane ends the run.
        EnemyFishManager.self.DoAttackOnPosition(lane + 1);
        Assert.Contains("state: Running", Do("wait 2", "show"));
        EnemyFishManager.self.DoAttackOnPosition(lane);
        Assert.Contains("state: GameOver", Do("wait 2", "show"));
    }

    [Fact]
    public void Theme4Pieces_UxObstaclesOnTheSplineThenHorizontalMode()
    {
        Launch("isRunGuide", 0);
        Ground();
        Field(MapManager.self, "mapCount", 100);
        Do("wait 2.6");
        DataManager d = DataManager.self;
        d.SetInvisible();
        d.TimeInvisible = 100;
        // Waits for theme 4, then 1.2 s more so that the hero is inside a piece with an obstacle
        // manager.
        for (int i = 0; i < 300 && MapManager.self.GetCurMapTheme() != 4; i++)
            Run(0.1f);
        Run(1.2f);
        GameObject piece = MapManager.self.GetCurMap();
        UXObstacleManager ux = piece.GetComponentInChildren<UXObstacleManager>();
        Transform block = ux.transform.Cast<Transform>().First(t => t.GetComponent<Obstacle>() != null);
        // The obstacle is placed at the halfway point of the piece's spline.
        Assert.Equal(ux.obstacleSpline.getPoint(0.5f), block.position);
        // Switching the piece off and on must not add a second obstacle; 1.1 s later there is
        // exactly one.
        piece.SetActive(false);
        piece.SetActive(true);
        Do("wait 1.1");
        Assert.Single(ux.transform.Cast<Transform>(), t => t.GetComponent<Obstacle>() != null);
        // Setting the private subCount to 14 brings on the Horizontal mode.
        Field(MapManager.self, "subCount", 14);
        for (int i = 0; i < 300 && PlayerCtrl.self.CurMapMode != MapMode.Horizontal; i++)
            Run(0.1f);
        Assert.Contains("mode Horizontal", Do("show"));
        // Tilting during the Horizontal mode must not move the hero across: his offset along his
        // right axis stays within two decimals until the Up guide pauses the game.
        float side = Vector3.Dot(Hero.position, Hero.right);
        string guide = "";
        for (int i = 0; i < 60 && !guide.Contains("state: Guide"); i++)
            guide = Do("tilt 0.5", "wait 0.1", "show");
        Assert.Equal(side, Vector3.Dot(Hero.position, Hero.right), 2);
        Assert.Contains("GuideUI (gesture Up)", guide);
        // The Up guide is marked done in PlayerPrefs once the guide flag clears.
        for (int i = 0; i < 60 && d.isHorizontalGuide; i++)
            Run(0.2f);
        Assert.Equal(0, PlayerPrefs.GetInt("isHorizontalGuide", 1));
    }

    [Fact]
    public void Camera_FlashFallLookAndThemeAttributesBlend()
    {
        Launch("isRunGuide", 0);
        // The sky start shows a flash, which is gone 1.5 s later when theme 1 has a far plane of
        // 300 and fog to 180.
        Assert.Contains(", flash", Sky());
        string fall = Do("wait 1.5", "show");
        Assert.Contains("attribute 1, far 300.0, fog to 180.0, skybox Skybox1", fall);
        Assert.DoesNotContain("flash", fall);
        Transform cam = CameraFollow.self.transform;
        // While falling the camera looks mostly down: a dot above 0.7 means within about 46° of
        // straight down.
        Assert.True(Vector3.Dot(cam.forward, Vector3.down) > 0.7f);
        PlayerCtrl.self.IsPassCloud = true;
        Die();
        Do("wait 10", "click Restart");
        // Just after a restart past the cloud the far plane lies strictly between 300 and 200, so
        // the camera blends from theme 1 towards theme 5 rather than jumping.
        Assert.InRange(cam.camera.farClipPlane, 200.5f, 299.5f);
        Field(MapManager.self, "mapCount", 100);
        // In each expected value the fog distance is 0.6 of the far plane: 180/300, 120/200 and
        // 108/180.
        Assert.Contains("attribute 5, far 200.0, fog to 120.0, skybox Skybox5", Do("wait 2.6", "show"));
        Run(3);
        Vector3 back = cam.position - Hero.position;
        // While running, the camera stays 8 units behind the hero along his forward and about 4.1
        // units above.
        Assert.Equal(-8f, Vector3.Dot(back, Hero.forward), 1);
        Assert.InRange(back.y, 3.9f, 4.3f);
        for (int i = 0; i < 300 && MapManager.self.GetCurMap().name != "Map_5_T4"; i++)
            Run(0.1f);
        Run(1);
        // Map_5_T4 brings its own far plane, fog and Skybox4 after a second on it.
        Assert.Contains("far 180.0, fog to 108.0, skybox Skybox4", Do("show"));
    }

    [Fact]
    public void Scenery_HelicopterStartMotionTexturesEffectsAndDrops()
    {
        Launch("isRunGuide", 0);
        // The helicopter on the background plays idle first, then idle0 by 2.5 s, and its
        // propeller texture offset changes within 0.02 s.
        Transform heli = Scene.BackGround.transform.Find("Helicopter");
        Material blade = heli.Find("Propeller").renderer.material;
        Do("wait 1");
        Assert.True(heli.animation.IsPlaying("idle"));
        Do("wait 1.5");
        Assert.True(heli.animation.IsPlaying("idle0"));
        Vector2 turning = blade.mainTextureOffset;
        Do("wait 0.02");
        Assert.NotEqual(turning, blade.mainTextureOffset);
        Ground();
        // maps[0] on PlayerCtrl is full size while the start camera plays start; by 1.6 s the
        // camera plays move and that map is scaled to zero.
        Transform start = MapManager.self.GetCurMap().transform, cam = start.Find("StartCamera"), map = PlayerCtrl.self.maps[0].transform;
        Assert.True(cam.animation.IsPlaying("start"));
        Assert.Equal(Vector3.one, map.localScale);
        Do("wait 1.6");
        Assert.True(cam.animation.IsPlaying("move"));
        Assert.Equal(Vector3.zero, map.localScale);
        Material river = start.Find("River").renderer.material;
        float flow = river.mainTextureOffset.x;
        // After 3.6 s the start camera is off, and the river texture has scrolled forward in x.
        Do("wait 2");
        Assert.False(cam.gameObject.activeSelf);
        Assert.True(river.mainTextureOffset.x > flow);
        Transform zone = null;
        // Runs up to 60 s until a piece with a DropZone is current, then checks its one drop,
        // hidden dust and playing crane.
        for (int i = 0; i < 600 && zone == null; i++)
        {
            Run(0.1f);
            zone = MapManager.self.GetCurMap().transform.Find("DropZone");
        }
        Run(0.2f);
        Assert.Equal(1, zone.childCount);
        Assert.False(zone.parent.Find("Dust").gameObject.activeSelf);
        Assert.True(zone.parent.Find("Crane").animation.IsPlaying("Take 001"));
    }

    [Fact]
    public void Tutorials_FlyAndRunGuidesRespondAndEndForGood()
    {
        // With default saved values the fly guide is not there at the start but is by 2 s.
        Assert.DoesNotContain("GuideUI", Sky());
        Assert.Contains("GuideUI (gesture SwapPhone)", Do("wait 2", "show"));
        // A tilt does not end the fly guide early: it is still shown 3.9 s after the start and
        // gone by 4.1 s.
        Assert.Contains("GuideUI (gesture SwapPhone)", Do("tilt 0.5", "wait 0.5", "tilt 0", "wait 1.4", "show"));
        Assert.DoesNotContain("GuideUI", Do("wait 0.2", "show"));
        // Marks the cloud as passed so that the restart begins a ground run, where the run guide
        // shows the Right gesture.
        PlayerCtrl.self.IsPassCloud = true;
        Die();
        Do("wait 10", "click Restart", "wait 2.6");
        string shown = "";
        for (int i = 0; i < 40 && !shown.Contains("GuideUI (gesture Right)"); i++)
            shown = Do("wait 0.2", "show");
        Assert.Contains("state: Running", shown);
        // The game keeps running until it reaches the turn and then stops in the Guide state to
        // wait for the gesture.
        for (int i = 0; i < 100 && GameMaster.gameState == GameState.Running; i++)
            Do("wait 0.1");
        string guide = Do("wait 2.1", "show");
        Assert.Contains("state: Guide", guide);
        Assert.Contains("GuideUI (gesture Right)", guide);
        // A swipe the wrong way leaves the guide waiting; the right swipe turns the hero by 90°.
        Assert.Contains("state: Guide", Do("swipe left", "wait 0.5", "show"));
        float heading = Hero.eulerAngles.y;
        Do("swipe right");
        for (int i = 0; i < 30 && Mathf.Abs(Mathf.DeltaAngle(heading, Hero.eulerAngles.y)) < 1; i++)
            Do("wait 0.1");
        Assert.Equal(GameState.Running, GameMaster.gameState);
        Assert.Equal(90f, Mathf.DeltaAngle(heading, Hero.eulerAngles.y), 1);
        for (int i = 0; i < 300 && MapManager.self.GetCurMap().name != "Map_5_8"; i++)
            Run(0.1f);
        // On Map_5_8 a tilt brings up the SwapLeft guide. A tilt right does not end it, but a tilt
        // left does.
        Assert.Contains("GuideUI (gesture SwapLeft)", Do("tilt 0.5", "wait 0.3", "tilt 0", "show"));
        for (int i = 0; i < 50 && GameMaster.gameState == GameState.Running; i++)
            Do("wait 0.1");
        string left = Do("wait 2.1", "tilt 1", "wait 0.3", "tilt 0", "show");
        Assert.Contains("state: Guide", left);
        Assert.Contains("GuideUI (gesture SwapLeft)", left);
        Assert.Contains("state: Running", Do("tilt -1", "wait 0.1", "tilt 0", "show"));
        for (int i = 0; i < 60 && DataManager.self.isRunGuide; i++)
            Run(1);
        Assert.False(DataManager.self.isRunGuide);
        // The run guide stays off after a relaunch, and a new sky start shows no guide at all.
        Launch();
        Assert.False(DataManager.self.isRunGuide);
        Assert.DoesNotContain("GuideUI", Sky() + Do("wait 2.5", "show"));
    }

    [Fact]
    public void ObstaclesAndDeath_PlacedOnEntryLivesHazardsAndDeathSaves()
    {
        Launch("isRunGuide", 0, "TotalCoin", 500);
        Ground();
        Do("wait 2.6");
        DataManager d = DataManager.self;
        // An obstacle dropped 5 units ahead costs one of two lives without ending the run; a
        // second hit ends it.
        Drop(d.UXObstacles[0], 5);
        Assert.Contains("lives 1", Do("wait 0.4", "show"));
        Assert.Equal(GameState.Running, GameMaster.gameState);
        Drop(d.UXObstacles[0], 5);
        Assert.Contains("state: GameOver", Do("wait 0.4", "show"));
        Do("wait 2", "click Revive", "wait 3.1");
        // Revive gives a shield, so it is cut to 0.05 s. The hit that follows costs one life and
        // the run goes on, so the revive restored the lives.
        d.TimeInvisible = 0.05f;
        Drop(d.UXObstacles[0], 5);
        Assert.Contains("lives 1", Do("wait 0.4", "show"));
        Assert.Equal(GameState.Running, GameMaster.gameState);
        ObstacleManager om = null;
        // Keeps the private mapCount at 1 while running until the last placed piece has an
        // ObstacleManager.
        for (int i = 0; i < 900 && om == null; i++)
        {
            Field(MapManager.self, "mapCount", 1);
            Run(0.1f);
            om = MapManager.self.getEndMapAtScene().GetComponentInChildren<ObstacleManager>();
        }
        // Until its piece becomes current, the obstacle waits at hidePos; once the hero is on that
        // piece it sits on one of the VShowPos points.
        Assert.True(Vector3.Distance(om.hidePos.position, om.obstacle.transform.position) < 0.01f);
        for (int i = 0; i < 100 && MapManager.self.GetCurMap().GetComponentInChildren<ObstacleManager>() != om; i++)
            Run(0.1f);
        Assert.Contains(om.VShowPos, t => Vector3.Distance(t.position, om.obstacle.transform.position) < 0.01f);
        d.SetInvisible();
        d.TimeInvisible = 1000;
        var passed = new System.Collections.Generic.HashSet<string>();
        // With a long shield, runs until a Barrier and a Trap have both been passed by more than 6
        // units along the piece's right axis. Run's third argument is false only on Jump pieces.
        for (int i = 0; i < 1000 && passed.Count < 2 && GameMaster.gameState == GameState.Running; i++)
        {
            Field(MapManager.self, "mapCount", 1);
            MapNode n = MapManager.self.GetCurMap().GetComponent<MapNode>();
            Run(0.1f, true, n.turnType != TurnMode.Jump);
            foreach (Transform c in n.transform)
                if ((c.name == "Barrier" || c.name == "Trap") && Vector3.Dot(Hero.position - c.position, n.transform.right) > 6)
                    passed.Add(c.name);
        }
        Assert.Equal(GameState.Running, GameMaster.gameState);
        Assert.Equal(2, passed.Count);
        // Without the shield and with the third argument false, a Jump to Down piece ends the run.
        d.TimeInvisible = 0.1f;
        Run(30, true, false);
        Assert.Equal(GameState.GameOver, GameMaster.gameState);
        Assert.InRange(MapManager.self.GetCurMap().GetComponent<MapNode>().turnType, TurnMode.Jump, TurnMode.Down);
        string dead = Do("show");
        Assert.Contains("music: on, volume 1.0, not playing", dead);
        // Death stops the music and saves LastDistance at once. The revive panel comes between 1.9
        // s and 2.1 s after death.
        Assert.Equal(d.Distance, PlayerPrefs.GetInt("LastDistance"));
        Assert.DoesNotContain("ReviveUI", Do("wait 1.9", "show"));
        Assert.Contains("panels: ReviveUI", Do("wait 0.2", "show"));
    }

    [Fact]
    public void SwipeControls_TiltJumpSlideTurnAndCornerEnd()
    {
        Launch("TotalCoin", 500, "isRunGuide", 0);
        Ground();
        // A 0.3 tilt for 0.3 s moves the hero more than 2 units to the right of the center line.
        Do("wait 2.6", "tilt 0.3", "wait 0.3", "tilt 0");
        Assert.True(Vector3.Dot(Hero.position, Hero.right) > 2);
        Assert.Contains("playing Jump", Do("swipe up", "wait 0.2", "show"));
        float peak = 0;
        // A jump peaks between 2 and 3.2 units and lands back at 0 within 1 s.
        Do("swipe up");
        for (int i = 0; i < 50; i++)
        {
            Do("wait 0.02");
            peak = Mathf.Max(peak, Hero.position.y);
        }
        Assert.InRange(peak, 2f, 3.2f);
        Assert.Equal(0f, Hero.position.y, 1);
        // A slide ends between 0.1 s and 0.9 s after the swipe, when the Run animation plays
        // again.
        Assert.Contains("playing Slide", Do("swipe down", "wait 0.1", "show"));
        Assert.True(PlayerCtrl.self.IsSlide());
        Assert.Contains("playing Run", Do("wait 0.8", "show"));
        Assert.False(PlayerCtrl.self.IsSlide());
        // Finds a T road, then steps until it is left. The hero must have turned by 90° there
        // without a swipe.
        MapNode corner = null;
        for (int i = 0; i < 300 && corner == null; i++)
        {
            Run(0.1f);
            MapNode n = MapManager.self.GetCurMap().GetComponent<MapNode>();
            if (n.turnType == TurnMode.TRoad)
                corner = n;
        }
        float heading = Hero.eulerAngles.y;
        for (int i = 0; i < 30 && MapManager.self.GetCurMap() == corner.gameObject; i++)
            Run(0.1f);
        Assert.Equal(90f, Mathf.DeltaAngle(heading, Hero.eulerAngles.y), 1);
        // Some placed piece starts at the T road's second end point, so a branch was added on the
        // side not taken.
        Assert.Contains((GameObject[])Field(MapManager.self, "SceneMaps"), p => p.GetComponent<MapNode>().StartPoint.position == corner.EndPoint2.position);
        GameObject bend = MapManager.self.GetCurMap();
        // Runs until on a piece with a mid point. With Run's second argument false, the hero dies
        // on that same piece.
        for (int i = 0; i < 600 && bend.GetComponent<MapNode>().MidPoint == null; i++)
        {
            Run(0.1f);
            bend = MapManager.self.GetCurMap();
        }
        for (int i = 0; i < 30 && GameMaster.gameState == GameState.Running; i++)
            Run(0.1f, false);
        Assert.Equal(GameState.GameOver, GameMaster.gameState);
        Assert.Equal(bend, MapManager.self.GetCurMap());
        // A swipe up after death is ignored, and after reviving the hero is running on the ground.
        Do("swipe up", "wait 2", "click Revive", "wait 3.2");
        Assert.Equal(GameState.Running, GameMaster.gameState);
        Assert.Equal(0f, Hero.position.y, 1);
    }

    [Fact]
    public void SwipeControls_AnEarlySwipeAfterATurnWaitsForTheNextCorner()
    {
        Launch("isRunGuide", 0);
        Ground();
        Do("wait 2.6");
        MapNode done = null;
        int corners = 0;
        for (int i = 0; i < 3000 && GameMaster.gameState == GameState.Running && corners < 4; i++)
        {
            MapNode n = MapManager.self.GetCurMap().GetComponent<MapNode>();
            float along = n.MidPoint == null ? 0 : Vector3.Dot(Hero.position - n.MidPoint.position, n.transform.right);
            // Acts only when the hero is 20 to 30 units short of the piece's mid point while
            // heading along its right axis, and at most once per piece.
            if (n == done || along > -20 || along < -30 || Vector3.Dot(Hero.forward, n.transform.right) < 0.9f)
            {
                Run(0.1f, false);
                continue;
            }
            float heading = Hero.eulerAngles.y;
            // The early swipe does not turn the hero within 0.1 s; with Run's second argument
            // false, the run still going 3 s after four corners shows each swipe was used at its
            // corner.
            Do(n.turnType == TurnMode.Left ? "swipe left" : "swipe right", "wait 0.1");
            Assert.Equal(heading, Hero.eulerAngles.y, 1);
            done = n;
            corners++;
        }
        Assert.Equal(4, corners);
        Run(3);
        Assert.Equal(GameState.Running, GameMaster.gameState);
    }

    [Fact]
    public void PowerUps_BoostTurnsThroughTenCornersThenRestartRunsNormally()
    {
        Launch("isRunGuide", 0);
        Ground();
        Do("wait 2.6");
        DataManager d = DataManager.self;
        d.SetAccel();
        var corners = new System.Collections.Generic.List<MapNode>();
        float heading = Hero.eulerAngles.y;
        for (int i = 0; i < 3000 && GameMaster.gameState == GameState.Running && corners.Count < 10; i++)
        {
            // The boost is kept topped up with the private mapCount at 1. Every change of heading
            // must be exactly 90°.
            d.TimeAccel = 100;
            Field(MapManager.self, "mapCount", 1);
            Run(0.1f, false);
            if (Mathf.Abs(Mathf.DeltaAngle(heading, Hero.eulerAngles.y)) < 1f)
                continue;
            Assert.Equal(90f, Mathf.Abs(Mathf.DeltaAngle(heading, Hero.eulerAngles.y)), 1);
            heading = Hero.eulerAngles.y;
            corners.Add(MapManager.self.GetCurMap().GetComponent<MapNode>());
        }
        Assert.Equal(10, corners.Count);
        // The ten corners include a T road and repeat at least one piece, so pieces are used more
        // than once.
        Assert.Contains(corners, n => n.turnType == TurnMode.TRoad);
        Assert.True(corners.Distinct().Count() < 10);
        d.TimeAccel = 0.05f;
        Die();
        Do("wait 10", "click Restart", "wait 2.6");
        Run(15);
        Assert.Equal(GameState.Running, GameMaster.gameState);
        // After a restart the heading stays within 1° of a multiple of 90: for 269.5, (269.5 + 1)
        // mod 90 = 0.5, inside 0 to 2.
        Assert.InRange(Mathf.Repeat(Hero.eulerAngles.y + 1f, 90f), 0f, 2f);
    }

    [Fact]
    public void PowerUps_PickupsByLevelBoostShieldAndSkateTakesAHit()
    {
        Launch("isRunGuide", 0, "LevelMagnet", 1, "LevelAccel", 2, "LevelInvisible", 3);
        Ground();
        Do("wait 2.6");
        DataManager d = DataManager.self;
        // With magnet level 1 the magnet lasts 11-point-something seconds, and with boost level 2
        // the boost lasts 7-point-something seconds.
        Drop(d.props[0], 5);
        Assert.Contains("power-ups: magnet 11.", Do("wait 0.4", "show"));
        Drop(d.props[1], 5);
        string boost = Do("wait 0.4", "show");
        Assert.Contains(", boost 7.", boost);
        Assert.Contains("shaking", boost);
        // During the boost the camera shakes, a tilt does not lift the hero off the ground, and an
        // obstacle hit costs no life.
        Do("tilt 1", "wait 1", "tilt 0");
        Assert.Equal(0f, Hero.position.y, 1);
        Drop(d.UXObstacles[0], 5);
        Assert.Contains("lives 2", Do("wait 0.4", "show"));
        // With 3 s of boost left the shaking stops and the hero blinks (shown as hidden).
        d.TimeAccel = 3;
        string blink = Do("wait 0.1", "show");
        Assert.DoesNotContain("shaking", blink);
        Assert.Contains(", hidden", blink);
        d.TimeAccel = 0.1f;
        // Invincibility at level 3 lasts 7-point-something seconds and replaces the boost, and a
        // hit during it costs no life.
        Drop(d.props[2], 5);
        string shield = Line(Do("wait 0.4", "show"), "power-ups:");
        Assert.Contains(", invincibility 7.", shield);
        Assert.DoesNotContain("boost", shield);
        Drop(d.UXObstacles[0], 5);
        Assert.Contains("lives 2", Do("wait 0.4", "show"));
        d.TimeInvisible = 0.1f;
        // A skate takes one hit in place of a life and is then gone.
        Drop(AssetManager.self.PropSkate, 5);
        Assert.Contains("skate", Line(Do("wait 0.4", "show"), "power-ups:"));
        Drop(d.UXObstacles[0], 5);
        string hit = Do("wait 0.4", "show");
        Assert.Contains("lives 2", hit);
        Assert.DoesNotContain("skate", Line(hit, "power-ups:"));
        Assert.Equal(GameState.Running, GameMaster.gameState);
        // Even with the shield on, pushing the hero 5 units under the ground ends the run within 3
        // s.
        d.SetInvisible();
        Hero.position += Vector3.down * 5;
        Assert.Contains("state: GameOver", Do("wait 3", "show"));
    }
}
