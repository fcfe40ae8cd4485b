using System;
using System.Collections.ObjectModel;

namespace GarnoNex.ViewModels.ProductViewModels
{
    /// <summary>
    /// View model for selection group for cable tray subtype radio buttons
    /// </summary>
    public class CableTrayTypeSelectionVM : ViewModelBase
    {
        /// <summary>
        /// Creates a new instance of radio button selection view model for cable tray subtypes based on the given parameters
        /// </summary>
        /// <param name="initialValue">The initially selected subtype</param>
        /// <param name="valueChangedCallback">Value changed callback that is used if the value is changed in a leaf item.</param>
        public CableTrayTypeSelectionVM(short? initialValue, Action<short> valueChangedCallback)
        {
            // Items are created before the callback is stored, so construction never reports a
            // change to the caller.
            InitSubTypes(initialValue);
            _valueChangedCallback = valueChangedCallback;
        }

        /// <summary>
        /// Collection of view models of all the selectable items
        /// </summary>
        public ObservableCollection<CableTrayTypeSelectionItem> Items { get; set; } = new ObservableCollection<CableTrayTypeSelectionItem>();

        /// <summary>
        /// Initializes the internal subtype collection
        /// </summary>
        /// <param name="initialValue"></param>
        private void InitSubTypes(short? initialValue)
        {
            // The item is selected only when initialValue equals its value; null or any value
            // other than 1 or 3 leaves both unselected.
            Items.Add(new CableTrayTypeSelectionItem(SubTypeChanged, (short)1, "Ladder", (short?)1 == initialValue, true));
            Items.Add(new CableTrayTypeSelectionItem(SubTypeChanged, (short)3, "Channel/Tray/Track", (short?)3 == initialValue, true));
        }

        /// <summary>
        /// Radio button selection in subtype collection
        /// </summary>
        /// <param name="newValue">New value that was selected</param>
        private void SubTypeChanged(short newValue)
        {
            // Setting IsSelected on the items can call back into this method; the flag stops that
            // re-entry from looping and reporting the change more than once.
            if (_isUpdatingValues)
                return;

            _isUpdatingValues = true;
            foreach (var item in Items)
            {
                // Keeps exactly one item selected: the one matching newValue, with all others
                // cleared.
                item.IsSelected = newValue == item.Value;
            }
            // The caller is notified once per user selection, after all items show the new state.
            _valueChangedCallback.Invoke(newValue);
            // If the callback throws, this reset is skipped and every later selection is ignored.
            _isUpdatingValues = false;
        }

        /// <summary>
        /// The callback that is always called if the value of leaf elements have changed
        /// </summary>
        private Action<short> _valueChangedCallback;

        /// <summary>
        /// Used to prevent any dependent callbacks if the values are changed programmatically
        /// </summary>
        private bool _isUpdatingValues;
    }

    /// <summary>
    /// View model for a single cable tray sub type selection item
    /// </summary>
    /// <seealso cref="MagiCreate.ViewModels.RadioButtonItemVMBase" />
    public class CableTrayTypeSelectionItem : RadioButtonItemVMBase<short>
    {
        /// <summary>
        /// Creates a new instance of radio button item view model for cable tray subtype selection.
        /// </summary>
        /// <param name="valueSetCallBack">Value setting callback</param>
        /// <param name="value">Value of this radio button</param>
        /// <param name="text">Visible text associated with the value of this radio button</param>
        /// <param name="isSelected">Is raido button selected</param>
        /// <param name="isEnabled">Is radio button enabled</param>
        public CableTrayTypeSelectionItem(Action<short> valueSetCallBack, short value, string text, bool isSelected, bool isEnabled)
            : base(valueSetCallBack, value, text, isSelected, isEnabled)
        {
        }

        /// <summary>
        /// Must stay in step with the two values created in InitSubTypes.
        /// </summary>
        public override short[] AllowedValues => new short[] { 1, 3 };
    }
}
