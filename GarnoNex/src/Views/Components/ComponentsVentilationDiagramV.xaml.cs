using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using TorviLix;

namespace GarnoNex.Views.Components;

public partial class ComponentsVentilationDiagramV
{
    public ComponentsVentilationDiagramV()
    {
        InitializeComponent();
    }

    private void SelectAll(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is TextBox source)
        {
            source.SelectAll();
            e.Handled = true;
        }
    }

    private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // fix to make SelectAll working with mouse gestures
        if (sender is TextBox { IsKeyboardFocusWithin: false } source)
        {
            e.Handled = true;
            source.Focus();
        }
    }

    private void ListView_Loaded(object sender, RoutedEventArgs e)
    {
        // The casts throw if DataContext or the variant has another type.
        var mainVM = (MainVM)DataContext;
        var treeView = (TreeView)sender;
        var currentVM = (CodeStructVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;

        // Items expand automatically only for 1 to 9 shapes, so longer lists stay collapsed.
        if (currentVM.ShapeVMs.Count <= 9 && currentVM.ShapeVMs.Count > 0)
        {
            foreach (TreeViewItem item in treeView.Items) 
                item.IsExpanded = true;
        }
    }

    private void TreeView_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
    {
        // Prevent the scrollbar from auto scrolling to horiznotal bar when expand
        e.Handled = true;
    }    

    private void SoundDiagramImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Point and image size use the same factor 2, so they stay in one scale: a click at (150,
        // 80) on a 300x200 image gives x=300, y=160, w=600, h=400.
        var x = (int)((Mouse.GetPosition(VentilationDiagramImage).X) * 2);
        var y = (int)((Mouse.GetPosition(VentilationDiagramImage).Y) * 2);
        var mainVM = (MainVM)DataContext;
        // With no variant loaded the click is ignored.
        if (mainVM.CurrentProductVM?.CurrentVariantVM == null) return;

        var imageHeight = (int)(VentilationDiagramImage.ActualHeight * 2);
        var imageWidth = (int)(VentilationDiagramImage.ActualWidth * 2);
        //Here, we send the click coordinates to be seen if we are over some diagram, then that coordinates must send the click, 
        //so the diagram is changed and the new diagram is loaded into the picture.
        if (mainVM.CurrentProductVM.CurrentVariantVM is FanVariantVM currentFanVM)
        {
            // Each flag is tested separately; every set flag sends its own click with its airflow
            // side.
            if (currentFanVM.IsSoundSupplyTabSelected)
                mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.supply, currentFanVM, imageWidth, imageHeight);
            if (currentFanVM.IsSoundOutdoorTabSelected)
                mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.outside, currentFanVM, imageWidth, imageHeight);
            if (currentFanVM.IsSoundExtractTabSelected)
                mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.extract, currentFanVM, imageWidth, imageHeight);
            if (currentFanVM.IsSoundExhaustTabSelected)
                mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.exhaust, currentFanVM, imageWidth, imageHeight);
        }
        else
        {
            //Here, we send the click coordinates to be seen if we are over some diagram, then that coordinates must send the click, 
            //so the diagram is changed and the new diagram is loaded into the picture.
            if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM currentGeneralVM)
                mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.supply, currentGeneralVM, imageWidth, imageHeight);
        }
    }
}
