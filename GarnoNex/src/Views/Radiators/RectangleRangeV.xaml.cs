/*
 * Keeps the enclosing ListBox's selection in step with keyboard focus. When any element inside
 * this control gets focus, the ListBox item that is this control's own RectangleRangeVM becomes
 * selected.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Views.Radiators
{
    /// <summary>
    /// Interaction logic for RectangleRangeV.xaml
    /// </summary>
    public partial class RectangleRangeV : UserControl
    {
        public RectangleRangeV()
        {
            InitializeComponent();
        }

        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            ListBox parentListBox = MCCommonUtils.FindParent<ListBox>(this);

            // Without an enclosing ListBox, or without a DataContext, focus changes nothing.
            if (parentListBox != null)
            {
                if (DataContext != null)
                {
                    var tag = DataContext as RectangleRangeVM;
                    var itemsInList = parentListBox.Items;
                    int index = 0;
                    // The index counts every item, not only RectangleRangeVM ones, so it matches
                    // ListBox positions. For example, with items other, vmA, vmB and this control
                    // bound to vmB, index 2 is selected. Matching uses reference equality.
                    foreach (var item0 in itemsInList)
                    {
                        if (item0 is RectangleRangeVM)
                        {
                            if (item0 == tag)
                            {
                                parentListBox.SelectedIndex = index;
                            }
                        }
                        index++;
                    }
                }
            }
        }

    }
}
