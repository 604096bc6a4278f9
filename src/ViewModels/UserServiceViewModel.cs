/*
 * Builds three parameter grids once, at construction, and then keeps their rows current from query
 * replies. A reply reaches UpdateUserServiceCMD through the Subscriber2 handler. There it is cut
 * to its leading number by CutUnit and parsed to a float, and its exact request text picks the one
 * row it goes to. Only the collection update is marshalled to the UI thread. Dispose undoes both
 * the Acquire on the shared edit buffer and the handler registration made in the constructor, so
 * each instance must be disposed once when its view goes away.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TellaRio.Commands;
using TellaRio.Helper;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.Service;
using static TellaRio.Model.Common.DataStructures;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// View model of the user-service settings on the maintenance page: calibration, hour counters
    /// and temperatures. The maintenance view model sends the queries tagged USER_SERVICE_VM and
    /// their replies update the grids here; grid edits go through BufferedCommandHelper. The
    /// access-level dialog is opened by the view.
    /// </summary>
    public class UserServiceViewModel : ViewModelBase
    {
        private IMediator _mediator;
        private Subscriber2 subscriber2;
        /// <summary>
        /// One service instance both builds the collections and writes the replies into them, so
        /// the rows it updates are the ones the grids hold.
        /// </summary>
        private ConfigLaserParameterService laserParameterService = new ConfigLaserParameterService();

        public event EventHandler<bool> OpenAccessModeDialog;
        public ICommand OpenDialogCommand { get; set; }

        /// <summary>
        /// Acquired in the constructor and released in Dispose, so every instance must be disposed
        /// once to keep the acquire and release calls balanced.
        /// </summary>
        public SendDelayedCommandHelper BufferedCommandHelper { get; set; }
        public SystemStatus SystemStatus => SingletonSystemStatus.GetSystemStatusInstance();

        public ObservableCollection<ConfigLaserParameterDataItem> CalibrationParameterItems { get; set; }
        public ObservableCollection<ConfigLaserParameterDataItem> SystemHourCounterParameterItems { get; set; }
        public ObservableCollection<ConfigLaserParameterDataItem> SystemTemperaturesParameterItems { get; set; }

        public UserServiceViewModel()
        {
            BufferedCommandHelper = new SendDelayedCommandHelper();
            BufferedCommandHelper.Acquire();

            // These are plain auto-properties that raise no change notification. They are filled
            // here, before the view can bind to them, and are never replaced afterwards. Replies
            // change the rows in place.
            CalibrationParameterItems = laserParameterService.GetCalibrationParameterItems();
            SystemTemperaturesParameterItems = laserParameterService.GetSystemTemperaturesParameterItems();
            try
            {
                // The hour-counter set is chosen by the laser class read at this moment. A later
                // change of class does not rebuild the set.
                SystemHourCounterParameterItems = laserParameterService.GetSystemHourCounterParameterItems(SystemStatus.GetLaserClass());
            }
            catch (ArgumentOutOfRangeException)
            {
                // The service lists hour counters only for some classes (not EONE or HP); the
                // others get an empty grid.
                SystemHourCounterParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>();
            }

            _mediator = SingeltonMediator.GetMediator();
            // The handler stays attached until Dispose, so replies keep updating rows for as long
            // as the instance lives.
            subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.USER_SERVICE_VM);
            subscriber2.CMD_Response += UpdateUserServiceCMD;

            OpenDialogCommand = new RelayCommand(o =>
            {
                // The argument is always true. The view that handles the event opens the dialog.
                OpenAccessModeDialog?.Invoke(this, true);
            });
        }

        /// <summary>
        /// The external measurement is entered here, not sent to the laser; the row keeps it.
        /// </summary>
        public void OnValueChanged(ConfigLaserParameterDataItem item, double value)
        {
            // The grid supplies a double and the service takes a float, so the value is narrowed.
            // For example, 0.1 is stored as the nearest float, 0.100000001.
            laserParameterService.UpdateCollectionValue(CalibrationParameterItems, item.Name, (float)value);
        }

        /// <summary>
        /// Keeps the leading digits and dots, so "23.5C" gives "23.5".
        /// </summary>
        private string CutUnit(string response)
        {
            // The loop stops at the first character that is neither a digit nor a dot, so signs,
            // spaces and exponents also end the number. A reply that does not start with a digit
            // or dot gives an empty string.
            for (int i = 0; i < response.Length; i++)
            {
                if (!Char.IsDigit(response[i]) && response[i] != '.')
                {
                    response = response.Substring(0, i);
                    break;
                }
            }
            return response;
        }

        /// <summary>
        /// A set point reply becomes the row's value, the measured temperature its read value.
        /// Replies without a row here (parameter sets, identity, calibration factors, fan mode,
        /// IR noise) are not shown.
        /// </summary>
        private void UpdateUserServiceCMD(object sender, ResponseDetails e)
        {
            float value = 0f;
            // The TryParse result is ignored. When parsing fails, value is 0 and the switch below
            // still writes 0 to the matching row.
            float.TryParse(CutUnit(e.ResponseCMD), out value);
            // Parsing runs on the thread that delivered the reply. Only the row update is queued
            // to the UI thread, and it uses the value captured here.
            DispatcherHelper.ExecuteOnUIThread(() =>
            {
                // Matching uses the exact, case-sensitive request text. A request that matches no
                // case changes nothing.
                switch (e.RequestCMD)
                {
                    case "READ:DIOD1:HOUR?":
                        laserParameterService.UpdateCollectionActualValue(SystemHourCounterParameterItems, SystemHourParameter.DiodeHours, value);
                        break;
                    case "READ:SYST:HOUR?":
                        laserParameterService.UpdateCollectionActualValue(SystemHourCounterParameterItems, SystemHourParameter.SystemHours, value);
                        break;
                    case "READ:PSUPPLY:HOUR?":
                        laserParameterService.UpdateCollectionActualValue(SystemHourCounterParameterItems, SystemHourParameter.PowerSupplyOnTime, value);
                        break;
                    case "READ:QSW:CNTS?":
                        laserParameterService.UpdateCollectionActualValue(SystemHourCounterParameterItems, SystemHourParameter.PulseCounter, value);
                        break;
                    case "POW:REFVOLT:CNTS?":
                        laserParameterService.UpdateCollectionActualValue(SystemHourCounterParameterItems, SystemCharParameter.UVPDGain, value);
                        break;
                    // Each temperature row takes two replies, a set point from the CONT, DIOD1 or
                    // FANCONT query and a measurement from the READ query. The row is complete
                    // only after both have arrived.
                    case "CONT:SHG:TEMP?":
                        laserParameterService.UpdateCollectionActualValue(SystemTemperaturesParameterItems, SystemTemperatureParameter.SHG, value);
                        break;
                    case "READ:SHG:TEMP?":
                        laserParameterService.UpdateCollectionReadActualValue(SystemTemperaturesParameterItems, SystemTemperatureParameter.SHG, value);
                        break;
                    case "CONT:THG:TEMP?":
                        laserParameterService.UpdateCollectionActualValue(SystemTemperaturesParameterItems, SystemTemperatureParameter.THG, value);
                        break;
                    case "READ:THG:TEMP?":
                        laserParameterService.UpdateCollectionReadActualValue(SystemTemperaturesParameterItems, SystemTemperatureParameter.THG, value);
                        break;
                    case "DIOD1:TEMP?":
                        laserParameterService.UpdateCollectionActualValue(SystemTemperaturesParameterItems, SystemTemperatureParameter.Diode, value);
                        break;
                    case "READ:DIOD1:TEMP?":
                        laserParameterService.UpdateCollectionReadActualValue(SystemTemperaturesParameterItems, SystemTemperatureParameter.Diode, value);
                        break;
                    case "HEAD:FANCONT:TEMP?":
                        laserParameterService.UpdateCollectionActualValue(SystemTemperaturesParameterItems, SystemTemperatureParameter.Housing, value);
                        break;
                    case "READ:HEAD:BAS:TEMP?":
                        laserParameterService.UpdateCollectionReadActualValue(SystemTemperaturesParameterItems, SystemTemperatureParameter.Housing, value);
                        break;
                    case "READ:POW:UV:NOISE?":
                        laserParameterService.UpdateCollectionActualValue(CalibrationParameterItems, CalibrationParameter.Noise1Sigma, value);
                        break;
                    case "PENER:REFVOLT:CNTS?":
                        laserParameterService.UpdateCollectionActualValue(CalibrationParameterItems, CalibrationParameter.SetCalibrationReferenceVoltage, value);
                        break;
                }
            });
        }

        /// <summary>
        /// Detaches the reply handler and gives up the shared edit buffer. Call at most once.
        /// </summary>
        public void Dispose()
        {
            // The handler is detached before the buffer is released, so no new reply reaches the
            // rows after teardown starts. The field is then nulled, which makes a second call
            // fail.
            subscriber2.CMD_Response -= UpdateUserServiceCMD;
            subscriber2 = null;
            BufferedCommandHelper.Release();
        }
    }
}
