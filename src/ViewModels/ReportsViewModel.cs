/*
 * Reports view model that declares its own PropertyChanged event and raises it through a helper
 * that takes the property name.
 */
using System.ComponentModel;
using System.Windows.Threading;
using TellaRio.Services;

namespace TellaRio.ViewModels
{
    public  class ReportsViewModel : ViewModelBase, INotifyPropertyChanged
    {
        // implement INotifyPropertyChanged interface to raise PropertyChanged event
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// When no argument is passed, CallerMemberName fills in the calling member's name, so a
        /// property setter can call this without naming itself.
        /// </summary>
        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyname = "")
        {
            if (!string.IsNullOrEmpty(propertyname))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));

            }
        }

    }
}
