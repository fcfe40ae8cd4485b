using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Views.GeneralViews;

namespace GarnoNex.Views.Components;

public partial class ComponentsDetailsMode45V
{
    public ComponentsDetailsMode45V()
    {
        InitializeComponent();
        // SelectionChanged is a routed event, so selectors inside the tabs also bubble their
        // selection changes up to this handler.
        TabControlComponentsDetails.SelectionChanged += OnComponentsDetailsTabSelectionChanged;
    }

    private void OnComponentsDetailsTabSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        //depends on platform this method can called twise, for the platform selection and tab selection.
        if (e.OriginalSource is not TabControl changedTab) return;
        // Only the tab control itself may trigger the checks; a bubbled change from a nested
        // selector is ignored.
        if (!changedTab.Name.Equals("TabControlComponentsDetails")) return;
        e.Handled = true;
        if (DataContext is not MainVM mainVMInside) return;
        if (mainVMInside.CurrentProductVM?.CurrentVariantVM == null) return;
        // The cast throws if the current variant is not a GeneralVentilationVariantVM.
        var currentVMInside = (GeneralVentilationVariantVM)mainVMInside.CurrentProductVM.CurrentVariantVM;
        //validate dimensions entered
        //tab change only if the tabs have different index
        if (changedTab.SelectedIndex > -1 && changedTab.SelectedIndex != currentVMInside.CurrentMainTabIndex)
        {
            if (!currentVMInside.MainVM.CheckChanges.IsValid)
            {
                // Resetting the index raises SelectionChanged again, but that nested call matches
                // CurrentMainTabIndex, so it skips the checks.
                changedTab.SelectedIndex = currentVMInside.CurrentMainTabIndex;
                var msg = new ConfirmRemoveDialogV(ConfirmQuestion.CORRECT_VALIDATION_ERRORS, true);
                mainVMInside.PositionDialog(msg);
                msg.ShowDialog();
                return;
            }

            // Unsaved changes must be saved before leaving the tab; declining puts the previous
            // tab back.
            if (currentVMInside.MainVM.IsModified)
            {
                var msg = new ConfirmRemoveDialogV(ConfirmQuestion.SAVE_CHANGES_BEFORE_TAB_CHANGE, true);
                mainVMInside.PositionDialog(msg);
                msg.ShowDialog();
                if (msg.DialogResult.HasValue && msg.DialogResult.Value)
                {
                    mainVMInside.SaveChangesCmdExecute(99);
                }
                else
                {
                    changedTab.SelectedIndex = currentVMInside.CurrentMainTabIndex;
                    return;
                }
            }
        }

        // Redraw the diagram on tab selection change so it stays in sync with the TabControlComponentsDetails control.
        if (TabControlComponentsDetails.SelectedIndex > 0)
        { 
            // Only update the diagram for the para tabs from the current TabControlComponentsDetails.
            mainVMInside.DiagramControl.DrawDiagram(mainVMInside.CurrentProductVM.CurrentVariantVM);
        }

        if (currentVMInside.ShapeVMs != null)
        {
            // The variant list opens only when there are shapes to show.
            VentilationDataGeneral.ComponentsVentilationDiagramV.VariantListExpander.IsExpanded =
                currentVMInside.ShapeVMs.Count != 0;
            // The stored index changes only when ShapeVMs is set; otherwise it keeps the previous
            // tab.
            currentVMInside.CurrentMainTabIndex = changedTab.SelectedIndex;
        }
    }

    private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return)
        {
            //when the enter key is pressed, doing the same as the Tab key for the next element
            if (e.OriginalSource is UIElement element)
                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            // Marking Return handled keeps it from reaching other handlers as well.
            e.Handled = true;
        }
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
            // Swallowing the first click on an unfocused box stops the caret placement from
            // undoing the selection made on focus; later clicks pass through.
            e.Handled = true;
            source.Focus();
        }
    }
}
