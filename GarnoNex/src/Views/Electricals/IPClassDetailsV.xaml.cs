/*
 * Code-behind for a view that only loads its XAML; it sets no DataContext, so its bindings use the
 * one inherited from its parent.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.Electricals
{
    /// <summary>
    /// Interaction logic for IPClassDetailsV.xaml
    /// </summary>
    public partial class IPClassDetailsV : UserControl
    {
        #region Constructors

        #region IPClassDetailsV

        /// <summary>
        /// Constructor.
        /// </summary>
        public IPClassDetailsV()
        {
            InitializeComponent();
        }

        #endregion IPClassDetailsV

        #endregion Constructors
    }
}
