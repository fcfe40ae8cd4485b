using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews;

/// <summary>
/// Interaction logic for CodesAndWeblinksV.xaml
/// </summary>
public partial class CodesAndWeblinksV
{
    /// <summary>
    /// InitializeComponent loads the XAML and builds the ProductMarketAreaCodes grid.
    /// </summary>
    public CodesAndWeblinksV()
    {
        InitializeComponent();
    }
}
