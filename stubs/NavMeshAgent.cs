// Stand-in for the Unity engine (UnityEngine.AI): a nav agent that walks a straight path to its
// destination at its speed, or moves by a velocity that code sets. The navmesh is the flat ground, so
// paths run in the x-z plane at the agent's own height.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;

        private Vector3  m_Velocity;
        private bool     m_VelocitySet;
        private Vector3? m_Destination;

        public bool isStopped { get; set; }

        public bool isPathStale => false;

        /// <summary>
        /// Paths are made at once in SetDestination, so none is ever pending.
        /// </summary>
        public bool pathPending => false;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity    = value;
                m_VelocitySet = true;
            }
        }

        /// <summary>
        /// The distance to the destination while a path is set, else 0.
        /// </summary>
        public float remainingDistance => Vector3.Distance(transform.position, steeringTarget);

        public Vector3 steeringTarget
        {
            get
            {
                Vector3 t_Position = transform.position;
                return m_Destination.HasValue ? new Vector3(m_Destination.Value.x, t_Position.y, m_Destination.Value.z) : t_Position;
            }
        }

        public bool SetDestination(Vector3 p_Target)
        {
            m_Destination = p_Target;
            return true;
        }

        public void ResetPath()
        {
            m_Destination = null;
        }

        /// <summary>
        /// A velocity set since the last move moves the agent as set; else a path that is not stopped
        /// draws it toward the destination without overshooting; else it stands.
        /// </summary>
        internal void Move(float p_DeltaTime)
        {
            if (m_VelocitySet)
            {
                transform.position += m_Velocity * p_DeltaTime;
            }
            else if (m_Destination.HasValue && !isStopped)
            {
                Vector3 t_Offset = steeringTarget - transform.position;
                m_Velocity = t_Offset.magnitude <= speed * p_DeltaTime ? t_Offset / p_DeltaTime : t_Offset.normalized * speed;
                transform.position += m_Velocity * p_DeltaTime;
            }
            else
            {
                m_Velocity = Vector3.zero;
            }

            m_VelocitySet = false;
        }
    }
}
