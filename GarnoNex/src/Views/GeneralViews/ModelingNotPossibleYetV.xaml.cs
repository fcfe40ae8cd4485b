using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Description for ModelingNotPossibleYet.
    /// </summary>
    public partial class ModelingNotPossibleYetV : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the ModelingNotPossibleYet class.
        /// </summary>
        public ModelingNotPossibleYetV()
        {
            // All content and layout come from the markup. This class adds no behaviour.
            InitializeComponent();
        }
    }
}
