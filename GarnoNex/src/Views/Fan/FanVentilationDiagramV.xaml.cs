/*
 * Code-behind for the ventilation diagram view. Text boxes get focus on the first click and select
 * all their text. Clicks on the diagram image go to the main view model's DiagramControl with
 * doubled coordinates and image size. For fan variants the system type comes from the selected
 * sound tab, and general ventilation variants always use supply.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using TorviLix;

namespace GarnoNex.Views.Fan;

/// <summary>
/// Interaction logic for FanVentilationDiagramV.xaml
/// </summary>
public partial class FanVentilationDiagramV
{
    public FanVentilationDiagramV()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Selects the whole text of the text box that raised the event and marks it handled so outer
    /// handlers skip it.
    /// </summary>
    private void SelectAll(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is TextBox textbox)
        {
            textbox.SelectAll();
            e.Handled = true;
        }
    }

    /// <summary>
    /// Swallows the first click into an unfocused text box and only sets focus, so the click does
    /// not move the caret.
    /// </summary>
    private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is TextBox textBox && !textBox.IsKeyboardFocusWithin)
        {
            e.Handled = true;
            textBox.Focus();
        }
    }

    private void SoundDiagramImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Point and size are both doubled, keeping one scale: a click at 150,40 on a 300×200 image
        // is sent as 300,80 with 600×400.
        int x = (int)(Mouse.GetPosition(VentilationDiagramImage).X * 2);
        int y = (int)(Mouse.GetPosition(VentilationDiagramImage).Y * 2);

                MainVM mainVM = DataContext as MainVM;

        if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
        {
            int imageheight = (int)(VentilationDiagramImage.ActualHeight * 2);
            int imageWidth = (int)(VentilationDiagramImage.ActualWidth * 2);
            if (mainVM.CurrentProductVM.CurrentVariantVM is FanVariantVM)
            {
                                // The tab checks are independent, so each selected flag sends its
                                // own click with its system type.
                                if (((FanVariantVM)mainVM.CurrentProductVM.CurrentVariantVM).IsSoundSupplyTabSelected)
                {
                                        mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.PQ_SYSTEM_SUPPLY, (FanVariantVM)mainVM.CurrentProductVM.CurrentVariantVM, imageWidth, imageheight);
                }

                                if (((FanVariantVM)mainVM.CurrentProductVM.CurrentVariantVM).IsSoundOutdoorTabSelected)
                {
                                        mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.PQ_SYSTEM_OUTDOOR_INLET, (FanVariantVM)mainVM.CurrentProductVM.CurrentVariantVM, imageWidth, imageheight);
                }

                                if (((FanVariantVM)mainVM.CurrentProductVM.CurrentVariantVM).IsSoundExtractTabSelected)
                {
                                        mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.PQ_SYSTEM_EXTRACT, (FanVariantVM)mainVM.CurrentProductVM.CurrentVariantVM, imageWidth, imageheight);
                }
                                if (((FanVariantVM)mainVM.CurrentProductVM.CurrentVariantVM).IsSoundExhaustTabSelected)
                {
                                        mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.PQ_SYSTEM_EXHAUST, (FanVariantVM)mainVM.CurrentProductVM.CurrentVariantVM, imageWidth, imageheight);
                }
            }
            else
            {
                                // Other variant types ignore the click.
                                if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM)
                {
                                        mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.PQ_SYSTEM_SUPPLY, (GeneralVentilationVariantVM)mainVM.CurrentProductVM.CurrentVariantVM, imageWidth, imageheight);
                }
            }
        }
    }
}
