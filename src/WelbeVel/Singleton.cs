using UnityEngine;

namespace WelbeVel
{
	/// <summary>
	/// One instance per type: Awake registers the component as Instance and calls Ini(). Before
	/// that, Instance finds the component in the loaded scenes.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = FindObjectOfType<T>();

				return instance;
			}
		}

		void Awake()
		{
			instance = this as T;
			Ini();
		}

		protected virtual void Ini()
		{
		}

		public virtual void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}
	}
}
