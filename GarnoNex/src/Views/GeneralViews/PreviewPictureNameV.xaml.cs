using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
	/// <summary>
	/// Interaction logic for PreviewPictureNameV.xaml
	/// </summary>
	public partial class PreviewPictureNameV : UserControl
	{
		/// <summary>
		/// Holds only markup; the code-behind just loads it.
		/// </summary>
		public PreviewPictureNameV()
		{
			this.InitializeComponent();
		}
	}
}
