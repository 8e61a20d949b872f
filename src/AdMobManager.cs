using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Singleton ad front end. Awake sets instance, so other scripts can use it only after this object
/// has woken.
/// </summary>
public class AdMobManager : MonoBehaviour
{
	public GADBannerSize size = GADBannerSize.SMART_BANNER;
	public string BannersIOSId;
	public string BannersAndroidId;
	public string UnityAdsIOSId;
	public string UnityAdsAndroidId;
	[HideInInspector]
	public static AdMobManager instance = null;
	private GoogleMobileAdBanner banner;
	private GoogleMobileAdBanner banner_over;
	public delegate void update();
	public event update REWARD = delegate { };
	public event update FAILED = delegate { };
	public TextAnchor anchor = TextAnchor.LowerCenter;
	bool isShowUnityAds = false;

	void Awake()
    {
		instance = this;
		// The guard keeps a second manager from initialising the plugin again. Init must come
		// before RequestBanner, because banners are created through its controller.
		if (!GoogleMobileAd.IsInited)
        {
			GoogleMobileAd.Init();
		}
		RequestBanner();
		RequestAdvertisement();
	}

    void Update()
    {
		if (!Advertisement.isShowing && isShowUnityAds) {
			isShowUnityAds = false;
            REWARD();
        }
	}

	void RequestAdvertisement()
	{
		if (Advertisement.isSupported)
		{
#if UNITY_IOS
			Advertisement.Initialize(UnityAdsIOSId);
#else
			Advertisement.Initialize(UnityAdsAndroidId);
#endif
		}
	}

	/// <summary>
	/// When the placement isn't ready, nothing is shown and neither REWARD nor FAILED is raised, so
	/// callers must not wait on an event.
	/// </summary>
	public void ShowRewardedAd()
	{
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);

		}
	}

	void HandleShowResult(ShowResult result)
	{
		// Finished and Skipped both raise REWARD. Only Failed raises FAILED.
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");
				/*Xử lý tại đây những gì xảy ra khi người chơi trả lời cuộc gọi xem xong quảng cáo*/
				REWARD();
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				REWARD();
				break;
			case ShowResult.Failed:
				Debug.Log("Player failed to launch the ad ?Internet?");
				isShowUnityAds = false;
				FAILED();//if fail to load ad
				break;
		}
	}

	/// <summary>
	/// Both banners share the bottom-centre anchor and size. ShowOnLoad is false, so loading never
	/// displays them; only ShowBanner or ShowBannerOver does.
	/// </summary>
	void RequestBanner()
	{
		GoogleMobileAd.SetBannersUnitID(BannersAndroidId, BannersIOSId, string.Empty);
        banner = GoogleMobileAd.controller.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
        banner.OnLoadedAction += this.OnOpenedAction;
        banner.ShowOnLoad = false;
        banner_over = GoogleMobileAd.controller.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
        banner_over.OnLoadedAction += this.OnOpenedActionOver;
        banner_over.ShowOnLoad = false;
    }

    void OnOpenedAction(GoogleMobileAdBanner banner)
    {
        Debug.Log("*** banner ***" + banner.id);
        banner.OnLoadedAction -= this.OnOpenedAction;
    }
    void OnOpenedActionOver(GoogleMobileAdBanner banner)
    {
        Debug.Log("*** banner ***" + banner_over.id);
        banner_over.OnLoadedAction -= this.OnOpenedActionOver;
    }

    /// <summary>
    /// Valid only after Awake has created the banner.
    /// </summary>
    public void ShowBanner()
    {
        banner.Show();
    }

    public void HideBanner()
    {
        banner.Hide();
    }

    public void ShowBannerOver()
    {
        banner_over.Show();
    }

    public void HideBannerOver()
    {
        banner_over.Hide();
    }
}
