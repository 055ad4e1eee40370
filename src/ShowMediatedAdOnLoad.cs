/*
 * Shows an ad through AdsHandler with a timeout. Show starts a timer counted in unscaled time, and
 * if no close or fail comes back within timeoutLength seconds, Timeout closes the ad. The ad type
 * returned by LoadAd decides whether AdsHandler gets the close and fail handlers. On a timeout,
 * the ad type also decides whether the time scale is restored. Unlike ShowAdWhenLoaded, a failure
 * here raises OnFailCallBack and then OnCloseCallBack.
 */
using System;
using UnityEngine;

public class ShowMediatedAdOnLoad : MonoBehaviour, IShowAd
{
	bool refFound;
	bool error;
	bool isPreLoad;

	AdType adType;

	bool timeoutRunning = false;
	float timeoutTimer = 0;
	public float timeoutLength;

	public event	Action OnFailCallBack;
	public event	Action OnCloseCallBack;


	bool firstRun = true;

	void Update()
	{
		if (!timeoutRunning)
			return;

		// Unscaled time keeps the timer running while the game's time scale is 0.
		timeoutTimer += Time.unscaledDeltaTime;


		// With timeoutLength 5, the first frame more than 5 seconds after Show calls Timeout. A
		// close that arrives first stops the timer in OnClose.
		if (timeoutTimer > timeoutLength)
		{
			Timeout();
			timeoutRunning = false;
			timeoutTimer = 0;
		}
	}

	void DebugLog(string message)
	{
		Debug.Log(string.Format("{0} : {1}",this,message));
	}

	public void Show()
	{
		timeoutRunning = true;

		timeoutTimer = 0;

		error = false;

		adType = AdsHandler.Instance.LoadAd();

		DebugLog("Show - AdType : " + adType);

		// This object sets no handlers for FaceBook, PageAd and None, which leaves Timeout to
		// close those ads.
		switch (adType)
		{
			case AdType.AdMob:
				AdsHandler.Instance.onContinue = OnClose;
				AdsHandler.Instance.handleFailed = OnFail;
				break;
			case AdType.UnityAds:
				AdsHandler.Instance.onContinue = OnClose;
				AdsHandler.Instance.handleFailed = OnFail;
				break;
			case AdType.InHouse:
				AdsHandler.Instance.onContinue = OnClose;
				AdsHandler.Instance.handleFailed = OnFail;
				break;
			case AdType.FaceBook:
				break;
			case AdType.PageAd:
				break;
			case AdType.None:
				break;
			case AdType.Hezap:
				AdsHandler.Instance.onContinue = OnClose;
				AdsHandler.Instance.handleFailed = OnFail;
				break;
			default:
				break;
		}
	}

	void OnFail()
	{
		OnError();
	}

	void OnError(string err = "")
	{
		error = true;
		// OnFailCallBack runs first, and then OnClose raises OnCloseCallBack as well. OnClose does
		// not read error.
		OnFailCallBack();
		OnClose();
	}

	void OnClose()
	{
		timeoutRunning = false;
		timeoutTimer = 0;

		switch (adType)
		{
			case AdType.AdMob:
				// Only AdMob has its AdsHandler callbacks cleared here. For the other types the
				// handlers stay assigned.
				AdsHandler.Instance.onContinue = null;
				AdsHandler.Instance.handleFailed = null;
				break;
			case AdType.UnityAds:
				break;
			case AdType.InHouse:
				break;
			case AdType.FaceBook:
				break;
			case AdType.PageAd:
				break;
			case AdType.None:
				break;
			default:
				break;
		}

		if (OnCloseCallBack != null)
		{
			OnCloseCallBack();
		}
	}

	public void Timeout()
	{
		switch (adType)
		{
			case AdType.AdMob:
				break;
			case AdType.UnityAds:
				break;
			case AdType.InHouse:
				// An in-house ad that times out gets the time scale set back to 1 before it
				// closes.
				EventManager.ChangeTimeScale(1, true);
				break;
			case AdType.FaceBook:
				break;
			case AdType.PageAd:
				break;
			case AdType.None:
				break;
			default:
				break;
		}

		OnClose();
	}

	public void Preload()
	{



	}

	void OnReceive()
	{

	}

	public void ClearFailCallBack()
	{
		OnFailCallBack = null;
	}

	public void ClearCloseCallBack()
	{
		OnCloseCallBack = null;
	}

	//This is for skipping the opening ad. When loading a level, invoked when it should be safe to close the ad.
	public void InvokeClose()
	{
		// LoadingScreen calls this for a fake load during the ad cooldown, so the subscribers of
		// the fake load run without an ad being shown.
		OnCloseCallBack();
	}

	
}
