using System.Collections.Generic;

namespace TalvaTix.UI
{
    /// <summary>
    /// Keeps the menu view on screen and the views before it, for going back.
    /// </summary>
    public class MenuViewController : ExtendedBehavior
    {
        private readonly Stack<MenuView> history = new Stack<MenuView>();

        public MenuView CurrentView { get; private set; }

        /// <summary>
        /// Hides the current view, remembers it and shows the given one.
        /// </summary>
        public void ShowMenuView(MenuView view)
        {
            if (CurrentView != null && CurrentView != view)
            {
                history.Push(CurrentView);
                CurrentView.Hide();
            }

            CurrentView = view;
            view.Show();
        }

        public void ClearTransitionHistroyAndCurrentView()
        {
            history.Clear();
            CurrentView = null;
        }
    }
}
