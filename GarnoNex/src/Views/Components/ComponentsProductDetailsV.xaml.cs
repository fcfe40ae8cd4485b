/*
 * Builds the XAML content, then makes the passed MainVM its binding source.
 */
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.Components;

public partial class ComponentsProductDetailsV
{
    public ComponentsProductDetailsV(MainVM mainVM)
    {
        InitializeComponent();
        DataContext = mainVM;
    }
}
