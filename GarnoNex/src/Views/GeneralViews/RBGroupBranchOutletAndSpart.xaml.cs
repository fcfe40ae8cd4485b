/*
 * Code-behind for a user control whose constructor only loads its layout defined in XAML.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for RBGroupBranchOutletAndSpart.xaml
    /// </summary>
    public partial class RBGroupBranchOutletAndSpart : UserControl
    {
        public RBGroupBranchOutletAndSpart()
        {
            InitializeComponent();
        }
    }
}
