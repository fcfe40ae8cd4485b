/*
 * Code-behind that just loads the XAML for this view; no DataContext is assigned here, so bindings
 * rely on the value inherited from the parent element.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.Electricals
{
    /// <summary>
    /// Interaction logic for RevitCategoryTypeV.xaml
    /// </summary>
    public partial class RevitCategoryTypeV : UserControl
    {
        #region Constructors

        #region RevitCategoryTypeV

        /// <summary>
        /// Constructor.
        /// </summary>
        public RevitCategoryTypeV()
        {
            InitializeComponent();
        }

        #endregion RevitCategoryTypeV

        #endregion Constructors
    }
}
