/*
 * Duct series details view that keeps its TabControlDuctSeries tab tied to the current variant's
 * IsSecondTabSelected flag. Each selection change on that tab control is overridden: the index is
 * set back to 1 or 0 from the flag read through MainVM's current product and variant. The net
 * effect is that the variant state, not the click, decides which tab shows.
 */
using System.Windows.Controls;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.DuctSeriesAndFittings
{
    /// <summary>
    /// Interaction logic for DuctSeriesAndFittingsDetailsV.xaml
    /// </summary>
    public partial class DuctSeriesAndFittingsDetailsV : UserControl
    {
        public DuctSeriesAndFittingsDetailsV()
        {
            InitializeComponent();
            TabControlDuctSeries.SelectionChanged += OnDuctSeriesTabSelectionChanged;
        }

        private void OnDuctSeriesTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors such as combo boxes and lists
            // inside the tabs, so only events raised by this named tab control are acted on.
            if (e.OriginalSource is TabControl)
            {
                TabControl tabSender = (TabControl)e.OriginalSource;

                if (tabSender.Name.Equals("TabControlDuctSeries"))
                {
                    e.Handled = true;

                    MainVM mainVM = DataContext as MainVM;

                    if (mainVM != null)
                    {
                        if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                        {
                            VariantVM currentVariantVM = mainVM.CurrentProductVM.CurrentVariantVM;
                            // An index of -1 means nothing is selected, and then no tab is forced.
                            // Setting the index can raise SelectionChanged again, but on re-entry
                            // the same value is set and the selection stops changing. Example: a
                            // click on tab 0 while the flag is true is reset to 1.
                            if (tabSender.SelectedIndex > -1)
                            {
                                if (currentVariantVM.IsSecondTabSelected)
                                {
                                    tabSender.SelectedIndex = 1;
                                }
                                else
                                {
                                    tabSender.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
