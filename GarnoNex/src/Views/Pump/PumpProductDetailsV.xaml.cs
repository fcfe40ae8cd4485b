using System.Windows.Controls;

namespace GarnoNex.Views.Pump
{
    /// <summary>
    /// Interaction logic for PumpProductDetailsV.xaml
    /// </summary>
    public partial class PumpProductDetailsV : UserControl
    {
        /// <summary>
        /// No logic here; the layout is declared entirely in XAML.
        /// </summary>
        public PumpProductDetailsV()
        {
            InitializeComponent();
        }
    }
}
