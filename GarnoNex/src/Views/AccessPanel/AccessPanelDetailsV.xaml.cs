/*
 * Code-behind for a user control that only loads its layout from XAML.
 */
namespace GarnoNex.Views.AccessPanel
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class AccessPanelDetailsV : UserControl
    {
        public AccessPanelDetailsV()
        {
            this.InitializeComponent();
        }
    }
}
