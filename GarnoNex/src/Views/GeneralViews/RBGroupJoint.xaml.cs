/*
 * Control whose code-behind only loads its XAML layout and holds no logic of its own.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// RBGroupJoint.xaml 的交互逻辑
    /// </summary>
    public partial class RBGroupJoint : UserControl
    {
        public RBGroupJoint()
        {
            InitializeComponent();
        }
    }
}
