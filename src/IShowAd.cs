using System;

/// <summary>
/// An ad that the loading screen shows once a scene is loaded; it reports close or fail through
/// its callbacks.
/// </summary>
public interface IShowAd
{
	event Action OnCloseCallBack;
	event Action OnFailCallBack;

	void Show();
	void Preload();
	void ClearCloseCallBack();
	void ClearFailCallBack();
	void InvokeClose();
}
