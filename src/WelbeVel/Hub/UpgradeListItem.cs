using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Hub
{
    /// <summary>
    /// A shop list row of a stat upgrade: name, description, icon and one line per boost.
    /// </summary>
    public class UpgradeListItem : BuySelectListItem
    {
        public Text NameText;
        public Text DescriptionText;
        public Text ItemDescriptionText;
        public Image IconImage;

        public void SetName(string text)
        {
            NameText.text = text;
        }

        public void SetDescription(string text)
        {
            DescriptionText.text = text;
        }

        /// <summary>
        /// A boost is a multiplier, shown as a change in percent: 1.5 on Speed gives "Speed +50%".
        /// </summary>
        public void SetItemDescription(Boost[] boosts)
        {
            string text = string.Empty;
            foreach (Boost boost in boosts)
            {
                text += (text.Length > 0 ? "\n" : string.Empty) + boost.Type + " " + ((boost.Value - 1) * 100).ToString("+0;-0") + "%";
            }
            ItemDescriptionText.text = text;
        }

        public void SetIcon(Sprite icon)
        {
            IconImage.sprite = icon;
        }
    }
}
