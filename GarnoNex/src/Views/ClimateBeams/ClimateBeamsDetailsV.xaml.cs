using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Views.GeneralViews;
using ConfirmQuestion = GarnoNex.Utils.ConfirmQuestion;

namespace GarnoNex.Views.ClimateBeams;

public partial class ClimateBeamsDetailsV
{
    public ClimateBeamsDetailsV()
    {
        InitializeComponent();
    }
    /// <summary>
    /// Return acts like Tab, moving focus on, and is marked handled so nothing else processes it.
    /// </summary>
    private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return)
        {
            //when the enter key is pressed, doing the same as the Tab key for the next element
            if (e.OriginalSource is UIElement element)
                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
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

    /// <summary>
    /// The first click on an unfocused box is swallowed so caret placement does not undo the
    /// selection made on focus.
    /// </summary>
    private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // fix to make SelectAll working with mouse gestures
        if (sender is TextBox { IsKeyboardFocusWithin: false } source)
        {
            e.Handled = true;
            source.Focus();
        }
    }
}
