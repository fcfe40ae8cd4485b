/*
 * Dialog that shows the localized property descriptions table for an AdditionalDataVM through
 * binding and closes with DialogResult true on OK.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for ProductPropertyDescriptionsV.xaml
    /// </summary>
    public partial class ProductPropertyDescriptionsV : Window
    {
        public ProductPropertyDescriptionsV(AdditionalDataVM additionalDataVm)
        {
            InitializeComponent();
            DataContext = additionalDataVm;
            // For products, the third column of the embedded LocalizedDescriptions grid is hidden;
            // index 2 depends on the column order in the XAML.
            if (additionalDataVm.IsProduct)
                this.ProductPropertyDescriptionTableV.LocalizedDescriptions.Columns[2].Visibility = Visibility.Collapsed;
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
