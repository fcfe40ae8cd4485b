/*
 * Exposes one flow/pressure-drop point of the current variant as two text properties for editing.
 * The getters format the stored floats, and an empty point shows as empty text. The setters parse
 * the text with the invariant culture. On the first valid value, a setter creates the point and
 * appends it to the variant's "QvDpPoints" attribute array before storing the number and running
 * checkChanges.CheckAttributeChanges.
 */
using GarnoNex.Models;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
   public class QvDpPointsVM : BaseVM
   {
      private MCDatabaseController.Models.OverridedMagiQpd.QvDpPoints qvDpPoints;
      private CheckChanges checkChanges;

      /// <summary>
      /// cQvDpPoints is optional. When it is null, the view model starts empty and creates a point
      /// only when a value is first entered.
      /// </summary>
      public QvDpPointsVM( CheckChanges checkChanges, MCDatabaseController.Models.OverridedMagiQpd.QvDpPoints cQvDpPoints = null )
      {
         this.checkChanges = checkChanges;
         if( cQvDpPoints != null )
         {
            qvDpPoints = cQvDpPoints;
         }
      }
      public string Dp
      {
         get
         {
            string dpValueForUi = string.Empty;
            if( qvDpPoints != null )
            {

               // "0.###" keeps up to three decimals and drops trailing zeros, so 12.34567 shows as
               // "12.346" and 2.5 as "2.5". A decimal comma from the current culture is then
               // turned into a period.
               dpValueForUi = string.Format( "{0:0.###}", ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPoints)qvDpPoints).Dp ).Replace( ",", "." );
            }
            return dpValueForUi;
         }
         set
         {
            float dpValue;
            // Commas become periods before parsing with the invariant culture, so "1,5" and "1.5"
            // both store 1.5. Text that does not parse changes nothing and creates no point.
            if( float.TryParse( value.Replace( ",", "." ), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out dpValue ) )
            {
               if( qvDpPoints == null )
               {
                  // qvDpPointsExcelExport null -> make new qvDpPointsExcelExport and add it to variant
                  qvDpPoints = new MCDatabaseController.Models.OverridedMagiQpd.QvDpPoints();
                  // The new point is added to the variant before its value is assigned on the next
                  // line.
                  AddQvDpPoints( qvDpPoints );
               }
               ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPoints)qvDpPoints).Dp = dpValue;
               checkChanges.CheckAttributeChanges();
            }
            // Both properties are notified even when parsing fails, so the grid reads the stored
            // values again and drops the rejected text. Creating a point also changes what both
            // getters return.
            NotifyPropertyChanged( "Dp" );
            NotifyPropertyChanged( "Qv" );
         }
      }
      public string Qv
      {
         get
         {
            string qvValueForUi = string.Empty;
            if( qvDpPoints != null )
            {
               qvValueForUi = string.Format( "{0:0.###}", ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPoints)qvDpPoints).Qv ).Replace( ",", "." );
            }
            return qvValueForUi;
         }
         set
         {
            float qvValue;
            if( float.TryParse( value.Replace(",", "."), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out qvValue ) )
            {
               if( qvDpPoints == null )
               {
                  // qvDpPointsExcelExport null -> make new qvDpPointsExcelExport and add it to variant
                  qvDpPoints = new MCDatabaseController.Models.OverridedMagiQpd.QvDpPoints();
                  AddQvDpPoints( qvDpPoints );
               }
               ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPoints)qvDpPoints).Qv = qvValue;
               checkChanges.CheckAttributeChanges();
            }
            NotifyPropertyChanged( "Dp" );
            NotifyPropertyChanged( "Qv" );
         }
      }

      /// <summary>
      /// Called when new qvDpPointsExcelExport is made. Adds qvDpPoints to qvDpPointsExcelExports list and changes QvDpPointsExcelExports on Variant.
      /// </summary>
      private void AddQvDpPoints( MCDatabaseController.Models.OverridedMagiQpd.QvDpPoints qvDpPoints )
      {
         List<object> qvDpPointsList = new List<object>();
         // If the attribute holds no value yet, the list starts empty and the new point becomes
         // the only element of the array.
         if( checkChanges.MainVM.CurrentProductVM.CurrentVariantVM.Variant.Attributes["QvDpPoints"].IsValueSet )
         {
            // Load old values
            qvDpPointsList = checkChanges.MainVM.CurrentProductVM.CurrentVariantVM.AttributeVMs["QvDpPoints"].GetValue<object[]>().ToList();
         }
         qvDpPointsList.Add( qvDpPoints );
         // Set the new array to QvDpPointsExcelExports
         checkChanges.MainVM.CurrentProductVM.CurrentVariantVM.AttributeVMs["QvDpPoints"].SetValue<object[]>( qvDpPointsList.ToArray(), false );
      }
      public MCDatabaseController.Models.OverridedMagiQpd.QvDpPoints GetQvDPValue()
      {
         return qvDpPoints;
      }
      /// <summary>
      /// Stays true until the constructor receives a point or a setter parses a value.
      /// </summary>
      public bool IsValueNull => qvDpPoints == null;
   }
}
