/*
 * Drives a scripted enemy through three states by switching its behavior tree. Waiting disables
 * the tree, Moving runs the move behaviour toward the next destination with firing cones hidden,
 * and Hostile runs the attack behaviour with the cones shown. Taking damage switches it to Hostile
 * and fires OnKilled once health reports it dead.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.Events;

public class StoryEnemy : Enemy
{

    [Header("Story related stuff")]

    public GameObject FiringCones;
    public GameObject[] Destinations;
    /// <summary>
    /// Advanced on each MoveToPoint call and never reset, so more calls than Destinations.Length
    /// run off the array.
    /// </summary>
    int curDestination;



    public ExternalBehaviorTree AttackBehaviour;
    public ExternalBehaviorTree MoveToPointBehaviour;


    ExternalBehaviorTree original;
    public bool WaitOnStart;

    StoryEnemyState state;
    public UnityEvent OnKilled;

    protected override void Start()
    {
        base.Start();

        if(WaitOnStart)
        {
            Wait();
        }
    }

    public void Wait()
    {
            if (state == StoryEnemyState.Waiting)
                return;
            
       
        behaviorTree.enabled = false;
        state = StoryEnemyState.Waiting;
    }

    public void MoveToPoint()
    {
        // While already moving, only the waypoint changes. The tree is not reassigned or
        // restarted.
        if (state != StoryEnemyState.Moving)
        {
            behaviorTree.ExternalBehavior = MoveToPointBehaviour;
            behaviorTree.enabled = true;
            FiringCones.SetActive(false); 
        }
        behaviorTree.SetVariableValue("WayPoint", Destinations[curDestination]);
        curDestination++;
        state = StoryEnemyState.Moving;
    }

    public void BecomeHostile()
    {
        if (state == StoryEnemyState.Hostile)
            return;
        
        behaviorTree.ExternalBehavior = AttackBehaviour;
        behaviorTree.enabled = true;

        FiringCones.SetActive(true);  

        state = StoryEnemyState.Hostile;
    }



    protected override void OnTakenDamage()
    {
        base.OnTakenDamage();
        BecomeHostile();


        // The state change to Hostile happens before the death check, so a killed enemy still
        // switches behaviour.
        if (!health.IsAlive() && OnKilled != null)
            OnKilled.Invoke();
    }
}
