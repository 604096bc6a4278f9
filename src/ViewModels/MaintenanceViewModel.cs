/*
 * Builds and sends the device queries behind the maintenance page, and uses the shifter-type
 * replies to choose which shifter panels appear. The constructor creates the four shifter view
 * models and the user-service view model, wires the mediator publishers and a response subscriber,
 * and then starts an initialization run without awaiting it. That run first publishes a one-off
 * single-command queue, which includes the shifter-type queries on RANGER and HP. It then waits
 * 200 ms per published command plus a 200 ms buffer, and finally rebuilds and publishes the
 * maintenance queue under a lock. Shifter-type replies reach UpdateMaintenanceCMDs, which stores
 * them and calls SetShifterTypes to set the naming, the chosen view models and the visibility
 * flags. FillCommandQueue later reads those flags on HP and EONE. Commands that succeed from the
 * terminal trigger a re-query of the matching stored single command.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using TellaRio.Interfaces;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using static TellaRio.Model.Common.DataStructures;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// Declares its own PropertyChanged event, which every property below raises through
    /// RaisePropertyChanged.
    /// </summary>
    public class MaintenanceViewModel : ViewModelBase, INotifyPropertyChanged, IResponseHandler
    {
        #region Fields

        /// <summary>
        /// Both naming strings start empty. They stay empty on a laser class other than RANGER or
        /// HP, even when the matching shifter flag becomes true.
        /// </summary>
        private string multispotshifterNaming = "";
        private string twospotshifterNaming = "";
        private UserServiceViewModel _UserServiceViewModel;

        // Instanzvariablen für die ViewModels
        public Ranger_MultiShifterViewModel Ranger_MultiShifterViewModel;
        public Ranger_TwoSpotshifterViewModel Ranger_TwoSpotshifterViewModel;
        public ExplorerHP_MultiShifterViewModel ExplorerHP_MultiShifterViewModel;
        public ExplorerHP_TwoSpotshifterViewModel ExplorerHP_TwoSpotshifterViewModel;
        /// <summary>
        /// Null until SetShifterTypes picks a view model, and left unchanged for laser classes
        /// other than RANGER and HP.
        /// </summary>
        private ViewModelBase _TwoSpotshifterViewModel;
        private ViewModelBase _MultiSpotshifterViewModel;

        /// <summary>
        /// Both default to 0 and change only when a reply parses as uint. A value of 1 in either
        /// selects the 2-spot shifter, and a value of 2 in either selects the multi-spot shifter.
        /// </summary>
        private uint thgShiftType;
        private uint sesamShiftType;
        private bool unitHas2SpotShifter;
        private bool unitHasMultiSpotShifter;

        /// <summary>
        /// Two separate Subscriber3 instances publish on the mediator: one sends the single-command
        /// topic and one sends the maintenance queue topic. subscriber2 is created with the
        /// MAINTENANCE_VM source and delivers responses to UpdateMaintenanceCMDs.
        /// </summary>
        private IMediator _mediator;
        private Subscriber2 subscriber2;
        private Subscriber3 MultiCommandPublisher;
        private Subscriber3 SingleCommandPublisher;

        /// <summary>
        /// Every initialization run, from the constructor or from PublishCommandQueues, shares this
        /// one token. Once Dispose cancels it, any run still waiting ends in the catch without
        /// filling or publishing.
        /// </summary>
        private readonly CancellationTokenSource _initCts = new CancellationTokenSource();

        /// <summary>
        /// MaintenanceCommandQue is rebuilt by each fill and also serves as the lock object.
        /// SingleCommandList is a scratch list that is emptied after every publish.
        /// UpdateCommandsQueue holds a copy of the last single queue and stays null until the first
        /// PublishCommandQueueOnce.
        /// </summary>
        private CommandQue MaintenanceCommandQue;
        private CommandQue SingleCommandList;
        private CommandQue UpdateCommandsQueue;
        #endregion

        #region Properties

        #region PropertyChangedEventHandler
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event for the specified property.
        /// </summary>
        /// <param name="propertyname"></param>
        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyname = "")
        {
            if (!string.IsNullOrEmpty(propertyname))
            {
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyname));
            }
        }
        #endregion

        public UserServiceViewModel UserServiceViewModel
        {
            get { return _UserServiceViewModel; }
            // Raises on every assignment, unlike the naming and flag setters, which compare
            // against the old value first.
            set { _UserServiceViewModel = value; RaisePropertyChanged(nameof(UserServiceViewModel)); }
        }

        public string MultispotshifterNaming
        {
            get { return multispotshifterNaming; }
            set {
                // Raises only on an actual change, so a repeated SetShifterTypes call with the
                // same result sends no new notification.
                if (multispotshifterNaming != value)
                {
                    multispotshifterNaming = value;
                    RaisePropertyChanged(nameof(MultispotshifterNaming));
                }

            }
        }
        public string TwospotshifterNaming
        {
            get { return twospotshifterNaming; }

            set {
                if (twospotshifterNaming != value)
                {
                    twospotshifterNaming = value;
                    RaisePropertyChanged(nameof(TwospotshifterNaming));
                }
            }
        }

        public ViewModelBase TwoSpotshifterViewModel
        {
            get { return _TwoSpotshifterViewModel; }
            // Raises on every set, even when the same instance is assigned again, so bindings are
            // notified after each shifter-type reply.
            set { _TwoSpotshifterViewModel = value; RaisePropertyChanged(nameof(TwoSpotshifterViewModel)); }
        }

        public ViewModelBase MultiSpotshifterViewModel
        {
            get { return _MultiSpotshifterViewModel; }
            set { _MultiSpotshifterViewModel = value; RaisePropertyChanged(nameof(MultiSpotshifterViewModel)); }
        }
        /// <summary>
        /// Besides controlling visibility, FillCommandQueue reads this flag on HP and EONE to
        /// decide whether to add the 2-spot command group. It must therefore be set before the fill
        /// runs.
        /// </summary>
        public bool UnitHas2SpotShifter
        {
            get { return unitHas2SpotShifter; }
            set
            {
                if (unitHas2SpotShifter != value)
                {
                    unitHas2SpotShifter = value;
                    RaisePropertyChanged(nameof(UnitHas2SpotShifter));
                }
            }
        }
        public bool UnitHasMultiSpotShifter
        {
            get { return unitHasMultiSpotShifter; }
            set
            {
                if (unitHasMultiSpotShifter != value)
                {
                    unitHasMultiSpotShifter = value;
                    RaisePropertyChanged(nameof(UnitHasMultiSpotShifter));
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The two checks are independent, so both flags can be true, for example when thgShiftType
        /// is 1 and sesamShiftType is 2. Example on RANGER with thg 1 and sesam 0: the naming
        /// becomes "Crystalshifter", the Ranger 2-spot view model is chosen, UnitHas2SpotShifter is
        /// true and UnitHasMultiSpotShifter is false. This runs after each single reply, so the
        /// field that has not been answered yet still holds its old value, which starts at 0.
        /// </summary>
        private void SetShifterTypes()
        {
            // SHIFTER PART
            if (thgShiftType == 1 || sesamShiftType == 1)
            {
                // Set ViewModels based on LaserClass
                if(SystemStatus.GetLaserClass() == eLaserClass.RANGER)
                {
                    TwospotshifterNaming = "Crystalshifter";
                    TwoSpotshifterViewModel = Ranger_TwoSpotshifterViewModel;

                }
                // On EONE neither laser-class branch matches, so only the flag below changes,
                // while the naming and the view model keep their previous values.
                if (SystemStatus.GetLaserClass() == eLaserClass.HP)
                {
                    TwospotshifterNaming = "THG 2-Spot Shifter";
                    TwoSpotshifterViewModel = ExplorerHP_TwoSpotshifterViewModel;
                }

                UnitHas2SpotShifter = true;
            }
            else
                UnitHas2SpotShifter = false;

            if (thgShiftType == 2 || sesamShiftType == 2)
            {
                // Set ViewModels based on LaserClass
                if (SystemStatus.GetLaserClass() == eLaserClass.RANGER)
                {
                    MultispotshifterNaming = "SESAM Shifter";
                    MultiSpotshifterViewModel = Ranger_MultiShifterViewModel;

                }
                if (SystemStatus.GetLaserClass() == eLaserClass.HP)
                {
                    MultispotshifterNaming = "THG Multispotshifter";
                    MultiSpotshifterViewModel = ExplorerHP_MultiShifterViewModel;
                }

                UnitHasMultiSpotShifter = true;
            }
            else
                UnitHasMultiSpotShifter = false;

        }
        /// <summary>
        /// Both properties fetch their singleton on every access, so the many repeated calls in the
        /// fill methods all use the same shared instances.
        /// </summary>
        public SystemStatus SystemStatus => SingletonSystemStatus.GetSystemStatusInstance();
        public CMD_List Cmdl => SingletonCmdList.GetCmdListInstance();
        #endregion

        #region Constructors
        /// <summary>
        /// The response handler is attached before the initialization run starts publishing, so the
        /// shifter-type replies already have a receiver.
        /// </summary>
        public MaintenanceViewModel()
        {
            Ranger_TwoSpotshifterViewModel = new Ranger_TwoSpotshifterViewModel();
            ExplorerHP_TwoSpotshifterViewModel = new ExplorerHP_TwoSpotshifterViewModel();
            Ranger_MultiShifterViewModel = new Ranger_MultiShifterViewModel();
            ExplorerHP_MultiShifterViewModel = new ExplorerHP_MultiShifterViewModel();
            UserServiceViewModel = new UserServiceViewModel();

            MaintenanceCommandQue = new CommandQue();
            SingleCommandList = new CommandQue();

            _mediator = SingeltonMediator.GetMediator();
            SingleCommandPublisher = new Subscriber3(_mediator);
            MultiCommandPublisher = new Subscriber3(_mediator);
            subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.MAINTENANCE_VM);
            subscriber2.CMD_Response += UpdateMaintenanceCMDs;

            // Background init task tied to a cancellable token
            InitializeCommandListsAsync(_initCts.Token);
        }


        /// <summary>
        /// The async method runs synchronously up to the first await, so PublishCommandQueueOnce
        /// executes on the caller's thread. Example of the wait: RANGER publishes 5 single
        /// commands, giving 5 × 200 + 200 = 1200 ms. HP publishes 7 commands, giving 1600 ms. EONE
        /// publishes 6, giving 1400 ms. An unsupported class publishes 0, giving 200 ms.
        /// </summary>
        private async Task InitializeCommandListsAsync(CancellationToken ct)
        {
            try
            {
                // Order matters: fetch shifter types first so subsequent handlers
                // (that may depend on shifter presence) can run properly.

                PublishCommandQueueOnce();

                // Counts the copy of the queue just published, because SingleCommandList itself
                // has already been cleared by this point.
                int commandcount = UpdateCommandsQueue.Count();

                TimeSpan delay200ms = TimeSpan.FromMilliseconds(200);
                TimeSpan bufferDelay = TimeSpan.FromMilliseconds(200);
                // The wait gives the shifter-type replies time to arrive and set the flags before
                // FillCommandQueue reads them.
                TimeSpan totalDelay = TimeSpan.FromMilliseconds((commandcount * delay200ms.TotalMilliseconds) + bufferDelay.TotalMilliseconds);

                // For any non-negative count, the 200 ms buffer keeps the total at or above 200
                // ms, so the wait always happens.
                if (totalDelay > TimeSpan.Zero)
                {
                    // ConfigureAwait(false) makes the fill and publish below resume on a
                    // thread-pool thread rather than the caller's thread.
                    await Task.Delay(totalDelay, ct).ConfigureAwait(false);
                }

                // Allow messages to be processed before publishing the maintenance queues.

                // If the token is cancelled, Task.Delay throws and the empty catch swallows it, so
                // neither the fill nor the publish below happens. The constructor run and a page
                // visit can wake together on pool threads, so the lock lets one fill and publish
                // at a time.
                lock (MaintenanceCommandQue)
                {
                    FillCommandQueue();
                    PublishCommandQueue();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Starts another full sequence without awaiting it: the single commands are sent again,
        /// followed by the wait, then a rebuild and publish of the maintenance queue. It uses the
        /// same token, so it does nothing useful after Dispose.
        /// </summary>
        public void PublishCommandQueues()
        {
            InitializeCommandListsAsync(_initCts.Token);
        }
        /// <summary>
        /// Fill the commandlists with inital data which hold informations getting from the device after a init call from ASM
        /// 
        /// In der initialerung wird eine bereits vorhandene CommandListe genutzt, dort wird nur die Commandos vorher mit .Clear geleert
        /// Jedoch einmaal hier gibt auch eine weitere veranlasste Initialisierung wenn sich der Bediener auf der Maitenance Seite einloggt bzw ausloggt
        /// Daher habe ich eine neue Instanz der gleichen Commandlist erzeugt, damit die Initialisierung auf den maintainance Seite nicht mit der Initialisierung auf der Main Seite Konflikt läuft
        /// 
        /// </summary>
        private void FillCommandQueue()
        {
            // Clearing first keeps a repeated run from appending a second copy of every command.
            MaintenanceCommandQue.ClearAll();

            // On RANGER both shifter command groups are added regardless of the flags. On HP and
            // EONE each group is added only when its flag is set.
            if (SystemStatus.GetLaserClass() == eLaserClass.RANGER)
            {
                // Wavelength Stuff
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_MIN_HOURS));
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_MODE));
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_SHIFTED));
                // Spot hours are queried once per spot, with the parameter "1" and then "2".
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmdPar(eCMD.GET_THG_SHIFTER_SPOT_HOURS, Convert.ToString(1), ""));
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmdPar(eCMD.GET_THG_SHIFTER_SPOT_HOURS, Convert.ToString(2), ""));
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_THG_TEMP_COUNTS));
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_USER));

                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_MULTISPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_SESAM_SHIFTER_MODE));
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_MULTISPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_SESAM_MAXSPOT));
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_MULTISPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_SESAM_ACTUAL_SPOT));
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_MULTISPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.RANGER_MULTISPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_USER));

                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_POWER_NOISE_IR));
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_POWER_NOISE_UV));

                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_GAIN_UV));
            }

            // Condition Maintanance Command List for HP; RANGER maintanance list was established before
            else if ((SystemStatus.GetLaserClass() == eLaserClass.HP) || (SystemStatus.GetLaserClass() == eLaserClass.EONE))
            {
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_PENER_REFVOLT_CNTS));
                MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_READ_QSW_CNTS));


                if (UnitHasMultiSpotShifter)
                {
                    MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.EXPLORER_HP_MULTISPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_MODE));
                    MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.EXPLORER_HP_MULTISPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_THG_MAXSPOT));
                    MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.EXPLORER_HP_MULTISPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_THG_ACTUAL_SPOT));
                    MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.EXPLORER_HP_MULTISPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
                    MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.EXPLORER_HP_MULTISPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_USER));
                }

                if (UnitHas2SpotShifter)
                {
                    MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_MIN_HOURS));
                    MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_DIODE1_ON_HOURS));
                    MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_MODE));
                    MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_SHIFTED));
                    MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_THG_TEMP_COUNTS));
                    MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
                    MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_USER));
                }

            }
            else
                System.Windows.MessageBox.Show("Commandset for Lasermodel not implemented yet");

            // The commands from here on are appended for every laser class, after any
            // class-specific group.
            MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_SUPPLY_ON_HOURS));
            MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_SYST_HOUR));
            MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_DIODE1_ON_HOURS));


            MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_BOOT_SET));
            MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_ACT_USER_PARSET));
            MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_POWER_CALIBRATION_UV));
            MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_SHG_TEMP_COUNTS));
            MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_THG_TEMP_COUNTS));
            MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_DIODE1_TEMP_CELSIUS));
            MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_TEMP_BASR_OR_HOUSING));
            MaintenanceCommandQue.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_IDNC));

        }

        /// <summary>
        /// Called inside the lock right after FillCommandQueue, so the queue published is the one
        /// just built.
        /// </summary>
        private void PublishCommandQueue()
        {
            MultiCommandPublisher.PublishCommandQue(MaintenanceCommandQue, Topic.COMMANDS_ACTUALVIEWMODEL);
        }

        /// <summary>
        /// The shifter-type queries carry the MAINTENANCE_VM source that subscriber2 was created
        /// with, and the cases in UpdateMaintenanceCMDs match their replies. The diode commands go
        /// to USER_SERVICE_VM instead.
        /// </summary>
        private void PublishCommandQueueOnce()
        {
            if (SystemStatus.GetLaserClass() == eLaserClass.RANGER)
            {
                // Get the shifter types for THG and SESAM
                SingleCommandList.Add(ShowOn.CONTENTPRODSETTINGS, CmdSourceViewModel.MAINTENANCE_VM, null, Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_TYPE));
                SingleCommandList.Add(ShowOn.CONTENTPRODSETTINGS, CmdSourceViewModel.MAINTENANCE_VM, null, Cmdl.GetCmd(eCMD.GET_SESAM_SHIFTER_TYPE));

                // Settings of Diodes
                SingleCommandList.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_SHG_COUNTS));
                SingleCommandList.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_THG_COUNTS));
                SingleCommandList.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_DIODE1_TEMP));

            }

            // Condition Maintanance Command List for HP; RANGER maintanance list was established before
            else if ((SystemStatus.GetLaserClass() == eLaserClass.HP) || (SystemStatus.GetLaserClass() == eLaserClass.EONE))
            {
                SingleCommandList.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_SHG_COUNTS));
                SingleCommandList.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_THG_COUNTS));
                SingleCommandList.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_DIODE1_TEMP));
                SingleCommandList.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_FAN_TEMP_SETPOINT));
                SingleCommandList.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_PECALIBRATIONFACTOR));
                SingleCommandList.Add(ShowOn.CONTROLLER, CmdSourceViewModel.USER_SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_FAN_OPERATION_MODE));
                // Within the shared branch only HP adds the THG shifter-type query, so only HP
                // receives this reply.
                if(SystemStatus.GetLaserClass() == eLaserClass.HP)
                {
                    SingleCommandList.Add(ShowOn.CONTENTPRODSETTINGS, CmdSourceViewModel.MAINTENANCE_VM, null, Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_TYPE));

                }

            }

            // The copy is taken before ClearAll, so UpdateCommandsQueue keeps the commands for the
            // wait count and for terminal lookups after the scratch list is emptied.
            UpdateCommandsQueue = SingleCommandList.DeepCopy();
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            // Leaves the scratch list empty for the one-item publishes in
            // OnTerminalSuccededCommandReceived.
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Queries the value belonging to a command that was sent successfully from the terminal.
        /// Loading a parameter set queries all single commands again.
        /// </summary>
        public void OnTerminalSuccededCommandReceived(object sender, SendedCommand e)
        {
            if (e == null || string.IsNullOrWhiteSpace(e.SCommand))
            {
                return;
            }

            // Keeps only the first token. For example, "CONFIG:PARSET:LOAD 3" becomes
            // "CONFIG:PARSET:LOAD", and text without a space is used whole.
            string terminalCommand = e.SCommand.Trim();
            int separatorIndex = terminalCommand.IndexOf(' ');
            string sendedCommandFromTerminal = separatorIndex >= 0 ? terminalCommand.Substring(0, separatorIndex) : terminalCommand;

            // A parameter-set load sends the whole single queue again, but it neither refills nor
            // republishes the maintenance queue.
            if (string.Equals(sendedCommandFromTerminal, "CONFIG:PARSET:LOAD", StringComparison.OrdinalIgnoreCase))
            {
                PublishCommandQueueOnce();
                return;
            }

            // This is a case-insensitive prefix match, and only the first hit is used. For
            // example, if a stored query text is "SESAM:SHIF:TYPE?", a terminal "sesam:shif:type
            // 2" gives the token "sesam:shif:type", which matches that entry. Commands with no
            // match are ignored.
            CmdTable matchingCommand = UpdateCommandsQueue.CMD_List.FirstOrDefault(cmd => cmd.CmdU.StartsWith(sendedCommandFromTerminal, StringComparison.OrdinalIgnoreCase));
            if (matchingCommand != null)
            {
                // The stored filter and source type are reused, so the re-query reply is routed
                // the same way as the original single command.
                SingleCommandList.Add(matchingCommand.Filter, matchingCommand.Type, null, matchingCommand.CmdU);
                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
            }
        }

        /// <summary>
        /// Only the exact request texts in the cases below are handled; every other response passes
        /// through unchanged.
        /// </summary>
        private void UpdateMaintenanceCMDs(object sender, ResponseDetails e)
        {
            switch (e.RequestCMD)
            {
                case "THG:SHIF:TYPE?":
                    // If the reply does not parse, the previous type is kept, but SetShifterTypes
                    // still runs and re-applies the current state.
                    if (uint.TryParse(e.ResponseCMD, out uint parsedThgShiftType))
                    {
                        thgShiftType = parsedThgShiftType;
                    }
                    SetShifterTypes();


                    break;
                case "SESAM:SHIF:TYPE?":
                    if (uint.TryParse(e.ResponseCMD, out uint parsedSesamShiftType))
                    {
                        sesamShiftType = parsedSesamShiftType;
                    }
                    SetShifterTypes();
                    break;
            }
        }
        /// <summary>
        /// Cancels a pending initialization run, then removes the handler before dropping
        /// subscriber2, so the mediator no longer calls into this instance. Call at most once,
        /// because a second call finds subscriber2 null.
        /// </summary>
        public void Dispose()
        {
            // Cancel only stops a run that is still inside the delay. A run already past the wait
            // goes on to fill and publish.
            _initCts.Cancel();
            MultiCommandPublisher = null;
            SingleCommandPublisher = null;
            subscriber2.CMD_Response -= UpdateMaintenanceCMDs;
            subscriber2 = null;
        }
        #endregion
    }
}
