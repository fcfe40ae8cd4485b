/*
 * Code-behind for a user control; the constructor only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.Sprinkler
{
    /// <summary>
    /// Interaction logic for SprinklerInstallationsV.xaml
    /// </summary>
    public partial class SprinklerInstallationsV : UserControl
    {
        public SprinklerInstallationsV()
        {
            InitializeComponent();
        }
    }
}
