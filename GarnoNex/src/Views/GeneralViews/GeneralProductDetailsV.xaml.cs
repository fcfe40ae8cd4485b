/*
 * Product-details view that binds to the given MainVM; rfaTextBox is shown only when the caller
 * asks for it and the user is an admin.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;
using System.Windows;

namespace GarnoNex.Views.GeneralViews
{
	/// <summary>
	/// Logique d'interaction pour GeneralProductDetailsV.xaml
	/// </summary>
	public partial class GeneralProductDetailsV : UserControl
	{
		public GeneralProductDetailsV(MainVM mainVM, bool isRfaVisible = false)
		{
			InitializeComponent();
			this.DataContext = mainVM;
			if (isRfaVisible && mainVM.IsAdminUser)
			{
				rfaTextBox.Visibility = Visibility.Visible;
			}
		}
	}
}
