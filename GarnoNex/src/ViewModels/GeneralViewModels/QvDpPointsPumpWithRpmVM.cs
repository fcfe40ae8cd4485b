/*
 * Backs one editable row of flow, pressure drop and rpm values for a pump variant and validates
 * the rows as a set. Each setter writes into the wrapped QvDpPointsPumpExtension and, unless
 * checkPumpChanges has change checking disabled, runs the change check and the variant's button
 * refresh. The setter then raises PropertyChanged. The row listens to its own PropertyChanged and
 * queues ValidationHandler on the UI dispatcher. That handler checks this row for zero and
 * negative values, checks all rows in PumpVariantVM for duplicate flow/rpm pairs and for fewer
 * than three complete rows, and then folds the results into each row's IndependentRowError and the
 * variant's error flag.
 */
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Threading;

namespace GarnoNex.ViewModels.GeneralViewModels
{
   public class QvDpPointsPumpWithRpmVM : BaseVM, IDataGridValidator
   {
      /// <summary>
      /// These three error strings are plain auto-properties. ValidationHandler joins them into
      /// IndependentRowError, which is the one stored through SetPropertyValue.
      /// </summary>
      public string EqualFlowError { get; set; }
      public string MinimumValuePairError { get; set; }
      public string ZeroValueError { get; set; }
      public string IndependentRowError
      {
         get { return PropertyValue<string>( "IndependentRowError" ); }
         set { SetPropertyValue<string>( "IndependentRowError", value ); }
      }
      private MCDatabaseController.Models.OverridedMagiQpd.QvDpPointsPumpExtension qvDpPointsPumpExtension;
      public MCDatabaseController.Models.OverridedMagiQpd.QvDpPointsPumpExtension QvDpPointsPumpExtension
      {
         get { return qvDpPointsPumpExtension; }
         set { qvDpPointsPumpExtension = value; }
      }
      private CheckPumpChanges checkPumpChanges;
      private VariantViewModels.PumpVariantVM pumpVariantVM;
      public VariantViewModels.PumpVariantVM PumpVariantVM
      {
         get { return pumpVariantVM; }
         set { pumpVariantVM = value; }
      }
      public string Flow
      {
         get
         {
            // Commas become periods here only for display. This setter stores the text as given,
            // while the PressureDrop and Rpm setters convert commas before storing.
            string flowValueForUi = qvDpPointsPumpExtension.Flow.Replace( ",", "." );
            return flowValueForUi;
         }
         set
         {
            this.qvDpPointsPumpExtension.Flow = value;
            // change checking should not be run when qvDpPointsPumpExcelExports are loaded and model has changed when loading
            if( !checkPumpChanges.IsDisableChangeChecking )
            {
               // The change check and the button refresh run before NotifyPropertyChanged. That
               // notification reaches ValidationEventHandler, which queues a full validation pass.
               checkPumpChanges.CheckQvDpRpmPointsChangesPump();
               PumpVariantVM.CheckIfQvDpWithRpmButtonsEnabled();
            }
            NotifyPropertyChanged( "Flow" );
         }
      }
      public string PressureDrop
      {
         get
         {
            string dpValueForUi = qvDpPointsPumpExtension.PressureDrop.Replace( ",", "." );
            return dpValueForUi;
         }
         set
         {
            this.qvDpPointsPumpExtension.PressureDrop = value.Replace( ",", "." );
            if( !checkPumpChanges.IsDisableChangeChecking )
            {
               checkPumpChanges.CheckQvDpRpmPointsChangesPump();
               PumpVariantVM.CheckIfQvDpWithRpmButtonsEnabled();
            }
            NotifyPropertyChanged( "PressureDrop" );
         }
      }
      public string Rpm
      {
         get
         {
            string rpmValueForUi = qvDpPointsPumpExtension.RevolutionsPerMinute.Replace( ",", "." );
            return rpmValueForUi;
         }
         set
         {
            this.qvDpPointsPumpExtension.RevolutionsPerMinute = value.Replace( ",", "." );
            if( !checkPumpChanges.IsDisableChangeChecking )
            {
               checkPumpChanges.CheckQvDpRpmPointsChangesPump();
               PumpVariantVM.CheckIfQvDpWithRpmButtonsEnabled();
            }
            NotifyPropertyChanged( "Rpm" );
         }

      }
      public QvDpPointsPumpWithRpmVM( MCDatabaseController.Models.OverridedMagiQpd.QvDpPointsPumpExtension qvdpPointsPumpExtension, VariantViewModels.PumpVariantVM pumpVariantVM, CheckPumpChanges checkPumpChanges )
      {
         this.qvDpPointsPumpExtension = qvdpPointsPumpExtension;
         this.checkPumpChanges = checkPumpChanges;
         this.pumpVariantVM = pumpVariantVM;
         // Subscribing to its own PropertyChanged means that any property change on the row leads
         // to validation.
         this.PropertyChanged += ValidationEventHandler;
      }

