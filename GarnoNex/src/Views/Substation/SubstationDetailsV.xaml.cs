using System.Windows.Controls;

namespace GarnoNex.Views.Substation
{
    /// <summary>
    /// Interaction logic for SubstationDetailsV.xaml
    /// </summary>
    public partial class SubstationDetailsV : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the bindings resolve against the MainVM inherited from the main view.
        /// </summary>
        public SubstationDetailsV()
        {
            InitializeComponent();
        }
    }
}
