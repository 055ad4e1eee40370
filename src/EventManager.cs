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

	public static event Event OnLoadScene;
	public static event GenericDelegate<float> OnTimeScaleChanged;
	public static event GenericDelegate<Transform> OnEnemyKilled;

	/// <summary>
	/// Sets Time.timeScale; raises OnTimeScaleChanged only when raiseEvent is set.
	/// </summary>
	public static void ChangeTimeScale(float timeScale, bool raiseEvent)
	{
		Time.timeScale = timeScale;

		if (raiseEvent && OnTimeScaleChanged != null)
			OnTimeScaleChanged(timeScale);
	}

	public static void EnemyKilled(Transform enemy)
	{
		if (OnEnemyKilled != null)
			OnEnemyKilled(enemy);
	}
}
