/*
 * Modal window showing market-area codes and weblinks from the MainVM passed in. Dragging with the
 * left button moves it. OK sets a true dialog result and closes the window.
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
    /// Interaction logic for ProductMarketAreaCodesWeblinksV.xaml
    /// </summary>
    public partial class ProductMarketAreaCodesWeblinksV : Window
    {
        public ProductMarketAreaCodesWeblinksV(MainVM mainVM)
        {
            InitializeComponent();
            this.DataContext = mainVM;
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
