using System.Collections.Generic;
using TalvaTix.UI;
using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// Keeps the game views of the loaded scenes and which one is shown, and tells its observers
    /// when that changes. While the view is locked, no other view is shown.
    /// </summary>
    public class GameViewController : ExtendedBehavior
    {
        private readonly ObserverList<GameViewControllerEventArgs> observers = new ObserverList<GameViewControllerEventArgs>();
        private MapGameView _mapGameView;

        public List<GameView> GameViews { get; private set; } = new List<GameView>();
        public GameView CurrentView { get; private set; }
        public bool ViewLocked { get; private set; }

        /// <summary>
        /// The map view of the loaded level, looked up again once the last one is gone.
        /// </summary>
        public MapGameView MapGameView
        {
            get
            {
                if (_mapGameView == null)
                {
                    _mapGameView = FindObjectOfType<MapGameView>();
                }
                return _mapGameView;
            }
        }

        public void Attach(IObserver<GameViewControllerEventArgs> observer) => observers.Attach(observer);


        public void ClearAndUpdateGameViewsList()
        {
            GameViews = new List<GameView>(FindObjectsOfType<GameView>());
            CurrentView = null;
        }

        public void SetViewLocked(bool locked)
        {
            ViewLocked = locked;
        }

        /// <summary>
        /// Shows the view marked StartView, else the first view found.
        /// </summary>
        public void FindAndSetStartView()
        {
            GameView start = GameViews.Find(x => x.StartView);
            SetView(start != null ? start : GameViews.Count > 0 ? GameViews[0] : null);
        }

        public void SetView(GameView view)
        {
            if (ViewLocked || view == null || view == CurrentView)
            {
                return;
            }

            CurrentView = view;
            Debug.Log(LogText.UIEvent("Game view " + view.name));
            observers.Notify(this, new GameViewControllerEventArgs());
        }

        public void FindAndInitializePortableMonitor()
        {
            foreach (PortableMonitor monitor in FindObjectsOfType<PortableMonitor>())
            {
                InitializeIfNotInitialized(monitor);
            }
        }
    }
}
