using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// Keeps this object at its target's position, after the frame's moves; a null target stops
    /// following.
    /// </summary>
    public class FollowTransform : MonoBehaviour
    {
        private Transform _followTarget;

        public Transform FollowTarget
        {
            get { return _followTarget; }
            set
            {
                _followTarget = value;
                Follow();
            }
        }

        private void LateUpdate()
        {
            Follow();
        }

        private void Follow()
        {
            if (_followTarget != null)
            {
                transform.position = _followTarget.position;
            }
        }
    }
}
