/*
 * Code-behind that only loads the control's XAML layout and holds no logic of its own.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace GarnoNex.Views.GeneralViews;

public partial class AdditionalDataButtonV : UserControl
{
    public AdditionalDataButtonV()
    {
        InitializeComponent();
    }
}
