using UnityEngine;

/// <summary>
/// An enemy's gun battery: a fire command turns its guns toward the player and fires at them. Its
/// aim strays up to AimError units around the player, unless it is set to Veteran, which aims true.
/// </summary>
public class EnemyFireable : Fireable
{
    public float AimError = 10f;

    public void SetDifficulty(DifficultyType difficulty)
    {
        if (difficulty == DifficultyType.Veteran)
        {
            AimError = 0f;
        }
    }

    public override void FireCommand()
    {
        curTarget = EventManager.RequestPlayer();
        if (curTarget == null)
            return;

        float yaw = Quaternion.LookRotation(curTarget.position - transform.position).eulerAngles.y;
        for (int i = 0; i < Guns.Count; i++)
        {
            Guns[i].Rotate(yaw);
        }

        Vector3 aim = curTarget.position + new Vector3(Random.Range(-AimError, AimError), 0f, Random.Range(-AimError, AimError));
        OnFireCommand(aim, curTarget, false);
    }
}
