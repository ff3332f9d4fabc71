namespace TalvaTix.FSM
{
    /// <summary>
    /// A state of a StateMachine: Enter when it becomes current, Excecute every frame while
    /// current, Exit when left.
    /// </summary>
    public abstract class BaseState : ExtendedBehavior
    {
        /// <summary>
        /// The machine running this state, set when it enters.
        /// </summary>
        public StateMachine CurrentFSM { get; set; }

        public virtual void Enter() { }

        public virtual void Excecute() { }

        public virtual void Exit() { }
    }
}
