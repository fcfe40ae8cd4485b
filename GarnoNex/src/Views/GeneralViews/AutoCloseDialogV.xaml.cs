/*
 * A message window with a single centred OK button that closes itself after a given number of
 * milliseconds through a WinForms timer unless the user dismisses it first; OK sets the dialog
 * result to true, and the window can be dragged with the mouse.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Timer = System.Windows.Forms.Timer;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for AutoCloseDialogV.xaml
    /// </summary>
    public partial class AutoCloseDialogV : Window
    {
        #region Constructors

        #region AutoCloseDialogV

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message which should be displayed before the window automatically closes itself.</param>
        /// <param name="waitTime">The number of milliseconds the window should exist before it closes itself</param>
        public AutoCloseDialogV(string message, int waitTime)
        {
            InitializeComponent();
            OkButton.Focus();
            CancelButton.IsEnabled = true;
            ConfirmBlock.Text = message;
            CancelButton.IsEnabled = false;
            OkButton.Content = App.LocalStr("Message_OK");
            CancelButton.Visibility = Visibility.Collapsed;
            OkButton.HorizontalAlignment = HorizontalAlignment.Center;
            // With the cancel button collapsed, the OK button spans both grid columns so its
            // centre alignment is relative to the whole row.
            OkButton.SetValue(Grid.ColumnSpanProperty, 2);
            // The WinForms timer raises Tick on the UI thread, so Close can be called directly;
            // waitTime must be at least 1 because the Interval setter rejects smaller values.
            Timer autoCloseTimer = new Timer { Interval = waitTime, Enabled = true };
            autoCloseTimer.Tick += AutoCloseTimerTick;
        }

        #endregion AutoCloseDialogV

        #endregion Constructors

        #region Events

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void AutoCloseTimerTick(object sender, EventArgs e)
        {
            Close();
        }

        #endregion Events
    }
}
