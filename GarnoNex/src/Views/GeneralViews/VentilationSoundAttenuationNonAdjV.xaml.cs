/*
 * Code-behind whose only logic runs when its sound attenuation grid gets focus. It reaches the
 * current GeneralVentilationVariantVM through MainVM and sets five remove and copy enable flags to
 * false.
 */
using System.Windows;
using System.Windows.Controls;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using UserControl = System.Windows.Controls.UserControl;

namespace GarnoNex.Views.GeneralViews;

/// <summary>
///     Interaction logic for VentilationSoundAttenuationNonAdjV.xaml
/// </summary>
public partial class VentilationSoundAttenuationNonAdjV : UserControl
{
    public VentilationSoundAttenuationNonAdjV()
    {
        InitializeComponent();
    }

    //Resets all buttons is set to unavailable
    private void SoundAttenuationDataGrid_GotFocus(object sender, RoutedEventArgs e)
    {
        // DataContext must be a MainVM. When the product or its current variant is missing, or the
        // variant is another type, no flag changes.
        var mainVM = (MainVM)DataContext;
        if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
        {
            if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM generalVentilationVariantVM)
            {
                generalVentilationVariantVM.IsRemoveQvDpLwRowEnabled = false;
                generalVentilationVariantVM.IsCopyQvDpLwRowEnabled = false;
                generalVentilationVariantVM.IsRemoveKoctRowEnabled = false;
                generalVentilationVariantVM.IsCopyKoctRowEnabled = false;
                generalVentilationVariantVM.IsRemoveADpCurvesRowEnabled = false;
            }
        }
    }
}
