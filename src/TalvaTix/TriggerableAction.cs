namespace TalvaTix
{
    /// <summary>
    /// An action a trigger runs, given the actor that set it off (or null).
    /// </summary>
    public abstract class TriggerableAction : ExtendedBehavior
    {
        public abstract void TriggerAction(ActorController triggerer = null);
    }
}
