// Stand-in for the game's in-app purchase shop front (WelbeVel.IAP.UI.IAPLoadUIPrefabs): no store
// runs here, so it loads no product buttons and nothing can be bought.
using UnityEngine;

namespace WelbeVel.IAP.UI
{
	public class IAPLoadUIPrefabs : MonoBehaviour
	{
	}
}
