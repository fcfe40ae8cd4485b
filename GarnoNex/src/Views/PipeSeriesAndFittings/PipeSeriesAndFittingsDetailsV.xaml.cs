using System.Windows.Controls;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.PipeSeriesAndFittings
{
    /// <summary>
    /// Interaction logic for PipeSeriesAndFittingsDetailsV.xaml
    /// </summary>
    public partial class PipeSeriesAndFittingsDetailsV : UserControl
    {
        /// <summary>
        /// Only loads the XAML.
        /// </summary>
        public PipeSeriesAndFittingsDetailsV()
        {
            InitializeComponent();
        }
    }
}
