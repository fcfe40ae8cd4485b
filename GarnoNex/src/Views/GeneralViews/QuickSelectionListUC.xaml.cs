/*
 * Code-behind for a list of code-structure items, kept in step with a CodeStructVM in the
 * DataContext. Selection changes write the selected index into the view model and decide whether
 * deleting is allowed. Edits in an item's text box are copied into the matching item, and the
 * encoded string is then rebuilt.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.GeneralViews
{
	/// <summary>
	/// Interaction logic for QuickSelectionListUC.xaml
	/// </summary>
	public partial class QuickSelectionListUC : UserControl
	{
		public QuickSelectionListUC()
		{
			InitializeComponent();
		}

		private void CodeStructStringTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			CodeStructVM viewModel = this.DataContext as CodeStructVM;
			if (viewModel != null)
			{
				// When the selection is cleared, the view model's stored index is written back, so
				// the row selection is restored.
				if (listView.SelectedIndex != -1) viewModel.CurrentCodeStructTableIndex = listView.SelectedIndex;
					listView.SelectedIndex = viewModel.CurrentCodeStructTableIndex;

				if (listView.SelectedIndex != -1)
				{
					// Mandatory items can never be deleted, and neither can anything when no row
					// is selected.
					if (!(viewModel.CodeStructTableStrings[viewModel.CurrentCodeStructTableIndex] is MandatoryCodeStructItem))
					{
						viewModel.CanDeleteCodeStructString = true;
					}
					else
					{
						viewModel.CanDeleteCodeStructString = false;
					}
				}
				else
				{
					viewModel.CanDeleteCodeStructString = false;
				}
				viewModel.NotifyCanDeleteChanged();
			}
		}

		private void MaskItemTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			CodeStructVM viewModel = this.DataContext as CodeStructVM;
			if (viewModel != null)
			{
				var textBox = (TextBox)sender;
				var maskItem = ((FrameworkElement)sender).DataContext;
				// The edited item is found by its position in the list, and that position is also
				// used to index CodeStructTableStrings.
				var thisIndex = listView.Items.IndexOf(maskItem);
				if (thisIndex != -1)
				{
					viewModel.CodeStructTableStrings[thisIndex].ContentText = textBox.Text;
					viewModel.EncodeCodeStructString();
				}
			}
		}

		private void MaskItemBox_Initialized(object sender, System.EventArgs e)
		{
			var maskItem = ((FrameworkElement)sender).DataContext;
			int thisIndex = listView.Items.IndexOf(maskItem);

			var maskItemValue = (CodeStructItem)maskItem;
			// An item carrying this marker text is treated as newly added: it is selected and
			// focused, given placeholder text that is selected for overwriting, and the encoded
			// string is rebuilt.
			if (maskItemValue.ContentText == "#YC!#")
			{
				var textBox = (TextBox)sender;		
				listView.SelectedIndex = thisIndex;
				Keyboard.Focus(textBox);
				maskItemValue.ContentText = "Your constant";
				textBox.SelectAll();
				var viewModel = (CodeStructVM)this.DataContext;
				viewModel.EncodeCodeStructString();		
			}
		}

		private void MaskItemBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var maskItem = ((FrameworkElement)sender).DataContext;
			int thisIndex = listView.Items.IndexOf(maskItem);
			// Focusing a row's text box also selects that row.
			listView.SelectedIndex = thisIndex;
		}

		private void ListView_Loaded(object sender, RoutedEventArgs e)
		{
			CodeStructVM codestructVM = this.DataContext as CodeStructVM;
			if (codestructVM != null)
			{
				codestructVM.CanDeleteCodeStructString = false;
				listView.SelectedIndex = codestructVM.CurrentCodeStructTableIndex;
			}
			else
			{
				System.Console.Write("Warning: CodeStructVM null"); 
            }	
		}		
	}
}
