/*
 * Stores a commander's display info, shop data and per-slot boost multipliers as an asset created
 * from the editor menu. GetBoost finds one slot's boost, and Rank is derived from the average of
 * all boosts.
 */
using System;
using UnityEngine;



[System.Serializable]
public class Boost
{
    
    public UpgradeSlotType Type;
    /// <summary>
    /// Multiplier for this slot, limited to 0–3 in the inspector. A Boost created in code keeps the
    /// default of 1.
    /// </summary>
    [Range(0, 3)]public float Value = 1;

}

[CreateAssetMenu(fileName = "Commander", menuName = "Warships/Commander", order = 1)]
[System.Serializable]
public class CommanderDataObject : ScriptableObject
{
    [Header("Info")]
    public string Name;
    [TextArea]public string Description;
    public Sprite Avatar;
    public Sprite AvatarBW;
    public int ShopLvlRequired;
    [Space]
    [Range(0, 1)]public float Price;
    [Header("Stats")]
    public Boost[] Boost;
    public bool Locked = true;

    public int Rank
    {
        get
        {
            // The rank is the average boost times 20, rounded. For example, boosts 1, 1.5 and 2
            // average 1.5, which gives rank 30.
            return Mathf.RoundToInt(GetAverageBoosts() * 20); 

        }
    }

    public Boost GetBoost(UpgradeSlotType type)
    { 
        Boost result = Array.Find(Boost, x => x.Type == type);

        // A slot type with no entry is logged and answered with a new Boost of value 1 for that
        // type. The new Boost is not stored in the array.
        if (result == null)
        {
            Debug.Log("<color=yellow>Error:</color> type:"+type.ToString()+"is not set in "+name);
		    result = new Boost();
			result.Type = type;
			return result;
        }
        return result; 
    }

    /// <summary>
    /// An empty Boost array averages to the default boost value, 1.
    /// </summary>
    public float GetAverageBoosts()
    {
		float val = 0;
		var totalBoosts    = Boost.Length;
        for (int i = 0; i < totalBoosts; i++)
        {
			var boost    = Boost[i];
			val += boost.Value;
		}

		return totalBoosts == 0 ? 1 : val/totalBoosts;
    }
}
