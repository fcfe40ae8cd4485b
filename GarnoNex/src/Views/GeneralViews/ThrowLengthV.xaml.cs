/*
 * Code-behind for a throw-length input control. Return in a field moves focus to the next control.
 * Text boxes select their content on a routed event, and a first click into an unfocused text box
 * is consumed so that it only gives focus.
 */
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.GeneralViews
{
	/// <summary>
	/// Interaction logic for ThrowLengthV.xaml
	/// </summary>
	public partial class ThrowLengthV : UserControl
	{
		public ThrowLengthV()
		{
			InitializeComponent();
		}

		private void L02Value_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Return is marked handled even when OriginalSource is not a UIElement, so the key
			// never reaches later handlers.
			if (e.Key == Key.Return)
			{
				UIElement element = e.OriginalSource as UIElement;
				if (element != null)
					element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
				e.Handled = true;
			}
		}

		private void SelectAll(object sender, RoutedEventArgs e)
		{
			TextBox tb = e.OriginalSource as TextBox;
			if (tb != null)
			{
				tb.SelectAll();
				e.Handled = true;
			}
		}

		private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			var textBox = sender as TextBox;
			if (textBox != null)
			{
				if (!textBox.IsKeyboardFocusWithin)
				{
					e.Handled = true;
					textBox.Focus();
				}
			}
		}
	}
}
