using System.Windows.Controls;

namespace GarnoNex.Views.VenturiValve
{
    /// <summary>
    /// Interaction logic for VenturiValveDetailsV.xaml
    /// </summary>
    public partial class VenturiValveDetailsV : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the bindings resolve against the MainVM inherited from the main view.
        /// </summary>
        public VenturiValveDetailsV()
        {
            InitializeComponent();
        }
    }
}
