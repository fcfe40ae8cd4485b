/*
 * Code-behind for a view whose constructor only loads the XAML; with no DataContext set here, its
 * bindings resolve against whatever the parent element passes down.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.ExternalWell
{
    /// <summary>
    /// Interaction logic for ExternalWellDetailsV.xaml
    /// </summary>
    public partial class ExternalWellDetailsV : UserControl
    {
        #region Constructors

        #region ExternalWellDetailsV

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExternalWellDetailsV()
        {
            InitializeComponent();
        }

        #endregion ExternalWellDetailsV

        #endregion Constructors
    }
}