      /// <summary>
      /// Returns an empty string when propertyName matches none of the three names. Zero messages
      /// are appended with +=, but a negative-value message replaces the whole result. For example,
      /// a PressureDrop of "0" together with a negative Rpm gives only the negative-value text.
      /// </summary>
      public string ValidateZero( string propertyName, QvDpPointsPumpWithRpmVM qvDpPointsPumpWithRpmVM )
      {
         string validationResult = string.Empty;
         if( propertyName.Equals( "PressureDrop" ) )
         {
            // An empty PressureDrop counts only while Flow has text, so a row with both empty
            // passes. The test is on the exact text "0", so "0.0" is not caught here.
            if( qvDpPointsPumpWithRpmVM.PressureDrop.Equals( "0" ) || (qvDpPointsPumpWithRpmVM.PressureDrop.Equals( string.Empty ) && !qvDpPointsPumpWithRpmVM.Flow.Equals( string.Empty )) )
            {
               validationResult+= App.LocalStr( "Tooltip_ValueForPressureCantBeZero" );
            }
            // The casts read the numeric fields of the same point. A value of -999 is left out of
            // the negative test.
            if( ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension).dP < 0 && !(((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension).dP == -999) )
            {
               validationResult = App.LocalStr( "Tooltip_Value_Negative" );
            }
            if( ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension).Rpm < 0 && !(((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension).Rpm == -999) )
            {
               validationResult = App.LocalStr( "Tooltip_Value_Negative" );
            }
         }
         if( propertyName.Equals( "Flow" ) )
         {
            if( qvDpPointsPumpWithRpmVM.Flow.Equals( "0" ) || (qvDpPointsPumpWithRpmVM.Flow.Equals( string.Empty ) && !qvDpPointsPumpWithRpmVM.PressureDrop.Equals( string.Empty )) )
            {
               validationResult += App.LocalStr( "Tooltip_ValueForFlowCantBeZero" );
            }
            if( ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension).Qv < 0 && !(((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension).Qv == -999) )
            {
               validationResult = App.LocalStr( "Tooltip_Value_Negative" );
            }
            if( ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension).Rpm < 0 && !(((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension).Rpm == -999) )
            {
               validationResult = App.LocalStr( "Tooltip_Value_Negative" );
            }
         }
         if( propertyName.Equals( "Rpm" ) )
         {
            // For "Rpm" the code applies the Flow zero test together with the Qv and Rpm negative
            // tests.
            if( qvDpPointsPumpWithRpmVM.Flow.Equals( "0" ) || (qvDpPointsPumpWithRpmVM.Flow.Equals( string.Empty ) && !qvDpPointsPumpWithRpmVM.PressureDrop.Equals( string.Empty )) )
            {
               validationResult += App.LocalStr( "Tooltip_ValueForFlowCantBeZero" );
            }
            if( ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension).Qv < 0 && !(((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension).Qv == -999) )
            {
               validationResult = App.LocalStr( "Tooltip_Value_Negative" );
            }
            if( ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension).Rpm < 0 && !(((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension).Rpm == -999) )
            {
               validationResult = App.LocalStr( "Tooltip_Value_Negative" );
            }
         }
         return validationResult;
      }

