using UnityEngine;
using WelbeVel;
using WelbeVel.Hub;

namespace MissionMap {
	/// <summary>
	/// Base for map popups: opening raises OpenMenu, both answers hide the root and raise CloseMenu.
	/// </summary>
	public class MissionMapMenu : MonoBehaviour {

		public GameObject MenuRoot;
		
		public virtual void OnMenuYes() {
			MenuRoot.SetActive(false);
			MissionMapEvents.CloseMenu();
		}

		public virtual void OnMenuNo() {
			MenuRoot.SetActive(false);
			MissionMapEvents.CloseMenu();
		}

		protected virtual void OnOpenMenu(Transform item) {
			MenuRoot.SetActive(true);
			MissionMapEvents.OpenMenu();
		}

		protected virtual void OnOpenMenu() {
			MenuRoot.SetActive(true);
			MissionMapEvents.OpenMenu();
		}
	}
}
