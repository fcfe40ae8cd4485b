using System.Windows;
using System.Windows.Controls;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;

using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.Fan;

/// <summary>
/// Interaction logic for FanProductDetailsV.xaml
/// </summary>
public partial class FanProductDetailsV
{
    /// <summary>
    /// The XAML bindings resolve against this MainVM, so it must be the shared application view
    /// model.
    /// </summary>
    public FanProductDetailsV(MainVM mainVM)
    {
        InitializeComponent();
        DataContext = mainVM;
    }

    /// <summary>
    /// A fan stored as a duct fan is converted, after confirmation, to a one-system fan.
    /// </summary>
    private void ConvertDeviceType_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is MainVM mainVM && mainVM.CurrentProductVM is FanProductVM fanProductVM)
        {
            fanProductVM.ConvertDeviceType();
        }
    }
}
