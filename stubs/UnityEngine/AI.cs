// Stand-in for the Unity engine: NavMeshAgent (walks straight to its destination) and NavMeshObstacle.
using System;

namespace UnityEngine.AI
{
    /// <summary>While enabled and not stopped, moves straight (in the ground plane) toward its destination at its speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
        public float angularSpeed = 120f;
        public bool autoBraking = true;
        public bool isStopped;
        public Vector3 velocity;
        private Vector3 m_destination;
        private bool m_hasPath;

        /// <summary>
        /// Always true in this stub, unlike Unity, which reports whether the agent actually sits on
        /// a NavMesh.
        /// </summary>
        public bool isOnNavMesh { get { return true; } }

        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            m_hasPath = true;
            return true;
        }

        internal override void EngineUpdate(float dt)
        {
            if (!enabled || isStopped || !m_hasPath) { velocity = Vector3.zero; return; }
            Vector3 pos = transform.position;
            Vector3 to = m_destination - pos;
            to.y = 0f;
            float dist = to.magnitude;
            if (dist < 0.01f) { velocity = Vector3.zero; m_hasPath = false; return; }
            Vector3 dir = to / dist;
            // Moves at full speed at once and ignores acceleration and autoBraking, unlike Unity's
            // agent.
            float step = speed * dt;
            if (step >= dist) { step = dist; m_hasPath = false; }
            transform.position = pos + dir * step;
            velocity = dir * speed;
            Quaternion look = Quaternion.LookRotation(dir);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, look, angularSpeed * dt);
        }
    }

    public class NavMeshObstacle : Behaviour { }
}
