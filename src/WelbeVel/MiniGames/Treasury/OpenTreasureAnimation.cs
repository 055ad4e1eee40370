/*
 * PlayTreasureAnim looks up the chest for the info in the data and hands it to the singleton's
 * Play. Play spawns the chest mesh under ChestParent and adds one localized reward line per
 * delayed call.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// The chest opening: the opened chest appears with its name, then its rewards show one by one,
    /// RewardDelay seconds apart, and onFinished runs after the last one.
    /// </summary>
    public class OpenTreasureAnimation : Singleton<OpenTreasureAnimation>
    {
        public Transform ChestParent;
        public Text ChestNameText;
        public Text RewardsText;
        public float RewardDelay = 0.5f;
        protected GameObject _chest;

        public static void PlayTreasureAnim(TreasuryItemsData.TreasureInfo info, List<TreasureItem> rewards, TreasuryItemsData data, Action onFinished = null)
        {
            Instance.Play(data.GetTreasureChest(info), rewards, onFinished);
        }

        protected virtual void Play(TreasureChest chest, List<TreasureItem> rewards, Action onFinished)
        {
            // Destroying the previous chest keeps only one on screen when a chest is opened again.
            if (_chest != null)
                Destroy(_chest);

            _chest = Instantiate(chest.MeshPrefab.gameObject, ChestParent);
            ChestNameText.text = chest.ItemName;
            RewardsText.text = string.Empty;
            for (int i = 0; i < rewards.Count; i++)
            {
                TreasureItem item = rewards[i];
                // item is copied per iteration so each delayed call shows its own reward; reward i
                // appears after RewardDelay * (i + 1), so with 0.5 and three rewards they appear
                // at 0.5, 1.0 and 1.5 seconds.
                DOVirtual.DelayedCall(RewardDelay * (i + 1), () => RewardsText.text += item.Amount + " " + ScriptLocalization.Get("TreasureChest/" + item.Type) + "\n");
            }

            if (onFinished != null)
                DOVirtual.DelayedCall(RewardDelay * (rewards.Count + 1), () => onFinished());
        }
    }
}
