using UnityEngine;

/// <summary>
/// Global game events, and the delegate types that the other event classes are built on.
/// </summary>
public static class EventManager
{
	public delegate void Event();
	public delegate void GenericDelegate<T>(T value);
	public delegate void GenericDoubleDelegate<T1, T2>(T1 value1, T2 value2);
	public delegate void GenericTripleDelegate<T1, T2, T3>(T1 value1, T2 value2, T3 value3);
	public delegate T GenericReturn<T>();
	public delegate TResult ReturnDelegate<TResult, T>(T value);

	// The language is changed through I2; its change is handed on as OnLanguageChanged.
	static EventManager()
	{
		I2.Loc.LocalizationManager.OnLocalizeEvent += LanguageChanged;
	}

	public static event Event OnLoadScene;
	public static event GenericDelegate<float> OnTimeScaleChanged;

	// Slot-and-key UI: a key of a drag menu is picked up (true) or let go (false).
	public static event GenericDoubleDelegate<string, bool> OnKeyDrag;
	public static event Event OnKeyPoolRefresh;

	public static void KeyDrag(string dragMenuId, bool drag)
	{
		if (OnKeyDrag != null)
			OnKeyDrag(dragMenuId, drag);
	}

	/// <summary>
	/// Sets Time.timeScale; raises OnTimeScaleChanged only when raiseEvent is set.
	/// </summary>
	public static void ChangeTimeScale(float timeScale, bool raiseEvent)
	{
		Time.timeScale = timeScale;

		if (raiseEvent && OnTimeScaleChanged != null)
			OnTimeScaleChanged(timeScale);
	}

	// Quests
	public static event Event OnLanguageChanged;
	public static event GenericDelegate<RectTransform> OnPlayQuestCompleteEffect;

	static void LanguageChanged()
	{
		if (OnLanguageChanged != null)
			OnLanguageChanged();
	}

	/// <summary>
	/// Asks for the quest-complete effect over the claimed quest's slot.
	/// </summary>
	public static void PlayQuestCompleteEffect(RectTransform questSlot)
	{
		if (OnPlayQuestCompleteEffect != null)
			OnPlayQuestCompleteEffect(questSlot);
	}
}
