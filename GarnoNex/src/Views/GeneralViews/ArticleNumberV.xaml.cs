using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace GarnoNex.Views.GeneralViews;

/// <summary>
///     Interaction logic for ArticleNumberV.xaml
/// </summary>
public partial class ArticleNumberV : UserControl
{
    public ArticleNumberV()
    {
        // InitializeComponent loads the XAML; this view has no code-behind logic.
        InitializeComponent();
    }
}
