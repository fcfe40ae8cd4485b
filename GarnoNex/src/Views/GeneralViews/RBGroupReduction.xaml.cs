/*
 * Control whose code-behind only loads its XAML layout and has no further logic here.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// RBGroupReduction.xaml 的交互逻辑
    /// </summary>
    public partial class RBGroupReduction : UserControl
    {
        public RBGroupReduction()
        {
            InitializeComponent();
        }
    }
}
