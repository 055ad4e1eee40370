using System;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// The kinds of reward a chest can hold; a chest's SupportedTypes combines them.
    /// </summary>
    [Flags]
    public enum TreasureItemType
    {
        Gems = 1,
        Coins = 2
    }

    /// <summary>
    /// A reward of a chest: an amount of gems (the IAP currency) or coins (the hard currency).
    /// </summary>
    [Serializable]
    public class TreasureItem
    {
        public TreasureItemType Type;
        public int Amount;

        public void Give()
        {
            if (Type == TreasureItemType.Gems)
                Account.Instance.IapCurrencyProperty.AddCurrency(Amount);
            else
                Account.Instance.HardCurrencyProperty.AddCurrency(Amount);
        }
    }
}
