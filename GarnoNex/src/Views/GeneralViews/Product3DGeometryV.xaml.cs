using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Affiche la géométrie du produit ou de l'objet sélectionné
    /// </summary>
    public partial class Product3DGeometryV
    {
        /// <summary>
        /// VM de l'affichage de la géométrie.
        /// </summary>
        private GarnoNex.ViewModels.GeneralViewModels.Product3DGeometryVM product3DGeometryVM;

        /// <summary>
        /// Indique si le produit est displaied en wireframe or 3d.
        /// </summary>
        private bool isWireframe;


        /// <summary>
        /// Indique si on affiche un produit.
        /// </summary>
        private bool isProduct;


        /// <summary>
        /// Indique si on doit faire à nouveau un zoom pour ajuster à l'écran
        /// </summary>
        private bool isResizeAllowed;

        /// <summary>
        /// Initializes a new instance of the <see cref="Product3DGeometryV"/> class
        /// </summary>
        /// <param name="mainVM">VM princicpal du projet</param>
        /// <param name="isProduct">Inserer true si a displaier un produit, FALSE pour displaier un EXPRESS</param>
        /// <param name="isResizeAllowed">si on doit resizer l'écran de affichage</param>
        public Product3DGeometryV(MainVM mainVM, bool isProduct, bool isResizeAllowed)
        {
            // The generated fields such as Host3D only exist after InitializeComponent, so it must
            // run before anything below touches them.
            this.InitializeComponent();
            this.Product3DGeometryVM = new Product3DGeometryVM() { MainVM = mainVM };
            this.isProduct = isProduct;
            this.isResizeAllowed = isResizeAllowed;
            this.DataContext = this.Product3DGeometryVM;
            // View3DControl must be a Windows Forms Control, otherwise this cast throws. Hosting
            // it in Host3D is what puts the 3D view inside the WPF layout.
            this.Host3D.Child = (System.Windows.Forms.Control)this.Product3DGeometryVM.View3DControl;
        }

        public Product3DGeometryVM Product3DGeometryVM { get => this.product3DGeometryVM; set => this.product3DGeometryVM = value; }

        /// <summary>
        /// Elargi la zone du produit.
        /// </summary>
        /// <param name="sender">bouton d'agrandissement</param>
        /// <param name="e">parameter param</param>
        private void EnlargeButton_Click(object sender, RoutedEventArgs e)
        {
            // The column widths are captured only once, before the first enlargement changes them.
            // Every later reduce then restores the original proportions rather than an
            // intermediate state.
            if (!this.Product3DGeometryVM.MainVM.IsInitialGeometrySizeSaved)
            {
                // Only Width.Value is kept and not its unit. The restore below always reapplies it
                // as a star value.
                this.Product3DGeometryVM.MainVM.InitialLengthForDetailsFirstColumn = this.Product3DGeometryVM.MainVM.MainV.DetailsFirstColumn.Width.Value;
                this.Product3DGeometryVM.MainVM.InitialLengthForDetailsSecondColumn = this.Product3DGeometryVM.MainVM.MainV.DetailsSecondColumn.Width.Value;
                this.Product3DGeometryVM.MainVM.IsInitialGeometrySizeSaved = true;
            }

            // IsLarge is true when the view is currently enlarged, so this branch reduces it back
            // to the saved layout.
            if (this.Product3DGeometryVM.MainVM.IsLarge)
            {
                this.Product3DGeometryVM.MainVM.MainV.DetailsFirstColumn.Width = new System.Windows.GridLength(this.Product3DGeometryVM.MainVM.InitialLengthForDetailsFirstColumn, System.Windows.GridUnitType.Star);
                this.Product3DGeometryVM.MainVM.MainV.DetailsSecondColumn.Width = new System.Windows.GridLength(this.Product3DGeometryVM.MainVM.InitialLengthForDetailsSecondColumn, System.Windows.GridUnitType.Star);
                // The top canvas is toggled only when its state does not already match the target
                // layout. Toggling it again would invert it, and the button style would fall out
                // of step.
                if (!this.Product3DGeometryVM.MainVM.TopCanvas)
                {
                    this.Product3DGeometryVM.MainVM.EnlargeMinimizeTopCanvas();
                    this.EnlargeButton.Style = this.FindResource("EnlargeButton") as System.Windows.Style;
                }
            }
            else
            {
                // Enlarging squeezes the first column to a fixed 30 pixels and gives the rest of
                // the width to the second column.
                this.Product3DGeometryVM.MainVM.MainV.DetailsFirstColumn.Width = new System.Windows.GridLength(30);
                this.Product3DGeometryVM.MainVM.MainV.DetailsSecondColumn.Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                if (this.Product3DGeometryVM.MainVM.TopCanvas)
                {
                    this.Product3DGeometryVM.MainVM.EnlargeMinimizeTopCanvas();
                    this.EnlargeButton.Style = this.FindResource("ReduceButton") as System.Windows.Style;
                }
            }

            // The flag is flipped only after the layout has been applied, so each branch above
            // reads the state before the click.
            this.Product3DGeometryVM.MainVM.IsLarge = !this.Product3DGeometryVM.MainVM.IsLarge;
        }

        private void WireframeOr3DButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the button style changes here. The chosen resource depends on the state before
            // the click, and the flag is flipped afterwards.
            if (this.isWireframe)
            {
                this.WireframeOr3DButton.Style = this.FindResource("DimensionsButton") as System.Windows.Style;
            }
            else
            {
                this.WireframeOr3DButton.Style = this.FindResource("D3Button") as System.Windows.Style;
            }

            this.isWireframe = !this.isWireframe;
        }

        private void View3DGrid_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // The geometry is redrawn at the new size only when a variant is current and this view
            // was built with resizing allowed. Otherwise a size change leaves the drawing as it
            // is.
            if (this.product3DGeometryVM.MainVM.CurrentProductVM != null && this.product3DGeometryVM.MainVM.CurrentProductVM.CurrentVariantVM != null && this.isResizeAllowed)
            {
                this.product3DGeometryVM.GeometryViewControl.Display(this.product3DGeometryVM.MainVM.CurrentProductVM.Product, this.product3DGeometryVM.MainVM.CurrentProductVM.CurrentVariantVM.Variant, this.product3DGeometryVM.MainVM.QbController, this.isProduct);
                // Label visibility is reapplied after Display so the redraw keeps the user's label
                // choice.
                this.product3DGeometryVM.GeometryViewControl.LabelHandling(this.product3DGeometryVM.IsLabelsShown);
            }
        }
    }
}
