using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
    /// <summary>
    /// One row of a shop list. Its button selects, asks for the level or buys, as its State says;
    /// the price shows only in the buy state and the level only in the level-required state.
    /// </summary>
    public class BuySelectListItem : MonoBehaviour
    {
        public UIButton BuyButton;
        public Text PriceText;
        public Text LevelText;

        /// <summary>
        /// True for the item in use.
        /// </summary>
        [HideInInspector]
        public bool Select;
        [HideInInspector]
        public int price;

        public ActiveType State { get; private set; }

        public void SetButtonState(ActiveType state)
        {
            State = state;
            PriceText.gameObject.SetActive(state == ActiveType.Buy);
            LevelText.gameObject.SetActive(state == ActiveType.LevelRequired);
        }

        public void SetLevel(int level)
        {
            LevelText.text = level.ToString();
        }

        public void SetPrice(int value)
        {
            price = value;
            PriceText.text = value.ToString();
        }
    }
}
