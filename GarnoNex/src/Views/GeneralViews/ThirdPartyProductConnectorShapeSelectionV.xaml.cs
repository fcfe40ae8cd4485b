/*
 * Code-behind for a WPF user control whose content is defined in XAML; the constructor only loads
 * that markup.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for ThirdPartyProductConnectorShapeSelectionV.xaml
    /// </summary>
    public partial class ThirdPartyProductConnectorShapeSelectionV : UserControl
    {
        public ThirdPartyProductConnectorShapeSelectionV()
        {
            InitializeComponent();
        }
    }
}
