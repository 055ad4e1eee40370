// Stand-in for the game's ad service front (AdsHandler): no ad network runs here.
// It answers that no ad is available; only a test's own call to FillAd makes the next ad show,
// and CloseAd then closes it.
using System;
using UnityEngine;

public enum AdType
{
	None,
	AdMob,
	UnityAds,
	InHouse,
	FaceBook,
	PageAd,
	Hezap
}

public class AdsHandler : MonoBehaviour
{
	public static AdsHandler Instance;

	public bool NoAds;

	public Action onContinue;
	public Action handleFailed;

	bool adFilled;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// Shows an ad when one was filled; otherwise reports the failure and returns None. With NoAds
	/// set nothing shows and nothing fails.
	/// </summary>
	public AdType LoadAd()
	{
		if (NoAds)
			return AdType.None;

		if (adFilled)
		{
			adFilled = false;
			return AdType.AdMob;
		}

		if (handleFailed != null)
			handleFailed();

		return AdType.None;
	}

	/// <summary>
	/// Test hook: the next LoadAd shows an ad.
	/// </summary>
	public void FillAd()
	{
		adFilled = true;
	}

	/// <summary>
	/// Test hook: the player closes the ad being shown.
	/// </summary>
	public void CloseAd()
	{
		if (onContinue != null)
			onContinue();
	}
}
