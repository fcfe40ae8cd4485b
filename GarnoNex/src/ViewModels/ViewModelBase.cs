/*
 * Base view model that raises PropertyChanged so WPF bindings refresh.
 */
namespace GarnoNex.ViewModels
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raises the event on every call, even when the value is unchanged; the compiler fills in
        /// the calling property's name.
        /// </summary>
        protected void SetAndRaise<T>(ref T field, T value, [CallerMemberName] string caller = "")
        {
            field = value;
            this.NotifyPropertyChanged(this, caller);
        }

        protected void NotifyPropertyChanged(object sender, string caller)
        {
            this.PropertyChanged?.Invoke(sender, new PropertyChangedEventArgs(caller));
        }
    }
}
