using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.AI;
using WelbeVel.Utility;

// Currently used for Versus Mode

public class EndlessAI : Enemy
{
	
    float diffModifier = 1f;

    //Ships are activated. Called from VSCtrl (which changes diff modifier)

    protected override void Start()
	{}

    public void SetEnemy(ShipType type, float statsModifier, bool hasAimbot)
    {

        ShipType = type; 
        diffModifier = statsModifier;
        base.Start();
        if (hasAimbot)
        {
            // Aimbot ships have their EnemyFireables set to Veteran difficulty after base.Start
            // has added them.
            EnemyFireable[] fireables = GetComponents<EnemyFireable>();
            for (int i = 0; i < fireables.Length; i++)
            {
                fireables[i].SetDifficulty(DifficultyType.Veteran);
            }
        }
    }

    //Called after spawator is done updating enemy. 
    protected override float GetDifficultyModifier()
	{ 
        return diffModifier; 
	}

}
