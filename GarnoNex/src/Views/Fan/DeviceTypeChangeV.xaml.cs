/*
 * Confirmation dialog: captions come from localized strings, the left mouse button drags the
 * window, and the OK or Cancel choice is returned to the caller through DialogResult.
 */
using System.Windows;
using System.Windows.Input;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.Fan;

/// <summary>
/// Interaction logic for DeviceTypeChangeV.xaml
/// </summary>
public partial class DeviceTypeChangeV
{
    public DeviceTypeChangeV()
    {
        InitializeComponent();
        ConfirmBlock.Text = App.LocalStr("Message_ChangeFanDeviceType");
        CancelButton.Content = App.LocalStr("Message_Cancel");
        OkButton.Content = App.LocalStr("Message_OK");
        CopyCheckBox.Content = App.LocalStr("CopyFanData");
    }

    private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        DragMove();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        // Setting DialogResult only works when the window was opened with ShowDialog; otherwise
        // WPF throws.
        DialogResult = false;
        Close();
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }
}
