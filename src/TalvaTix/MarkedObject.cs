namespace TalvaTix
{
    /// <summary>
    /// Marks its GameObject with a tag, so that BehaviorRegister can find the object's components.
    /// </summary>
    public class MarkedObject : ExtendedBehavior
    {
        public MarkedObjectTag Tag;
    }
}
