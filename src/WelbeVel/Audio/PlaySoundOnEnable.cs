using UnityEngine;

namespace WelbeVel.Audio
{
	/// <summary>
	/// Plays its clip through the AudioManager each time it is enabled, and calls OnComplete once the
	/// clip has played out.
	/// </summary>
	public class PlaySoundOnEnable : MonoBehaviour
	{
		public AudioClip Clip;

		protected virtual void OnEnable()
		{
			if (Clip != null)
				Singleton<AudioManager>.Instance.PlayOneShot(Clip, 1f, SoundType.FX, 1f);
			Invoke("OnComplete", Clip != null ? Clip.length : 0f);
		}

		protected virtual void OnDisable()
		{
			CancelInvoke("OnComplete");
		}

		protected virtual void OnComplete()
		{
		}
	}
}
