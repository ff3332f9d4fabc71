using PMobile.MultiTouch;

namespace TalvaTix.UI
{
    /// <summary>
    /// An element that the touch controls can tap while it is enabled.
    /// </summary>
    public abstract class TouchableElement : ExtendedBehavior
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            MendelTools.TouchControls.Register(this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            MendelTools.TouchControls.Unregister(this);
        }

        public abstract void OnTapped(TouchTracker touch);
    }
}
