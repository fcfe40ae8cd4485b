/*
 * A combo box that waits for a pause in typing, raises PatternChanged with the current text, and
 * rebinds its items to whatever the handler returns. PreviewKeyDown on the inner text box sets a
 * flag, and TextChanged restarts the timer only while that flag is set, so text changes made from
 * code never start a search. When the timer fires on a worker thread, it clears the flag and stops
 * itself. It then queues the rest to the dispatcher at idle priority, where it opens the
 * drop-down, raises the event and applies the result. Picking an item stops any pending search and
 * hands the product to the data context.
 */
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GarnoNex.Utils.Models;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;
using Timer = System.Timers.Timer;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// AutoCompleteV.xaml 的交互逻辑
    /// </summary>
    public partial class AutoCompleteV : ComboBox
    {
        //1000ms = 1second delay
        private const int DEFAULT_DELAY = 500;
        /// <summary>
        /// Restarted on each keystroke-driven text change, so it only elapses once typing has
        /// paused for the delay. Its interval is read from Delay once in the constructor, so
        /// setting Delay afterwards does not change it.
        /// </summary>
        private readonly Timer intervalTimer;
        /// <summary>
        /// True between a key press and the next timer tick; it lets TextChanged tell typing apart
        /// from text set in code.
        /// </summary>
        private bool isKeyEvent;

        public AutoCompleteV()
        {
            InitializeComponent();
            intervalTimer = new Timer(this.Delay) { AutoReset = true };
            intervalTimer.Elapsed += IntervalTimerElapsed;

            // The first tick after construction only clears this flag, so the drop-down is not
            // opened before the user has typed.
            IsAtStart = true;
            ResetTimer();
        }
        [DefaultValue(DEFAULT_DELAY)]
        public int Delay { get; set; } = DEFAULT_DELAY;
        public event AutoCompleteHandler PatternChanged;
        public bool TypeAhead { get; set; }
        public bool IsAtStart { get; set; }

        public string SelectedText
        {
            get
            {
                // Reads the property named by DisplayMemberPath from the item by reflection; the
                // result is null when the item's type has no such public property.
                if (this.SelectedIndex == -1) return string.Empty;
                return this.SelectedItem.GetType().GetProperty(this.DisplayMemberPath)?.GetValue(this.SelectedItem).ToString();
            }
        }

        /// <summary>
        /// Looked up from the template on every access, so it is null until the template is
        /// applied.
        /// </summary>
        protected TextBox EditableTextBox => GetTemplateChild("PART_EditableTextBox") as TextBox;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Without the template part no handlers are attached, and the timer is never restarted
            // after its first run.
            if (EditableTextBox == null) return;
            EditableTextBox.PreviewKeyDown += EditableTextBox_PreviewKeyDown;
            EditableTextBox.TextChanged += EditableTextBox_TextChanged;
        }

        protected void ResetTimer()
        {
            intervalTimer.Stop();
            intervalTimer.Start();
        }

        private void IntervalTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Clearing the flag here means the Text assignment below does not restart the timer
            // and cause a second search.
            isKeyEvent = false;
            intervalTimer.Stop();
            Dispatcher.BeginInvoke(new
                    System.Action(
                    () =>
                    {
                        if (IsAtStart)
                        {
                            IsAtStart = false;
                        }
                        else
                        {
                            this.IsDropDownOpen = true;
                        }
                        if (PatternChanged != null)
                        {
                            var eventArgs = new AutoCompleteArgs(this.Text);
                            PatternChanged(this, eventArgs);
                            // A handler that sets CancelBinding leaves both the items and the text
                            // as they were.
                            if (!eventArgs.CancelBinding)
                            {
                                this.ItemsSource = eventArgs.DataSource;
                                // Without type-ahead, the text is replaced by the handler's
                                // pattern and the caret is moved to its end so typing continues
                                // there.
                                if (!this.TypeAhead)
                                {
                                    this.Text = eventArgs.Pattern;
                                    EditableTextBox.CaretIndex = eventArgs.Pattern.Length;
                                }
                            }
                        }
                    }), DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Stopping the timer keeps a pending search from reopening the list after a pick. This
        /// throws if the DataContext is not a GroupingDialogVM or the item is not a Product. A null
        /// selection, such as after ItemsSource is replaced, leaves the view model unchanged.
        /// </summary>
        private void AutoCompleteV_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            intervalTimer.Stop();
            GroupingDialogVM groupingDialogVm = (GroupingDialogVM) DataContext;
            ComboBox  comboBox =  (ComboBox) sender;
            Product  selectedProduct = (Product) comboBox.SelectedItem;
            if (selectedProduct != null)
            {
                groupingDialogVm.SelectedProduct = selectedProduct;
            }
        }

        private void EditableTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            isKeyEvent = true;
        }
        private void EditableTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isKeyEvent)
            {
                ResetTimer();
            }
        }
        public delegate void AutoCompleteHandler(object sender, AutoCompleteArgs args);
    }
}
