/*
 * Modal window for choosing a template, bound to the TemplateSelectionVM it receives. Its button
 * captions come from localized strings, set after InitializeComponent has created the named
 * buttons. Dragging with the left button moves the window, and OK sets a true dialog result and
 * closes it.
 */
#region using
using GarnoNex.ViewModels.GeneralViewModels;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
#endregion using

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for TemplateSelectionDialogV.xaml
    /// </summary>
    public partial class TemplateSelectionDialogV : Window
    {
        public TemplateSelectionDialogV(TemplateSelectionVM templateSelectionVM)
        {
            InitializeComponent();
            this.DataContext = templateSelectionVM;
            CancelButton.Content = App.LocalStr("Message_Cancel");
            OkButton.Content = App.LocalStr("Message_OK");
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
