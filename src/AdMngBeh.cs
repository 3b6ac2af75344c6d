using UnityEngine;
using GoogleMobileAds.Api;

public class AdMngBeh : MonoBehaviour {
  public GameObject cnvErrors;
  public GameObject txtError;

  static string androidAppID = "YOUR_ANDROID_APP_ID";
  static string iPhoneAppID = "YOUR_IPHONE_APP_ID";
  static string androidBannerUnitID = "YOUR_ANDROID_BANNER_UNIT_ID";
  static string iPhoneBannerUnitID = "YOUR_IPHONE_BANNER_UNIT_ID";
  static string androidInterUnitID = "YOUR_ANDROID_INTERSTITIAL_UNIT_ID";
  static string iPhoneInterUnitID = "YOUR_IPHONE_INTERSTITIAL_UNIT_ID";

  static string testDeviceId = "YOUR_TEST_DEVICE_ID";

  static int levelsToShowFullScreen = 5;
  static float timeToShowFullScreen = 15 * 60;

  private bool ready;

	private BannerView bannerView;
  private InterstitialAd interstitial;

  private int levelsStarted;
  private float timeAfterFull;

  private AdState fullState;

  public void Create()
  {
    levelsStarted = 0;
    timeAfterFull = 0;
    bannerView = null;
    interstitial = null;
    ready = false;
    fullState = AdState.NotReady;

    #if UNITY_ANDROID
      string appId = androidAppID;
    #else
      string appId = iPhoneAppID;
    #endif

    MobileAds.Initialize(appId);
    ready = true;
  }

  private void RequestInterstitial()
  {
    if (!ready)
      return;

    #if UNITY_ANDROID
      string adUnitId = androidInterUnitID;
    #else
      string adUnitId = iPhoneInterUnitID;
    #endif

		if (fullState == AdState.Preparing || fullState == AdState.ReadyToShow || fullState == AdState.Showing)
      return;

    if (interstitial != null)
    {
  		interstitial.Destroy();
      fullState = AdState.NotReady;
    }

		interstitial = new InterstitialAd(adUnitId);
		interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoadFull;
		interstitial.OnAdClosed += HandleOnAdClosedFull;
		interstitial.OnAdLoaded += HandleOnAdLoadedFull;

    fullState = AdState.Preparing;

		AdRequest request = new AdRequest.Builder().AddTestDevice(testDeviceId).Build();
		interstitial.LoadAd(request);
  }

	private void RequestBanner()
	{
    if (!ready)
  		return;

    #if UNITY_ANDROID
			string adUnitId = androidBannerUnitID;
		#else
			string adUnitId = iPhoneBannerUnitID;
		#endif

		// Clean up banner ad before creating a new one.
		if (bannerView != null)
			bannerView.Destroy();

		// Create a 320x50 banner at the top of the screen.
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.TopRight);

		// Register for ad events
		bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;

		// Load a banner ad.
		AdRequest request = new AdRequest.Builder().AddTestDevice(testDeviceId).Build();
		bannerView.LoadAd(request);
	}

  public bool IsReady()
  {
    return ready;
  }

  public void IncLevelsStarted()
  {
    if (!ready)
      return;

    levelsStarted++;
  }

  public bool IsTimeForFull()
  {
    if (!ready)
      return false;

    if (timeAfterFull >= timeToShowFullScreen || levelsStarted >= levelsToShowFullScreen)
      return true;
    else
      return false;
  }

  public void PrepareFullScreen()
  {
    if (!ready)
      return;

    RequestInterstitial();
  }

  public bool ShowFull()
  {
    if (!ready)
      return false;

    if (interstitial != null && interstitial.IsLoaded())
    {
      fullState = AdState.Showing;
      interstitial.Show();
      timeAfterFull = 0;
      levelsStarted = 0;
      return true;
    }
    else
      return false;
  }

  public AdState GetFullState()
  {
    return fullState;
  }

  public bool IsShowingFull()
  {
    if (!ready)
      return false;

    return fullState == AdState.Showing;
  }

  public void StopFull()
  {
    if (!ready)
      return;

    fullState = AdState.NotReady;

    if (interstitial != null)
    {
  		interstitial.Destroy();
      interstitial = null;
      timeAfterFull = 0;
    }
  }

	public void StartBanner()
  {
    if (!ready)
      return;

    RequestBanner();
  }

  public void StopBanner()
  {
    if (!ready)
      return;

		if (bannerView != null)
    {
			bannerView.Destroy();
      bannerView = null;
    }
  }

  public void ShowBanner()
  {
    if (!ready)
      return;

    if (bannerView != null)
      bannerView.Show();
  }

  public void HideBanner()
  {
    if (!ready)
      return;

    if (bannerView != null)
      bannerView.Hide();
  }

public void HandleOnAdLoadedFull(object sender, System.EventArgs args)
{
  fullState = AdState.ReadyToShow;
}

public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
{
  StopBanner();
}

public void HandleOnAdFailedToLoadFull(object sender, AdFailedToLoadEventArgs args)
{
  StopFull();
}

public void HandleOnAdOpened(object sender, System.EventArgs args)
{
}

public void HandleOnAdClosedFull(object sender, System.EventArgs args)
{
  if (interstitial != null)
  {
    StopFull();
  }
}

public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
{
}

  void OnDestroy()
  {
    StopFull();
    StopBanner();
  }

  // Start is called before the first frame update
  void Start() {
		ready = false;
    fullState = AdState.NotReady;
  }

  // Update is called once per frame
  void Update() {
    if (!ready)
      return;

    if (fullState != AdState.Showing)
      timeAfterFull += Time.deltaTime;
  }
}
