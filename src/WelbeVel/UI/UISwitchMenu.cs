using UnityEngine;
using UnityEngine.Events;

namespace WelbeVel.UI
{
    /// <summary>
    /// Tab switcher: the button at an index shows the menu at the same index, hides the others and
    /// raises OnIndexChanged.
    /// </summary>
    public class UISwitchMenu : MonoBehaviour
    {
        public UIButton[] Buttons = new UIButton[0];
        public GameObject[] Menus = new GameObject[0];

        public UnityEvent<int> OnIndexChanged = new UnityEvent<int>();

        public int SelectedIndex { get; protected set; }

        protected virtual void Awake()
        {
            for (int i = 0; i < Buttons.Length; i++)
            {
                int index = i;
                Buttons[i].onClick.AddListener(() => SelectIndex(index));
            }
        }

        public void SelectIndex(int index)
        {
            SelectedIndex = index;

            for (int i = 0; i < Menus.Length; i++)
            {
                Menus[i].SetActive(i == index);
            }

            OnIndexChanged.Invoke(index);
        }
    }
}
