using System.Windows.Controls;

namespace GarnoNex.Views.Sprinkler
{
    /// <summary>
    /// Interaction logic for SprinklerDetailsV.xaml
    /// </summary>
    public partial class SprinklerDetailsV : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the bindings resolve against the MainVM inherited from the main view.
        /// </summary>
        public SprinklerDetailsV()
        {
            InitializeComponent();
        }
    }
}
