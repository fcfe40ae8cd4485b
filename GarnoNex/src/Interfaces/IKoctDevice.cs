/*
 * Declares a settable observable collection of KoctVM rows for views to bind.
 */
using System.Collections.ObjectModel;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Interfaces
{
    public interface IKoctDevice
    {
        ObservableCollection<KoctVM> KoctVMs { get; set; }
    }
}
