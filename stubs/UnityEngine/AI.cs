// Stand-in for UnityEngine.AI.NavMeshAgent: no navmesh here; each frame the agent walks its transform straight
// (in the horizontal plane) toward its destination at `speed`, and stops there.
namespace UnityEngine.AI
{
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool isStopped, updateRotation = true;
        bool m_hasDestination;
        Vector3 m_destination;

        public Vector3 destination { get => m_destination; set => SetDestination(value); }
        public bool hasPath => m_hasDestination;
        public bool pathPending => false;
        /// <summary>
        /// Always true here, and SetDestination always succeeds; in Unity both fail for an agent
        /// not placed on a navmesh.
        /// </summary>
        public bool isOnNavMesh => true;
        public Vector3 nextPosition => transform.position;
        public Vector3 velocity { get; private set; }
        public float remainingDistance => m_hasDestination ? Flat(m_destination - transform.position).magnitude : 0f;

        public bool SetDestination(Vector3 target) { m_destination = target; m_hasDestination = true; return true; }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        void Update()
        {
            velocity = Vector3.zero;
            if (!m_hasDestination || isStopped) return;
            var to = Flat(m_destination - transform.position);
            float step = speed * Time.deltaTime, left = to.magnitude - stoppingDistance;
            if (left <= 0f || step <= 0f) return;
            var dir = to.normalized;
            transform.position += dir * Mathf.Min(step, left);
            velocity = dir * speed;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
