/*
 * Code-behind for an accessories user control that only loads its XAML.
 */
namespace GarnoNex.Views.Accessories
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class AccessoriesDetailsV : UserControl
    {
        public AccessoriesDetailsV()
        {
            this.InitializeComponent();
        }
    }
}
