using System.Windows;
using System.Windows.Controls;
using GarnoNex.ViewModels.CommandViewModels;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.SystemViewModels;

using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Common;
using GarnoNex.ViewModels.HvacViewModels;
using GarnoNex.ViewModels.VariantViewModels.Catalog;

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
