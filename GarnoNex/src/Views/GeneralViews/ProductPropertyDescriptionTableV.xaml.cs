/*
 * User control that only loads its XAML layout; it has no logic of its own.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for ProductPropertyDescriptionTableV.xaml
    /// </summary>
    public partial class ProductPropertyDescriptionTableV : UserControl
    {
        public ProductPropertyDescriptionTableV()
        {
            InitializeComponent();
        }
    }
}
