using System.Collections.Generic;

namespace TalvaTix
{
    /// <summary>
    /// The observers of one subject; a subject holds one of these and hands Attach and Detach on.
    /// </summary>
    public class ObserverList<T>
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public void Attach(IObserver<T> observer)
        {
            if (observer != null && !observers.Contains(observer))
                observers.Add(observer);
        }

        public void Detach(IObserver<T> observer)
        {
            observers.Remove(observer);
        }

        public void Notify(object sender, T args)
        {
            foreach (IObserver<T> observer in observers.ToArray())
                observer.HandleEvent(sender, args);
        }
    }
}
