/*
 * Code-behind for a throw-length diagram control. Text boxes select their content on a routed
 * event and take focus on the first click. A tree view is expanded only when the current
 * code-struct variant has one to nine shapes, and its bring-into-view requests are swallowed. A
 * click on the diagram image becomes doubled coordinates, which go with the doubled image size to
 * the main view model's diagram control, but only for general-ventilation variants.
 */
using System.Windows.Controls;
using System.Windows.Input;
using TorviLix;
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using GarnoNex.ViewModels.GeneralViewModels;


namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for ThrowLengthDiagramV.xaml
    /// </summary>
    public partial class ThrowLengthDiagramV : UserControl
    {
        public ThrowLengthDiagramV()
        {
            InitializeComponent();
        }

        void SelectAll(object sender, RoutedEventArgs e)
        {
            // OriginalSource is used, so a handler attached to a container acts on whichever
            // nested TextBox raised the event.
            TextBox tb = e.OriginalSource as TextBox;
            if (tb != null)
            {
                tb.SelectAll();
                e.Handled = true;
            }
        }

        void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                // The first click into an unfocused box is consumed, so it focuses the box without
                // placing the caret; later clicks behave normally.
                if (!textBox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    textBox.Focus();
                }
            }
        }

        private void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            // These direct casts throw InvalidCastException if the DataContext, sender or current
            // variant is of another type.
            MainVM mwvm = (MainVM)this.DataContext;
            TreeView treeView = (TreeView)sender;
            CodeStructVariantVM variant = (CodeStructVariantVM)mwvm.CurrentProductVM.CurrentVariantVM;
            // For example, 9 shapes expand every top item, while 0 or 10 leave the tree as it is.
            if (variant.ShapeVMs.Count <= 9 &&
                variant.ShapeVMs.Count > 0)
            {
                foreach (TreeViewItem item in treeView.Items)
                {
                    item.IsExpanded = true;
                }
            }

        }

        private void TreeView_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops the tree view from scrolling to bring an item into
            // view.
            e.Handled = true;
        }



private void ThrowLengthDiagram_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
{
    // The click and the image size are both doubled, so their ratio is kept: a click at (50, 20)
    // on a 200x100 image is sent as (100, 40) within 400x200.
    int clickX = (int) (Mouse.GetPosition(ThrowLengthDiagramImage).X * 2);
    int clickY = (int) (Mouse.GetPosition(ThrowLengthDiagramImage).Y * 2);

    MainVM mwvm = (MainVM) DataContext;
    if(mwvm.CurrentProductVM != null && mwvm.CurrentProductVM.CurrentVariantVM != null)
    {
        int heightImage = (int) (ThrowLengthDiagramImage.ActualHeight * 2);

        int widthImage = (int) (ThrowLengthDiagramImage.ActualWidth * 2);

        // Variants of any other type ignore the click.
        GeneralVentilationVariantVM diffuserVariantVM = mwvm.CurrentProductVM.CurrentVariantVM as GeneralVentilationVariantVM;
        if (diffuserVariantVM != null)
        {
            mwvm.DiagramControl.ProcessDiagramClick(
                clickX, 
                clickY, 
                systemTypeId.VENTR, 
                diffuserVariantVM, 
                widthImage, 
                heightImage
            );
        }
    }
}



    }
}
