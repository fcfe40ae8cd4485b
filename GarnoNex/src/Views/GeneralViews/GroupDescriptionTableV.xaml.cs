/*
 * The code-behind of a user control that only builds its XAML.
 */
using System.Windows.Controls;
namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for GroupDescriptionTableV.xaml
    /// </summary>
    public partial class GroupDescriptionTableV : UserControl
    {
        public GroupDescriptionTableV()
        {
            InitializeComponent();
        }
    }
}
