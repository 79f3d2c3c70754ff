using Xunit;

public class JobTests : Play
{
    [Fact]
    public void Launch_ShowsMenuWithManPickedAndStartAds()
    {
        string early = Do("wait 3", "show");
        Assert.DoesNotContain("MainMenu", early);
        Assert.Contains("showInterstitialAd gamestart; showBannerAd 7; showBannerAd 7", early);
        string screen = Do("wait 1.5", "show");
        Assert.Contains("panels: BackGround MainMenu", screen);
        Assert.Contains("hero man, arrow at (-140.0, 210.0, 0.0)", screen);
    }
}
