using System.Collections.Generic;
using PMobile.MultiTouch;
using TalvaTix.UI;

namespace TalvaTix.Mobile
{
    /// <summary>
    /// Hands a tap to the touchable element it hit; only enabled elements are registered.
    /// </summary>
    public class TouchControls : ExtendedBehavior, IObserver<GameViewControllerEventArgs>
    {
        private readonly List<TouchableElement> touchables = new List<TouchableElement>();

        public void Register(TouchableElement element)
        {
            if (!touchables.Contains(element))
            {
                touchables.Add(element);
            }
        }

        public void Unregister(TouchableElement element)
        {
            touchables.Remove(element);
        }

        public void Tap(TouchableElement element, TouchTracker touch)
        {
            if (touchables.Contains(element))
            {
                element.OnTapped(touch);
            }
        }

        /// <summary>
        /// Attached for game view changes; a tap reaches whichever element is enabled.
        /// </summary>
        public void HandleEvent(object sender, GameViewControllerEventArgs args)
        {
        }
    }
}
