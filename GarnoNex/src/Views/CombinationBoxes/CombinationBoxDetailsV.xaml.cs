/*
 * Code-behind whose only work is loading the view's XAML-declared content.
 */
namespace GarnoNex.Views.CombinationBoxes;

public partial class CombinationBoxDetailsV
{
    public CombinationBoxDetailsV()
    {
        InitializeComponent();
    }
}
