// Stand-in for the ValdatixUtils ads SDK (ValdatixUtils.Monetization): test ads that print a line.
using System;

namespace ValdatixUtils.Monetization
{
    public enum RewardedResult
    {
        complete
    }

    public class RewardedParams
    {
        public string placement;
        public Action<RewardedResult> callback;
    }

    public class InterstitialParams
    {
    }

    public class AdManager
    {
        public static AdManager instance { get; } = new AdManager();

        public void ShowInterstitial(InterstitialParams interstitialParams)
        {
            Console.WriteLine("[ads] interstitial");
        }

        // A test ad, always watched to the end.
        public void ShowRewarded(RewardedParams rewardedParams)
        {
            Console.WriteLine("[ads] rewarded " + rewardedParams.placement);
            if (rewardedParams.callback != null)
            {
                rewardedParams.callback(RewardedResult.complete);
            }
        }
    }
}
