/*
 * Hosts radiator product details, using the MainVM passed to its constructor as the DataContext
 * for its bindings.
 */
using System.Windows.Controls;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.Radiators
{
    public partial class RadiatorsProductDetailsV : UserControl
    {
        #region Constructor

        public RadiatorsProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            DataContext = mainVM;
        }

        #endregion
    }
}
