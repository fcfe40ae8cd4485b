using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for ProductItemUC.xaml
    /// </summary>
    public partial class ProductItemUC
    {
        public ProductItemUC()
        {
            this.InitializeComponent();

            // Handles the right-click on the whole item so the menu targets the product or variant
            // rather than a previously focused text box.
            ContextMenuOpening += this.ProductItemUC_ContextMenuOpening;
        }

        private void ProductItemUC_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // On désactive le contexte du texte sur lequel on click droit, pour mettre le focus sur le product ou variant sur lequel on a fait le click
            // Si pas, le textBox qui été précédemment cliqué reste sélectionner et le contextmenu est appliqué à au texbox et pas à l'arbre des products et variants
            FocusManager.SetFocusedElement(MainVM.Instance.MainV, sender as FrameworkElement);
        }

        /// <summary>
        /// S'il y a des erreurs de validation sur le variant courant, ses modifications sont annulées.
        /// </summary>
        /// <param name="sender">ListBox qui contient les variant</param>
        /// <param name="e">Evenement de click du souris</param>
        private void ExpanderButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is ProductVM prVM)
            {
                // The preview event runs before the ListBox changes its selection. Unsaved invalid
                // edits are therefore cancelled before another variant becomes current. Any value
                // other than an empty string, including null, counts as an error.
                if (prVM.MainVM.CurrentProductVM != null && prVM.MainVM.CurrentProductVM.CurrentVariantVM != null && prVM.MainVM.CurrentProductVM.CurrentVariantVM.ValidationErrors != string.Empty)
                {
                    prVM.MainVM.CancelCmdExecute();
                }
            }
        }

        /// <summary>
        /// Action de la selection d'un variant
        /// </summary>
        /// <param name="sender">ListBox qui contient les variant</param>
        /// <param name="e">parameter param</param>
        private void VariantListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = (ListBox)sender;
            if (this.DataContext is ProductVM prVM)
            {
                // A new collection is built on each change instead of handing over SelectedItems.
                // MainVM then receives its own list, which the ListBox will not modify later.
                ObservableCollection<VariantLightVM> variantLightToAdd = new ObservableCollection<VariantLightVM>();

                foreach (var item in lb.SelectedItems)
                {
                    VariantLightVM toAdd = (VariantLightVM)item;
                    variantLightToAdd.Add(toAdd);
                }

                prVM.MainVM.SelectedVariantVMs = variantLightToAdd;

                // Reclicking the variant that is already current does not reload it, set the label
                // again or cancel edits.
                if (variantLightToAdd.Count == 1 && prVM.CurrentVariantLightVM != lb.SelectedItem)
                {
                    prVM.MainVM.IsMultipleVariantsSelected = false;

                    VariantLightVM currentVariant = variantLightToAdd[0];

                    if (prVM.CurrentVariantVM != null)
                    {
                        // Invalid edits are discarded before the current variant is replaced, so
                        // they are not carried over to the new one.
                        if (prVM.CurrentVariantVM.ValidationErrors != string.Empty)
                        {
                            prVM.MainVM.CancelCmdExecute();
                        }

                    }

                    prVM.CurrentVariantLightVM = currentVariant;
                    prVM.ProductVariantLabel = App.LocalStr("Caption_Variant");

                    MCDatabaseController.Models.ProductAttribute productAttribute;
                    prVM.CurrentVariantLightVM.Variant.TryGetAttribute(MCCommonUtils.GetName(() => MCDatabaseController.Attributes.CodProdArt), out productAttribute);

                    prVM.ProductVariantCode = productAttribute.GetValue<string>();
                }
                else if (variantLightToAdd.Count == 0 && prVM.CurrentVariantLightVM != null)
                {
                    prVM.MainVM.IsMultipleVariantsSelected = false;

                    prVM.CurrentVariantLightVM = null;
                }
                else if (variantLightToAdd.Count > 1)
                {
                    // With several variants selected there is no single current variant. The
                    // multiple-selection flag tells MainVM to act on SelectedVariantVMs.
                    prVM.MainVM.IsMultipleVariantsSelected = true;

                    prVM.CurrentVariantLightVM = null;
                }

                if (lb.SelectedItems.Count > 0)
                {
                    lb.ScrollIntoView(lb.SelectedItems[0]);
                }
            }

        }

        private void VariantListBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the selection when the list is hidden (for example when the expander
            // collapses) raises SelectionChanged with no items. That empties MainVM's selected
            // variants and the current variant.
            if ((bool)e.NewValue == false)
            {
                if (((ListBox)sender).SelectedItems.Count > 0)
                {
                    // A faire avant de décocher la liste
                    ((ListBox)sender).SelectedItems.Clear();
                }
            }

        }
    }
}
