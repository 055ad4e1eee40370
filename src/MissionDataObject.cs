/*
 * Mission asset holding display text, localisation keys, rewards for each difficulty and settings
 * for scaling enemies. Difficulty is an int index: 0 is easy, 1 is medium and any other value is
 * hard, and both methods map it the same way. A negative money or gold reward marks that
 * difficulty as unavailable through HasDifficulty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable, CreateAssetMenu(fileName = "Mission", menuName = "Warships/Missions", order = 1)]
public class MissionDataObject : ScriptableObject
{
    [Header("Mission Info")]
    public string Title;
    public string SubTitle;
    [TextArea()]
    public string Description;

    [Header("Rewards")]
    public int EasyMoneyReward;
    public int EasyGoldReward;
    public int MediumMoneyReward;
    public int MediumGoldReward;
    public int HardMoneyReward;
    public int HardGoldReward;

    [Header("Localisation")]
    public string TitleLocalisationID;
    public string DescriptionLocalisationID;

    [Header("Difficulty")]
    public List<Difficulty> DifficultyModifiers = new List<Difficulty>(3);

    [Serializable]
    public class Difficulty
    {
        public DifficultyType Type;
        [Tooltip("This is per tier of difficulty and will used to multiply the damage/health of enemies")]
        public float BaseDifficultyModifier;
        [Tooltip("The index of the ship that will receive a x1.0 enemy stats modifier")]
        public int TargetShip;
        [Tooltip("The amount added to the modifier per index difference lower than 0 with the target ship")]
        public float IncreasePerLowerShip;
        [Tooltip("The amount added to the modifier per index difference higher than 0 with the target ship")]
        public float IncreasePerHigherShip;
    }
    
    /// <summary>
    /// Soft is the money reward and hard is the gold reward. For example, difficulty 2, -1 or 5 all
    /// fall through to the hard pair.
    /// </summary>
    public void GetReward(int difficulty, out int soft, out int hard)
    {
        if (difficulty == 0)
        {
            soft = EasyMoneyReward;
            hard = EasyGoldReward;
        }
        else if (difficulty == 1)
        {
            soft = MediumMoneyReward;
            hard = MediumGoldReward;
        }
        else
        {
            soft = HardMoneyReward;
            hard = HardGoldReward;
        }
    }

    /// <summary>
    /// A reward of zero still counts as available; only a negative value in either field hides the
    /// tier.
    /// </summary>
    public bool HasDifficulty(int difficulty)
    {
        if (difficulty == 0)
        {
            return EasyMoneyReward >= 0 && EasyGoldReward >= 0;
        }
        else if (difficulty == 1)
        {
            return MediumMoneyReward >= 0 && MediumGoldReward >= 0;
        }
        else
        {
            return HardMoneyReward >= 0 && HardGoldReward >= 0;
        }
    }
}
