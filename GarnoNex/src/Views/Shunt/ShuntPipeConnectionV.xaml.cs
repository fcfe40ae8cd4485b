using System.Windows.Controls;

namespace GarnoNex.Views.Shunt
{
    /// <summary>
    /// Interaction logic for ShuntPipeConnectionV.xaml
    /// </summary>
    public partial class ShuntPipeConnectionV : UserControl
    {
        /// <summary>
        /// Shown in the geometry view of a shunt; the grid lists the variant's pipe connections.
        /// </summary>
        public ShuntPipeConnectionV()
        {
            InitializeComponent();
        }
    }
}
