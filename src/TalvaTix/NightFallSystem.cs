namespace TalvaTix
{
    /// <summary>
    /// Tells its observers when night falls.
    /// </summary>
    public class NightFallSystem : ExtendedBehavior
    {
        private readonly ObserverList<NightFallEventArgs> observers = new ObserverList<NightFallEventArgs>();

        public void Attach(IObserver<NightFallEventArgs> observer) => observers.Attach(observer);

    }
}
