// Stands in for the Adunion4Unity ad SDK: each request is only recorded and logged; no ads are shown.
using System.Collections.Generic;
using UnityEngine;

public class Adunion4Unity
{
    static Adunion4Unity instance;
    public static Adunion4Unity Instance { get { if (instance == null) instance = new Adunion4Unity(); return instance; } }

    public List<string> Requests = new List<string>();

    void Request(string request)
    {
        Requests.Add(request);
        Debug.Log("ad: " + request);
    }

    public void destroy() { Request("destroy"); }
    public void showBannerAd(int position) { Request("showBannerAd " + position); }
    public void closeBannerAd() { Request("closeBannerAd"); }
    public void showInterstitialAd(string place) { Request("showInterstitialAd " + place); }
    public void linkTo(string place) { Request("linkTo " + place); }
}
