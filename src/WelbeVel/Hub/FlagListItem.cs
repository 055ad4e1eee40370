using UnityEngine.UI;

namespace WelbeVel.Hub
{
    /// <summary>
    /// A shop list row of a flag, sail or skin, with its icon.
    /// </summary>
    public class FlagListItem : BuySelectListItem
    {
        public Image FlagIconImage;
    }
}
