using UnityEngine;

namespace TalvaTix.UI
{
    /// <summary>
    /// A menu view shown and hidden by its animator's Visible bool. After a Hide, BecameHidden runs
    /// once the animator is out of the transition; the canvas group is not interactable meanwhile.
    /// </summary>
    public class AnimatedMenuView : MenuView
    {
        protected readonly int VISIBLE_PARAMETER = Animator.StringToHash("Visible");
        private Animator _viewAnimator;
        private CanvasGroup _group;
        private bool hiding;

        protected Animator ViewAnimator => _viewAnimator != null ? _viewAnimator : (_viewAnimator = GetComponent<Animator>());

        private CanvasGroup Group => _group != null ? _group : (_group = GetComponent<CanvasGroup>());

        public bool Visible => gameObject.activeInHierarchy && ViewAnimator.GetBool(VISIBLE_PARAMETER);

        public override void Show()
        {
            // A show cancels a hide still in transition, so its BecameHidden never runs.
            hiding = false;

            if (!Visible)
            {
                if (!gameObject.activeInHierarchy)
                {
                    gameObject.SetActive(true);
                }

                Debug.Log(LogText.UIEvent("Showing " + name + " Menuview"));
                ViewAnimator.SetBool(VISIBLE_PARAMETER, true);
                SetGroupToNotInterract();
            }
            else
            {
                Debug.Log(LogText.UIEvent(name + " MenuView is already visible"));
            }
        }

        public override void Hide()
        {
            if (gameObject.activeInHierarchy)
            {
                Debug.Log(LogText.UIEvent("Hiding " + name + " Menuview"));
                ViewAnimator.SetBool(VISIBLE_PARAMETER, false);
                SetGroupToNotInterract();
                hiding = true;
            }
        }

        protected void SetGroupToNotInterract()
        {
            if (Group != null)
            {
                Group.interactable = false;
            }
        }

        /// <summary>
        /// Ends a finished transition: a shown view becomes interactable, a hidden one runs
        /// BecameHidden once.
        /// </summary>
        protected void Update()
        {
            if (ViewAnimator.IsInTransition(0))
            {
                return;
            }

            if (ViewAnimator.GetBool(VISIBLE_PARAMETER))
            {
                if (Group != null)
                {
                    Group.interactable = true;
                }
            }
            else if (hiding)
            {
                hiding = false;
                BecameHidden();
            }
        }
    }
}
