/*
 * Control that loads its XAML layout and uses the MainVM passed to its constructor as its
 * DataContext, so its bindings resolve against that view model.
 */
using System.Windows;
using System.Windows.Controls;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// SeriesAndFittingsBasicDetailsV.xaml 的交互逻辑
    /// </summary>
    public partial class SeriesAndFittingsBasicDetailsV : UserControl
    {
        public SeriesAndFittingsBasicDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            DataContext = mainVM;
        }
    }
}
