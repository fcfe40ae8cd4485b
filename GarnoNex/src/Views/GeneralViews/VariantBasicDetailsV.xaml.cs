using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System;
using System.Windows.Threading;
using GarnoNex.ViewModels;

namespace GarnoNex.Views.GeneralViews
{
	/// <summary>
	/// Logique d'interaction pour VariantBasicDetailsV.xaml
	/// </summary>
	public partial class VariantBasicDetailsV : UserControl
	{
		public VariantBasicDetailsV(MainVM mainVM)
		{
			InitializeComponent();
			this.DataContext = mainVM;
		}

		private void SelectAll(object sender, RoutedEventArgs e)
		{
			// OriginalSource is checked because GotKeyboardFocus is routed and can come from any
			// element.
			if (e.OriginalSource is TextBox tb)
			{
				tb.SelectAll();
				e.Handled = true;
			}
		}

		// Safety net : if the text box does not have the keyboard focus,
		// set the focus when the mouse is pressed over it
		void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (sender is TextBox tb)
			{
				if (!tb.IsKeyboardFocusWithin)
				{
					// Handling the press stops the click from placing the caret, so the full
					// selection made on focus survives.
					e.Handled = true;
					tb.Focus();
				}
			}
		}

		// So that variant names can be edited at once.
		private void DataChanged(object sender, TextChangedEventArgs e)
		{
			MainVM viewModel = (MainVM)this.DataContext;
			if (viewModel != null)
			{
				if (viewModel.CurrentProductVM != null)
				{
					if (viewModel.CurrentProductVM.CurrentVariantVM != null)
					{
						if (viewModel.CurrentProductVM.CurrentVariantVM.ListHeader != null)
						{
							// Focus is forced only while the header still equals the localized
							// default name for a new variant.
							if (viewModel.CurrentProductVM.CurrentVariantVM.ListHeader.Equals(App.LocalStr("DefaultText_NewVariant")))
							{
								// try to force focus
								if (sender is TextBox tb)
								{
									if (!tb.IsKeyboardFocusWithin)
									{
										// Queued on the dispatcher, so focus is set after this
										// text change has finished processing.
										this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
										{
											tb.Focus();
											Keyboard.Focus(tb);
										}));
									}
								}
								e.Handled = true;
							}
						}
					}
				}
			}
		}

		// So that variant names can be edited at once.
		private void VariantListHeader_KeyUp(object sender, KeyEventArgs e)
		{
			MainVM viewModel = (MainVM)this.DataContext;
			if (viewModel != null)
			{
				if (viewModel.CurrentProductVM != null)
				{
					if (viewModel.CurrentProductVM.CurrentVariantVM != null)
					{
						// With a null header, typed text is not written back.
						if (viewModel.CurrentProductVM.CurrentVariantVM.ListHeader != null)
						{
							TextBox variantListHeaderTB = (TextBox)sender;
							// The Text binding is one-way, so every key release pushes the typed
							// header to the view model.
							viewModel.CurrentProductVM.CurrentVariantVM.ListHeader = variantListHeaderTB.Text;
						}
					}
				}
			}
		}

	}
}
