namespace WelbeVel.UI.SK
{
	/// <summary>
	/// What happens to a dropped or hovering key: the result of a key's and a slot's rules.
	/// </summary>
	public enum KeyInteraction
	{
		Attach,
		Reset,
		Switch,
		Destroy,
		Refresh,
		Drop,
		Undefined
	}
}
