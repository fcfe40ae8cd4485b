/*
 * Manifold valve details view whose code-behind only initializes its components.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.Manifold
{
    public partial class ManifoldValveDetailsV : UserControl
    {
        public ManifoldValveDetailsV()
        {
            InitializeComponent();
        }
    }
}
