/*
 * Window whose code-behind only loads its XAML layout and holds no logic of its own.
 */
using System.Windows;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// CheckingForUpdatesV.xaml 的交互逻辑
    /// </summary>
    public partial class CheckingForUpdatesV : Window
    {
        public CheckingForUpdatesV()
        {
            InitializeComponent();
        }
    }
}
