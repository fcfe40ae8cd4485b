using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Description for MarketAreCodesV.
    /// </summary>
    public partial class MarketAreaCodesV : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the MarketAreaCodesV class.
        /// </summary>
        public MarketAreaCodesV()
        {
            // All content and layout come from the markup. This class adds no behaviour.
            InitializeComponent();
        }
    }
}
