using UnityEngine;

/// <summary>
/// The player's save values, kept through PlayerPrefs.
/// </summary>
public static class SecurePlayerPrefs
{
	/// <summary>
	/// Raised when all save data is deleted.
	/// </summary>
	public static event EventManager.Event OnDeleteAllSaveData;

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}
}
