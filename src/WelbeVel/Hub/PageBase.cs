using UnityEngine;

namespace WelbeVel.Hub
{
    /// <summary>
    /// A page of a hub building's menu. It shows the data of its building, MenuData, and refreshes
    /// through MenuUpdate when it is shown and when it is handed another building while shown.
    /// </summary>
    public class PageBase : MonoBehaviour, IMenuData
    {
        [SerializeField]
        protected MenuBaseData _menuData;

        public virtual MenuBaseData MenuData
        {
            get { return _menuData; }
            set
            {
                _menuData = value;
                if (enabled && gameObject.activeInHierarchy)
                    MenuUpdate();
            }
        }

        protected virtual void OnEnable()
        {
            if (_menuData != null)
                MenuUpdate();
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void MenuUpdate()
        {
        }
    }
}
