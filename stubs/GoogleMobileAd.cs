// Stand-in for the Google Mobile Ads banner plugin (GoogleMobileAd): no ad network. Banners are kept by the
// controller (controller.banners, read by tests); each keeps whether it is loaded and shown. Called members only.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { BANNER, SMART_BANNER }

public static class GoogleMobileAd
{
	public static bool IsInited { get; private set; }
	public static GoogleMobileAdController controller;
	public static string BannersUnitId;

	public static void Init()
	{
		IsInited = true;
		controller = new GoogleMobileAdController();
	}

	public static void SetBannersUnitID(string android, string ios, string wp)
	{
		BannersUnitId = android;
	}
}

public class GoogleMobileAdController
{
	public List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		var banner = new GoogleMobileAdBanner(banners.Count + 1, anchor, size, GoogleMobileAd.BannersUnitId);
		banners.Add(banner);
		return banner;
	}
}

public class GoogleMobileAdBanner
{
	public readonly int id;
	public readonly TextAnchor anchor;
	public readonly GADBannerSize size;
	public readonly string unitId;
	public bool ShowOnLoad = true;
	public bool IsLoaded { get; private set; }
	public bool IsShown { get; private set; }
	public event Action<GoogleMobileAdBanner> OnLoadedAction = delegate { };
	public event Action<GoogleMobileAdBanner> OnOpenedAction = delegate { };

	public GoogleMobileAdBanner(int id, TextAnchor anchor, GADBannerSize size, string unitId)
	{
		this.id = id;
		this.anchor = anchor;
		this.size = size;
		this.unitId = unitId;
	}

	// The ad arrives by the time the game next touches the banner: loaded, then shown if ShowOnLoad.
	void Load()
	{
		if (IsLoaded) return;
		IsLoaded = true;
		OnLoadedAction(this);
		if (ShowOnLoad) IsShown = true;
	}

	public void Show()
	{
		Load();
		IsShown = true;
		Debug.Log("Banner " + id + " shown");
	}

	public void Hide()
	{
		Load();
		IsShown = false;
		Debug.Log("Banner " + id + " hidden");
	}
}
