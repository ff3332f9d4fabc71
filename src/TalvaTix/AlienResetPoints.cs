/*
 * Collects the Waypoint children of this object and picks either the one nearest a given location
 * or a random one.
 */
using UnityEngine;
namespace TalvaTix
{

    public class AlienResetPoints : ExtendedBehavior
    {
        Waypoint[] _resetPoints;

        public Waypoint[] ResetPoints
        {
            get
            {
                // An empty cached array is queried again, so a lookup that found nothing is
                // retried on the next access.
                if (_resetPoints == null || _resetPoints.Length == 0)
                {
                    _resetPoints = GetComponentsInChildren<Waypoint>();
                }
                return _resetPoints;
            }
        }

        public Vector3 getClosestPoint(Vector3 location)
        {
            // Only points closer than 9000 units count; if none is, the method logs and returns
            // Vector3.zero.
            float dist = 9000f;
            int closestIndex = -1;

            for (int i = 0; i < ResetPoints.Length; i++)
            {
                var newDist = Vector3.Distance(location, ResetPoints[i].transform.position);
                if (newDist < dist)
                {
                    dist = newDist;
                    closestIndex = i;
                }
            }

            if (closestIndex == -1)
            {
                Debug.Log("No reset point found");
                return Vector3.zero;
            }
            else
            {
                return ResetPoints[closestIndex].transform.position;
            }
        }

        public Vector3 GetRandomPoint()
        {
            if (ResetPoints != null && ResetPoints.Length > 0)
            {
                // The integer overload excludes the upper bound, so the index stays in range; with
                // no points, the object's own position is returned.
                var resetIndex = Random.Range(0, ResetPoints.Length);
                return ResetPoints[resetIndex].transform.position;
            }
            else
            {
                return transform.position;
            }
        }


    }

}
