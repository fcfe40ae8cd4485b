/*
 * Code-behind for an installations user control that only loads its XAML.
 */
namespace GarnoNex.Views.AirTerminalDevices
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class ATDInstallationsV : UserControl
    {
        public ATDInstallationsV()
        {
            this.InitializeComponent();
        }
    }
}
