using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// The work of a LevelObjective, done when its progress reaches 1.
    /// </summary>
    public class ObjectiveTask : MonoBehaviour
    {
        private readonly ObserverList<TaskEventArgs> observers = new ObserverList<TaskEventArgs>();
        private float normalizedProgress;

        /// <summary>
        /// Progress from 0 to 1. A change sends ProgressUpdate with the new value.
        /// </summary>
        public float NormalizedProgress
        {
            get { return normalizedProgress; }
            set
            {
                if (normalizedProgress == value)
                {
                    return;
                }
                normalizedProgress = value;
                observers.Notify(this, new TaskEventArgs(TaskEventArgs.EventType.ProgressUpdate, value));
            }
        }

        public void Attach(IObserver<TaskEventArgs> observer) => observers.Attach(observer);

        public void Detach(IObserver<TaskEventArgs> observer) => observers.Detach(observer);
    }
}
