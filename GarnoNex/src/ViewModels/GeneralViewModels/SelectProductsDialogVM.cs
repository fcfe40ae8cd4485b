/*
 * Lists the products of a chosen model-tree level so that the user can filter them and pick
 * several. The controller passed to the constructor reads the light products of each class that
 * findLayer resolves to, and they are stored in Products. FilteredProducts is rebuilt from
 * Products whenever FilterString changes. The ClearProductFilter command resets the filter to
 * empty, which brings back every loaded product. The chosen products are kept in SelectedProducts.
 */
using GarnoNex.Models;
using GarnoNex.Utils;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace GarnoNex.ViewModels.GeneralViewModels
{
   public class SelectProductsDialogVM : BaseVM
   {
      public CRelayCommand ClearProductFilter { get; set; }
      /// <summary>
      /// Products are read through this controller, which the caller supplies, and not through a
      /// main view model.
      /// </summary>
      private QbaseController externalQbaseController;
      public SelectProductsDialogVM( QbaseController externalQbaseController, object findLayer )
      {
         this.externalQbaseController = externalQbaseController;
         this.ClearProductFilter = new CRelayCommand( param => ClearProductFilterCmdExecute() );
         // The Products setter called inside this method also sets FilteredProducts. The next line
         // then replaces it with a separate copy of the loaded products.
         RefreshDatabaseProducts(findLayer); // Finds the products of that type defined in modelTree and refreshes databaseProducts
         FilteredProducts = new ObservableCollection<Product>( Products );
         CheckIfButtonsEnabled();
      }

      public string FilterString
      {
         get { return PropertyValue( () => FilterString ); }
         set
         {
            SetPropertyValue( () => FilterString, value );
            // Each assignment filters again immediately. The empty string matches every name, so
            // clearing the filter shows everything.
            FilterProducts();
         }
      }
      public ObservableCollection<Product> Products
      {
         get
         {
            // Every read of Products also raises a change notification for FilteredProducts.
            NotifyPropertyChanged( "FilteredProducts" );
            return PropertyValue( () => Products );
         }
         set
         {
            SetPropertyValue( () => Products, value );
            FilteredProducts = Products;
         }
      }
      public ObservableCollection<Product> FilteredProducts
      {
         get { return PropertyValue( () => FilteredProducts ); }
         set { SetPropertyValue( () => FilteredProducts, value ); }
      }
      /// <summary>
      /// SelectedProducts holds a list, so more than one product can be chosen at a time. Nothing
      /// in this class assigns it.
      /// </summary>
      public List<Product> SelectedProducts
      {
         get { return PropertyValue( () => SelectedProducts ); }
         set {  SetPropertyValue( () => SelectedProducts, value ); }
      }
      /// <summary>
      /// Filters products and sets those to FilteredProducts, which pass FilterString. Sets
      /// back to Products if FilterString is empty
      /// </summary>
      public void FilterProducts()
      {
         // With a null filter or no loaded products, FilteredProducts is left as it is.
         if( FilterString != null && Products != null )
         {
            List<Product> allProducts = Products.ToList();
            // Names are matched as substrings, ignoring case. For example, "VAL" keeps "Ball
            // valve" and drops "Pump".
            allProducts = allProducts.FindAll( product => product.Name.Contains( FilterString, StringComparison.OrdinalIgnoreCase ) );
            this.FilteredProducts = new ObservableCollection<Product>( allProducts );
         }
         return;
      }
      public void CheckIfButtonsEnabled()
      {
      }
      public void ClearProductFilterCmdExecute()
      {
         this.FilterString = string.Empty;
         return;
      }

      private void RefreshDatabaseProducts( object findLayer )
      {
         List<Product> databaseProducts = new();
         List<uint> classList = new();         // we save qbaseclasses to this list
         // A null findLayer loads all classes. A ProductClass, Category or Discipline adds its own
         // class, the classes it contains, or the classes of all its categories. Any other object
         // yields no classes and an empty product list.
         if( findLayer == null )
         {
            classList = MCCommonUtils.DistinctClassList(); // returns all classes
         }
         if( findLayer is ProductClass productClass )
         {
            uint qbaseClass = productClass.QbaseClass;
            classList.Add( qbaseClass );
         }
         else if( findLayer is Category category )
         {
            foreach( ProductClass productClassInCategory in category.Classes )
            {
               classList.Add( productClassInCategory.QbaseClass );
            }
         }
         else if( findLayer is Discipline discipline )
         {
            foreach( Category categoryInDiscipline in discipline.Categories )
            {
               foreach( ProductClass productClassInCategory in categoryInDiscipline.Classes )
               {
                  classList.Add( productClassInCategory.QbaseClass );
               }
            }
         }
         Cursor.Current = Cursors.WaitCursor;
         // Each class costs one database read while the wait cursor shows. A class number repeated
         // in classList adds its products again.
         foreach( uint qbaseClass in classList )
         {
            IEnumerable<Product> productsInClass = externalQbaseController.ReadLightProducts( qbaseClass ).ToList();
            databaseProducts.AddRange( productsInClass );
         }
         this.Products = new ObservableCollection<Product>( databaseProducts.Cast<Product>() );
         Cursor.Current = Cursors.Default;

      }
   }
}
