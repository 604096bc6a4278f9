/*
 * Holds the serial-port settings of a laser system: the port name, baud rate, a system signature
 * and an auto-connect flag. Only the auto-connect flag raises PropertyChanged.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace TellaRio.Model;

public class ConnectionModel
{
    public class ComportLasersystems : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// The port, baud rate and signature are plain auto-properties, so setting them raises no
        /// PropertyChanged event.
        /// </summary>
        public string? comport { get; set; }
        public int baudrate { get; set; }
        public string? SystemSignature { get; set; }
        private bool _autoConnectOnBoot {  get; set; }
        public bool autoConnectOnBoot {
            get
            {
                return _autoConnectOnBoot;
            }
            set
            {
                // Comparing first means that assigning the current value again raises no change
                // event.
                if (_autoConnectOnBoot != value)
                {
                    _autoConnectOnBoot = value;
                    OnPropertyChanged(nameof(autoConnectOnBoot));
                }
            }
        }
    }
}
