using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace GarnoNex.Views.GeneralViews;

/// <summary>
///     Interaction logic for WeightV.xaml
/// </summary>
public partial class WeightV : UserControl
{
    public WeightV()
    {
        // InitializeComponent loads the XAML; this view has no code-behind logic.
        InitializeComponent();
    }
}
