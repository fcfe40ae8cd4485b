using System.Windows.Controls;

namespace GarnoNex.Views.SewerComponent
{
    /// <summary>
    /// Interaction logic for SewerComponentDetailsV.xaml
    /// </summary>
    public partial class SewerComponentDetailsV : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the bindings resolve against the MainVM inherited from the main view.
        /// </summary>
        public SewerComponentDetailsV()
        {
            InitializeComponent();
        }
    }
}
