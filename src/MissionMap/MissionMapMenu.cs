using UnityEngine;
using WelbeVel;
using WelbeVel.Hub;

namespace MissionMap {
	/// <summary>
	/// Base for map popups: opening raises OpenMenu, both answers just hide the root.
	/// </summary>
	public class MissionMapMenu : MonoBehaviour {

		public GameObject MenuRoot;
		
		public virtual void OnMenuYes() {
			// Closing here does not raise CloseMenu; subclasses must do that if listeners need it.
			MenuRoot.SetActive(false);
		}

		public virtual void OnMenuNo() {
			MenuRoot.SetActive(false);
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
