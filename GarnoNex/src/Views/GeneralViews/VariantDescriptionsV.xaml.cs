/*
 * Modal window bound to the MainVM passed in, which supplies the variant descriptions it displays.
 * Left-button dragging moves it. OK sets a true dialog result and closes the window.
 */
#region using
using GarnoNex.ViewModels.GeneralViewModels;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;
#endregion using

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for VariantDescriptions.xaml
    /// </summary>
    public partial class VariantDescriptionsV : Window
    {
        public VariantDescriptionsV(MainVM mainVM)
        {
            InitializeComponent();
            this.DataContext = mainVM;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
