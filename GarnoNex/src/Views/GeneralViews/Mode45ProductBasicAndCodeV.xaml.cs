using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.GeneralViews
{

    #region ProductDetails

    public partial class Mode45ProductBasicAndCodeV : UserControl
    {
        public Mode45ProductBasicAndCodeV()
        {
            InitializeComponent();
        }

        // Used when double clicking to select all. Without this, only right clicking brings out options to
        // select all. However, if item is selected, double click == move to edit and now select all is done "twice",
        // although the end result would be same i.e. everything is selected
        //
        // but this handles the case when you double click text in the textbox to switch between element
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            TextBox txt = e.OriginalSource as TextBox;
            if (txt != null)
            {
                txt.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// The first click on an unfocused box only gives it focus and is consumed, so the click
        /// does not undo the select-all done on focus.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                if (!tb.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    tb.Focus();
                }
            }
        }
    }

    public partial class Mode45GeneralProductDetailsV
    {
        /// <summary>
        /// The MainVM passed in is set as a local DataContext, which takes precedence over any
        /// DataContext inherited from a parent.
        /// </summary>
        public Mode45GeneralProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            this.DataContext = mainVM;
        }
    }


    public partial class Mode0GeneralProductDetailsV
    {
        /// <summary>
        /// Same as the Mode45 details view: the given MainVM becomes the local DataContext.
        /// </summary>
        public Mode0GeneralProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            this.DataContext = mainVM;
        }
    }

    public partial class Mode0ProductBasicAndCodeV : UserControl
    {
        public Mode0ProductBasicAndCodeV()
        {
            InitializeComponent();
        }

        // Used when double clicking to select all. Without this, only right clicking brings out options to
        // select all. However, if item is selected, double click == move to edit and now select all is done "twice",
        // although the end result would be same i.e. everything is selected
        //
        // but this handles the case when you double click text in the textbox to switch between element
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            TextBox txt = e.OriginalSource as TextBox;
            if (txt != null)
            {
                txt.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same focus handling as Mode45ProductBasicAndCodeV: the first click only focuses the box
        /// so the select-all survives.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                if (!tb.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    tb.Focus();
                }
            }
        }
    }
    #endregion

    public partial class DescriptionTableV
    {
        public DescriptionTableV()
        {
            InitializeComponent();
        }
    }
}
