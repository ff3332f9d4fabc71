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

        /// <summary>
        /// The game view the touches act in.
        /// </summary>
        public GameView CurrentView { get; private set; }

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

        public void HandleEvent(object sender, GameViewControllerEventArgs args)
        {
            CurrentView = args.View;
        }
    }
}
