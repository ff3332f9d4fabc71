// Stand-in for Unity's navigation (UnityEngine.AI) as an open plane: an agent walks straight to its
// destination at its speed, rays hit nothing, every path is complete.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathComplete;
    }

    public struct NavMeshHit
    {
        /// <summary>Area mask at the hit; the whole plane is area 0 (Walkable), mask 1.</summary>
        public int mask { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { mask = 1 };
            return false;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    /// <summary>
    /// Each frame (Update) it moves straight towards its destination by speed * deltaTime unless
    /// stopped, facing the way it moves; it arrives within stoppingDistance and then has no path.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public bool hasPath { get; private set; }
        public Vector3 nextPosition => transform.position;
        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }

        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (hasPath)
                {
                    p.corners = new[] { transform.position, target };
                }
                return p;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) => NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path);

        /// <summary>Samples ahead along the path: the plane has mask 1 everywhere, so no other area is met.</summary>
        public bool SamplePathPosition(int areaMask, float maxDistance, out NavMeshHit hit)
        {
            hit = new NavMeshHit { mask = 1 };
            return false;
        }

        void Update()
        {
            if (!hasPath || isStopped || Time.deltaTime <= 0f)
            {
                return;
            }
            Vector3 p = transform.position;
            float dist = Vector3.Distance(p, target), left = dist - stoppingDistance;
            if (left > 0f)
            {
                float step = Mathf.Min(speed * Time.deltaTime, left);
                Vector3 next = step >= dist ? target : p + (target - p) / dist * step;
                transform.position = next;
                Vector3 dir = next - p;
                dir.y = 0f;
                if (dir.magnitude > 1e-5f)
                {
                    transform.LookAt(next + dir);
                }
            }
            if (speed * Time.deltaTime >= left)
            {
                hasPath = false;
            }
        }
    }
}
