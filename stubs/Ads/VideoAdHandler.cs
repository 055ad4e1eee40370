// Stand-in for the game's rewarded-video front (VideoAdHandler): no ad network runs here, so no
// video is available and the reward is never given; only a test's own call to FillVideo makes the
// next video show, and it is then watched to the end, which gives the reward.
using System;
using UnityEngine;

public class VideoAdHandler : MonoBehaviour
{
	public static VideoAdHandler Instance;

	bool videoFilled;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>Shows a rewarded video; onRewarded runs once it has been watched.</summary>
	public void ShowRewardVideo(Action onRewarded)
	{
		if (!videoFilled)
		{
			Debug.Log("VideoAdHandler: no rewarded video available");
			return;
		}

		videoFilled = false;
		onRewarded();
	}

	/// <summary>Test hook: the next ShowRewardVideo shows a video.</summary>
	public void FillVideo()
	{
		videoFilled = true;
	}
}
