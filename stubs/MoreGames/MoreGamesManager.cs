// Stand-in for the game's more-games service front (WelbeVel.MoreGames.MoreGamesManager): no service
// runs here and no overlay is shown; OnShow and OnClose are raised only by a test's own call.
using UnityEngine;
using UnityEngine.Events;

namespace WelbeVel.MoreGames
{
	/// <summary>
	/// The "more games" overlay; OnShow and OnClose are raised as it opens and closes.
	/// </summary>
	public class MoreGamesManager : MonoBehaviour
	{
		public UnityEvent OnShow = new UnityEvent();
		public UnityEvent OnClose = new UnityEvent();
	}
}
