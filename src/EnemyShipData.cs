/*
 * Extends ShipDataObject with enemy-only numbers in an editor-created asset: a destruction reward,
 * damage, fire rate and range, plus health, speed and crew. The class declares fields only and has
 * no logic of its own.
 */
#region + + + U S I N G   S T A T E M E N T S + + +
using System;
using UnityEngine;
#endregion
[CreateAssetMenu(fileName = "EnemyShipData", menuName = "Warships/EnemyShipData", order = 1)]
[Serializable]
public class EnemyShipData : ShipDataObject
{
    #region + V A R I A B L E S + + + + + + + + + + + +
    [Header("Enemy Info")]
    public int DestructionReward;
    [Header("Damage")]
    public float Damage;
    public float FireRate;
    public float Range;

    [Header("Stats")]
    public float Health;
    public float Speed;
    public float Crew;

    #endregion

    #region + P R O P E R T I E S + + + + + + + + + + + +

    #endregion

    #region + M E T H O D S +++++++++++++++++++++++

    #endregion
}
