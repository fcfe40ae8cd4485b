/*
 * Control whose code-behind only loads its XAML layout; it has no further logic of its own.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// RBGroupReductionCircular.xaml 的交互逻辑
    /// </summary>
    public partial class RBGroupReductionCircular : UserControl
    {
        public RBGroupReductionCircular()
        {
            InitializeComponent();
        }
    }
}
