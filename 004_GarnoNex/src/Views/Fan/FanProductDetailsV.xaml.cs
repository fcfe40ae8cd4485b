using System.Windows;
using System.Windows.Controls;
using GarnoNex.ViewModels.GeneralViewModels;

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
}
