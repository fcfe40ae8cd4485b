using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;

namespace GarnoNex.Views.Electricals
{
    /// <summary>
    /// Interaction logic for ElectricalProductDetailsV.xaml
    /// </summary>
    public partial class ElectricalProductDetailsV : UserControl
    {
        #region Constructors

        #region ElectricalProductDetailsV

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mainVM">A reference to the MainVM.</param>
        public ElectricalProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            // Bindings in the XAML resolve against the MainVM passed in, not an inherited context.
            DataContext = mainVM;
        }

        #endregion ElectricalProductDetailsV

        #endregion Constructors
    }
}
