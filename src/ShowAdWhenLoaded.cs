/*
 * Shows an ad through AdsHandler for the IShowAd interface and reports the outcome through two
 * events: OnCloseCallBack after a normal close and OnFailCallBack after a failure. Show gives
 * AdsHandler the close and fail handlers, and OnClose removes them again before it raises the
 * close event.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;

public class ShowAdWhenLoaded : MonoBehaviour, IShowAd
{

	bool refFound;
	bool error;
	bool isPreLoad;
	bool firstRun = true;

	public event	Action OnFailCallBack;
	public event	Action OnCloseCallBack;
	

	void Awake()
	{
		
	}

	// Use this for initialization
	void Start()
	{

		if (firstRun)
		{

			firstRun = false;
		}
	}

	public void Show()
	{
		error = false;

		// With no AdsHandler, or with ads switched off, no ad is shown and OnClose runs at once,
		// so OnCloseCallBack fires straight away.
		if (AdsHandler.Instance == null || AdsHandler.Instance.NoAds)
			OnClose();
		
		else
		{

				AdsHandler.Instance.onContinue = OnClose;
				AdsHandler.Instance.handleFailed = OnError;
				AdsHandler.Instance.LoadAd();
				isPreLoad = false;
		}
	}

	

	void OnError()
	{
		error = true;
		OnFailCallBack();
		OnClose();
	}

	void OnClose()
	{


		if (AdsHandler.Instance != null)
		{
			AdsHandler.Instance.onContinue = null;
			AdsHandler.Instance.handleFailed = null;
		}

		// OnError sets error before it calls OnClose, so a failure raises only OnFailCallBack and
		// never OnCloseCallBack.
		if (!error)
		{
			OnCloseCallBack();
		}
	}

	bool HasInternetConnection()
	{
		WebClient client = null;
		Stream stream = null;
		try
		{
			client = new WebClient();
			stream = client.OpenRead("http://www.google.com");
			Debug.Log("Internet Available");
			return true;
		}
		catch (WebException e)
		{
			
			Debug.Log(e);
			return false;
		}
		finally
		{
			if (client != null) client.Dispose();
			if (stream != null) stream.Dispose();
		}
	}

	public void Preload()
	{
		

		
	}

	void OnReceive()
	{
		isPreLoad = true;
	}

	public void ClearFailCallBack()
	{
		OnFailCallBack = null;
	}

	public void ClearCloseCallBack()
	{
		OnCloseCallBack = null;
	}

	public void InvokeClose()
	{
		// Raises the close event on demand without touching AdsHandler.
		if (OnCloseCallBack != null)
			OnCloseCallBack();
	}
}
