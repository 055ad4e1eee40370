/*
 * Translates the MoreGamesManager's show and close callbacks into the map's OpenMenu and CloseMenu
 * events. The listener subscribes only if the manager and both callbacks exist at Awake. The
 * paused flag makes each close pair with exactly one open, even if show fires several times.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Hub;
using WelbeVel.MoreGames;

namespace MissionMap {
	public class MissionMapMenuListener : MonoBehaviour {
		private bool paused;
		private void Awake() {
			paused = false;
			if(Singleton<MoreGamesManager>.Instance != null && Singleton<MoreGamesManager>.Instance.OnShow != null
			&& Singleton<MoreGamesManager>.Instance.OnClose != null) {
				Singleton<MoreGamesManager>.Instance.OnShow.AddListener(OpenMenu);
				Singleton<MoreGamesManager>.Instance.OnClose.AddListener(CloseMenu);
			}
		}
		private void OnDestroy() {
			if(Singleton<MoreGamesManager>.Instance != null && Singleton<MoreGamesManager>.Instance.OnShow != null
			&& Singleton<MoreGamesManager>.Instance.OnClose != null) {
				Singleton<MoreGamesManager>.Instance.OnShow.RemoveListener(OpenMenu);
				Singleton<MoreGamesManager>.Instance.OnClose.RemoveListener(CloseMenu);
			}
		}
		void OpenMenu() {
			// A repeated show while already paused raises nothing, and a close without a prior
			// open is ignored.
			if(!paused) {
				paused = true;
				MissionMapEvents.OpenMenu();
			}
		}
		void CloseMenu() {
			if(paused) {
				MissionMapEvents.CloseMenu();
				paused = false;
			}
		}
	}
}
