/// <summary>
/// Helpers for log messages.
/// </summary>
public static class DebugTools
{
	/// <summary>
	/// Marks a message as a fault that must never happen.
	/// </summary>
	public static string PANIC_ERROR(string message)
	{
		return "PANIC ERROR: " + message;
	}
}
