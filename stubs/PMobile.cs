// Stand-in for the PMobile.MultiTouch touch library, which cannot be had: a plain record of one
// tracked touch, as the touch controls hand it to a tapped element.
using UnityEngine;

namespace PMobile.MultiTouch
{
    public class TouchTracker
    {
        public int FingerId;
        public Vector2 StartPosition;
        public Vector2 Position;
        public float StartTime;
    }
}
