/*
 * Detail view for a radiator valve product that binds its XAML to the MainVM passed into the
 * constructor.
 */
using GarnoNex.Interfaces;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Views.RadiatorValves
{
    public partial class RadiatorValveProductDetailsV : UserControl
    {
        public RadiatorValveProductDetailsV(MainVM mainVM)
        {

            InitializeComponent();
            this.DataContext = mainVM;
        }

    }
}
