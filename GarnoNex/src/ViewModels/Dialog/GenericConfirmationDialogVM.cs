using GarnoNex.Utils;
using GarnoNex.Views.Dialog;

namespace GarnoNex.ViewModels.Dialog
{
    /// <summary>
    /// View model of the generic confirmation dialog: a text, an OK command that closes the dialog
    /// with true, and, when the dialog is cancelable, a Cancel command that closes it with false.
    /// </summary>
    public class GenericConfirmationDialogVM
    {
        private readonly ICloseable dialog;

        public GenericConfirmationDialogVM(ICloseable dialog, string text, bool cancelable)
        {
            this.dialog = dialog;
            Text = text;
            IsCancelable = cancelable;
            OkCommand = new CRelayCommand(param => this.dialog.Close(true));
            CancelCommand = new CRelayCommand(param => this.dialog.Close(false));
        }

        /// <summary>
        /// The message shown.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Whether the Cancel button is shown.
        /// </summary>
        public bool IsCancelable { get; }

        /// <summary>
        /// Closes the dialog with the result true.
        /// </summary>
        public CRelayCommand OkCommand { get; }

        /// <summary>
        /// Closes the dialog with the result false.
        /// </summary>
        public CRelayCommand CancelCommand { get; }
    }
}
