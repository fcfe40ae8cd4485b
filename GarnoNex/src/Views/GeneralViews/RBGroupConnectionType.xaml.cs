/*
 * Code-behind for a user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for RBGroupConnectionType.xaml
    /// </summary>
    public partial class RBGroupConnectionType : UserControl
    {
        public RBGroupConnectionType()
        {
            InitializeComponent();
        }
    }
}
