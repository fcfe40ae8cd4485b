/*
 * Code-behind for a WPF user control defined in XAML; the constructor only loads the markup, with
 * no extra logic.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for ThirdPartyProductShapeControlPipingV.xaml
    /// </summary>
    public partial class ThirdPartyProductShapeControlPipingV : UserControl
    {
        public ThirdPartyProductShapeControlPipingV()
        {
            InitializeComponent();
        }
    }
}
