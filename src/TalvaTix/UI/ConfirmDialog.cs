using System;
using UnityEngine.UI;

namespace TalvaTix.UI
{
    /// <summary>
    /// Asks a yes/no question. Its buttons call ConfirmPressed or CancelPressed; the first press
    /// hides the dialog and runs that one action.
    /// </summary>
    public class ConfirmDialog : AnimatedMenuView
    {
        public Text DialogText;
        public Text ConfirmText;
        public Text CancelText;
        private Action onConfirm;
        private Action onCancel;

        public void ShowDialog(string text, Action onConfirm, Action onCancel, string confirmText, string cancelText)
        {
            DialogText.text = text;
            ConfirmText.text = confirmText;
            CancelText.text = cancelText;
            this.onConfirm = onConfirm;
            this.onCancel = onCancel;
            Show();
        }

        public void ConfirmPressed()
        {
            Close(onConfirm);
        }

        public void CancelPressed()
        {
            Close(onCancel);
        }

        private void Close(Action action)
        {
            // Both actions are dropped first, so a second press runs nothing.
            onConfirm = null;
            onCancel = null;
            Hide();

            if (action != null)
            {
                action();
            }
        }
    }
}
