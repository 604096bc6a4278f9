/*
 * Gives the alarms view access to the application-wide system status; the SystemStatus property
 * fetches the singleton on every read, and the constructor does nothing.
 */
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using System.ComponentModel;
using System.IO.Ports;

namespace TellaRio.ViewModels
{
    public class AlarmsViewModel : ViewModelBase, INotifyPropertyChanged
    {

        public SystemStatus systemstatus;

        public SystemStatus SystemStatus
        {
            get
            {
                return (SingletonSystemStatus.GetSystemStatusInstance());
            }
        }

        public AlarmsViewModel()
        {
        }

    }
}
