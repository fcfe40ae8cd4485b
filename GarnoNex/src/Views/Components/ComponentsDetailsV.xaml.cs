using GarnoNex.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Views.GeneralViews;

namespace GarnoNex.Views.Components;

public partial class ComponentsDetailsV
{
    public ComponentsDetailsV()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Return moves focus to the next element like Tab and is marked handled so no other handler
    /// sees it.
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
    /// The first click on an unfocused box is swallowed so caret placement does not clear the
    /// select-all done on focus.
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
