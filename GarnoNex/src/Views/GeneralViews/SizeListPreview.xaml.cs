using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for SizeListPreview.xaml
    /// </summary>
    public partial class SizeListPreview : UserControl
    {
        /// <summary>
        /// No code-behind logic; both grids are defined in XAML.
        /// </summary>
        public SizeListPreview()
        {
            InitializeComponent();
        }
    }
}
