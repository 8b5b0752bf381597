using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Requests and shows the interstitial ads for its ad unit.
/// </summary>
public class SocialManager : MonoBehaviour {

	private static SocialManager _instance;

	[SerializeField]
	private string adUnitId;

	private InterstitialAd interstitial;

	public static SocialManager Instance {
		get {
			return _instance;
		}
	}

	void Awake () {
		_instance = this;
	}

	/// <summary>
	/// Creates and loads a new interstitial, which is the one shown next.
	/// </summary>
	public InterstitialAd RequestInterstitial () {
		interstitial = new InterstitialAd (adUnitId);
		interstitial.LoadAd (new AdRequest ());
		return interstitial;
	}

	public void ShowInterstitialAds () {
		if (interstitial != null && interstitial.IsLoaded ()) {
			interstitial.Show ();
		}
	}
}
