// Stand-in for UnityEngine.AI (Unity engine): NavMeshAgent and NavMeshPath, on an open sea.
// The whole world is walkable and holds no obstacles, so the path to a destination is the straight
// line from the agent to it. The agent only plans: it reports its path and the velocity it wants, and
// leaves the moving to the game's own code.
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3? m_Destination;
        bool m_Stopped;

        public float speed { get; set; } = 3.5f;
        public int avoidancePriority { get; set; } = 50;
        public bool isOnNavMesh => true;

        /// <summary>Where the agent heads; its own position while it has none.</summary>
        public Vector3 destination
        {
            get => m_Destination ?? transform.position;
            set => m_Destination = value;
        }

        /// <summary>From the agent's position to its destination; no corners while it has none.</summary>
        public NavMeshPath path => new NavMeshPath
        {
            corners = m_Destination.HasValue ? new[] { transform.position, m_Destination.Value } : new Vector3[0]
        };

        /// <summary>At full speed toward the destination; zero when stopped, without one or on it.</summary>
        public Vector3 desiredVelocity
        {
            get
            {
                Vector3 offset = destination - transform.position;
                return m_Stopped || offset.sqrMagnitude < 0.0001f ? Vector3.zero : offset.normalized * speed;
            }
        }

        /// <summary>Stops the agent on its path.</summary>
        public void Stop() => m_Stopped = true;
    }
}