      /// <summary>
      /// Sets EqualFlowError on each row that is not empty by comparing it with every other row in
      /// PumpVariantVM. Rows whose Qv, dP and Rpm are all -999 are skipped and keep the value they
      /// already had, which ValidationHandler clears beforehand.
      /// </summary>
      public void ValidateForEqualFlow()
      {
         // Check that no 2 Qv or DP values are equal
         foreach( QvDpPointsPumpWithRpmVM qvDpPointsPumpWithRpmVM in PumpVariantVM.QvDpPointsPumpWithRpmVMs )
         {
            if( ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.qvDpPointsPumpExtension).Qv == -999 &&
                ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.qvDpPointsPumpExtension).dP == -999 &&
                ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.qvDpPointsPumpExtension).Rpm == -999 )
            {
               // Row is empty, no need to check
               continue;
            }
            else
            {
               string tempError = string.Empty;

               string flow = qvDpPointsPumpWithRpmVM.Flow;
               string rpm = qvDpPointsPumpWithRpmVM.Rpm;
               foreach( QvDpPointsPumpWithRpmVM qvDpPointsPumpWithRpmVMToCompare in PumpVariantVM.QvDpPointsPumpWithRpmVMs )
               {
                  if( !qvDpPointsPumpWithRpmVMToCompare.Equals( qvDpPointsPumpWithRpmVM ) )
                  {
                     // A row with an empty Flow is never flagged as a duplicate.
                     if( flow != string.Empty )
                     {
                        // Flow and Rpm are compared as text, so both must match exactly. Rows
                        // 10/1500 and 10/1500 are both flagged, but 10/1500 and 10/1800 are not,
                        // and "10" against "10.0" is no match. The message is set once however
                        // many rows match.
                        if( qvDpPointsPumpWithRpmVMToCompare.Flow.Equals( flow ) && qvDpPointsPumpWithRpmVMToCompare.Rpm.Equals( rpm ) )
                        {
                           if( tempError.Equals( string.Empty ) )
                           {
                              tempError = App.LocalStr( "Tooltip_TwoEqualFlowValuesAreNotAllowed" );
                           }
                        }
                     }

                  }
               }
               qvDpPointsPumpWithRpmVM.EqualFlowError = tempError;
            }
         }
      }

      /// <summary>
      /// Each non-empty row recounts the complete rows across the whole list, so all non-empty rows
      /// get the same result. A row counts as complete when Flow, PressureDrop and Rpm all parse as
      /// float after commas become periods.
      /// </summary>
      public void ValidateForMinimumValuePairs()
      {
         // Check that there are at least three value pairs
         foreach( QvDpPointsPumpWithRpmVM qvDpPointsPumpWithRpmVM in PumpVariantVM.QvDpPointsPumpWithRpmVMs )
         {
            if( ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.qvDpPointsPumpExtension).Qv == -999 &&
                ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.qvDpPointsPumpExtension).dP == -999 &&
                ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVM.qvDpPointsPumpExtension).Rpm == -999 )
            {
               // Row is empty, no need to check
               continue;
            }
            else
            {
               int rowCount = 0;
               // Go through all values
               foreach( QvDpPointsPumpWithRpmVM qvDpPointsPumpWithRpmVMToCalculate in PumpVariantVM.QvDpPointsPumpWithRpmVMs )
               {
                  if( ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVMToCalculate.qvDpPointsPumpExtension).Qv == -999 &&
                      ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVMToCalculate.qvDpPointsPumpExtension).dP == -999 &&
                      ((MCDatabaseController.Models.OverridedMagiQpd.CQvDpPointsPump)qvDpPointsPumpWithRpmVMToCalculate.qvDpPointsPumpExtension).Rpm == -999 )
                  {
                     // Row is empty, no need to check
                     continue;
                  }
                  else
                  {
                     bool isFlowOk = false;
                     bool isPressureDropOk = false;
                     bool isRpmOk = false;

                     float flowValue;
                     if( float.TryParse( qvDpPointsPumpWithRpmVMToCalculate.Flow.Replace( ",", "." ), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out flowValue ) )
                     {
                        isFlowOk = true;
                     }

                     float dpValue;
                     if( float.TryParse( qvDpPointsPumpWithRpmVMToCalculate.PressureDrop.Replace( ",", "." ), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out dpValue ) )
                     {
                        isPressureDropOk = true;
                     }

                     float rpmValue;
                     if( float.TryParse( qvDpPointsPumpWithRpmVMToCalculate.Rpm.Replace(",", "." ), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out rpmValue ) )
                     {
                        isRpmOk = true;
                     }

                     if( isFlowOk && isPressureDropOk && isRpmOk )
                     {
                        rowCount++;
                     }
                  }
               }
               // For example, two complete rows plus one row with an empty Rpm give rowCount 2, so
               // every non-empty row gets the message. The field is only ever set here, never
               // cleared, so ValidationHandler empties it first.
               if( rowCount < 3 )
               {
                  string tempError = App.LocalStr( "Tooltip_AtLeastThreeValuePairsNeeded" );
                  qvDpPointsPumpWithRpmVM.MinimumValuePairError = tempError;
               }
            }
         }
      }

      /// <summary>
      /// Does nothing unless PumpVariantVM allows validation. The order matters. The error fields
      /// of all rows are cleared, the checks fill them, each row's parts are joined into
      /// IndependentRowError, and the variant flag and summary are then set from those joined
      /// strings.
      /// </summary>
      public void ValidationHandler()
      {
         if( PumpVariantVM.IsValidationAllowed )
         {
            // Clean Error columns
            foreach( QvDpPointsPumpWithRpmVM q in PumpVariantVM.QvDpPointsPumpWithRpmVMs )
            {
               q.EqualFlowError = string.Empty;
               q.MinimumValuePairError = string.Empty;
            }
            // ZeroValueError is recomputed for this row only, and other rows keep the result of
            // their own last pass. The equal-flow and minimum-pair checks cover every row.
            ValidateQvDp();
            foreach( QvDpPointsPumpWithRpmVM q in PumpVariantVM.QvDpPointsPumpWithRpmVMs )
            {
               string rowError = string.Empty;
               MCCommonUtils.JoinStringsWithCR( ref rowError, q.EqualFlowError );
               MCCommonUtils.JoinStringsWithCR( ref rowError, q.MinimumValuePairError );
               MCCommonUtils.JoinStringsWithCR( ref rowError, q.ZeroValueError );
               q.IndependentRowError = rowError;
            }
            // The flag is reset and then set true at the first row with a non-empty
            // IndependentRowError, so it reflects the whole list.
            this.PumpVariantVM.IsQvdpValidationErrors = false;
            foreach( QvDpPointsPumpWithRpmVM q in PumpVariantVM.QvDpPointsPumpWithRpmVMs )
            {
               if( q.IndependentRowError != null && !q.IndependentRowError.Equals( string.Empty ) )
               {
                  this.PumpVariantVM.IsQvdpValidationErrors = true;
                  break;
               }
            }
            PumpVariantVM.CheckSummaryValidationErrors();
         }

      }
      private void ValidationEventHandler( object sender, PropertyChangedEventArgs e )
      {
         // IndependentRowError is left out because ValidationHandler writes it on every row.
         // Reacting to those writes would queue validation again.
         if( !e.PropertyName.Equals( "IndependentRowError" ) )
         {
            // BeginInvoke at ApplicationIdle puts the pass off until the UI is idle instead of
            // running it inside the property setter.
            pumpVariantVM.MainVM.MainV.Dispatcher.BeginInvoke( new Action( ValidationHandler ), DispatcherPriority.ApplicationIdle );
         }
      }
      /// <summary>
      /// Runs the zero check for all three columns whatever property changed, then runs the two
      /// list-wide checks.
      /// </summary>
      private void ValidateQvDp()
      {
         string errorFlow = ValidateZero( "Flow", this );
         string errorPressureDrop = ValidateZero( "PressureDrop", this );
         string errorRpm = ValidateZero( "Rpm", this );
         string zeroValueError = string.Empty;
         MCCommonUtils.JoinStringsWithCR( ref zeroValueError, errorFlow );
         MCCommonUtils.JoinStringsWithCR( ref zeroValueError, errorPressureDrop );
         MCCommonUtils.JoinStringsWithCR( ref zeroValueError, errorRpm );
         ZeroValueError = zeroValueError;
         ValidateForEqualFlow();
         ValidateForMinimumValuePairs();
      }
   }
}
