namespace TalvaTix.UI
{
    /// <summary>
    /// A menu screen. ShowMenuView opens it through the MenuViewController, which keeps the current
    /// view and the way back; Show and Hide switch the view itself.
    /// </summary>
    public class MenuView : ExtendedBehavior
    {
        public virtual void ShowMenuView()
        {
            MendelTools.MenuViewController.ShowMenuView(this);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            BecameHidden();
        }

        /// <summary>
        /// Runs once the view is hidden, and deactivates it.
        /// </summary>
        public virtual void BecameHidden()
        {
            gameObject.SetActive(false);
        }
    }
}
