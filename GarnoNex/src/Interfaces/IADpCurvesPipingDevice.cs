/*
 * Declares what a piping view model with per-variant ADp curve rows must offer: the bound rows and
 * selected row, the source list, a diameter and two validation-error flags. It also requires hooks
 * to rebuild the rows, refresh button states, recheck summary errors and prepare for saving.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;

namespace GarnoNex.Interfaces
{
    public interface IADpCurvesPipingDevice
    {
        ObservableCollection<ADpCurvesPipingVM> ADpCurvesPipingVMs { get; set; }
        bool IsADpCurvesValidationErrors { get; set; }
        bool IsHnDeviceDimDataValidationErrors { get; set; }
        List<ADpCurvesPiping> VariantADpCurvesPipingList { get; set; }
        double Diameter { get; }
        ADpCurvesPipingVM SelectedADpCurvesRow { get; set; }

        void SetVariantViewModels();
        void CheckIfADpCurvesButtonsEnabled();
        void CheckSummaryValidationErrors();
        void UpdateBeforeSave();
    }
}
