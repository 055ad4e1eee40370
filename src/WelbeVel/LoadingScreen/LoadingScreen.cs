using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace WelbeVel.LoadingScreen
{
	/// <summary>
	/// Loadingscreen, use IShowAd interface to show Ad after scene is loaded
	/// </summary>
	public class LoadingScreen : Singleton<LoadingScreen>
	{
		IShowAd ad;

		[Header("Canvas overlay to show when loading")]
		public GameObject OverLay;
		public GameObject BlackOverLay;

		public bool PreloadAfterSceneLoad;

		public UnityEvent OnAdClosedEvent;
		public UnityEvent OnSafetyCloseEvent;
		
		[Header("Amount of seconds before showing the scene")]
		public float SceneDelay;

		bool isVirtuallyDone;

		[Header("Shows the ad when scene is loaded")]
		public bool EnableAd = true;

	    private float FakeLoad;

		private bool isFakeLoading;

		/// <summary>
		/// The loading bar.
		/// </summary>
		[Header("Loading bar")]
		public Image loadingBar;

	    private AsyncOperation async;
		
		float lastAd;

		// The callback of a fake load with no ad component, whose callbacks would carry it.
		Action fakeLoadCallBack;

		/// <summary>
		/// Initialize LoadingScreen.
		/// </summary>
		protected override void Ini()
		{
		// Null when no component on this GameObject implements IShowAd.
		ad =(IShowAd)GetComponent(typeof(IShowAd));
        }

	    /// <summary>
        /// Return process progress 
        /// </summary>
        /// <value>The progress.</value>
	    public float Progress
	    {
            // Reads 0 while no load is running.
            get { return async == null ? 0 : async.progress; }
	    }

		/// <summary>
		/// Shows the loading screen.
		/// </summary>
		public void ShowLoadingScreen()
		{
			OverLay.SetActive(true);
		}

		/// <summary>
		/// Hides the loading screen.
		/// </summary>
		public void HideLoadingScreen()
		{
			OverLay.SetActive(false);
		}

		/// <summary>
		/// Load new levelScene
		/// </summary>
		/// <param name="levelName">Level name.</param>
		public void Load(string levelName)
	    {
            // A second Load is ignored while the previous one is still in progress.
            if(async != null && !async.isDone)
                return;

		    isVirtuallyDone = false;

			// The handlers are added on each Load. ShowScene removes them, and SafetyClose clears
			// every ad callback.
			if (ad != null)
			{
				ad.OnCloseCallBack += OnAdClosed;
				ad.OnFailCallBack += OnAdFailClosed;
			}

			OverLay.SetActive(true);

            StartCoroutine(LoadScene(levelName));

	    }

		public void Load(int index)
		{
			if (async != null && !async.isDone)
				return;

			isVirtuallyDone = false;

			if (ad != null)
			{
				ad.OnCloseCallBack += OnAdClosed;
				ad.OnFailCallBack += OnAdFailClosed;
			}

			OverLay.SetActive(true);

			StartCoroutine(LoadSceneByIndex(index));
		}

		IEnumerator LoadSceneByIndex(int index)
		{
			async = SceneManager.LoadSceneAsync(index);

			// With activation held back, Unity stops progress at 0.9 until ShowScene sets this to
			// true.
			async.allowSceneActivation = false;

			yield return async;
		}

        IEnumerator LoadScene(string levelName)
        {
            async = SceneManager.LoadSceneAsync(levelName);

		    async.allowSceneActivation = false;

            yield return async;
        }

        void OnAdFailClosed()
		{
			Debug.Log(this + " - OnAdFailClosed");
			Invoke("ShowScene", SceneDelay);
		}

		void OnAdClosed()
		{
			Debug.Log(this + " - OnAdClosed");

			Invoke("ShowScene", SceneDelay);
		}

		

		void ShowScene()
		{
			Debug.Log("Showing Next Scene");
			
			async.allowSceneActivation = true;

			if (ad != null)
			{
				ad.OnCloseCallBack -= OnAdClosed;
				ad.OnFailCallBack -= OnAdFailClosed;
			}

			SafetyClose();
		}

		public void SetAdCooldown()
		{
			lastAd = Time.realtimeSinceStartup;
		}

		void ShowAdInvoked()
		{
			// At most one ad per 180 seconds of real time. Since lastAd starts at 0, the first ad
			// can only appear once the app has run for more than 180 seconds.
			if (lastAd + 180 < Time.realtimeSinceStartup)
			{
				if (ad != null)
				{
					ad.Show();
				}
				else
				{
					// With no ad component, the fake load closes after 0.1 seconds of real time.
					UnscaledInvoke("OnFakeLoadClose",0.1f);
				}

				SetAdCooldown();
			}
			else
			{
				// While the cooldown runs no ad shows, but a pending scene load still has to show its
				// scene (ShowScene closes the overlays as well), and a fake load ends as it does when
				// no ad is shown: through the ad's close callbacks, or with no ad component through
				// OnFakeLoadClose.
				if (async == null && ad != null)
					ad.InvokeClose();
				else
					UnscaledInvoke(async != null ? "ShowScene" : "OnFakeLoadClose", 0.1f);
			}
		}

		void Update()
		{
		    if (isFakeLoading)
		    {
                // Random.value is 0 to 1, so each frame adds up to 20 and reaching 100 takes at
                // least 5 frames.
                FakeLoad += UnityEngine.Random.value * 20;

		        if (FakeLoad >= 100)
		        {
		            Debug.Log("Show black overlay!");
		            isFakeLoading = false;

		            BlackOverLay.SetActive(true);

		            UnscaledInvoke("ShowAdInvoked", 0.2f);
		        }
		    }
		    else
		    {
		        if (async != null)
		            loadingBar.fillAmount = async.progress;

		        // isVirtuallyDone makes this branch run only once per load.
		        if (!isVirtuallyDone && async != null && async.progress >= 0.9f)
		        {
                
                    if (EnableAd && ad != null)
                    {
                        Debug.Log("Show black overlay!");
                        BlackOverLay.SetActive(true);

                        ShowAdInvoked();
                    }
                    else
                    {
                        ShowScene();
                    }
                
                    isVirtuallyDone = true;
                }

		        if (async != null && async.isDone)
		        {
		            // This uses scaled time, unlike UnscaledInvoke. Setting async to null stops
		            // the branch from repeating on later frames.
		            Invoke("SafetyClose", 0.4f);

					if (PreloadAfterSceneLoad && ad != null)
						ad.Preload();

                    async = null;
                }
            }
		}

		/// <summary>
		/// cb is subscribed to both close and fail. With forceAd and an ad present, the fake
		/// progress is skipped and ShowAdInvoked runs at once, still subject to the cooldown.
		/// With no ad component, cb runs when the fake load closes.
		/// </summary>
		public void LoadFake(Action cb, bool forceAd = false)
        {
            FakeLoad = 0;

			if (ad != null)
			{
				if (cb != null)
				{
					ad.OnCloseCallBack += cb;
					ad.OnFailCallBack += cb;
				}

				ad.OnCloseCallBack += OnFakeLoadClose;
				ad.OnFailCallBack += OnFakeLoadClose;
			}
			else
				fakeLoadCallBack = cb;

			OverLay.SetActive(true);

			if (forceAd)
			{
				if (ad != null)
				{
					ShowAdInvoked();
				}
				else
				{
					isFakeLoading = true;
				}
			}
			else
			{
			    isFakeLoading = true;
            }
        }

        void OnFakeLoadAndFailed()
        {
            Debug.Log("FAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIL");
            
            UnscaledInvoke("SafetyClose", SceneDelay);
            
            ad.ClearCloseCallBack();
            ad.ClearFailCallBack();

			isFakeLoading = false;

			if (OnAdClosedEvent != null)
				OnAdClosedEvent.Invoke();
        }

		void OnFakeLoadClose()
		{
			isFakeLoading = false;

			Action cb = fakeLoadCallBack;
			fakeLoadCallBack = null;
			if (cb != null)
				cb();

			if (OnAdClosedEvent != null)
				OnAdClosedEvent.Invoke();

			UnscaledInvoke("SafetyClose", 0.1f);
		}

		/// <summary>
		/// This resets the time scale to 1 and clears all ad callbacks, including the cb added by
		/// LoadFake.
		/// </summary>
		public void SafetyClose()
		{
			Debug.Log("SafetyClose");
			
			OverLay.SetActive(false);
            BlackOverLay.SetActive(false);

			EventManager.ChangeTimeScale(1, true);
			HideLoadingScreen();

			if (ad != null)
			{
				ad.ClearCloseCallBack();
				ad.ClearFailCallBack();
			}

			if (OnSafetyCloseEvent != null)
				OnSafetyCloseEvent.Invoke();
		}

		/// <summary>
		/// This counts unscaledDeltaTime, so it still fires while Time.timeScale is 0. SendMessage
		/// calls the method by name on this GameObject's components.
		/// </summary>
		public void UnscaledInvoke(string functionName, float delay)
		{
			StartCoroutine(InvokeRealTimeHelper(functionName, delay));
		}

		IEnumerator InvokeRealTimeHelper(string functionName, float delay)
		{
			float timeElapsed = 0f;

			while (timeElapsed < delay)
			{
				timeElapsed += Time.unscaledDeltaTime;
				yield return null;
			}

			SendMessage(functionName);
		}


	}
}
