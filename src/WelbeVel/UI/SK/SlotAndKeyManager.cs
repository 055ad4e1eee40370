using UnityEngine;

namespace WelbeVel.UI.SK
{
	/// <summary>
	/// The scene's settings for slots and keys and its groups by name. The names are the key types of
	/// the SlotAndKeyEditorManager beside it. Instance spawns a manager when the scene has none.
	/// </summary>
	[RequireComponent(typeof(SlotAndKeyEditorManager))]
	public class SlotAndKeyManager : MonoBehaviour
	{
		static SlotAndKeyManager _instance;

		public static SlotAndKeyManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<SlotAndKeyManager>();
					if (_instance == null)
						_instance = new GameObject("SlotAndKeyManager").AddComponent<SlotAndKeyManager>();
				}
				return _instance;
			}
		}

		public float DefaultMoveTime = 0.3f;
		[Tooltip("Refresh moves take this many times their move time.")]
		public float RefreshMultiplier = 1f;
		[Tooltip("A key dropped on nothing goes to its last destination instead of its start.")]
		public bool Stubborn;

		public string[] Names
		{
			get { return GetComponent<SlotAndKeyEditorManager>().KeyTypes; }
		}

		public SlotAndKeyGroup GetGroup(string p_id)
		{
			foreach (SlotAndKeyGroup group in FindObjectsOfType<SlotAndKeyGroup>())
			{
				if (group.name == p_id)
					return group;
			}
			return null;
		}
	}
}
