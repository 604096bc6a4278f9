/*
 * Drives the serial link to the laser and the device-settings page. It searches the ports for a
 * laser that answers the identification query, connects or disconnects on request or after a
 * timeout, and polls settings. Commands reach a background loop through mediator topics, where
 * they become cmdQue, cmdQueStatus and cmdQueSingle. A timer and the port's CommandProcessed event
 * then let SendCmdFromQue send one entry at a time. Replies come back through subscriber2 into
 * UpdateConnectionsViewModel, which parses them into properties and parameter rows. The static
 * myPort and timer are shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using OxyPlot;

using TellaRio.Helper;
using TellaRio.Source;
using TellaRio.Commands;
using TellaRio.Service;
using TellaRio.Model;
using static TellaRio.Model.Common.DataStructures;
using TellaRio.Interfaces;
using TellaRio.Mediator;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.Properties;

namespace TellaRio.ViewModels
{
    public class ConnectionsViewModel : ViewModelBase, INotifyPropertyChanged, IResponseHandler
    {

        #region private Fields
        /// <summary>
        /// Lasers found by the port search, plus the entry restored from settings at start.
        /// ResetAutoConnectCollection clears the autoConnectOnBoot mark on the first marked entry
        /// only.
        /// </summary>
        private ObservableCollection<TellaRio.Model.ConnectionModel.ComportLasersystems> comportLaserSystemItems;
        private Visibility comportSearchProgerssbarVisibility = Visibility.Hidden;
        /// <summary>
        /// These values are persisted in Settings.AutoConnectOption, so renumbering breaks stored
        /// settings.
        /// </summary>
        public enum CheckBoxOption
        {
            NoAutoconnect = 0,
            SpecificLaser = 1,
            FirstLaser = 2
        }
        /// <summary>
        /// Bit masks of the analog-port status word returned for STAT:APORT:SIGNAL?.
        /// SetPolarityStatus tests every bit except RESERVED against the parsed value.
        /// </summary>
        public enum analogPortSignal : uint
        {
            EXTERNAL_DIODE_CURRENT_SRC = 1,
            RESERVED = 2,
            EXTERNAL_TRIGGER = 4,
            EXTERNAL_GATE = 8,
            EXTERNAL_CW = 16,
            EXTERNAL_STANDBY = 32,
            EXTERNAL_DIODE_ON = 64
        }
        /// <summary>
        /// Background thread that runs SerialCMDThread; started by StartCommunicationThread.
        /// </summary>
        Thread SerialCommunication;
        private CheckBoxOption _selectedOption;
        private bool _connectionToFirstLaser;
        private bool _noAutoConnect;
        private bool _IsAutoConnectRunning;

        private string[] _baudrates_view;
        /// <summary>
        /// Baud rates offered in the selection list. The port search in CheckPortAsync probes the
        /// shorter _baudRates list instead.
        /// </summary>
        private int[] _baudrates;
        private int _selectedBaudrate = 9600;
        private string _selectedComPort;
        private string[] _comPorts;
        private float _baseplateTemperature;
        private float _fanSpeed;
        private int bootParset;
        private int storeParsetNO = 1;
        private int setBootParsetNO = 1;
        private int actParset;
        private int setLoadParsetNo = 1;
        private string _bootSetFeedbackText = "";
        private string _storeParsetFeedbackText = "";
        private string _setLoadParsetFeedbackText = "";
        /// <summary>
        /// Baud rates probed per port by CheckPortAsync, lowest first. A port stops being probed at
        /// the first rate where the laser identifies itself.
        /// </summary>
        readonly int[] _baudRates = { 9600, 19200, 38400, 57600, 115200 };
        /// <summary>
        /// A bare carriage return counts as answered when the reply contains this character; only
        /// then is the identification query sent.
        /// </summary>
        readonly string _expectedResponse = "?";
        /// <summary>
        /// Cleared the first time the serial loop sees auto reconnect active; until then that state
        /// alone is enough to enter the connect block.
        /// </summary>
        private bool _firstAutoconnection = true;
        /// <summary>
        /// Ports opened by the search tasks, guarded by _portLock, so CloseAllOpenPortsAsync can
        /// close any left behind after a search ends or is cancelled.
        /// </summary>
        private readonly List<System.IO.Ports.SerialPort> _openPorts = new();
        private readonly object _portLock = new object();
        /// <summary>
        /// Held by SendCommand around picking and sending, which can be entered from timer ticks
        /// and from OnCommandProcessed.
        /// </summary>
        private readonly object _sendLock = new object();
        /// <summary>
        /// Builds the parameter row collections and writes a row's actual value by its name.
        /// </summary>
        private ConfigLaserParameterService laserParameterService = new ConfigLaserParameterService();

        private IMediator _mediator = null;
        private Subscriber1 subscriberSingleQueCommand = null;
        private Subscriber1 CommandQueSubscriber = null;
        private Subscriber1 StatusCommandQueSubscriber = null;
        private Subscriber3 MultiCommandPublisher = null;
        private Subscriber3 SingleCommandPublisher = null;
        private Subscriber2 subscriber2;
        /// <summary>
        /// Static, so every instance shares one serial wrapper. SerialCMDThread creates it only
        /// while it is still null, and hooks OnCommandProcessed only at that point.
        /// </summary>
        public static MySerThread myPort;
        /// <summary>
        /// Static polling timer made by ConfigureGuiTimer; its Elapsed handler runs on pool threads
        /// and calls SendCommand.
        /// </summary>
        private static System.Timers.Timer timer;
        private DispatcherTimer _clearFeedbackTimer;
        private bool serConnected = false;
        private Visibility connectionStatusVisibility = Visibility.Hidden;
        private string connectionbuttonText = "Connect";

        /// <summary>
        /// Queues read on the serial side: cmdQue is the cyclic list, cmdQueStatus the rarer status
        /// list, and cmdQueSingle holds one-shot commands removed after sending. All three are
        /// created in SerialCMDThread and refilled by the mediator handlers.
        /// </summary>
        private CommandQue cmdQue;
        private CommandQue cmdQueSingle;
        private CommandQue cmdQueStatus;
        /// <summary>
        /// Snapshot of the last one-shot query set. OnTerminalSuccededCommandReceived uses it to
        /// find which value to read again; it stays empty until PublishCommandQueueOnce runs.
        /// </summary>
        private CommandQue UpdateCommandsQueue = new CommandQue();
        /// <summary>
        /// Outgoing queues. DeviceSettingsCommandQueue is published as the cyclic list.
        /// SingleDeviceSettingsCommandQueue is filled, published and cleared within one method, so
        /// it can be reused by the next.
        /// </summary>
        private CommandQue DeviceSettingsCommandQueue;
        private CommandQue SingleDeviceSettingsCommandQueue;

        private SystemConfig systemConfig;
        /// <summary>
        /// Read positions. Cmdloop walks cmdQue and cmdStatusLoop walks cmdQueStatus. endLessLoop
        /// counts picks, so every DefaultStatusLoopModulo-th pick goes to the status list.
        /// endLessLoop is a ushort and wraps from 65535 to 0.
        /// </summary>
        private int Cmdloop = 0;
        private ushort endLessLoop = 0;
        private int cmdStatusLoop = 0;
        /// <summary>
        /// Static lock shared by all instances; serializes the connect block of the serial loop
        /// with SerialConnector.
        /// </summary>
        private static readonly object _locker = new();
        /// <summary>
        /// Set by SerialConnector, and at thread start when an auto-connect option is stored. The
        /// serial loop acts on it and clears it on its next pass.
        /// </summary>
        private bool serialConnectionButtonTipped;
        private CancellationTokenSource _laserSearchCancellationTokenSource;
        /// <summary>
        /// Set by DisconnectSerialConnecter and never reset. After a close request, every later
        /// loop pass disconnects again.
        /// </summary>
        private bool windowCloseButtonTipped = false;

        /// <summary>
        /// Both are written by the serial loop. _autoReconnectActive mirrors
        /// myPort.TimeOutFaultPresent at the start of each pass, and _cancelAutoReconnectRequested
        /// keeps the loop from starting a reconnect.
        /// </summary>
        private volatile bool _cancelAutoReconnectRequested;
        private volatile bool _autoReconnectActive;

        private ICommand _SendSetBootParset;
        private ICommand _SendStoreActParset;
        private ICommand _SendloadParset;
        private ICommand _OpenDialogCommand;
        /// <summary>
        /// Raised with true by OpenDialogCommand for whoever subscribes.
        /// </summary>
        public EventHandler<bool> OpenKeyLockDialog;
        private ICommand m_ButtonCommand;
        private ICommand m_ConnectCommand;
        private ICommand m_AutoConnectCommand;
        private ICommand m_RefreshComportsCommand;
        #endregion private Fields

        #region public Properties
        /// <summary>
        /// Runs ComportSelectionCommand through a ThrottledCommand with a 0.3 second window;
        /// created in the constructor.
        /// </summary>
        public ICommand ComportSelectThrottledCommand { get; }
        public ObservableCollection<TellaRio.Model.ConnectionModel.ComportLasersystems> ComportLaserSystemItems
        {
            get { return comportLaserSystemItems; }
            set
            {
                comportLaserSystemItems = value;
                OnPropertyChanged("ComportLaserSystemItems");
            }
        }


        public Visibility ComportSearchProgerssbarVisibility
        {
            get { return comportSearchProgerssbarVisibility; }
            set
            {
                if (comportSearchProgerssbarVisibility != value)
                {
                    comportSearchProgerssbarVisibility = value;
                    RaisePropertyChanged(nameof(ComportSearchProgerssbarVisibility));
                }
            }
        }
        /// <summary>
        /// Returns the process-wide SystemStatus singleton on each access. The connection state and
        /// laser class written here live there.
        /// </summary>
        public SystemStatus SystemStatus
        {
            get
            {
                return SingletonSystemStatus.GetSystemStatusInstance();
            }
        }
        /// <summary>
        /// Clears autoConnectOnBoot on the first entry that has it; further marked entries keep
        /// their mark. FirstOrDefault throws on a null source, so the collection must exist; the
        /// constructor creates it before any option setter can call here.
        /// </summary>
        public void ResetAutoConnectCollection(ObservableCollection<TellaRio.Model.ConnectionModel.ComportLasersystems> collection)
        {
            var itemWithTrueProperty = collection.FirstOrDefault(p => p.autoConnectOnBoot);
            if (itemWithTrueProperty != null)
            {
                itemWithTrueProperty.autoConnectOnBoot = false;
            }
        }

        #region Connection-Settings
        /// <summary>
        /// Every change is also written into Settings.AutoConnectOption as an int. SerialCMDThread
        /// and CheckPortAsync read the option from there, not from this property.
        /// </summary>
        public CheckBoxOption SelectedAutoConnectOption
        {
            get { return _selectedOption; }
            set
            {
                if (_selectedOption != value)
                {
                    _selectedOption = value;
                    Settings.Default.AutoConnectOption = (int)_selectedOption;
                    RaisePropertyChanged(nameof(SelectedAutoConnectOption));
                }
            }
        }
        /// <summary>
        /// Has no backing field: it is true exactly when the option is SpecificLaser. Setting it
        /// true first clears the two other flags, whose setters push the option to NoAutoconnect,
        /// so the option is assigned last. Setting it false falls back to NoAutoconnect.
        /// </summary>
        public bool ConnectToSpecificLaser
        {
            get { return SelectedAutoConnectOption == CheckBoxOption.SpecificLaser; }
            set
            {
                if (value)
                {
                    ConnectToFirstLaser = false;
                    NoAutoConnect = false;
                    SelectedAutoConnectOption = CheckBoxOption.SpecificLaser;
                }
                else
                {
                    SelectedAutoConnectOption = CheckBoxOption.NoAutoconnect;
                }
                RaisePropertyChanged(nameof(ConnectToSpecificLaser));
            }
        }
        /// <summary>
        /// Setting it true also clears the connect-on-boot mark in the found-lasers list. Setting
        /// it false leaves NoAutoconnect as the option. A false value does not touch the other
        /// flags, which keeps the three setters from calling each other in a loop.
        /// </summary>
        public bool ConnectToFirstLaser
        {
            get { return _connectionToFirstLaser; }
            set
            {
                if (value)
                {
                    NoAutoConnect = false;
                    ConnectToSpecificLaser = false;
                    SelectedAutoConnectOption = CheckBoxOption.FirstLaser;
                    ResetAutoConnectCollection(ComportLaserSystemItems);
                }
                else
                {
                    SelectedAutoConnectOption = CheckBoxOption.NoAutoconnect;
                }
                _connectionToFirstLaser = value;
                RaisePropertyChanged(nameof(ConnectToFirstLaser));
            }
        }
        /// <summary>
        /// Setting it false changes only this flag, not the option. Setting it true clears both
        /// other flags and the list mark.
        /// </summary>
        public bool NoAutoConnect
        {
            get { return _noAutoConnect; }
            set
            {
                if (value)
                {
                    ConnectToFirstLaser = false;
                    ConnectToSpecificLaser = false;
                    SelectedAutoConnectOption = CheckBoxOption.NoAutoconnect;
                    ResetAutoConnectCollection(ComportLaserSystemItems);
                }
                _noAutoConnect = value;
                RaisePropertyChanged(nameof(NoAutoConnect));
            }
        }
        #endregion Connection-Settings

        /// <summary>
        /// True while AutoConnectToLaser runs its search.
        /// </summary>
        public bool IsAutoConnectRunning
        {
            get => _IsAutoConnectRunning;
            set
            {
                if (_IsAutoConnectRunning != value)
                {
                    _IsAutoConnectRunning = value;
                    RaisePropertyChanged(nameof(IsAutoConnectRunning));
                }
            }
        }
        public int SelectedBaudrate
        {
            get { return _selectedBaudrate; }
            set
            {
                if (_selectedBaudrate != value)
                {
                    _selectedBaudrate = value;
                    RaisePropertyChanged(nameof(SelectedBaudrate));
                }
            }
        }
        public string[] Baudrates_view
        {
            get { return _baudrates_view; }
            set
            {
                if (_baudrates_view != value)
                {
                    _baudrates_view = value;
                    RaisePropertyChanged(nameof(Baudrates_view));
                }
            }
        }
        public int[] Baudrates
        {
            get { return _baudrates; }
            set
            {
                if (_baudrates != value)
                {
                    _baudrates = value;
                    RaisePropertyChanged(nameof(Baudrates));
                }
            }
        }
        public string SelectedComPort
        {
            get { return _selectedComPort; }
            set
            {
                if (_selectedComPort != value)
                {
                    _selectedComPort = value;
                    RaisePropertyChanged(nameof(SelectedComPort));
                }
            }
        }
        public string[] ComPorts
        {
            get { return _comPorts; }
            set
            {
                if (_comPorts != value)
                {
                    _comPorts = value;
                    RaisePropertyChanged(nameof(ComPorts));
                }
            }
        }
        public float BaseplateTemperature
        {
            get { return _baseplateTemperature; }
            set
            {
                if (_baseplateTemperature != value)
                {
                    _baseplateTemperature = value;
                    RaisePropertyChanged(nameof(BaseplateTemperature));
                }
            }
        }
        public float FanSpeed
        {
            get { return _fanSpeed; }
            set
            {
                if (_fanSpeed != value)
                {
                    _fanSpeed = value;
                    RaisePropertyChanged(nameof(FanSpeed));
                }
            }
        }
        public int BootParset
        {
            get { return bootParset; }
            set
            {
                if (bootParset != value)
                {
                    bootParset = value;
                    RaisePropertyChanged(nameof(BootParset));
                }
            }
        }
        public int StoreParsetNO
        {
            get { return storeParsetNO; }
            set
            {
                if (storeParsetNO != value)
                {
                    storeParsetNO = value;
                    RaisePropertyChanged(nameof(StoreParsetNO));
                }
            }
        }
        /// <summary>
        /// Read by SetBootParset as the parameter of SET_BOOT_SET.
        /// </summary>
        public int SetBootParsetNO
        {
            get { return setBootParsetNO; }
            set
            {
                if (setBootParsetNO != value)
                {
                    setBootParsetNO = value;
                }
            }
        }
        public int ActParset
        {
            get { return actParset; }
            set
            {
                if (actParset != value)
                {
                    actParset = value;
                    RaisePropertyChanged(nameof(ActParset));
                }
            }
        }
        public int SetLoadParsetNo
        {
            get { return setLoadParsetNo; }
            set
            {
                if (setLoadParsetNo != value)
                {
                    setLoadParsetNo = value;
                    RaisePropertyChanged(nameof(SetLoadParsetNo));
                }
            }
        }

        /// <summary>
        /// The three feedback texts notify on every assignment, even when the value is unchanged.
        /// They receive "Ok" from a successful STAT:COND:CMD? reply and are emptied by the
        /// clear-feedback timer.
        /// </summary>
        public string BootSetFeedbackText
        {
            get { return _bootSetFeedbackText; }
            set
            {
                _bootSetFeedbackText = value;
                RaisePropertyChanged(nameof(BootSetFeedbackText));
            }
        }

        public string StoreParsetFeedbackText
        {
            get { return _storeParsetFeedbackText; }
            set
            {
                _storeParsetFeedbackText = value;
                RaisePropertyChanged(nameof(StoreParsetFeedbackText));
            }
        }

        public string SetLoadParsetFeedbackText
        {
            get { return _setLoadParsetFeedbackText; }
            set
            {
                _setLoadParsetFeedbackText = value;
                RaisePropertyChanged(nameof(SetLoadParsetFeedbackText));
            }
        }
        #region PropertyChanged
        public event PropertyChangedEventHandler? PropertyChanged;
        #endregion PropertyChanged
        /// <summary>
        /// Shared command table from which queries and set commands are built by their eCMD key.
        /// </summary>
        public CMD_List Cmdl
        {
            get { return SingletonCmdList.GetCmdListInstance(); }
        }

        public ICommand SendSetBootParset
        {
            get { return _SendSetBootParset; }
            set { _SendSetBootParset = value; }
        }
        public ICommand SendStoreParset
        {
            get { return _SendStoreActParset; }
            set { _SendStoreActParset = value; }
        }
        public ICommand SendLoadParset
        {
            get { return _SendloadParset; }
            set { _SendloadParset = value; }
        }
        public ICommand OpenDialogCommand
        {
            get { return _OpenDialogCommand; ; }
            set { _OpenDialogCommand = value; }
        }

        public ObservableCollection<ConfigLaserParameterDataItem> FanParameterItems { get; set; }
        public ObservableCollection<ConfigLaserParameterDataItem> AutoOnParametersItems { get; set; }
        public ObservableCollection<ConfigLaserParameterDataItem> PolarityConfigurationItems { get; set; }
        public ObservableCollection<ConfigLaserParameterDataItem> PolaritySignalStatusItems { get; set; }

        public SendDelayedCommandHelper BufferedCommandHelper { get; set; }

        #endregion public Properties
        /// <summary>
        /// CallerMemberName fills the name when a property calls this without an argument; an empty
        /// name raises nothing.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
        {
            if (!string.IsNullOrEmpty(propertyname))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        public Visibility ConnectionStatusVisibility
        {
            get { return connectionStatusVisibility; }
            set
            {
                if (connectionStatusVisibility != value)
                {
                    connectionStatusVisibility = value;
                    RaisePropertyChanged(nameof(ConnectionStatusVisibility));
                }
            }
        }
        /// <summary>
        /// A real change of value updates the button text, the status marker and SystemStatus, and
        /// reports the new state through SystemStatus.OnConnectionStateChanged. Assigning the
        /// current value does none of this.
        /// </summary>
        public bool SerConnected
        {
            get { return serConnected; }
            set
            {
                if (serConnected != value)
                {
                    serConnected = value;

                    if (serConnected)
                    {
                        ConnectionButtonText = "Disconnect";
                        ConnectionStatusVisibility = Visibility.Visible;
                        SystemStatus.LaserIsConnected = true;
                        SystemStatus.OnConnectionStateChanged(this, true);
                    }
                    else
                    {
                        ConnectionButtonText = "Connect";
                        ConnectionStatusVisibility = Visibility.Hidden;
                        SystemStatus.LaserIsConnected = false;
                        SystemStatus.OnConnectionStateChanged(this, false);
                    }
                    RaisePropertyChanged(nameof(SerConnected));
                }
            }
        }
        public string ConnectionButtonText
        {
            get { return connectionbuttonText; }
            set
            {
                if (connectionbuttonText != value)
                {
                    connectionbuttonText = value;
                    RaisePropertyChanged(nameof(ConnectionButtonText));
                }
            }
        }
        /// <summary>
        /// Keeps the leading run of digits and dots and drops everything from the first other
        /// character on. For example, "31.5C" becomes "31.5" and "12" stays "12". A reply that
        /// begins with any other character becomes empty, and the float.TryParse callers then yield
        /// 0.
        /// </summary>
        private string CutUnit(string response)
        {
            ///Search the unit If present and cut it off, most commands reques an ID response this 
            ///will usually breake the convert to float calls below
            for (int i = 0; i < response.Length; i++)
            {
                if (char.IsDigit(response[i]) == false && response[i] != '.')
                {
                    response = response.Substring(0, i);
                    break;
                }
            }
            return response;
        }
        /// <summary>
        /// Each publish on COMMANDS_STATUS_LASERSPECIFIC replaces the whole status list.
        /// SendCmdFromQue rewinds cmdStatusLoop once it is at or past the new count.
        /// </summary>
        private void UpdateStatusCMDQueue(object sender, CommandQue e)
        {
            cmdQueStatus = e.DeepCopy();
        }
        /// <summary>
        /// Each publish on COMMANDS_ACTUALVIEWMODEL replaces the whole cyclic list. Cmdloop is
        /// rewound by SendCmdFromQue when it reaches the new count.
        /// </summary>
        private void UpdateCMDQueue(object sender, CommandQue e)
        {
            cmdQue = e.DeepCopy();
        }
        /// <summary>
        /// Adds to the existing one-shot queue instead of replacing it. Entries go to
        /// cmdQueSingle.Add from the last index down to 0, so for a published A, B, C the calls are
        /// C, then B, then A.
        /// </summary>
        private void UpdateSingleCMDQueue(object sender, CommandQue e)
        {
            int itemCount = e.Count();
            CmdTable PartOfQue = new CmdTable();
            while (itemCount > 0)
            {
                PartOfQue = e.ReadIndex(itemCount - 1);
                cmdQueSingle.Add(PartOfQue.Filter, PartOfQue.Type, PartOfQue.O, PartOfQue.CmdU, PartOfQue.CmdF, PartOfQue.CMDParam);
                itemCount--;
            }
        }
        #region Command-bindings
        public ICommand ButtonCommand
        {
            get { return m_ButtonCommand; }
            set { m_ButtonCommand = value; }
        }
        public ICommand ConnectCommand
        {
            get { return m_ConnectCommand; }
            set { m_ConnectCommand = value; }
        }
        public ICommand AutoConnectCommand
        {
            get { return m_AutoConnectCommand; }
            set { m_AutoConnectCommand = value; }
        }
        public ICommand RefreshComportsCommand
        {
            get { return m_RefreshComportsCommand; }
            set { m_RefreshComportsCommand = value; }
        }
        #endregion Command-bindings
        public void ShowMessage(Object obj)
        {
            MessageBox.Show(obj.ToString());
        }
        /// <summary>
        /// Toggles the connection: with an open port or simulation it disconnects; otherwise it
        /// connects with SelectedComPort and SelectedBaudrate. Only the serial loop calls it,
        /// inside its _locker block.
        /// </summary>
        private void ConntectToSerialInterface()
        {
            int baudrate = SelectedBaudrate;
            if (myPort.serport != null || myPort.LaserSimulation)
            {
                if (myPort.LaserSimulation || myPort.serport.IsOpen)
                {
                    // Polling stops before the port closes. If closing fails, the method returns
                    // with SerConnected unchanged.
                    timer.Stop();
                    if (!myPort.StopSerialConnectionSafe())
                    {
                        MessageBox.Show("couldn't close Comport");
                        return;
                    }
                    SerConnected = false;
                    SystemStatus.ResetStatus();
                }
                else
                {
                    if (!myPort.StartSerialConnection(SelectedComPort, baudrate))
                    {
                        // During auto reconnect TimeOutFaultPresent is set, so the repeated
                        // attempts, one per second, show no message box.
                        if (!myPort.TimeOutFaultPresent)
                        {
                            MessageBox.Show("couldn't connect");
                        }
                        SerConnected = false;
                        return;
                    }
                    // GetIDN clears all queues and makes *idn? the only cyclic command before
                    // polling starts. The timer is created here only if no earlier connect made
                    // one.
                    GetIDN();
                    if (timer == null)
                    {
                        ConfigureGuiTimer();
                    }
                    timer.Start();
                    SerConnected = true;
                }
            }
            else
            {
                // No port object exists yet; a successful first connect creates and starts the
                // polling timer through ConfigureGuiTimer.
                if (!myPort.StartSerialConnection(SelectedComPort, baudrate))
                {
                    MessageBox.Show("couldn't connect");
                    SerConnected = false;
                }
                else
                {
                    GetIDN();
                    SerConnected = true;
                    ConfigureGuiTimer();
                }
            }
        }
        /// <summary>
        /// Does not connect by itself. It sets the flag that the serial loop reads within a second
        /// and cancels a running port search, under the same lock as the loop's connect block.
        /// </summary>
        public void SerialConnector(Object obj)
        {
            lock (_locker)
            {
                serialConnectionButtonTipped = true;
                _laserSearchCancellationTokenSource?.Cancel();
            }
        }
        /// <summary>
        /// Takes a copy of the registered ports and empties the list under _portLock, then closes
        /// each port outside the lock. Search tasks can therefore keep registering ports while a
        /// slow Close runs.
        /// </summary>
        public async Task CloseAllOpenPortsAsync(int timeoutMilliseconds = 1000)
        {
            List<System.IO.Ports.SerialPort> portsCopy;

            lock (_portLock)
            {
                portsCopy = _openPorts.ToList(); // Liste kopieren vor dem Löschen
                _openPorts.Clear(); // Liste leeren, um sicherzustellen, dass keine offenen Ports in der Liste verbleiben
            }

            foreach (var port in portsCopy)
            {
                try
                {
                    if (port.IsOpen)
                    {
                        var closeTask = Task.Run(() => port.Close());
                        // A close that does not finish within timeoutMilliseconds (1000 by
                        // default) is only logged; its task keeps running and the next port is
                        // handled. An exception from one port is logged and does not stop the
                        // others.
                        if (await Task.WhenAny(closeTask, Task.Delay(timeoutMilliseconds)) != closeTask)
                        {
                            Console.WriteLine($"Timeout by closing port {port.PortName}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error closing port {port.PortName}: {ex.Message}");
                }
            }
        }
        /// <summary>
        /// Replaces the cancellation source on each call, so SerialConnector cancels only the
        /// newest search. Every port name gets its own Task.Run, so ports are probed at the same
        /// time while each port tries its baud rates one after another.
        /// </summary>
        public async Task CheckComPortsAsync()
        {
            _laserSearchCancellationTokenSource = new CancellationTokenSource();
            DispatcherHelper.ExecuteOnUIThread(() =>
            {
                ComportLaserSystemItems.Clear();
                ComportSearchProgerssbarVisibility = Visibility.Visible;
            });

            // Select is lazy: the probing tasks are created and started only when Task.WhenAll
            // enumerates the sequence.
            IEnumerable<Task> tasks = SerialPort.GetPortNames()
                .Select(port => Task.Run(() => CheckPortAsync(port, _laserSearchCancellationTokenSource.Token)));

            try
            {
                // Any exception from a probe is swallowed here. The finally block still closes
                // leftover ports and hides the progress bar.
                await Task.WhenAll(tasks);
            }
            catch (Exception)
            {
            }
            finally
            {
                await CloseAllOpenPortsAsync();

                DispatcherHelper.ExecuteOnUIThread(() =>
                {
                    ComportSearchProgerssbarVisibility = Visibility.Hidden;
                });
            }
        }
        /// <summary>
        /// Probes one port with two steps per baud rate. A carriage return must get an answer
        /// containing "?", and then *idn? must return the signature text tested below. A hit adds
        /// the port to the list and ends the loop. A failed open, a read timeout or a cancelled
        /// delay moves on to the next rate, where the cancellation check returns.
        /// </summary>
        private async Task CheckPortAsync(string portName, CancellationToken cancellationToken)
        {
            foreach (var baudRate in _baudRates)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                // The using block closes and disposes the port after each rate; its entry in
                // _openPorts stays until CloseAllOpenPortsAsync clears the list.
                using (var serialPort = new SerialPort(portName, baudRate))
                {
                    try
                    {
                        serialPort.ReadTimeout = 500; // Read timeout set to atleast 500 to be able to reed response from visa port
                        serialPort.WriteTimeout = 500; // Write timeot set to atleast 500
                        serialPort.Open();
                        lock (_portLock)
                        {
                            _openPorts.Add(serialPort);
                        }
                        // Cancellation during this delay throws and is caught below; the check at
                        // the top of the loop then ends the probe.
                        await Task.Delay(100, cancellationToken);
                        // WriteLine appends the port's NewLine after the given text, so the device
                        // receives the carriage return followed by that line end.
                        serialPort.WriteLine("\r"); // Send CR to check if its the right connection port
                        var response = await ReadResponseAsync(serialPort, cancellationToken);

                        if (response.Contains(_expectedResponse))
                        {
                            // Port and baudrate are correct for the connection of the laser
                            serialPort.WriteLine("*idn?\r");
                            response = await ReadResponseAsync(serialPort, cancellationToken);
                            if (response.Contains("IXNEDEX"))
                            {
                                // This runs inside Task.Run, so the list and the selection are
                                // changed on the UI thread. With the FirstLaser option, the hit
                                // also becomes the selected and stored port and baud rate, which
                                // ConntectToSerialInterface uses on the next connect.
                                DispatcherHelper.ExecuteOnUIThread(() =>
                                {
                                    // The found port becomes both the current selection and the
                                    // stored one.
                                    if (Properties.Settings.Default.AutoConnectOption == (int)CheckBoxOption.FirstLaser)
                                    {
                                        SelectedComPort = portName;
                                        SelectedBaudrate = baudRate;
                                        Properties.Settings.Default.ComportLastTime = portName;
                                        Properties.Settings.Default.BaudrateLastTime = baudRate;
                                    }
                                    ComportLaserSystemItems.Add(new Model.ConnectionModel.ComportLasersystems { comport = portName, baudrate = baudRate, SystemSignature = response });
                                });
                                // Stops trying higher baud rates once this port has identified.
                                break;
                            }
                        }
                    }
                    catch (Exception )
                    {
                        continue;
                    }
                }
            }
        }
        /// <summary>
        /// Reads one line on a pool thread. The linked token, cancelled by the caller or after 2
        /// seconds, goes only to Task.Run, so it can stop the read only before it starts. A read
        /// that has started is bounded by the port's 500 ms ReadTimeout. TimeoutException passes
        /// through unchanged and other read errors are wrapped in IOException; CheckPortAsync
        /// catches both.
        /// </summary>
        private async Task<string> ReadResponseAsync(SerialPort serialPort, CancellationToken cancellationToken)
        {
            using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                linkedCts.CancelAfter(TimeSpan.FromSeconds(2));

                return await Task.Run(() =>
                {
                    try
                    {
                        return serialPort.ReadLine();
                    }
                    catch (TimeoutException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        throw new IOException($"error reading serialPort.", ex);
                    }
                }, linkedCts.Token);
            }
        }
        /// <summary>
        /// An async void entry for callers that cannot await; CheckComPortsAsync already swallows
        /// probe exceptions.
        /// </summary>
        public async void StartComPortSearch()
        {
            await CheckComPortsAsync();
        }
        /// <summary>
        /// Acts only on a ComportLasersystems entry; any other parameter is ignored. A marked entry
        /// becomes the selected and stored port, baud rate and signature. The entry's mark then
        /// decides the option through ConnectToSpecificLaser: true gives SpecificLaser, false gives
        /// NoAutoconnect.
        /// </summary>
        private Task ComportSelectionCommand(object parameter)
        {
            if (parameter is Model.ConnectionModel.ComportLasersystems laserSystem)
            {
                ComPorts = GetSortedAvailableComports(); //If ComPorts has been refreshed once by autodetection not all are shown since the combobox does not refresh correctly
                if (laserSystem.autoConnectOnBoot)
                {
                    SelectedComPort = laserSystem.comport;
                    SelectedBaudrate = laserSystem.baudrate;
                    Properties.Settings.Default.ComportLastTime = laserSystem.comport;
                    Properties.Settings.Default.BaudrateLastTime = laserSystem.baudrate;
                    Properties.Settings.Default.AutoConnectLasersystemLastTime = laserSystem.SystemSignature;
                }
                ConnectToSpecificLaser = laserSystem.autoConnectOnBoot;
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Runs one port search with IsAutoConnectRunning raised, and opens no connection itself.
        /// Under the FirstLaser option the search leaves the found port selected and stored. The
        /// second CloseAllOpenPortsAsync repeats the close that the search already does in its
        /// finally block.
        /// </summary>
        public async void AutoConnectToLaser(Object obj)
        {
            IsAutoConnectRunning = true;
            try
            {
                await CheckComPortsAsync();
                await CloseAllOpenPortsAsync();
            }
            catch (Exception)
            {
            }
            finally
            {
                IsAutoConnectRunning = false;
            }
        }
        /// <summary>
        /// Sorts by the number after the first three characters, so "COM2" comes before "COM10"
        /// rather than after it as text sorting would put it. Every name must have an integer
        /// there; otherwise int.Parse throws.
        /// </summary>
        private string[] GetSortedAvailableComports()
        {
            return myPort.GetAvailablePorts().OrderBy(port => int.Parse(port.Substring(3))).ToArray();
        }
        public void RefreshComports(Object obj)
        {
            ComPorts = GetSortedAvailableComports();
        }
        /// <summary>
        /// Restores the saved option. For either auto-connect option, it puts the last used port
        /// back into the list as one entry. For SpecificLaser that entry is marked for connect on
        /// boot. For FirstLaser it is added unmarked, after the ConnectToFirstLaser setter has
        /// cleared marks. A stored number outside the enum matches no case, and no flag is set.
        /// </summary>
        private void GetStoredAutoConnectionSettingsAndReConfigure()
        {
            SelectedAutoConnectOption = (CheckBoxOption)Settings.Default.AutoConnectOption;
            switch (SelectedAutoConnectOption)
            {
                case CheckBoxOption.SpecificLaser:
                    ConnectToSpecificLaser = true;
                    ComportLaserSystemItems.Add(new Model.ConnectionModel.ComportLasersystems
                    {
                        comport = Properties.Settings.Default.ComportLastTime,
                        baudrate = Properties.Settings.Default.BaudrateLastTime,
                        SystemSignature = Properties.Settings.Default.AutoConnectLasersystemLastTime,
                        autoConnectOnBoot = true
                    });
                    break;
                case CheckBoxOption.FirstLaser:
                    ConnectToFirstLaser = true;
                    ComportLaserSystemItems.Add(new Model.ConnectionModel.ComportLasersystems
                    {
                        comport = Properties.Settings.Default.ComportLastTime,
                        baudrate = Properties.Settings.Default.BaudrateLastTime,
                        SystemSignature = Properties.Settings.Default.AutoConnectLasersystemLastTime,
                        autoConnectOnBoot = false
                    });
                    break;
                case CheckBoxOption.NoAutoconnect:
                    NoAutoConnect = true;
                    break;
            }
        }
        public ConnectionsViewModel(MainWindowViewModel mainWindowViewModel)
        {
            // The clear-feedback timer binds to Application.Current.Dispatcher, so this view model
            // must be built once the WPF application exists.
            ConfigureClearFeedbackTimer();

            BufferedCommandHelper = new SendDelayedCommandHelper();
            BufferedCommandHelper.Acquire();  //for 100ms to schedule a command, Queue has to acquire to start first processing (new commands will be buffered) see class sendGUICommandHelperClass
            SendSetBootParset = new RelayCommand(SetBootParset);
            SendStoreParset = new RelayCommand(StoreParset);
            SendLoadParset = new RelayCommand(SetLoadParset);
            ComportSelectThrottledCommand = new ThrottledCommand(param => ComportSelectionCommand(param), TimeSpan.FromSeconds(0.3));

            #region Init parameter items
            AutoOnParametersItems = new ObservableCollection<ConfigLaserParameterDataItem>
            {
                new ConfigLaserParameterDataItem
                {
                    Name = "Auto On",
                    Description="The system must be unlocked after every power cycle unless the feature is activated",
                    isOnOFF = true,
                    noDoubleUpDown = true,
                    ActualValueTypeAndDecimalPlaces= new Tuple<string, int>("bool",0)
                }
            };

            PolarityConfigurationItems = laserParameterService.GetPolarityConfigurationParameterItems();
            PolaritySignalStatusItems = laserParameterService.GetPolaritySignalStatusParameterItems();
            // The list must exist before the restore call below, because the option setters it
            // triggers pass the list to ResetAutoConnectCollection.
            ComportLaserSystemItems = new ObservableCollection<Model.ConnectionModel.ComportLasersystems>();
            GetStoredAutoConnectionSettingsAndReConfigure();
            FanParameterItems = laserParameterService.GetFanParameterItems();
            #endregion Init parameter items

            DeviceSettingsCommandQueue = new CommandQue();
            SingleDeviceSettingsCommandQueue = new CommandQue();

            // MultiCommandPublisher sends the cyclic list and SingleCommandPublisher the one-shot
            // queues. subscriber2 is created with CONNECTIONS_VM and feeds
            // UpdateConnectionsViewModel.
            _mediator = SingeltonMediator.GetMediator();
            //Publisher
            MultiCommandPublisher = new Subscriber3(_mediator);
            SingleCommandPublisher = new Subscriber3(_mediator);
            //Subscriber
            subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.CONNECTIONS_VM);
            subscriber2.CMD_Response += UpdateConnectionsViewModel;

            // The main window's disconnect notice only sets a flag; the serial loop performs the
            // disconnect.
            mainWindowViewModel.NotifySerialConnectorDisconnect += DisconnectSerialConnecter;

            // The serial-side queues, the command objects, the baud lists and the port selection
            // are assigned on that thread, not in this constructor.
            StartCommunicationThread();

            OpenDialogCommand = new RelayCommand(o =>
            {
                OpenKeyLockDialog?.Invoke(this, true);
            });
        }
        /// <summary>
        /// IsBackground lets the process exit while the endless loop in SerialCMDThread is still
        /// running.
        /// </summary>
        public void StartCommunicationThread()
        {
            SerialCommunication = new Thread(SerialCMDThread);  //a new threat for commands to SER interface is opened
            SerialCommunication.Name = "SerialCommunicationThread";
            SerialCommunication.IsBackground = true;
            SerialCommunication.Start(); //Start Thread for Serial-Communication
        }
        /// <summary>
        /// Publishes three one-shot commands: the command-status query tagged SetBootParset, the
        /// boot-set query, and the set itself with SetBootParsetNO. UpdateSingleCMDQueue hands them
        /// to cmdQueSingle from last to first. The reply to the tagged status query is what sets
        /// BootSetFeedbackText to "Ok".
        /// </summary>
        private void SetBootParset(Object obj)
        {
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, FeedbackReferenz.SetBootParset, Cmdl.GetCmd(eCMD.GET_SERIAL_COMMAND_STATUS));
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_BOOT_SET));
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.SetCmdPar(eCMD.SET_BOOT_SET, Convert.ToString(SetBootParsetNO) ?? ""));
            SingleCommandPublisher.PublishCommandQue(SingleDeviceSettingsCommandQueue, Topic.SINGLE_COMMAND_QUE);
            // Cleared right after publishing, so the next button press starts from an empty queue.
            SingleDeviceSettingsCommandQueue.ClearAll();
        }
        /// <summary>
        /// Same pattern as SetBootParset, with two entries: the tagged status query and
        /// SET_STORE_DATA with StoreParsetNO.
        /// </summary>
        private void StoreParset(Object obj)
        {
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, FeedbackReferenz.StoreParset, Cmdl.GetCmd(eCMD.GET_SERIAL_COMMAND_STATUS));
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.SetCmdPar(eCMD.SET_STORE_DATA, StoreParsetNO.ToString()));
            SingleCommandPublisher.PublishCommandQue(SingleDeviceSettingsCommandQueue, Topic.SINGLE_COMMAND_QUE);
            SingleDeviceSettingsCommandQueue.ClearAll();
        }
        /// <summary>
        /// Same pattern, with the tagged status query, the active-parset query and SET_LOAD_DATA
        /// with SetLoadParsetNo. A reply whose request starts with CONFIG:PARSET:LOAD also triggers
        /// a full re-read in UpdateConnectionsViewModel.
        /// </summary>
        private void SetLoadParset(Object obj)
        {
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, FeedbackReferenz.SetLoadParset, Cmdl.GetCmd(eCMD.GET_SERIAL_COMMAND_STATUS));
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_ACT_USER_PARSET));
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.SetCmdPar(eCMD.SET_LOAD_DATA, SetLoadParsetNo.ToString() ?? ""));
            SingleCommandPublisher.PublishCommandQue(SingleDeviceSettingsCommandQueue, Topic.SINGLE_COMMAND_QUE);
            SingleDeviceSettingsCommandQueue.ClearAll();
        }
        /// <summary>
        /// Queues the operation- and event-condition queries with MAINWINDOW_VM as source instead
        /// of CONNECTIONS_VM.
        /// </summary>
        private void TriggerMainViewStatusUpdate()
        {
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_OPERATION_CONDITION_STATUS));
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
            SingleCommandPublisher.PublishCommandQue(SingleDeviceSettingsCommandQueue, Topic.SINGLE_COMMAND_QUE);
            SingleDeviceSettingsCommandQueue.ClearAll();
        }
        /// <summary>
        /// Queues one read of the analog-port status word; its reply reaches
        /// PolaritySignalStatusItems through SetPolarityStatus.
        /// </summary>
        private void TriggerSignalStatusUpdate()
        {
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_APORT_PIN_STATUS_BYTE));
            SingleCommandPublisher.PublishCommandQue(SingleDeviceSettingsCommandQueue, Topic.SINGLE_COMMAND_QUE);
            SingleDeviceSettingsCommandQueue.ClearAll();
        }
        /// <summary>
        /// One-shot reads go to cmdQueSingle, which SendCmdFromQue serves before any cyclic entry;
        /// the cyclic list then replaces cmdQue.
        /// </summary>
        public void PublishCommandQueues()
        {
            PublishCommandQueueOnce();
            //----------publishing queue every 1 sec -----------        
            FillCommandQueue();
            PublishCommandQueue();
        }
        /// <summary>
        /// Adds the fan speed, status word and baseplate temperature queries to
        /// DeviceSettingsCommandQueue without clearing it first.
        /// </summary>
        private void FillCommandQueue()
        {
            //common
            DeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_FAN_SPEED_PERCENT));
            DeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_APORT_PIN_STATUS_BYTE));
            DeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_TEMP_BASR_OR_HOUSING));
        }
        /// <summary>
        /// Reads every value on the page once. Each polarity query carries item.Name as its
        /// parameter; it comes back as RequestCMDParameter and selects the row to update.
        /// </summary>
        private void PublishCommandQueueOnce()
        {
            // device specific stuff
            foreach (var item in PolarityConfigurationItems)
            {
                SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_APORT_POLARITY_PIN), item.Name);
            }
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_APORT_PIN_STATUS_BYTE));
            // first get all values and then update rows, not possible if done in commanque
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_ACT_USER_PARSET));
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_BOOT_SET));
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_FAN_OPERATION_MODE));
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_TEMP_BASR_OR_HOUSING));
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_FAN_OPERATION_VOLTAGE));
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_FAN_TEMP_SETPOINT));
            SingleDeviceSettingsCommandQueue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.CONNECTIONS_VM, null, Cmdl.GetCmd(eCMD.GET_AUTO_ON));
            //kept to refresh values after commands sent from the terminal
            UpdateCommandsQueue = SingleDeviceSettingsCommandQueue.DeepCopy();
            SingleCommandPublisher.PublishCommandQue(SingleDeviceSettingsCommandQueue, Topic.SINGLE_COMMAND_QUE);
            SingleDeviceSettingsCommandQueue.ClearAll();
        }
        /// <summary>
        /// The serial side's subscriber on COMMANDS_ACTUALVIEWMODEL replaces cmdQue with this list,
        /// so it becomes the whole cyclic set.
        /// </summary>
        private void PublishCommandQueue()
        {
            MultiCommandPublisher.PublishCommandQue(DeviceSettingsCommandQueue, Topic.COMMANDS_ACTUALVIEWMODEL);
        }
        /// <summary>
        /// First sets up the serial-side queues and their subscriptions, the shared port wrapper,
        /// the commands and the baud lists. It then loops once per second to connect, disconnect or
        /// reconnect. A failure during setup is shown in a message box, and the method carries on.
        /// </summary>
        private void SerialCMDThread()
        {
            try
            {
                systemConfig = new SystemConfig();

                cmdQue = new CommandQue();
                cmdQueSingle = new CommandQue();
                cmdQueStatus = new CommandQue();

                _mediator = SingeltonMediator.GetMediator();
                subscriberSingleQueCommand = new Subscriber1(_mediator, Topic.SINGLE_COMMAND_QUE);
                CommandQueSubscriber = new Subscriber1(_mediator, Topic.COMMANDS_ACTUALVIEWMODEL);
                StatusCommandQueSubscriber = new Subscriber1(_mediator, Topic.COMMANDS_STATUS_LASERSPECIFIC);

                CommandQueSubscriber.CMD_Queue += UpdateCMDQueue;
                StatusCommandQueSubscriber.CMD_Queue += UpdateStatusCMDQueue;
                subscriberSingleQueCommand.CMD_Queue_Single += UpdateSingleCMDQueue;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
            // Created once for all instances; a later instance reuses it and does not hook
            // OnCommandProcessed again.
            if (myPort == null)
            {
                myPort = new MySerThread();
                myPort.CommandProcessed += OnCommandProcessed;
            }
            ButtonCommand = new RelayCommand(ShowMessage);
            ConnectCommand = new RelayCommand(SerialConnector);
            AutoConnectCommand = new RelayCommand(AutoConnectToLaser);
            RefreshComportsCommand = new RelayCommand(RefreshComports);

            // The selection list's rates; each position matches the text at the same position in
            // Baudrates_view.
            Baudrates = new int[] { 9600, 4800, 14400, 19200, 28800, 38400, 57600, 115200 };
            Baudrates_view = new string[] { "9600", "4800", "14400", "19200", "28800", "38400", "57600", "115200" };
            ComPorts = GetSortedAvailableComports();

            // Starts from the port and baud rate used last time.
            SelectedComPort = Settings.Default.ComportLastTime;
            SelectedBaudrate = Settings.Default.BaudrateLastTime;
            // Either option makes the first pass of the loop below connect with the stored port and
            // baud rate.
            serialConnectionButtonTipped = (Settings.Default.AutoConnectOption == (int)CheckBoxOption.SpecificLaser || Settings.Default.AutoConnectOption == (int)CheckBoxOption.FirstLaser);

            while (true) //serial thread
            {
                bool portIsOpen;
                // Any exception while reading the port state counts as a closed port.
                try
                {
                    portIsOpen = (myPort.serport?.IsOpen ?? false) || myPort.LaserSimulation;  // the simulator has no port
                }
                catch
                {
                    portIsOpen = false;
                }
                // Auto reconnect counts as active whenever the port wrapper reports a timeout, and
                // this is read again on every pass.
                _autoReconnectActive = myPort.TimeOutFaultPresent;

                // The button also reads Disconnect during auto reconnect, so a press then stops
                // the reconnecting.
                ConnectionButtonText = (_autoReconnectActive || SerConnected) ? "Disconnect" : "Connect";

                if (windowCloseButtonTipped)
                {
                    // The cancel flag keeps the block below from reconnecting while auto reconnect
                    // is active.
                    _cancelAutoReconnectRequested = true;
                    DisconnectSerialConnecter_Execute();
                    SerConnected = false;
                }
                // Connect or disconnect on user request, on the first auto reconnection or while auto reconnecting a closed port
                if (serialConnectionButtonTipped || (_firstAutoconnection && _autoReconnectActive) || (!portIsOpen && _autoReconnectActive))
                {
                    lock (_locker)
                    {
                        // Case trace. A press while auto reconnect is active disconnects an open
                        // port, clears TimeOutFaultPresent and requests cancel, so the branch
                        // below turns auto reconnect off without connecting. A press without it
                        // reaches ConntectToSerialInterface and toggles. With auto reconnect
                        // active, a closed port and no press, each pass tries to connect again.
                        if (serialConnectionButtonTipped && _autoReconnectActive)
                        {
                            if (portIsOpen)
                            {
                                ConntectToSerialInterface(); // Handles front end manual disconnect when in auto reconnect loop
                            }
                            myPort.TimeOutFaultPresent = false;
                            _cancelAutoReconnectRequested = true;
                        }
                        if (_firstAutoconnection && _autoReconnectActive)
                        {
                            _firstAutoconnection = false;
                        }
                        if (_cancelAutoReconnectRequested)
                        {
                            _autoReconnectActive = false;
                        }
                        else
                        {
                            ConntectToSerialInterface(); // Handles the auto connection
                        }
                    }
                }
                // Cleared on every pass, so one press is acted on at most once.
                serialConnectionButtonTipped = false;

                // A cancel request lasts only until auto reconnect is off, so it cannot block a
                // later manual connect.
                if (_cancelAutoReconnectRequested && !_autoReconnectActive)
                {
                    _cancelAutoReconnectRequested = false;
                }
                // One pass per second sets how quickly a press or a lost port is handled.
                Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Resets communication after a connect or a timeout. It empties all three queues, clears
        /// the wait-for-response state and makes *idn? the only cyclic command until a new cyclic
        /// list is published.
        /// </summary>
        private void GetIDN()
        {
            cmdQueSingle.ClearAll();
            cmdQueStatus.ClearAll();
            cmdQue.ClearAll();
            myPort.WaitForResponse(false);
            cmdQue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.MAINWINDOW_VM, 1, new CMD_Result("*idn?", "*idn?"));        }
        /// <summary>
        /// Called by myPort after a command completes. It sends the next command at once instead of
        /// waiting for a tick, and the restart gives the timer a fresh full interval afterwards.
        /// </summary>
        private void OnCommandProcessed(object sender, EventArgs e)
        {
            //Helper function to ensure command spacing of 300ms  
            timer.Stop();
            SendCommand();
            timer.Start();
        }
        /// <summary>
        /// Picks and sends at most one command per call, and only while myPort.ResponseReceived()
        /// returns false. One-shot commands come first. Otherwise endLessLoop decides: on a
        /// multiple of DefaultStatusLoopModulo the next status entry is taken round robin, and on
        /// any other value the next cyclic entry. After the last cyclic entry a call only rewinds
        /// Cmdloop and sends nothing. With a modulo of 10, picks at endLessLoop 0, 10 and 20 use
        /// the status list.
        /// </summary>
        public void SendCmdFromQue()
        {
            CmdTable CMD = new CmdTable();
            int itemCount = cmdQue.Count();
            if (!myPort.ResponseReceived())
            {
                if (cmdQueSingle.Count() != 0)
                {
                    // More than 47 waiting one-shot commands makes removeDublicates run before the
                    // head is taken.
                    if (cmdQueSingle.Count() > 47)
                    {
                        cmdQueSingle.removeDublicates();
                    }
                    CMD = cmdQueSingle.ReadIndex(0);
                    cmdQueSingle.RemoveFirst();
                }
                else
                {
                    if (cmdStatusLoop >= cmdQueStatus.Count())  //restart read loop
                    {
                        cmdStatusLoop = 0;
                    }
                    if (endLessLoop % systemConfig.DefaultStatusLoopModulo == 0)    //Modulo command for cyclic 30 sec status-polling
                    {
                        // Status entries are skipped while the laser class is UNKNOW, the class
                        // set by the timeout branch below.
                        if (cmdQueStatus.Count() != 0 && SystemStatus.GetLaserClass() != eLaserClass.UNKNOW)  //changed to not execute if puls mode laser is not connected, not needed now, cause of registering Eventchange now
                        {
                            CMD = cmdQueStatus.ReadIndex(cmdStatusLoop);
                            ++cmdStatusLoop;
                        }
                    }
                    else
                    {
                        if (Cmdloop >= itemCount)   //restart read loop
                        {
                            Cmdloop = 0;
                            endLessLoop++;
                            return;
                        }
                        else
                        {
                            CMD = cmdQue.ReadIndex(Cmdloop);    //Get Command
                            Cmdloop++;
                        }
                    }
                    endLessLoop++;
                }
                // A normal send calls WaitForResponse(true) before writing, and later calls check
                // that state through ResponseReceived() at the top.
                if (CMD.CmdU != string.Empty && !myPort.TimeOutFaultPresent) 
                {
                    timer.Interval = 300;
                    myPort.WaitForResponse(true);
                    myPort.SendDataToSerialPort((ushort)CMD.Type, CMD.O, CMD.CmdU, CMD.CMDParam, CMD.Scale, CMD.Unit);
                }
                else
                {
                    //Logging Advantech timeout issue, after timeout no further commands are send from here to serial port
                    System.Diagnostics.Trace.WriteLine($"{DateTime.Now.ToString()} Timeout get Laserclass");
                    System.Diagnostics.Trace.Flush();
                    // Reached when CmdU is empty or TimeOutFaultPresent is set. The laser class
                    // goes back to UNKNOW, and GetIDN clears the queues so *idn? is next. A
                    // non-empty command is still written, without WaitForResponse(true).
                    SystemStatus.SetLaserClass(eLaserClass.UNKNOW);
                    GetIDN();
                    timer.Interval = 300;
                    if (CMD.CmdU != string.Empty)
                    {
                        myPort.SendDataToSerialPort((ushort)CMD.Type, CMD.O, CMD.CmdU, CMD.CMDParam, CMD.Scale, CMD.Unit);
                    }
                }
            }
        }
        /// <summary>
        /// Creates a new timer on each call and stores it in the static field. Polling starts at
        /// 100 ms until the first send raises the interval to 300 ms. Elapsed runs on pool threads,
        /// which is why SendCommand takes _sendLock.
        /// </summary>
        public void ConfigureGuiTimer()
        {
            timer = new System.Timers.Timer();
            timer.Interval = 100;
            timer.Elapsed += OnTimedEvent;
            timer.AutoReset = true;
            timer.Enabled = true;
            timer.Start(); //GUI timer starts immediately   
        }
        private void ClearAllFeedback()
        {
            BootSetFeedbackText = string.Empty;
            StoreParsetFeedbackText = string.Empty;
            SetLoadParsetFeedbackText = string.Empty;
        }   
        /// <summary>
        /// Stops itself on the first tick, so each Start clears the feedback once, 2.5 s later.
        /// </summary>
        private void ClearFeedbackTimer_Tick(object sender, EventArgs e)
        {
            _clearFeedbackTimer.Stop();
            ClearAllFeedback();
        }
        /// <summary>
        /// A DispatcherTimer on the application dispatcher, so Tick and the text changes it makes
        /// run on the UI thread.
        /// </summary>
        public void ConfigureClearFeedbackTimer()
        {
            _clearFeedbackTimer = new DispatcherTimer(DispatcherPriority.Background, System.Windows.Application.Current.Dispatcher)
            {
                Interval = TimeSpan.FromMilliseconds(2500)
            };
            _clearFeedbackTimer.Tick += ClearFeedbackTimer_Tick;
        }
        /// <summary>
        /// Sends only when a port object exists or a simulator name is selected, and then only
        /// while SerConnected is true. The simulator names are tested before serport.IsOpen, and
        /// the outer test already excludes a null serport for any other name. IsOpen is therefore
        /// read only on an existing port object.
        /// </summary>
        private void SendCommand()
        {
            if ((myPort.serport != null || SelectedComPort == "SIM HP" || SelectedComPort == "SIM VANG"))
            {
                // myPort.serport.IsOpen is fast but when cable is disconnected during runtime u cannot evaluate it
                if ((SelectedComPort == "SIM HP" || SelectedComPort == "SIM VANG" || myPort.serport.IsOpen) && SerConnected == true)
                {
                    // The timer is paused during the send, and the lock keeps a tick and a
                    // finished reply (OnCommandProcessed) from picking and sending side by side.
                    lock (_sendLock)
                    {
                        timer.Enabled = false;
                        SendCmdFromQue();
                        timer.Enabled = true;
                    }
                }
            }
        }
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            SendCommand();
        }
        /// <summary>
        /// Only records the request; SerialCMDThread disconnects on its next pass.
        /// </summary>
        private void DisconnectSerialConnecter()
        {
            windowCloseButtonTipped = true;
        }
        /// <summary>
        /// Runs on the serial thread, called from the loop when a close was requested.
        /// </summary>
        private void DisconnectSerialConnecter_Execute()
        {
            Thread.Sleep(500);
            myPort.StopSerialConnectionSafe();
        }
        /// <summary>
        /// Splits the status word into six flags, written as 1 or 0 to PolaritySignalStatusItems
        /// rows 7 and 2 to 6. Rows 0 and 1 and the RESERVED bit are not used. For a reply of "68"
        /// (64 + 4), the rows tested with EXTERNAL_TRIGGER (2) and EXTERNAL_DIODE_ON (6) become 1
        /// and the others 0. A reply that is not a ushort changes nothing, and the collection needs
        /// at least eight rows.
        /// </summary>
        private void SetPolarityStatus(string response)
        {
            if (ushort.TryParse(response, out ushort valueToCheck))
            {
                UpdatePolaritySignalStatus(PolaritySignalStatusItems[7], (valueToCheck & (ushort)analogPortSignal.EXTERNAL_DIODE_CURRENT_SRC) != 0);
                UpdatePolaritySignalStatus(PolaritySignalStatusItems[2], (valueToCheck & (ushort)analogPortSignal.EXTERNAL_TRIGGER) != 0);
                UpdatePolaritySignalStatus(PolaritySignalStatusItems[3], (valueToCheck & (ushort)analogPortSignal.EXTERNAL_GATE) != 0);
                UpdatePolaritySignalStatus(PolaritySignalStatusItems[4], (valueToCheck & (ushort)analogPortSignal.EXTERNAL_CW) != 0);
                UpdatePolaritySignalStatus(PolaritySignalStatusItems[5], (valueToCheck & (ushort)analogPortSignal.EXTERNAL_STANDBY) != 0);
                UpdatePolaritySignalStatus(PolaritySignalStatusItems[6], (valueToCheck & (ushort)analogPortSignal.EXTERNAL_DIODE_ON) != 0);
            }
        }
        /// <summary>
        /// Turns the flag into 1 or 0 and writes it to the row with the same name, on the UI thread
        /// through DispatcherHelper.
        /// </summary>
        private void UpdatePolaritySignalStatus(ConfigLaserParameterDataItem dataItem, bool isSet)
        {
            float state = isSet ? 1 : 0;
            DispatcherHelper.ExecuteOnUIThread(() =>
            {
                laserParameterService.UpdateCollectionActualValue(PolaritySignalStatusItems, dataItem.Name, state);
            });
        }
        /// <summary>
        /// Dispatches each reply by the exact text of its request and ignores unknown requests.
        /// Numeric replies go through TryParse, mostly after CutUnit, so an unreadable value
        /// becomes 0. Row collections are updated on the UI thread, while scalar properties such as
        /// FanSpeed and BootParset are set directly.
        /// </summary>
        private void UpdateConnectionsViewModel(Object sender, ResponseDetails e)
        {
            switch (e.RequestCMD)
            {
                case "READ:HEAD:BAS:TEMP?":
                    float baseplateTemp = 0f;
                    float.TryParse(CutUnit(e.ResponseCMD), out baseplateTemp);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(FanParameterItems, "Baseplate temperature", baseplateTemp);
                        BaseplateTemperature = baseplateTemp;
                    });
                    break;
                case "HEAD:FANCONT:PVOLT?":
                    float fanVoltage = 0f;
                    float.TryParse(CutUnit(e.ResponseCMD), out fanVoltage);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(FanParameterItems, "Fan voltage", fanVoltage);
                    });
                    break;
                case "HEAD:FANCONT:TEMP?":
                    float fanTempSetPoint = 0f;
                    float.TryParse(CutUnit(e.ResponseCMD), out fanTempSetPoint);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(FanParameterItems, "Fan set temperature", fanTempSetPoint);
                    });
                    break;
                case "MODE:HEAD:FANCONT?":
                    float fanDriveMode = 0f;
                    float.TryParse(CutUnit(e.ResponseCMD), out fanDriveMode);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(FanParameterItems, "Fan mode", fanDriveMode);
                    });
                    break;
                case "READ:HEAD:FANCONT:SPEED?":
                    float fanSpeed = 0f;
                    float.TryParse(CutUnit(e.ResponseCMD), out fanSpeed);
                    FanSpeed = fanSpeed;
                    break;
                // Parset numbers are parsed without CutUnit, so a trailing unit makes TryParse
                // fail and the value becomes 0.
                case "CONFIG:PARSET:BOOT?":
                    int.TryParse(e.ResponseCMD, out int bootSet);
                    BootParset = bootSet;
                    break;
                case "CONFIG:PARSET:ACT?":
                    int.TryParse(e.ResponseCMD, out int actSet);
                    ActParset = actSet;
                    break;
                // Any request starting with CONFIG:PARSET:LOAD, in any letter case, triggers a
                // fresh read of every one-shot value, so the page shows the loaded set.
                case String s when s.StartsWith("CONFIG:PARSET:LOAD", StringComparison.OrdinalIgnoreCase):
                    PublishCommandQueueOnce();
                    break;
                // Only a zero command status counts as success. The tag carried in
                // DestinationObject picks which text gets "Ok". The clear timer starts on the UI
                // thread even for an untagged reply. A non-zero or unreadable reply leaves the
                // texts unchanged.
                case "STAT:COND:CMD?":
                    if (uint.TryParse(e.ResponseCMD, out uint statusResponse))
                    {
                        if (statusResponse == 0)
                        {
                            if (e.DestinationObject is FeedbackReferenz _feedback)
                            {
                                switch (_feedback)
                                {
                                    case FeedbackReferenz.SetBootParset: BootSetFeedbackText = "Ok"; break;
                                    case FeedbackReferenz.StoreParset: StoreParsetFeedbackText = "Ok"; break;
                                    case FeedbackReferenz.SetLoadParset: SetLoadParsetFeedbackText = "Ok"; break;
                                    default: break;
                                }
                            }
                            DispatcherHelper.ExecuteOnUIThread(() =>
                            {
                                _clearFeedbackTimer.Start();
                            });
                        }
                    }
                    break;
                case "MODE:AUTOON?":
                    int autoOn = 0;
                    int.TryParse(CutUnit(e.ResponseCMD), out autoOn);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(AutoOnParametersItems, "Auto On", autoOn);
                    });
                    // Reset LOCK ERROR indicator in main view anyway.
                    TriggerMainViewStatusUpdate();
                    break;
                // The row is found by the pin name sent as the query's parameter. Each pin reply
                // also queues a fresh read of the status word.
                case "CONFIG:APORT:POLAR:PIN?":
                    float pinStatus = 0f;
                    float.TryParse(CutUnit(e.ResponseCMD), out pinStatus);
                    string pin = e.RequestCMDParameter;
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(PolarityConfigurationItems, pin, pinStatus);
                    });
                    TriggerSignalStatusUpdate();
                    break;
                case "STAT:APORT:SIGNAL?":
                    SetPolarityStatus(e.ResponseCMD);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Detaches the handlers this instance hooked and stops both timers. It then disposes the
        /// static myPort, which every instance shares, and clears the static timer.
        /// </summary>
        public void Dispose()
        {
            Thread.Sleep(300);
            CommandQueSubscriber.CMD_Queue -= UpdateCMDQueue;
            StatusCommandQueSubscriber.CMD_Queue -= UpdateStatusCMDQueue;
            subscriberSingleQueCommand.CMD_Queue_Single -= UpdateSingleCMDQueue;
            myPort.CommandProcessed -= OnCommandProcessed;
            subscriber2.CMD_Response -= UpdateConnectionsViewModel;
            BufferedCommandHelper.Release();
            if (timer != null)
            {
                timer.Stop();
                timer.Elapsed -= OnTimedEvent;
            }
            if (_clearFeedbackTimer != null)
            {
                _clearFeedbackTimer.Stop();
                _clearFeedbackTimer.Tick -= ClearFeedbackTimer_Tick;
                _clearFeedbackTimer = null;
            }
            myPort.Dispose();
            // SerialCommunication is a background thread: it ends with the program.
            timer = null;
        }
        /// <summary>
        /// Reads a value again after a terminal command succeeded. The first word is taken, so
        /// "HEAD:FANCONT:TEMP 30" gives "HEAD:FANCONT:TEMP". The first query in UpdateCommandsQueue
        /// whose text starts with that word, ignoring case, is sent again; "HEAD:FANCONT:TEMP?"
        /// would match. A load command refreshes everything instead. A command with no match does
        /// nothing, and so does every command before the first PublishCommandQueueOnce, since the
        /// snapshot is empty until then.
        /// </summary>
        public void OnTerminalSuccededCommandReceived(object sender, Model.Common.DataStructures.SendedCommand e)
        {
            if (e == null || string.IsNullOrWhiteSpace(e.SCommand))
            {
                return;
            }

            var trimmedCommand = e.SCommand.Trim();
            var firstSpaceIndex = trimmedCommand.IndexOf(' ');
            var sendedCommandFromTerminal = firstSpaceIndex >= 0
                ? trimmedCommand.Substring(0, firstSpaceIndex)
                : trimmedCommand;

            if (string.Equals(sendedCommandFromTerminal, "CONFIG:PARSET:LOAD", StringComparison.OrdinalIgnoreCase))
            {
                PublishCommandQueueOnce();
                return;
            }

            var matchingQuery = UpdateCommandsQueue.CMD_List.FirstOrDefault(cmd =>
                cmd.CmdU.StartsWith(sendedCommandFromTerminal, StringComparison.OrdinalIgnoreCase));

            if (matchingQuery != null)
            {
                // Null in the third argument leaves the reply without a feedback tag, so it
                // updates values without touching the feedback texts.
                SingleDeviceSettingsCommandQueue.Add(matchingQuery.Filter, matchingQuery.Type, null, matchingQuery.CmdU);
                SingleCommandPublisher.PublishCommandQue(SingleDeviceSettingsCommandQueue, Topic.SINGLE_COMMAND_QUE);
                SingleDeviceSettingsCommandQueue.ClearAll();
            }
        }    
    }
}
