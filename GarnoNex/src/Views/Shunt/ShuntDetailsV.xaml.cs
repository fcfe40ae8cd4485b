using System.Windows.Controls;

namespace GarnoNex.Views.Shunt
{
    /// <summary>
    /// Interaction logic for ShuntDetailsV.xaml
    /// </summary>
    public partial class ShuntDetailsV : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the bindings resolve against the MainVM inherited from the main view.
        /// </summary>
        public ShuntDetailsV()
        {
            InitializeComponent();
        }
    }
}
