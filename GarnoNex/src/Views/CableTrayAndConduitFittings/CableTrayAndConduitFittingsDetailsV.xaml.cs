/*
 * Pins the duct series tab control to the tab recorded by the current variant. Each selection
 * change is caught and SelectedIndex is set back to 1 when the variant's IsSecondTabSelected is
 * true, otherwise to 0.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Views.CableTrayAndConduitFittings
{
    /// <summary>
    /// Interaction logic for CableTrayAndConduitFittingsDetailsV.xaml
    /// </summary>
    public partial class CableTrayAndConduitFittingsDetailsV : UserControl
    {
        public CableTrayAndConduitFittingsDetailsV()
        {
            InitializeComponent();
            // SelectionChanged is a routed event, so this handler also receives changes bubbling
            // up from selectors inside the tabs' content.
            TabControlDuctSeries.SelectionChanged += OnCableTrayAndConduitTabSelectionChanged;
        }

        private void OnCableTrayAndConduitTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource is TabControl tabControl)
            {
                // Only changes raised by this tab control itself are handled; bubbled ones from
                // nested selectors are ignored.
                if (tabControl.Name.Equals("TabControlDuctSeries"))
                {
                    // This is set before the null checks, so the event stops bubbling even when no
                    // variant exists.
                    e.Handled = true;

                    if (DataContext is MainVM mainVM)
                    {
                        if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                        {
                            VariantVM variant = mainVM.CurrentProductVM.CurrentVariantVM;

                            // An index of -1 means no tab is selected and is left as it is.
                            if (tabControl.SelectedIndex > -1)
                            {
                                if (variant.IsSecondTabSelected)
                                {
                                    tabControl.SelectedIndex = 1;
                                }
                                else
                                {
                                    tabControl.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
