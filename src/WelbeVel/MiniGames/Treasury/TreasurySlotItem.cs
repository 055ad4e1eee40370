using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.TimeTools;
using WelbeVel.UI;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// A chest slot in the bottom strip: the chest's icon, the time left on its unlock timer and
    /// the selection mark. Its button selects the slot.
    /// </summary>
    public class TreasurySlotItem : MonoBehaviour
    {
        public UIButton Button;
        public Image Icon;
        public Text BottomText;
        public GameObject SelectedImage;
        /// <summary>
        /// Shown while the slot holds a chest.
        /// </summary>
        public GameObject Content;

        public void SetBottomText(TreasuryItemsData.TreasureInfo info)
        {
            long remaining = info.RemainingTime;
            TimeSpan time = new TimeSpan(Math.Max(remaining - ProtectedTime.GetUTCTime().Ticks, 0));
            BottomText.text = remaining > -1 ? string.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds) : string.Empty;
        }

        public void SetSelected(bool selected)
        {
            SelectedImage.SetActive(selected);
        }

        public void SetState(bool filled)
        {
            Content.SetActive(filled);
        }

        public void SetIcon(Sprite icon)
        {
            Icon.sprite = icon;
        }
    }
}
