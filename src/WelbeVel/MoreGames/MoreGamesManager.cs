using UnityEngine.Events;

namespace WelbeVel.MoreGames
{
	/// <summary>
	/// The "more games" overlay; OnShow and OnClose are raised as it opens and closes.
	/// </summary>
	public class MoreGamesManager : Singleton<MoreGamesManager>
	{
		public UnityEvent OnShow = new UnityEvent();
		public UnityEvent OnClose = new UnityEvent();
	}
}
