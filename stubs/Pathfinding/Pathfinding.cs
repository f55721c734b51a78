// Stand-in for A* Pathfinding: agents go in a straight line to their destination, no path search.
using UnityEngine;

namespace Pathfinding
{
    public interface IAstarAI
    {
        Vector3 destination { get; set; }
        bool reachedEndOfPath { get; }
        bool pathPending { get; }
        void SearchPath();
    }

    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;

        void Update()
        {
            if (target == null) return;
            foreach (IAstarAI ai in GetComponents<IAstarAI>()) ai.destination = target.position;
        }
    }

    public class AILerp : MonoBehaviour, IAstarAI
    {
        public float speed = 3;
        Vector3 target;
        bool hasTarget;
        public bool reachedEndOfPath { get; private set; }
        public bool pathPending { get; private set; }

        public Vector3 destination
        {
            get { return target; }
            set
            {
                if (hasTarget && value == target) return;
                target = value;
                hasTarget = true;
                reachedEndOfPath = false;
            }
        }

        /// <summary>
        /// Only flags pathPending until the next Update; no path is computed, unlike A*
        /// Pathfinding.
        /// </summary>
        public void SearchPath() { pathPending = true; }

        void Update()
        {
            pathPending = false;
            if (!hasTarget) return;
            Vector3 d = target - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = d.magnitude <= step ? target : transform.position + d / d.magnitude * step;
            reachedEndOfPath = (target - transform.position).magnitude < 1e-4f;
        }
    }
}
