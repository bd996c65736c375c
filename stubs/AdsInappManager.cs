// Stand-in for the ad service: nothing is fetched or shown, each ad only says what it would show.
// No rewarded video is ready unless a test's own call sets rewardedVideoReady.
using UnityEngine;

public class AdsInappManager : MonoBehaviour
{
    public bool rewardedVideoReady;

    public bool isRewardedVideoAvailable()
    {
        return rewardedVideoReady;
    }

    public void showInterstitialAd()
    {
        System.Console.WriteLine("Ad: interstitial");
    }

    public void showRewardedVideo()
    {
        System.Console.WriteLine("Ad: rewarded video");
    }
}
