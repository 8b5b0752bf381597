// A plain stand-in for the mobile ad service (GoogleMobileAds.Api), with no network: an ad loads at
// once, and showing it closes it at once and counts it for the start to print.
using System;

namespace GoogleMobileAds.Api {
    public class AdRequest {
    }

    public class InterstitialAd {
        /// <summary>Ads shown since the start last set it.</summary>
        public static int shownCount;
        private bool loaded;

        public InterstitialAd(string adUnitId) {
        }

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request) {
            loaded = true;
        }

        public bool IsLoaded() {
            return loaded;
        }

        /// <summary>An ad is shown once.</summary>
        public void Show() {
            loaded = false;
            shownCount++;
            if (OnAdClosed != null) {
                OnAdClosed(this, EventArgs.Empty);
            }
        }
    }
}
