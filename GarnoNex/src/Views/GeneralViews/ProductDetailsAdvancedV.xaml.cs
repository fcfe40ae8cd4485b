#region using
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
#endregion using

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Description for ProductDetailsAdvancedV.
    /// </summary>
    public partial class ProductDetailsAdvancedV : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the ProductDetailsAdvancedV class.
        /// </summary>
        public ProductDetailsAdvancedV()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects the whole text whenever a text box gets keyboard focus, whether by Tab or by the
        /// click handled below.
        /// </summary>
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.OriginalSource as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// The focusing click is swallowed so its mouse-up cannot place the caret and drop the
        /// selection made in SelectAll. Clicks on a box that already has focus pass through.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                if (!textBox.IsKeyboardFocusWithin)
                {
                    // If the text box is not yet focused, give it the focus and stop further processing of this click event.
                    e.Handled = true;
                    textBox.Focus();
                }
            }
        }
    }
}
