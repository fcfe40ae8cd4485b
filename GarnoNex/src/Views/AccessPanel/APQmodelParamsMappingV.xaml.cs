/*
 * Code-behind for a user control that only loads its XAML layout.
 */
namespace GarnoNex.Views.AccessPanel
{
    using System.Windows.Controls;

    public partial class APQmodelParamsMappingV : UserControl
    {
        public APQmodelParamsMappingV()
        {
            this.InitializeComponent();
        }
    }
}
