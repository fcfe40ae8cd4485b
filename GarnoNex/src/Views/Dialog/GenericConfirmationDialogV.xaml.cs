/*
 * Dialog window that shows a text and records a yes/no outcome in Result. It passes itself to
 * GenericConfirmationDialogVM as the ICloseable. Result is set before the window closes, so
 * callers can read it after ShowDialog returns.
 */
using System.Windows;
using GarnoNex.ViewModels.Dialog;

namespace GarnoNex.Views.Dialog
{
    /// <summary>
    /// Interaction logic for GenericConfirmationDialogV.xaml
    /// </summary>
    public partial class GenericConfirmationDialogV : Window, ICloseable
    {
        public bool Result { get; private set; }

        public GenericConfirmationDialogV(string text, bool cancelable)
        {
            InitializeComponent();

            DataContext = new GenericConfirmationDialogVM(this, text, cancelable);
        }

        public void Close(bool result)
        {
            Result = result;
            Close();
        }
    }
}
