/*
 * Hosts the geometry-and-parameters tabs and fills two side columns with views chosen by
 * PageStyle. Each PageStyle change goes through the static callback to InitVisibility, which swaps
 * the column content and shows or hides the second column. Switching the inner tab is gated:
 * validation errors block it, and unsaved changes prompt a save. The accepted index is stored on
 * the current variant as Current3DTabIndex.
 */
#region using
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Views.AccessPanel;
using GarnoNex.Views.DistributionBox;
using GarnoNex.Views.Shunt;
using System.CodeDom.Compiler;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
#endregion using

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for GeometryAndParametersV.xaml
    /// </summary>
    public partial class GeometryAndParametersV : UserControl
    {
        /// <summary>
        /// Defaults to GeometryViewType.Default, and the callback fires only when the value
        /// actually changes.
        /// </summary>
        public static DependencyProperty PageStyleProperty =
            DependencyProperty.Register(
                nameof(PageStyle),
                typeof(GeometryViewType),
                typeof(GeometryAndParametersV),
                new PropertyMetadata(GeometryViewType.Default, ValueChanged));

        public GeometryAndParametersV()
        {
            InitializeComponent();
            // The named TabControl field is assigned inside InitializeComponent, so this
            // subscription cannot move above it.
            this.TabControlGeometryAndParameters.SelectionChanged += OnTabControlGeometryAndParametersSelectionChanged; // must be added directly after InitializeComponent();
            // No property values have been applied yet, so PageStyle is still Default here and
            // this pass clears the columns. A later assignment from markup rebuilds them through
            // ValueChanged.
            InitVisibility(this.PageStyle);
        }

        private void InitVisibility(GeometryViewType geometryViewType)
        {
            // This method runs from the constructor and again on each PageStyle change, so the
            // panel is cleared first to keep a second ColorGrid from being stacked.
            if (MainVM.Instance.IsMaterialMappingEnabled && MainVM.Instance.CurrentProductVM != null)
            {
                MaterialStackPanel.Children.Clear();
                this.MaterialHeader.Visibility = Visibility.Visible;
                MaterialStackPanel.Children.Add(new ColorGrid(MainVM.Instance.CurrentProductVM));
            }

            // Each case fills the second column, and Mode45 also fills the first; only the default
            // case resets all three slots to null.
            switch (geometryViewType)
            {
                case GeometryViewType.AccessPanel:
                    this.SecondColAdditionalContent.Content = new APQmodelParamsMappingV();
                    this.secondColHeader.Content = "Label mapping";
                    break;

                case GeometryViewType.DistributionBox:
                    this.SecondColAdditionalContent.Content = new DBQmodelParamsMappingV();
                    this.secondColHeader.Content = "Label mapping";
                    break;

                case GeometryViewType.ShuntGeometry:
                    this.SecondColAdditionalContent.Content = new ShuntPipeConnectionV();
                    this.secondColHeader.Content = "Pipe connection info";
                    break;

                case GeometryViewType.Mode45:
                    this.FirstColAdditionalContent.Content = new Mode45Grid();
                    this.SecondColAdditionalContent.Content = new SizeListPreview();
                    this.secondColHeader.Content = "Preview of codes and sizes [mm]";
                    break;

                default:
                    this.secondColHeader.Content = null;
                    this.FirstColAdditionalContent.Content = null;
                    this.SecondColAdditionalContent.Content = null;
                    break;
            }

            // Only the second column's content decides visibility; Hidden keeps the column's
            // layout space, unlike Collapsed.
            if (this.SecondColAdditionalContent.Content == null)
            {
                this.secondCol.Visibility = Visibility.Hidden;
                this.secondColHeader.Visibility = Visibility.Hidden;
            }
            else
            {
                this.secondCol.Visibility = Visibility.Visible;
                this.secondColHeader.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Casts the owner back to this control and rebuilds the columns for the new value.
        /// </summary>
        private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is GeometryAndParametersV ucColumn)
            {
                ucColumn.InitVisibility((GeometryViewType)e.NewValue);
            }
        }

        public GeometryViewType PageStyle
        {
            get { return (GeometryViewType)this.GetValue(PageStyleProperty); }
            set { this.SetValue(PageStyleProperty, value); }
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Subtracting Delta scrolls down on a backward wheel turn: an offset of 300 with Delta
            // -120 becomes 420.
            this.ScrollViewer.ScrollToVerticalOffset(ScrollViewer.VerticalOffset - e.Delta);
        }

        private void ScrollViewerSa_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            this.ScrollViewerSa.ScrollToVerticalOffset(ScrollViewerSa.VerticalOffset - e.Delta);
        }

        private void OnTabControlGeometryAndParametersSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors such as inner tab controls, combo
            // boxes or list boxes. Only events raised by this control's own TabControl are
            // processed.
            if (e.OriginalSource is TabControl)
            {
                TabControl tabControl = (TabControl)e.OriginalSource;
                if (tabControl.Name.Equals("TabControlGeometryAndParameters"))
                {
                    e.Handled = true; // Stops the event - does not relay it to the parent tab controls

                    MainVM mainVM = this.DataContext as MainVM;
                    if (mainVM?.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                    {
                        VariantVM currVariantVM = mainVM.CurrentProductVM.CurrentVariantVM;
                        // Resetting SelectedIndex below re-raises this event with the stored
                        // index, so that echo skips the checks, as does -1, which means no
                        // selection.
                        if (tabControl.SelectedIndex > -1 && tabControl.SelectedIndex != currVariantVM.Current3DTabIndex)
                        {
                            if (!currVariantVM.MainVM.CheckChanges.IsValid)
                            {
                                // The old tab is restored before the dialog opens, and the return
                                // leaves Current3DTabIndex unchanged.
                                tabControl.SelectedIndex = currVariantVM.Current3DTabIndex;
                                ConfirmRemoveDialogV confirmRemoveDialog = new ConfirmRemoveDialogV(ConfirmQuestion.CORRECT_VALIDATION_ERRORS, true);
                                mainVM.PositionDialog(confirmRemoveDialog);
                                confirmRemoveDialog.ShowDialog();
                                return;
                            }
                            else
                            {
                                if (currVariantVM.MainVM.IsModified)
                                {
                                    ConfirmRemoveDialogV confirmRemoveDialog = new ConfirmRemoveDialogV(ConfirmQuestion.SAVE_CHANGES_BEFORE_TAB_CHANGE, true);
                                    mainVM.PositionDialog(confirmRemoveDialog);
                                    confirmRemoveDialog.ShowDialog();
                                    // A null DialogResult counts as a refusal: the previous tab is
                                    // restored and nothing is saved.
                                    if (confirmRemoveDialog.DialogResult != null && (bool)confirmRemoveDialog.DialogResult)
                                    {
                                        mainVM.SaveChangesCmdExecute(99);
                                    }
                                    else
                                    {
                                        tabControl.SelectedIndex = currVariantVM.Current3DTabIndex;
                                        return;
                                    }
                                }
                            }
                        }
                        // The name check above makes this the same control as tabControl.
                        currVariantVM.Current3DTabIndex = TabControlGeometryAndParameters.SelectedIndex;
                    }
                }
            }
        }

        private void DimensionsDataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)this.DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                // Only code-structure variants carry the two row-removal flags; for other variant
                // types this handler does nothing.
                var codeStructVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as CodeStructVariantVM;
                if (codeStructVariantVM != null)
                {
                    codeStructVariantVM.IsRemoveRectangleRangeRowEnabled = false;
                    codeStructVariantVM.IsRemoveRectanglesRowEnabled = false;
                }
            }
        }
    }
}
