/*
 * Runs the main window: it holds the side-menu button states, the window and column sizes, the
 * tour popups and the live laser readings, and turns menu actions into batches of device commands.
 * Commands are collected in CommandQue objects and handed to the mediator by two Subscriber3
 * publishers. Replies come back through Subscriber2 into CmdResponseEvent, which switches on the
 * request string and updates bound properties and the shared SystemStatus singleton. An
 * identification reply fixes the laser class, which picks the per-class status queue and one-shot
 * requests and opens the dashboard the first time. Fault-list replies start per-fault sub-fault
 * requests, whose replies rebuild the fault tree and release actSubErrors_locked.
 */
using CommunityToolkit.Mvvm.Messaging;
using MaterialDesignThemes.Wpf;
using TellaRio.Commands;
using TellaRio.Helper;
using TellaRio.Interfaces;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.Messages;
using TellaRio.Model.Common;
using static TellaRio.Model.Common.DataStructures;
using TellaRio.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// Declares its own PropertyChanged event and RaisePropertyChanged next to ViewModelBase. Most
    /// properties notify through the local method. WindowResizeIcon uses OnPropertyChanged instead,
    /// and the GridLength setters call SetProperty and then RaisePropertyChanged for the same name.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase, INotifyPropertyChanged
    {

        private bool _isIntroductionPopupOpen;

        private bool _isEventConditionPopupOpen;
        /// <summary>
        /// Colors and font weight of one side-menu entry. Each setter notifies only on a real
        /// change. Brush has no equality operator of its own, so brushes are compared by reference,
        /// and assigning a different instance of the same color still notifies. Because the item
        /// raises PropertyChanged, the BindingList holding it reports these changes as ItemChanged,
        /// which OnMenuButtonsChanged depends on.
        /// </summary>
        public class MenuButton : INotifyPropertyChanged
        {
            /// <summary>
            /// setTabActive compares this key with the tag it receives and checks it against its
            /// exclusion set; two entries share the name "NotUsed".
            /// </summary>
            public string Name { get; set; }

            private Brush _IconColor = Brushes.White;
            public Brush IconColor
            {
                get => _IconColor;
                set
                {
                    if (_IconColor != value)
                    {
                        _IconColor = value;
                        RaisePropertyChanged();
                    }
                }
            }

            private Brush _buttonBackGroundColor = Brushes.White;
            public Brush ButtonBackGroundColor
            {
                get => _buttonBackGroundColor;
                set
                {
                    if (_buttonBackGroundColor != value)
                    {
                        _buttonBackGroundColor = value;
                        RaisePropertyChanged();
                    }
                }
            }

            private Brush _textColor = Brushes.White;
            public Brush TextColor { get => _textColor; set { if (_textColor != value) { _textColor = value; RaisePropertyChanged(); } } }
            private FontWeight _fontWeight;
            public FontWeight FontWeight { get => _fontWeight; set { if (_fontWeight != value) { _fontWeight = value; RaisePropertyChanged(); } } }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// CallerMemberName supplies the calling setter's name; an empty name raises nothing.
            /// </summary>
            private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
            {
                if (!string.IsNullOrEmpty(propertyname))
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
                }
            }

        }
        /// <summary>
        /// Menu entries sit at fixed positions that code indexes directly: 1 alarms, 6 status bit
        /// viewer, 8 terminal, 9 introduction tour. Inserting or reordering entries in
        /// InitializeMenuButtonPropertyList moves every one of these.
        /// </summary>
        private BindingList<MenuButton> _menuButtons;
        /// <summary>
        /// Holds the open status-bit viewer, or null when none is open; the window's Closed handler
        /// sets it back to null, so the next toggle creates a new window.
        /// </summary>
        private System.Windows.Window _StatusBitViewerWindow;

        private ResponseDetails responseDetails = new ResponseDetails();
        readonly IMediator _mediator;
        internal Subscriber2 subscriber2;
        private Subscriber3 SingleCommandPublisher;
        private Subscriber3 MultiCommandPublisher;
        private CommandQue SingleCommandList;
        private CommandQue LaserStatusCmdQue;
        private string activeFaults;
        /// <summary>
        /// Filled by ExtractIntsFromString from the main fault numbers; the READ:FAULT:SUB? branch
        /// reads its first element to detect the last reply of a batch.
        /// </summary>
        private List<int> activeFaultNumbers = new List<int>();

        /// <summary>
        /// Backing text for Power; it is replaced with the numeric prefix of each READ:POW? reply.
        /// </summary>
        public string power = "0";
        public string current = "0";

        private float maxPulseEnergy;
        /// <summary>
        /// Because the LaserCalFactor setter recalculates only on change, starting at 2.49 means
        /// the constructor's assignment of 2.5 is a change and derives MaxPulseEnergy = 2.5 * 4000
        /// = 10000.
        /// </summary>
        private float laserCalFactor = 2.49f; // Initialize to a safe default value
        /// <summary>
        /// Multiplier for MaxPulseEnergy = LaserCalFactor * maxCounts; static, so all instances
        /// share it.
        /// </summary>
        private static int maxCounts = 4000;

        private bool emission;
        /// <summary>
        /// Alarm icon brushes parsed from hex strings once per instance; ReadSTBByteSetStatus
        /// applies WarningColor for the warning bit and AlertColor for the error bit.
        /// </summary>
        private Brush WarningColor = (Brush)new BrushConverter().ConvertFrom("#ffd201");
        private Brush AlertColor = (Brush)new BrushConverter().ConvertFrom("#ed1c24");
        private PackIcon _WindowResizeIcon;


        /// <summary>
        /// Last status byte handled by ReadSTBByteSetStatus, kept after all bits have been applied.
        /// </summary>
        private uint lastStatusbyte;
        /// <summary>
        /// Drives ShutterDelayProgess: each elapsed event adds one, up to 100. SendEmissionON
        /// starts it; an error, RANGER emission off, and the IntercavityShutterOpen setter stop it.
        /// </summary>
        private StdTimer SHTDelayProgressTimer;
        /// <summary>
        /// Set only from MODE:STBY? replies; SwitchStandbyOnOFF requests the opposite state, so the
        /// toggle follows the last reply received.
        /// </summary>
        private bool isStandby;
        /// <summary>
        /// False until the first known laser class is identified; after that, a class change
        /// reinitializes the current view model instead of opening the dashboard again.
        /// </summary>
        private bool guiAlreadyInitialized;
        private ViewModelBase _terminalViewModel;

        private bool _isAlarmsButtonClicked;
        private HorizontalAlignment cymenexIconHorizontalAlignment;
        private int cymenexIconWidth;
        private GridLength _menuColumnWidth;
        private double _terminalColumnMinWidth;
        private GridLength _embeddedViewColumnwidth;
        private GridLength _terminalColumnWidth;
        private GridLength _THG_TwoSpotButtonHieght = new GridLength(0, GridUnitType.Pixel);
        private GridLength _THG_MultiSpotButtonHight = new GridLength(0, GridUnitType.Pixel);
        private GridLength _SES_MultiSpotButtonHight = new System.Windows.GridLength(0, GridUnitType.Pixel);
        /// <summary>
        /// Raised by CleanUpOnClosing before the view cleanup runs; the null-conditional call skips
        /// it when nothing is subscribed.
        /// </summary>
        public event Action NotifySerialConnectorDisconnect;

        private bool unitHas2SpotShifter;
        private bool unitHasMultiSpotShifter;
        /// <summary>
        /// Start values only: the constructor overwrites both from the saved settings, and
        /// SaveWindowDimensions writes the current values back.
        /// </summary>
        private double height = 580;
        private double width = 1090;
        private string pulseEnergy = "0";
        private decimal power_Value;
        public ICommand OpenTourCommand { get; }
        /// <summary>
        /// Toggles the tour. If a step is running, the steps are reset and the introduction popup
        /// is closed. Otherwise the steps are reset and advanced once. Either way, button 9 is then
        /// recolored from the resulting step, so the highlight follows TourManager's state rather
        /// than the click.
        /// </summary>
        public void OpenIntroductionTourPopup(object obj)
        {
            if(TourManager.Instance.GetCurrentStep()>0)
            {
                TourManager.Instance.ResetSteps();
                IsIntroductionPopupOpen = false;
            }
            else
            {
                TourManager.Instance.ResetSteps();
                TourManager.Instance.NextStep();

            }

            // A running tour (step above 0) gives a primary-blue icon on a white background,
            // otherwise a white icon on primary blue. The "as Brush ?? Transparent" lookup falls
            // back to Transparent when the resource is missing or is not a Brush.
            MenuButtons[9].IconColor = TourManager.Instance.GetCurrentStep() > 0 ? System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent : System.Windows.Media.Brushes.White;
            MenuButtons[9].ButtonBackGroundColor = TourManager.Instance.GetCurrentStep() > 0 ? System.Windows.Media.Brushes.White : System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent;
        }
        public ICommand NextStepCommand { get; }
        public ICommand ResetStepCommand { get; }
        public ICommand PreviousStepCommand { get; }
        /// <summary>
        /// True only while the tour is at step 1, as set by OnTourStepChanged;
        /// OpenIntroductionTourPopup also clears it when it stops a running tour.
        /// </summary>
        public bool IsIntroductionPopupOpen
        {
            get => _isIntroductionPopupOpen;
            set
            {
                if (_isIntroductionPopupOpen != value)
                {
                    _isIntroductionPopupOpen = value;
                    RaisePropertyChanged(nameof(IsIntroductionPopupOpen));
                }
            }
        }
        /// <summary>
        /// True only while the tour is at step 2; every other step closes it.
        /// </summary>
        public bool IsEventConditionPopupOpen
        {
            get => _isEventConditionPopupOpen;
            set
            {
                if (_isEventConditionPopupOpen != value)
                {
                    _isEventConditionPopupOpen = value;
                    RaisePropertyChanged(nameof(IsEventConditionPopupOpen));
                }
            }
        }

        /// <summary>
        /// Maps tour steps to popups: step 1 shows the introduction popup, step 2 the
        /// event-condition popup, and step 3 closes both and switches to the dashboard. Step 0 and
        /// any step above 3 close both, so at most one popup is ever open.
        /// </summary>
        private void OnTourStepChanged(object recipient, TourStepChangedMessage message)
        {
            switch (message.Step)
            {
                case 1:
                    IsIntroductionPopupOpen = true;
                    IsEventConditionPopupOpen = false;
                    break;
                case 2:
                    IsEventConditionPopupOpen = true;
                    IsIntroductionPopupOpen = false;
                    break;
                case 3:
                    // make sure we're showing the dashboard
                    IsEventConditionPopupOpen = false;
                    IsIntroductionPopupOpen = false;
                    // Runs the view switch and the menu highlight together, so the dashboard view
                    // and the DashboardButton styling stay in step, just as at start-up after
                    // identification.
                    UpdateViewCommand.Execute("dashboard");
                    SetTabActiveCommand.Execute("DashboardButton");
                    break;
                default:
                    IsEventConditionPopupOpen = false;
                    IsIntroductionPopupOpen = false;
                    break;
            }
        }
        /// <summary>
        /// Replacing the list notifies the view, but the ListChanged forwarding is attached only to
        /// the list built in InitializeMenuButtonPropertyList, so a list assigned from outside has
        /// no indexed change notifications.
        /// </summary>
        public BindingList<MenuButton> MenuButtons
        {
            get => _menuButtons;
            set
            {
                _menuButtons = value;
                RaisePropertyChanged(nameof(MenuButtons));
            }
        }
        /// <summary>
        /// Each access returns the shared command list; SetSpecificLaserSystem fills it for the
        /// identified laser class before the class-specific queues are built from it.
        /// </summary>
        public CMD_List Cmdl
        {
            get { return SingletonCmdList.GetCmdListInstance(); }
        }

        /// <summary>
        /// SwitchMaximizeButtonIcon changes Kind on this same PackIcon instance rather than
        /// assigning a new one, so this setter runs only for the initial icon.
        /// </summary>
        public PackIcon WindowResizeIcon
        {
            get => _WindowResizeIcon;
            set
            {
                if (_WindowResizeIcon != value)
                {
                    _WindowResizeIcon = value;
                    OnPropertyChanged(nameof(WindowResizeIcon));
                }
            }
        }



        /// <summary>
        /// Set once in the constructor to a new TerminalViewModel; the setter notifies on every
        /// assignment, even the same instance.
        /// </summary>
        public ViewModelBase TerminalViewModel
        {
            get => _terminalViewModel;
            set
            {
                _terminalViewModel = value;
                RaisePropertyChanged(nameof(TerminalViewModel));
            }
        }


        /// <summary>
        /// Each access returns the process-wide singleton, so fault models, user status and
        /// connection state written here are seen by every other user of it.
        /// </summary>
        public SystemStatus SystemStatus
        {
            get { return SingletonSystemStatus.GetSystemStatusInstance(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Also carries composite names such as "MenuButtons[9].IconColor" from
        /// OnMenuButtonsChanged; an empty name raises nothing.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
        {
            if (!string.IsNullOrEmpty(propertyname))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        /// <summary>
        /// Notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsAlarmsButtonClicked
        {
            get { return _isAlarmsButtonClicked; }
            set
            {

                _isAlarmsButtonClicked = value;
                RaisePropertyChanged(nameof(IsAlarmsButtonClicked));
            }
        }

        /// <summary>
        /// Paired with CymenexIconWidth by CollapsUncollapsMenu: centered at 120 when the menu is
        /// expanded, left-aligned at 50 when collapsed.
        /// </summary>
        public HorizontalAlignment CymenexIconHorizontalAlignment
        {
            get => cymenexIconHorizontalAlignment;
            set
            {
                cymenexIconHorizontalAlignment = value;
                RaisePropertyChanged(nameof(CymenexIconHorizontalAlignment));
            }
        }


        public int CymenexIconWidth
        {
            get => cymenexIconWidth;
            set
            {
                cymenexIconWidth = value;
                RaisePropertyChanged(nameof(CymenexIconWidth));
            }
        }
        /// <summary>
        /// Switched by CollapsUncollapsMenu between 250 pixels (expanded) and 65 pixels
        /// (collapsed).
        /// </summary>
        public GridLength MenuColumnwidth
        {
            get { return _menuColumnWidth; }
            set
            {
                SetProperty(ref _menuColumnWidth, value);
                RaisePropertyChanged(nameof(MenuColumnwidth));
            }
        }

        /// <summary>
        /// 0 while the terminal is hidden and 340 while it is shown, as set by ShowHideTerminal.
        /// </summary>
        public double TerminalColumnMinWidth
        {
            get => _terminalColumnMinWidth;
            set
            {
                if (_terminalColumnMinWidth != value)
                {
                    _terminalColumnMinWidth = value;
                    RaisePropertyChanged(nameof(TerminalColumnMinWidth));
                }
            }
        }

        /// <summary>
        /// Set to one star in the constructor.
        /// </summary>
        public GridLength EmbeddedViewColumnwidth
        {
            get { return _embeddedViewColumnwidth; }
            set
            {
                SetProperty(ref _embeddedViewColumnwidth, value);
                RaisePropertyChanged(nameof(EmbeddedViewColumnwidth));
            }
        }

        /// <summary>
        /// Starts at zero stars; ShowHideTerminal then switches it between 320 pixels and 0 pixels.
        /// </summary>
        public GridLength TerminalColumnwidth
        {
            get { return _terminalColumnWidth; }
            set
            {
                SetProperty(ref _terminalColumnWidth, value);
                RaisePropertyChanged(nameof(TerminalColumnwidth));
            }
        }

        public GridLength THG_TwoSpotButtonHeight
        {
            get { return _THG_TwoSpotButtonHieght; }
            set
            {
                SetProperty(ref _THG_TwoSpotButtonHieght, value);
                RaisePropertyChanged(nameof(THG_TwoSpotButtonHeight));
            }
        }

        public GridLength THG_MultiSpotButtonHight
        {
            get { return _THG_MultiSpotButtonHight; }
            set
            {
                SetProperty(ref _THG_MultiSpotButtonHight, value);
                RaisePropertyChanged(nameof(THG_MultiSpotButtonHight));
            }
        }

        public GridLength SES_MultiSpotButtonHight
        {
            get { return _SES_MultiSpotButtonHight; }
            set
            {
                SetProperty(ref _SES_MultiSpotButtonHight, value);
                RaisePropertyChanged(nameof(SES_MultiSpotButtonHight));
            }
        }

        /// <summary>
        /// Window height, loaded from settings in the constructor and persisted by
        /// SaveWindowDimensions; notifies only on change.
        /// </summary>
        public double Height
        {
            get => height;
            set
            {
                if (height != value)
                {
                    height = value;
                    RaisePropertyChanged(nameof(Height));
                }
            }
        }
        public double Width
        {

            get => width;
            set
            {
                if (width != value)
                {
                    width = value;
                    RaisePropertyChanged(nameof(Width));
                }
            }
        }
        public bool UnitHas2SpotShifter
        {
            get => unitHas2SpotShifter;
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
            get => unitHasMultiSpotShifter;
            set
            {
                if (unitHasMultiSpotShifter != value)
                {
                    unitHasMultiSpotShifter = value;
                    RaisePropertyChanged(nameof(UnitHasMultiSpotShifter));
                }
            }
        }

        /// <summary>
        /// Numeric prefix of READ:PENER? replies, kept as text, for example "1.25" from "1.25mJ".
        /// </summary>
        public string PulseEnergy
        {
            get => pulseEnergy;
            set
            {
                if (pulseEnergy != value)
                {
                    pulseEnergy = value;
                    RaisePropertyChanged(nameof(PulseEnergy));
                }
            }
        }
        private string debugFaultList = "0";
        public string DebugFaultList
        {
            get => debugFaultList;
            set
            {
                if (debugFaultList != value)
                {
                    debugFaultList = value;
                    RaisePropertyChanged(nameof(DebugFaultList));
                }
            }
        }
        private string debugFault = "0";
        public string DebugFault
        {
            get => debugFault;
            set
            {
                if (debugFault != value)
                {
                    debugFault = value;
                    RaisePropertyChanged(nameof(DebugFault));
                }
            }
        }
        private string debugSubFault = "0";
        public string DebugSubFault
        {
            get => debugSubFault;
            set
            {
                if (debugSubFault != value)
                {
                    debugSubFault = value;
                    RaisePropertyChanged(nameof(DebugSubFault));
                }
            }
        }

        /// <summary>
        /// Stores the reply text and derives Power_Value rounded to one decimal, with halves
        /// rounded away from zero: "12.35" gives 12.4 and "12.34" gives 12.3. It raises change
        /// notification only through Power_Value.
        /// </summary>
        public string Power
        {
            get => power;
            set
            {
                // The stopwatch starts on every assignment, but its time is written to Trace only
                // when the value changed.
                System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
                stopwatch.Start();

                if (power != value)
                {
                    power = value;

                    // Text that does not parse, including the empty string CutUnit returns for a
                    // reply with a leading sign, leaves Power_Value at its previous value.
                    if (decimal.TryParse(power, out decimal parsedValue))
                    {
                        Power_Value = Math.Round(parsedValue, 1, MidpointRounding.AwayFromZero);
                    }

                    stopwatch.Stop();
                    Trace.WriteLine($"{DateTime.Now.ToString()} ********* convert Power execution duration:{stopwatch.ElapsedMilliseconds.ToString()}ms*******");
                    Trace.Flush();
                }
            }
        }
        /// <summary>
        /// Derived value, written by the LaserCalFactor setter as LaserCalFactor * maxCounts.
        /// </summary>
        public float MaxPulseEnergy
        {
            get => maxPulseEnergy;
            set
            {
                if (maxPulseEnergy != value)
                {
                    maxPulseEnergy = value;
                    RaisePropertyChanged(nameof(MaxPulseEnergy));
                }
            }
        }
        /// <summary>
        /// Recalculates MaxPulseEnergy on every change, for example 2.5 * 4000 = 10000;
        /// LaserCalFactor itself raises no change notification.
        /// </summary>
        public float LaserCalFactor
        {
            get => laserCalFactor;
            set
            {
                if (laserCalFactor != value)
                {
                    laserCalFactor = value;
                    MaxPulseEnergy = laserCalFactor * maxCounts;
                }
            }
        }
        /// <summary>
        /// Rounded numeric form of Power, written only by the Power setter.
        /// </summary>
        public decimal Power_Value
        {
            get => power_Value;
            set
            {
                if (power_Value != value)
                {
                    power_Value = value;
                    RaisePropertyChanged(nameof(Power_Value));
                }
            }
        }
        /// <summary>
        /// Numeric prefix of READ:DIOD1:CURR? replies, kept as text.
        /// </summary>
        public string Current
        {
            get => current;
            set
            {
                if (current != value)
                {
                    current = value;
                    RaisePropertyChanged(nameof(Current));
                }
            }
        }

        private eLaserClass laserClassLast;
        /// <summary>
        /// Raises no change notification. SetSpecificLaserSystem compares the current class with it
        /// to decide whether an identification reply needs handling, and updates it only once a
        /// known class has been set up.
        /// </summary>
        public eLaserClass LaserClassLast
        {
            get => laserClassLast;
            set
            {
                laserClassLast = value;
            }
        }
        private uint shutterDelay_sec = 10;
        /// <summary>
        /// Delay in seconds, 10 until a CONFIG:INTRACAVSHUTTER:DELAY? reply parses; SendEmissionON
        /// uses it to compute the argument for the progress timer.
        /// </summary>
        public uint ShutterDelay_sec
        {
            get => shutterDelay_sec;
            set
            {
                if (shutterDelay_sec != value)
                {
                    shutterDelay_sec = value;
                }
            }
        }
        private string faultListLast = "";
        /// <summary>
        /// Last READ:FAULT:LIST? reply processed; an identical reply is skipped entirely, so
        /// sub-faults are requested again only when the list text changes.
        /// </summary>
        public string FaultListLast
        {
            get => faultListLast;
            set
            {
                if (faultListLast != value)
                {
                    faultListLast = value;
                    RaisePropertyChanged(nameof(FaultListLast));
                }
            }
        }

        /// <summary>
        /// Last READ:FAULT? reply handled, or "not found" after a failed description lookup, which
        /// forces the next reply to be handled again even if it is identical.
        /// </summary>
        private string actFaultLast = "";
        public string ActFault
        {
            get => actFault;
            set
            {
                if (actFault != value)
                {
                    actFault = value;
                    RaisePropertyChanged(nameof(ActFault));
                }
            }
        }
        /// <summary>
        /// The READ:FAULT:HIST? branch compares each reply with this value before passing it to
        /// SystemStatus.
        /// </summary>
        public string faultHistLast { get; set; }

        string actFault = "";
        public string ActFaultDescription
        {
            get => actFaultDescription;
            set
            {
                if (actFaultDescription != value)
                {
                    actFaultDescription = value;
                    RaisePropertyChanged(nameof(ActFaultDescription));
                }
            }
        }
        string actFaultDescription = "";
        public string ActiveFaults
        {
            get => activeFaults;
            set
            {
                if (activeFaults != value)
                {
                    activeFaults = value;
                    RaisePropertyChanged(nameof(ActiveFaults));
                }
            }
        }
        public bool SleepModeActiveBit
        {
            get => sleepModeActiveBit;
            set
            {
                if (sleepModeActiveBit != value)
                {
                    sleepModeActiveBit = value;
                    RaisePropertyChanged(nameof(SleepModeActiveBit));
                }
            }
        }
        private bool sleepModeActiveBit;


        /// <summary>
        /// Rebuilt from each status byte as "Diode ON" or "Diode OFF", and set to "not connected!"
        /// at start-up and on disconnect.
        /// </summary>
        public string LaserStatusText
        {
            get => laserStatusText;
            set
            {
                if (laserStatusText != value)
                {
                    laserStatusText = value;
                    RaisePropertyChanged(nameof(LaserStatusText));
                }
            }
        }
        string laserStatusText;

        /// <summary>
        /// Raw *STB? reply text; it is passed to SystemStatus and also parsed into the bits that
        /// ReadSTBByteSetStatus reads.
        /// </summary>
        public string LaserStatus
        {
            get => laserStatus;
            set
            {
                if (laserStatus != value)
                {
                    laserStatus = value;
                    RaisePropertyChanged(nameof(LaserStatus));
                }
            }
        }

        private string laserStatus;

        /// <summary>
        /// Reads and writes pass through to SystemStatus.UserStatus, so the value lives in the
        /// shared singleton; notification is raised only when it changes.
        /// </summary>
        public string Acceslevel
        {
            get
            { return SystemStatus.UserStatus; }
            set
            {
                if (SystemStatus.UserStatus != value)
                {
                    SystemStatus.UserStatus = value;

                    RaisePropertyChanged(nameof(Acceslevel));
                }
            }
        }

        /// <summary>
        /// On a change from false to true the progress timer is stopped and the progress value is
        /// left as it is.
        /// </summary>
        public bool IntercavityShutterOpen
        {
            get => intercavityShutterOpen;
            set
            {
                if (intercavityShutterOpen != value)
                {
                    if (intercavityShutterOpen == false)
                        SHTDelayProgressTimer.Stop();
                    intercavityShutterOpen = value;
                    RaisePropertyChanged(nameof(IntercavityShutterOpen));
                }
            }
        }
        private bool intercavityShutterOpen;

        /// <summary>
        /// Progress counter from 0 to 100, advanced by SHTTimerElapsed and reset to 0 on an error
        /// or on RANGER emission off.
        /// </summary>
        public int ShutterDelayProgess
        {
            get => shutterDelayProgess;
            set
            {
                if (shutterDelayProgess != value)
                {
                    shutterDelayProgess = value;
                    RaisePropertyChanged(nameof(ShutterDelayProgess));
                }
            }
        }
        private int shutterDelayProgess;
        private PackIconKind _OnButtonIconKind = PackIconKind.Pause;
        public PackIconKind OnButtonIconKind
        {
            get => _OnButtonIconKind;
            set
            {
                _OnButtonIconKind = value;
                RaisePropertyChanged(nameof(OnButtonIconKind));
            }
        }

        /// <summary>
        /// Starts Hidden; EnableServiceMenu shows it only while a laser is connected.
        /// </summary>
        private Visibility serviceMenuVisibility = Visibility.Hidden;
        public Visibility ServiceMenuVisibility
        {
            get => serviceMenuVisibility;
            set
            {
                if (serviceMenuVisibility != value)
                {
                    serviceMenuVisibility = value;
                    RaisePropertyChanged(nameof(ServiceMenuVisibility));
                }
            }
        }

        /// <summary>
        /// Starts at Visibility.Visible, the enum's zero value, so the first CollapsUncollapsMenu
        /// call collapses the menu.
        /// </summary>
        private Visibility menuCollapsed;
        public Visibility MenuCollapsed
        {
            get => menuCollapsed;
            set
            {
                if (menuCollapsed != value)
                {
                    menuCollapsed = value;
                    RaisePropertyChanged(nameof(MenuCollapsed));
                }
            }
        }


        private Visibility operationalBitsCollapsed = Visibility.Collapsed;
        public Visibility OperationalBitsCollapsed
        {
            get => operationalBitsCollapsed;
            set
            {
                if (operationalBitsCollapsed != value)
                {
                    operationalBitsCollapsed = value;
                    RaisePropertyChanged(nameof(OperationalBitsCollapsed));
                }
            }
        }

        /// <summary>
        /// Starts Collapsed, so the first ShowHideTerminal call opens the terminal.
        /// </summary>
        private Visibility terminalCollapsed = Visibility.Collapsed;
        public Visibility TerminalCollapsed
        {
            get => terminalCollapsed;
            set
            {
                if (terminalCollapsed != value)
                {
                    terminalCollapsed = value;
                    RaisePropertyChanged(nameof(TerminalCollapsed));
                }
            }
        }
        private bool diodeON;
        public bool DiodeON
        {
            get => diodeON;
            set
            {
                if (diodeON != value)
                {
                    diodeON = value;
                    RaisePropertyChanged(nameof(DiodeON));
                }
            }
        }
        /// <summary>
        /// True from a SendEmissionON request until a status byte with the emission bit set arrives
        /// and clears it.
        /// </summary>
        private bool switchedOnEmission;
        public bool SwitchedOnEmission
        {
            get => switchedOnEmission;
            set
            {
                if (switchedOnEmission != value)
                {
                    switchedOnEmission = value;
                    RaisePropertyChanged(nameof(SwitchedOnEmission));
                }
            }
        }
        /// <summary>
        /// Follows the emission bit of each status byte and mirrors it into DiodeON, which carries
        /// the change notification.
        /// </summary>
        public bool Emission
        {
            get => emission;
            set
            {
                if (emission != value)
                {
                    emission = value;
                    if (emission)
                    {
                        DiodeON = true;
                    }
                    else
                    {
                        DiodeON = false;
                    }

                }
            }
        }
        private bool errorIsPresent;
        /// <summary>
        /// Notifies on every assignment. Setting it true also stops the shutter progress timer and
        /// resets the progress to 0, so an error mid-delay aborts the progress display.
        /// </summary>
        public bool ErrorIsPresent
        {
            get => errorIsPresent;
            set
            {
                errorIsPresent = value;
                if (errorIsPresent)
                {
                    SHTDelayProgressTimer.Stop();
                    ShutterDelayProgess = 0;
                }
                RaisePropertyChanged(nameof(ErrorIsPresent));
            }
        }
        private bool laserIsWarmingUp;
        /// <summary>
        /// Bit 0 of the STAT:COND:EVEN? reply, for example 5 &amp; 1 = 1 gives true; notifies on
        /// every assignment.
        /// </summary>
        public bool LaserIsWarmingUp
        {
            get => laserIsWarmingUp;
            set
            {
                laserIsWarmingUp = value;
                RaisePropertyChanged(nameof(LaserIsWarmingUp));
            }
        }

        /// <summary>
        /// Bit masks tested against the parsed *STB? reply; for example 9 = 1 | 8 means the
        /// LASER_EMISSION and SYSTEM_ERROR bits are set.
        /// </summary>
        private enum eSystemStatus : uint
        {
            LASER_EMISSION = 1,
            LASER_UV = 2,
            CMD_ERROR = 4,
            SYSTEM_ERROR = 8,
            SYSTEM_WARNING = 16,
            STANDARD_EVENT = 32,
            OPERATIONAL = 128
        }

        /// <summary>
        /// The view model currently shown in the embedded area; HandleSerialResponse forwards
        /// terminal replies to it.
        /// </summary>
        private ViewModelBase _selectedViewModel;
        public ViewModelBase SelectedViewModel { get { return _selectedViewModel; } set { _selectedViewModel = value; RaisePropertyChanged(nameof(SelectedViewModel)); } }


        /// <summary>
        /// Installed as ResponseDispatcher.Dispatch in the constructor. It passes a completed
        /// terminal command to the current view model only when that view model implements
        /// IResponseHandler; otherwise the reply is dropped here.
        /// </summary>
        public void HandleSerialResponse(object sender, SendedCommand e)
        {
            if (SelectedViewModel is IResponseHandler responseHandler)
            {
                responseHandler.OnTerminalSuccededCommandReceived(sender, e);
            }
        }

        public ICommand OpenStatusBitViewerCommand { get; }

        public ICommand OpenDialogCommand
        {
            get
            {
                return _OpenDialogCommand;
            }
            set
            {
                _OpenDialogCommand = value;
            }
        }
        /// <summary>
        /// Raised with empty arguments by OpenDialogCommand; a null handler is skipped.
        /// </summary>
        public EventHandler OpenDialog;
        private ICommand _OpenDialogCommand;

        private int key = 0;
        public int Key { get => key; set { if (key != value) { key = value; RaisePropertyChanged(nameof(Key)); } } }

        public ICommand SetTabActiveCommand
        {
            get
            {
                return _SetTabActiveCommand;
            }
            set
            {
                _SetTabActiveCommand = value;
            }
        }
        private ICommand _SetTabActiveCommand;

        public ICommand GetOperationMode
        {
            get
            {
                return _GetOperationMode;
            }
            set
            {
                _GetOperationMode = value;
            }
        }
        private ICommand _GetOperationMode;

        /// <summary>
        /// Built with this instance; Execute takes view keys such as "connections", "dashboard" and
        /// "cleanUp", and ReInitViewModel is used after a laser class change.
        /// </summary>
        public UpdateViewCommand UpdateViewCommand { get; }

        public ICommand SaveWindowDimensionsCommand
        {
            get
            {
                return _SaveWindowDimensionsCommand;
            }
            set
            {
                _SaveWindowDimensionsCommand = value;
            }
        }
        private ICommand _SaveWindowDimensionsCommand;



        public ICommand EnableServiceTab
        {
            get
            {
                return _EnableServiceTab;
            }
            set
            {
                _EnableServiceTab = value;
            }
        }
        private ICommand _EnableServiceTab;

        public ICommand SwitchOnStandbyCommand
        {
            get
            {
                return _SwitchOnStandbyCommand;
            }
            set
            {
                _SwitchOnStandbyCommand = value;
            }
        }
        private ICommand _SwitchOnStandbyCommand;

        public ICommand SwitchOffStandbyCommand
        {
            get
            {
                return _SwitchOffStandbyCommand;
            }
            set
            {
                _SwitchOffStandbyCommand = value;
            }
        }
        private ICommand _SwitchOffStandbyCommand;

        public ICommand SwitchOnSleepModeCommand
        {
            get
            {
                return _SwitchOnSleepModeCommand;
            }
            set
            {
                _SwitchOnSleepModeCommand = value;
            }
        }
        private ICommand _SwitchOnSleepModeCommand;

        public ICommand SwitchOffSleepModeCommand
        {
            get
            {
                return _SwitchOffSleepModeCommand;
            }
            set
            {
                _SwitchOffSleepModeCommand = value;
            }
        }
        private ICommand _SwitchOffSleepModeCommand;

        public ICommand SwitchOnAnalogModeCommand
        {
            get
            {
                return _SwitchOnAnalogModeCommand;
            }
            set
            {
                _SwitchOnAnalogModeCommand = value;
            }
        }
        private ICommand _SwitchOnAnalogModeCommand;

        public ICommand SwitchOffAnalogModeCommand
        {
            get
            {
                return _SwitchOffAnalogModeCommand;
            }
            set
            {
                _SwitchOffAnalogModeCommand = value;
            }
        }
        private ICommand _SwitchOffAnalogModeCommand;

        public ICommand SwitchMaximizeButtonIconCommand
        {
            get
            {
                return _SwitchMaximizeButtonIconCommand;
            }
            set
            {
                _SwitchMaximizeButtonIconCommand = value;
            }
        }
        private ICommand _SwitchMaximizeButtonIconCommand;

        public ICommand EmissionONCommand
        {
            get
            {
                return _EmissionCommand;
            }
            set
            {
                _EmissionCommand = value;
            }
        }
        private ICommand _EmissionCommand;

        public ICommand EmissionOFFCommand
        {
            get
            {
                return _EmissionOFFCommand;
            }
            set
            {
                _EmissionOFFCommand = value;
            }
        }
        private ICommand _EmissionOFFCommand;

        public ICommand CollapsMenu
        {
            get
            {
                return _CollapsMenu;
            }
            set
            {
                _CollapsMenu = value;
            }
        }
        private ICommand _CollapsMenu;

        public ICommand ShowOperationalBits
        {
            get
            {
                return _showOperational;
            }
            set
            {
                _showOperational = value;
            }
        }
        private ICommand _showOperational;

        public ICommand ShowTerminal
        {
            get
            {
                return _ShowTerminal;
            }
            set
            {
                _ShowTerminal = value;
            }
        }
        private ICommand _ShowTerminal;

        public ICommand SwitchStandbyMode
        {
            get
            {
                return _SwitchStandbyMode;
            }
            set
            {
                _SwitchStandbyMode = value;
            }
        }
        private ICommand _SwitchStandbyMode;


        /// <summary>
        /// Builds the eleven menu entries, all with white text and icon on the primary-blue
        /// background. The positions must match the fixed indices used elsewhere: 1 alarms, 6
        /// status bit viewer, 8 terminal, 9 tour. Must run before setTabActive or any method that
        /// indexes MenuButtons.
        /// </summary>
        private void InitializeMenuButtonPropertyList()
        {
            MenuButtons = new BindingList<MenuButton>()
            {
                //index 0 reserved for expanding clickable cymenex logo
                new MenuButton{Name="NotUsed",TextColor=Brushes.White, ButtonBackGroundColor=System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent,IconColor=Brushes.White },
                new MenuButton{Name="AlarmsMenuIconButton",TextColor=Brushes.White, ButtonBackGroundColor=System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent,IconColor=Brushes.White },
                new MenuButton{Name="DashboardButton",TextColor=Brushes.White, ButtonBackGroundColor=System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent,IconColor=Brushes.White },
                new MenuButton{Name="DeviceButton",TextColor=Brushes.White, ButtonBackGroundColor=System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent,IconColor=Brushes.White },
                new MenuButton{Name="NotUsed",TextColor=Brushes.White, ButtonBackGroundColor=System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent,IconColor=Brushes.White },
                new MenuButton{Name="ServiceButton",TextColor=Brushes.White, ButtonBackGroundColor=System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent,IconColor=Brushes.White },
                new MenuButton{Name="StatusBitViewerButton",TextColor=Brushes.White, ButtonBackGroundColor=System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent,IconColor=Brushes.White },
                new MenuButton{Name="MaintenanceButton",TextColor=Brushes.White, ButtonBackGroundColor=System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent,IconColor=Brushes.White },
                new MenuButton{Name="TerminalButton",TextColor=Brushes.White, ButtonBackGroundColor=System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent,IconColor=Brushes.White },
                new MenuButton{Name="IntroductiontourButton",TextColor=Brushes.White, ButtonBackGroundColor=System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent,IconColor=Brushes.White },
                new MenuButton{Name="ToolsButton",TextColor=Brushes.White, ButtonBackGroundColor=System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent,IconColor=Brushes.White }
            };
            // Hooks indexed change forwarding to this list only; the hook is attached after the
            // list property is set.
            MenuButtons.ListChanged += OnMenuButtonsChanged;
        }

        /// <summary>
        /// Turns an item's property change into a notification named with its position, such as
        /// "MenuButtons[6].ButtonBackGroundColor". Other list change types, such as additions or
        /// resets, are not forwarded.
        /// </summary>
        private void OnMenuButtonsChanged(object sender, ListChangedEventArgs e)
        {
            // detect the sub-property change on item
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                int index = e.NewIndex;
                // For ItemChanged raised from an item's PropertyChanged, BindingList supplies the
                // descriptor of the changed property.
                string propName = e.PropertyDescriptor.Name; // e.g. "IconColor"

                // re-raise an index-based path, e.g. "MenuButtons[9].IconColor"
                RaisePropertyChanged($"{nameof(MenuButtons)}[{index}].{propName}");
            }
        }

        /// <summary>
        /// Reacts only to disconnection; after a reconnect the text is replaced when the next
        /// status byte is handled.
        /// </summary>
        private void ConnectionStateChanged(object sender, bool OnOff)
        {
            if (!OnOff)
            {
                LaserStatusText = "not connected!";
            }
        }
        /// <summary>
        /// Toggles the status-bit viewer. With none open, it creates the window with a fresh view
        /// model, shows it, and highlights button 6 (primary-blue icon on white). With one open, it
        /// closes it, and the Closed handler restores the button.
        /// </summary>
        public void OpenStatusBitViewerWindow(object obj)
        {
            if (_StatusBitViewerWindow == null)
            {
                _StatusBitViewerWindow = new StatusBitViewerView
                {
                    DataContext = new StatusBitViewerViewModel()
                };
                // Clears the field first, so both conditions below see null and restore a white
                // icon on the primary-blue background; the next toggle then opens a new window.
                _StatusBitViewerWindow.Closed += (s, e) =>
                {
                    _StatusBitViewerWindow = null;
                    MenuButtons[6].IconColor = _StatusBitViewerWindow == null
         ? Brushes.White  // Child not open => fill with WHITE
         : System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent; // Child open => fill with CYMENEX PRIMARY BLUE
                    MenuButtons[6].ButtonBackGroundColor = _StatusBitViewerWindow == null
        ? System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent // Child not open => background with CYMENEX PRIMARY BLUE
        : Brushes.White;  // Child open => background WHITE
                };
                // The field was just assigned, so the != null checks below always pick the
                // highlighted colors.
                _StatusBitViewerWindow.Show();
                MenuButtons[6].IconColor = _StatusBitViewerWindow != null
      ? System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent
      : Brushes.White;
                MenuButtons[6].ButtonBackGroundColor = _StatusBitViewerWindow != null
    ? Brushes.White
    : System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent;
            }
            else
            {
                // Closing runs the Closed handler above, which clears the field and resets the
                // button colors.
                _StatusBitViewerWindow.Close();
            }

        }
        /// <summary>
        /// Re-applies the tour button highlight from the step left after the tour closes, with the
        /// same color rule as OpenIntroductionTourPopup.
        /// </summary>
        public void OnTourClosed(object sender, EventArgs e)
        {
            MenuButtons[9].IconColor = TourManager.Instance.GetCurrentStep() > 0 ? System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent : Brushes.White;
            MenuButtons[9].ButtonBackGroundColor = TourManager.Instance.GetCurrentStep() > 0 ? Brushes.White : System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent;
        }
        /// <summary>
        /// Wiring order matters. The tour commands and messenger come first, then the menu list,
        /// because setTabActive at the end indexes it. The timer is created before its handler is
        /// attached, and the mediator subscriptions come before any command is published. Finally
        /// the "connections" view is shown with DeviceButton highlighted, and LaserCalFactor is set
        /// to 2.5, which derives MaxPulseEnergy 10000.
        /// </summary>
        public MainWindowViewModel()
        {
            OpenTourCommand = new RelayCommand(OpenIntroductionTourPopup);
            NextStepCommand = new RelayCommand(_ =>
            {
                TourManager.Instance.NextStep();
            });
            ResetStepCommand = new RelayCommand(_ =>
            {
                TourManager.Instance.ResetSteps();
            });
            PreviousStepCommand = new RelayCommand(_ =>
            {
                TourManager.Instance.PreviousStep();
            });
            // WeakReferenceMessenger holds this recipient weakly, so its registration does not
            // keep the view model alive, and Dispose does not unregister it.
            WeakReferenceMessenger.Default.Register<TourStepChangedMessage>(this, OnTourStepChanged);
            // A normal event subscription on the TourManager singleton, which keeps this instance
            // reachable until Dispose removes it.
            TourManager.Instance.TourClosed += OnTourClosed;
            OpenStatusBitViewerCommand = new RelayCommand(OpenStatusBitViewerWindow);
            OpenDialogCommand = new RelayCommand(o =>
            {
                OpenDialog?.Invoke(this, EventArgs.Empty);
            });
            // With AutoFlush on, every Trace write, including the timing lines in Power and the
            // fault-list handler, is flushed straight away.
            Trace.AutoFlush = true;
            CymenexIconHorizontalAlignment = HorizontalAlignment.Center;
            CymenexIconWidth = 120;
            Width = Properties.Settings.Default.WindowWidth;
            Height = Properties.Settings.Default.WindowHeight;
            InitializeMenuButtonPropertyList();
            LaserStatusText = "not connected!";
            // The timer must exist before ConfigureShutterDelayProgressbarTimer attaches
            // SHTTimerElapsed to it.
            SHTDelayProgressTimer = new StdTimer();
            ConfigureShutterDelayProgressbarTimer();
            _mediator = Mediator.Mediator.SingeltonMediator.GetMediator();
            // Responses tagged for MAINWINDOW_VM come back through this subscriber into
            // CmdResponseEvent.
            subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.MAINWINDOW_VM);
            subscriber2.CMD_Response += CmdResponseEvent;
            SingleCommandList = new CommandQue();
            LaserStatusCmdQue = new CommandQue();
            // Two separate publishers: one sends the reusable SingleCommandList batches, and the
            // other sends the laser-specific status queue on its own topic.
            SingleCommandPublisher = new Subscriber3(_mediator);
            MultiCommandPublisher = new Subscriber3(_mediator);
            // An assignment, not an addition, so the most recently built main view model is the
            // one that receives dispatched responses.
            ResponseDispatcher.Dispatch = HandleSerialResponse;
            UpdateViewCommand = new UpdateViewCommand(this);
            GetOperationMode = new RelayCommand(SendGetOperationMode);
            SaveWindowDimensionsCommand = new RelayCommand(SaveWindowDimensions);
            EmissionONCommand = new RelayCommand(SendEmissionON);
            EmissionOFFCommand = new RelayCommand(SendEmissionOFF);
            EnableServiceTab = new RelayCommand(EnableServiceMenu);
            CollapsMenu = new RelayCommand(CollapsUncollapsMenu);
            ShowTerminal = new RelayCommand(ShowHideTerminal);
            SwitchStandbyMode = new RelayCommand(SwitchStandbyOnOFF);
            SwitchOnStandbyCommand = new RelayCommand(SwitchStandbyOn);
            SwitchOffStandbyCommand = new RelayCommand(SwitchStandbyOff);
            SwitchOnSleepModeCommand = new RelayCommand(SwitchSleepModeOn);
            SwitchOffSleepModeCommand = new RelayCommand(SwitchSleepModeOff);
            SwitchOnAnalogModeCommand = new RelayCommand(SwitchAnalogModeOn);
            SwitchOffAnalogModeCommand = new RelayCommand(SwitchAnalogModeOff);
            SwitchMaximizeButtonIconCommand = new RelayCommand(SwitchMaximizeButtonIcon);
            SetTabActiveCommand = new RelayCommand(setTabActive);
            SystemStatus.ConnectionStateChangendEvent += ConnectionStateChanged;
            // Writes the field directly, so no change notification is raised for this initial
            // value.
            _menuColumnWidth = new GridLength(250, GridUnitType.Pixel);
            TerminalColumnwidth = new GridLength(0, GridUnitType.Star);
            EmbeddedViewColumnwidth = new GridLength(1, GridUnitType.Star);
            TerminalColumnMinWidth = 0;
            // The field is set and then passed through the property setter, which raises the
            // notification the view needs.
            _terminalViewModel = new TerminalViewModel();
            TerminalViewModel = _terminalViewModel;
            WindowResizeIcon = new PackIcon
            {
                Kind = PackIconKind.WindowMaximize
            };
            // The start-up view stays "connections" until an identification reply sets a known
            // laser class and switches to the dashboard.
            UpdateViewCommand.Execute("connections");
            SetTabActiveCommand.Execute("DeviceButton");
            LaserCalFactor = 2.5f;

        }

        /// <summary>
        /// Toggles between the expanded menu (250 px column, centered 120 px icon) and the
        /// collapsed menu (65 px column, left-aligned 50 px icon), keyed on MenuCollapsed.
        /// </summary>
        public void CollapsUncollapsMenu(Object obj)
        {
            if (MenuCollapsed == Visibility.Collapsed)
            {
                MenuCollapsed = Visibility.Visible;
                MenuColumnwidth = new GridLength(250, GridUnitType.Pixel);
                CymenexIconHorizontalAlignment = HorizontalAlignment.Center;
                CymenexIconWidth = 120;
            }
            else
            {
                MenuCollapsed = Visibility.Collapsed;
                CymenexIconHorizontalAlignment = HorizontalAlignment.Left;
                CymenexIconWidth = 50;
                MenuColumnwidth = new GridLength(65, GridUnitType.Pixel);
            }
        }

        public void SwitchStandbyOn(Object obj)
        {

        }
        /// <summary>
        /// Queues an event-condition query followed by a standby setting of 0, publishes the pair
        /// as one batch, and clears the shared list so the next batch starts empty.
        /// </summary>
        public void SwitchStandbyOff(Object obj)
        {
            SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
            SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.SetCmdPar(eCMD.SET_SYSTEM_STANDBY, Convert.ToString(0), ""));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        public void SwitchSleepModeOn(Object obj)
        {

        }
        /// <summary>
        /// Same pattern as SwitchStandbyOff, ending with a sleep-mode setting of 0.
        /// </summary>
        public void SwitchSleepModeOff(Object obj)
        {
            SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
            SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.SetCmdPar(eCMD.SET_SLEEP_MODE, Convert.ToString(0), ""));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        public void SwitchAnalogModeOn(Object obj)
        {

        }
        /// <summary>
        /// Same pattern, ending with a remote-mode setting of 1.
        /// </summary>
        public void SwitchAnalogModeOff(Object obj)
        {
            SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
            SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.SetCmdPar(eCMD.SET_REMOTE_MODE, Convert.ToString(1), ""));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        /// <summary>
        /// Expects a non-null parameter whose text is "normal" or "maximized"; any other text
        /// leaves the icon as it is. It changes Kind on the existing PackIcon.
        /// </summary>
        public void SwitchMaximizeButtonIcon(Object obj)
        {
            if (obj.ToString() == "normal")
            {
                WindowResizeIcon.Kind = PackIconKind.WindowMaximize;

            }
            else if (obj.ToString() == "maximized")
            {
                WindowResizeIcon.Kind = PackIconKind.ContentCopy;
            }
        }


        /// <summary>
        /// Keeps the alarm icon readable when no warning or error is active by choosing the color
        /// opposite its background: primary blue on white, white otherwise. When a warning or error
        /// is active it leaves the color set by ReadSTBByteSetStatus.
        /// </summary>
        public void RefreshAlarmIconColor()
        {
            var btn = MenuButtons.ElementAtOrDefault(1);
            if (btn == null) return;

            // only when there is no warn / error at all:
            if (!SystemStatus.LStatus.isWarning && !SystemStatus.LStatus.isError)
            {
                // invert the icon color against the button background
                btn.IconColor = btn.ButtonBackGroundColor == Brushes.White
                    ? System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent
                    : Brushes.White;
            }
        }

        /// <summary>
        /// Highlights the entry whose Name equals the tag: primary-blue bold text on white. Every
        /// other entry not in the exclusion set gets white regular text on primary blue. A tag that
        /// matches no entry clears all tab highlights.
        /// </summary>
        public void setTabActive(Object obj)
        {
            string tagToActivate = obj.ToString();

            // These buttons toggle windows or panels; their highlight is managed by
            // OpenStatusBitViewerWindow, ShowHideTerminal and the tour handlers, so tab switching
            // must not reset it.
            var excludedNames = new HashSet<string>
        {
            "StatusBitViewerButton",
            "TerminalButton",
            "IntroductiontourButton",
        };

            foreach (var btn in MenuButtons.Where(b => !excludedNames.Contains(b.Name)))
            {
                bool isActive = btn.Name == tagToActivate;
                btn.TextColor = isActive
                    ? System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent
                    : Brushes.White;

                btn.FontWeight = isActive ? FontWeights.Bold : FontWeights.Regular;

                btn.ButtonBackGroundColor = isActive
                    ? Brushes.White
                    : System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent;
            }
            // The alarm button's background may have just changed, so its icon color is recomputed
            // for contrast.
            RefreshAlarmIconColor();
        }
        /// <summary>
        /// Shows or hides the terminal column and highlights or restores button 8 to match. Shown:
        /// minimum width 340 and width 320 pixels. Hidden: both 0.
        /// </summary>
        public void ShowHideTerminal(Object obj)
        {
            if (TerminalCollapsed == Visibility.Collapsed)
            {
                TerminalCollapsed = Visibility.Visible;
                MenuButtons[8].IconColor = System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent;
                MenuButtons[8].ButtonBackGroundColor = Brushes.White;
                TerminalColumnMinWidth = 340;
                TerminalColumnwidth = new GridLength(320, GridUnitType.Pixel);
            }
            else
            {
                TerminalCollapsed = Visibility.Collapsed;
                MenuButtons[8].IconColor = Brushes.White;
                MenuButtons[8].ButtonBackGroundColor = System.Windows.Application.Current.Resources["CYMENEXPrimaryBlue"] as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.Transparent;
                TerminalColumnMinWidth = 0;
                TerminalColumnwidth = new GridLength(0, GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Sends a standby setting opposite to isStandby: 1 when not in standby, 0 when in standby.
        /// Both batches first query the operation condition and the standby state.
        /// </summary>
        public void SwitchStandbyOnOFF(Object obj)
        {
            if (!isStandby)
            {
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_OPERATION_CONDITION_STATUS));
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_SYSTEM_STANDBY));
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.SetCmdPar(eCMD.SET_SYSTEM_STANDBY, Convert.ToString(1), ""));
            }
            else
            {
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_OPERATION_CONDITION_STATUS));
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_SYSTEM_STANDBY));
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.SetCmdPar(eCMD.SET_SYSTEM_STANDBY, Convert.ToString(0), ""));
            }
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Shows the service menu only when it is hidden and a laser is connected; in every other
        /// case, including hidden and disconnected, it ends Hidden.
        /// </summary>
        public void EnableServiceMenu(Object obj)
        {
            if (ServiceMenuVisibility == Visibility.Hidden && SystemStatus.LaserIsConnected)
            {
                ServiceMenuVisibility = Visibility.Visible;
            }
            else
            {
                ServiceMenuVisibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Collects runs of digits from the text into resultList, clearing it first. Any other
        /// character ends a run. For example "3, 12 7" gives [3, 12, 7], "-5" gives [5] because the
        /// sign is dropped, and an empty string gives an empty list.
        /// </summary>
        private void ExtractIntsFromString(List<int> resultList, string activeFaults)
        {
            // The trailing space ensures a digit run at the very end is closed and added like the
            // others.
            activeFaults = activeFaults + " ";
            List<string> parts = new List<string>();
            StringBuilder current = new StringBuilder();
            int faultNumber = 0;
            resultList.Clear();

            foreach (char c in activeFaults)
            {
                if (char.IsDigit(c))
                {
                    current.Append(c);
                }
                else if (current.Length > 0)
                {
                    parts.Add(current.ToString());
                    // Setting Length to 0 empties the builder for the next run.
                    current.Length = 0; // Reset the StringBuilder
                }
            }

            foreach (var item in parts)
            {
                faultNumber = 0;
                // A run too large for int, such as "99999999999", fails to parse and is added as
                // 0.
                int.TryParse(item, out faultNumber);
                resultList.Add(faultNumber);
            }
        }

        /// <summary>
        /// Persists the current Height and Width to user settings; the constructor reads them back
        /// on the next start.
        /// </summary>
        public void SaveWindowDimensions(Object obj)
        {
            Properties.Settings.Default.WindowHeight = Height;
            Properties.Settings.Default.WindowWidth = Width;
            Properties.Settings.Default.Save();
        }

        private void SendGetOperationMode(Object obj)
        {

            if (SystemStatus.GetLaserClass() == eLaserClass.RANGER)
            {
                // These requests are tagged SERVICE_VM, not MAINWINDOW_VM. Non-RANGER classes
                // send nothing.
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_PWREG_MAX_POWER));
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_PWREG_MIN_POWER));
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_LASER_OPERATION_MODE));
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_LASER_OPERATION_MODE));
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.SERVICE_VM, null, Cmdl.GetCmd(eCMD.GET_LASER_OPERATION_MODE));
                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
            }
        }

        /// <summary>
        /// Does nothing while emission is already reported on. Otherwise it marks a pending
        /// switch-on, sends a status-byte query followed by laser on, and starts the shutter
        /// progress timer.
        /// </summary>
        public void SendEmissionON(Object obj)
        {
            if (!Emission)
            {
                SwitchedOnEmission = true;
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_STATUS_BYTE));
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.SET_LASER_ON));
                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
                // The argument grows with the shutter delay: the default 10 s gives (10 + 2) * 10
                // = 120.
                SHTDelayProgressTimer.Start((ShutterDelay_sec + 2) * 10);
            }
        }

        /// <summary>
        /// Sends laser off with no guard, preceded by a status-byte query. For RANGER it also
        /// queries the shutter and stops and resets the progress display.
        /// </summary>
        public void SendEmissionOFF(Object obj)
        {
            SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_STATUS_BYTE));
            if (SystemStatus.GetLaserClass() == eLaserClass.RANGER)
            {
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_IR_SHUTTER_ON_OFF));
                SHTDelayProgressTimer.Stop();
                ShutterDelayProgess = 0;
            }
            SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.SET_LASER_OFF));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Applies one *STB? value. The emission bit sets Emission (and with it DiodeON) and the
        /// status text. The warning and error bits color the alarm icon, with error taking
        /// precedence. The error bit also drives ErrorIsPresent. Example: 9 (1 | 8) gives "Diode
        /// ON", ErrorIsPresent true and AlertColor; 16 gives "Diode OFF" and WarningColor.
        /// </summary>
        private void ReadSTBByteSetStatus(uint statusbyte)
        {
            LaserStatusText = string.Empty;

            if ((statusbyte & (uint)eSystemStatus.LASER_EMISSION) == (uint)eSystemStatus.LASER_EMISSION)
            {
                // The device now reports emission, so the pending switch-on from SendEmissionON is
                // over.
                SwitchedOnEmission = false;
                Emission = true;
                LaserStatusText = "Diode ON \n";
            }
            else
            {
                Emission = false; //if the emission ist OFF, the sled must be OFF
                LaserStatusText += "Diode OFF \n";
            }

            // The warning color is applied first so that the error check below can override it.
            if ((statusbyte & (uint)eSystemStatus.SYSTEM_WARNING) == (uint)eSystemStatus.SYSTEM_WARNING)
            {
                MenuButtons[1].IconColor = WarningColor;
            }
            else
            {
                RefreshAlarmIconColor();
            }

            // Runs after the warning check so that AlertColor wins when both bits are set; without
            // an error the warning color, or the contrast color, is applied again.
            if ((statusbyte & (uint)eSystemStatus.SYSTEM_ERROR) == (uint)eSystemStatus.SYSTEM_ERROR)
            {
                ErrorIsPresent = true;
                MenuButtons[1].IconColor = AlertColor;
            }
            else
            {
                ErrorIsPresent = false;
                if ((statusbyte & (uint)eSystemStatus.SYSTEM_WARNING) == (uint)eSystemStatus.SYSTEM_WARNING)
                {
                    MenuButtons[1].IconColor = WarningColor;
                }
                else
                {
                    RefreshAlarmIconColor();
                }
            }
            lastStatusbyte = statusbyte;
        }

        /// <summary>
        /// Only adds to SingleCommandList, with the fault number as its parameter; the caller
        /// publishes and clears the list after queuing all numbers.
        /// </summary>
        private void SendCMDGetSubFaultsFromLaser(int faultNO)
        {
            SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_FAULT_SUB), faultNO.ToString());
        }

        /// <summary>
        /// Parses the main fault numbers into activeFaultNumbers, queues one sub-fault request per
        /// number, and publishes them as a single batch; for example "3 12" queues requests with
        /// parameters "3" and "12".
        /// </summary>
        private void GetSubFaultsFromLaser(string mainFaultNumbers)
        {
            ExtractIntsFromString(activeFaultNumbers, mainFaultNumbers);
            // When no fault numbers are found, nothing is published, so no sub-fault reply will
            // come: the tree is built and the lock cleared here.
            if (activeFaultNumbers.Count > 0)
            {
                foreach (var item in activeFaultNumbers)
                {
                    SendCMDGetSubFaultsFromLaser(item);
                }
                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
            }
            else
            {
                SystemStatus.AddCompleteFaultModelAndCreateTreeView();
                SystemStatus.actSubErrors_locked = false;
            }
        }

        /// <summary>
        /// Rebuilds the status queue for the given class. RANGER, EONE/HP and MASTERMIND each get
        /// their own command set. Any other class, such as UNKNOW, leaves the queue empty. Entries
        /// tagged STATUS_BIT_VIEWER carry that display target instead of CMD_UNKNOWN.
        /// </summary>
        private void FillCommandQueueLaserSpecificStatus(eLaserClass laserClass)
        {
            // The queue is cleared first so that a class change does not mix the old command set
            // with the new one.
            LaserStatusCmdQue.CMD_List.Clear();

            if (laserClass == eLaserClass.RANGER)
            {
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, 1, Cmdl.GetCmd(eCMD.GET_IDN));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_POWER));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_STATUS_BYTE));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, 1, Cmdl.GetCmd(eCMD.GET_USER));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_STATUS_BYTE));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_ERROR_LIST));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_OPERATION_CONDITION_STATUS));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, 1, Cmdl.GetCmd(eCMD.GET_IR_SHUTTER_ON_OFF));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_DIODE_CURRENT));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_ERROR_CODE));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ERROR_CODE_HISTORY));
            }

            // Besides the RANGER set, this set adds the A-port pin status, the standby state and
            // the status-bit viewer queries.
            if (laserClass == eLaserClass.EONE || laserClass == eLaserClass.HP)
            {
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, 1, Cmdl.GetCmd(eCMD.GET_IDN));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_PULSEENERGY));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_STATUS_BYTE));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_APORT_PIN_STATUS_BYTE));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, 1, Cmdl.GetCmd(eCMD.GET_USER));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_STATUS_BYTE));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_ERROR_LIST));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_OPERATION_CONDITION_STATUS));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_DIODE_CURRENT));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_ERROR_CODE));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ERROR_CODE_HISTORY));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_POWER));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_SYSTEM_STANDBY));
                LaserStatusCmdQue.Add(ShowOn.STATUS_BIT_VIEWER, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_SYSTEM_STATUS));
                LaserStatusCmdQue.Add(ShowOn.STATUS_BIT_VIEWER, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_OPERATION_CONDITION_STATUS));
            }
            // Like the EONE/HP set, but without the A-port, error history, actual power and
            // standby queries.
            if (laserClass == eLaserClass.MASTERMIND)
            {
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, 1, Cmdl.GetCmd(eCMD.GET_IDN));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_PULSEENERGY));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_STATUS_BYTE));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, 1, Cmdl.GetCmd(eCMD.GET_USER));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_STATUS_BYTE));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_ERROR_LIST));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_OPERATION_CONDITION_STATUS));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_DIODE_CURRENT));
                LaserStatusCmdQue.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_ERROR_CODE));
                LaserStatusCmdQue.Add(ShowOn.STATUS_BIT_VIEWER, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_SYSTEM_STATUS));
                LaserStatusCmdQue.Add(ShowOn.STATUS_BIT_VIEWER, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_OPERATION_CONDITION_STATUS));
            }

        }

        /// <summary>
        /// One-shot requests sent right after identification: RANGER asks for the shutter delay,
        /// and EONE/HP asks for the pulse-energy calibration factor, whose reply sets
        /// LaserCalFactor. MASTERMIND sends nothing here.
        /// </summary>
        private void PublishCommandListOnce(eLaserClass laserClass)
        {
            if (laserClass == eLaserClass.RANGER)
            {
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_SHUTTER_DELAY));
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_SHUTTER_DELAY));
                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
            }

            if (laserClass == eLaserClass.HP || laserClass == eLaserClass.EONE)
            {
                SingleCommandList.Add(ShowOn.CMD_UNKNOWN, CmdSourceViewModel.MAINWINDOW_VM, null, Cmdl.GetCmd(eCMD.GET_PECALIBRATIONFACTOR));
                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
            }
        }

        /// <summary>
        /// The queue is filled before PublishCommandQueue sends it; the one-shot batch goes out
        /// between the two on the single-command topic.
        /// </summary>
        private void PublishCommandQueues()
        {
            var laserClass = SystemStatus.GetLaserClass();

            FillCommandQueueLaserSpecificStatus(laserClass);
            PublishCommandListOnce(laserClass);
            PublishCommandQueue();
        }

        /// <summary>
        /// Sends the prepared status queue on the laser-specific topic through the second
        /// publisher.
        /// </summary>
        private void PublishCommandQueue()
        {
            MultiCommandPublisher.PublishCommandQue(LaserStatusCmdQue, Topic.COMMANDS_STATUS_LASERSPECIFIC);
        }

        /// <summary>
        /// Passes the reported access level to SystemStatus; any exception is swallowed, so a level
        /// it rejects leaves nothing behind here.
        /// </summary>
        private void SetUserCheckDispatcher(string Acceslevel)
        {
            try
            {
                this.SystemStatus.SetUserStatus(Acceslevel);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles an identification reply only when the class differs from LaserClassLast or is
        /// still UNKNOW. Once a known class results, it fills the command list, publishes the
        /// queues, opens the dashboard the first time (later it reinitializes the view model), and
        /// records the class. Example: the first reply turns UNKNOW into RANGER and sets everything
        /// up; later identical replies are skipped.
        /// </summary>
        private async Task SetSpecificLaserSystem(string idn)
        {
            // IDN is async because sometimes the laser returns "firmware is loading..." 
            // Keep doing this call until laser returns an actual IDN

            eLaserClass local_LaserClass = SystemStatus.GetLaserClass();
            if ((local_LaserClass != LaserClassLast) || local_LaserClass == eLaserClass.UNKNOW)
            {
                await SystemStatus.SetSystemIdnAsync(idn);
                // The class is read again because SetSystemIdnAsync has just set it from the
                // reply.
                local_LaserClass = SystemStatus.GetLaserClass();

                // A reply that still yields UNKNOW changes nothing, so a later identification
                // reply is handled again.
                if (local_LaserClass != eLaserClass.UNKNOW)
                {

                    Cmdl.FillList(local_LaserClass);
                    PublishCommandQueues();
                    if (!guiAlreadyInitialized)
                    {
                        guiAlreadyInitialized = true;

                        UpdateViewCommand.Execute("dashboard");
                        SetTabActiveCommand.Execute("DashboardButton");
                    }
                    else
                    {
                        UpdateViewCommand.ReInitViewModel();
                    }
                    LaserClassLast = local_LaserClass;
                }
            }
        }

        /// <summary>
        /// Returns the leading run of digits and dots, cutting at the first other character:
        /// "12.5W" gives "12.5" and "1.2e3" gives "1.2". All-numeric text comes back unchanged, and
        /// a leading sign, as in "-3.2", gives an empty string.
        /// </summary>
        private string CutUnit(string response)
        {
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
        /// Routes each reply by its exact request string to the matching property or SystemStatus
        /// setter. Requests with no case here are ignored.
        /// </summary>
        public void CmdResponseEvent(object sender, ResponseDetails e)
        {
            string actFaultNumbers = string.Empty;

            switch (e.RequestCMD)
            {
                // Falls back to 2.5 when the value does not parse, is NaN, or is zero or negative;
                // for example "2.7" gives 2.7 and "0" gives 2.5. Setting LaserCalFactor then
                // derives MaxPulseEnergy.
                case "PENER:CALF?":
                    {
                        if (!float.TryParse(CutUnit(e.ResponseCMD), out float val) || float.IsNaN(val) || val <= 0)
                        {
                            val = 2.5f;
                        }
                        LaserCalFactor = val;
                        break;
                    }
                case "MODE:STBY?":
                    {
                        // Any integer above 0 means standby; "0" and unparseable text mean not in
                        // standby.
                        this.isStandby = int.TryParse(e.ResponseCMD, out var standbyValue) && standbyValue > 0;

                        break;
                    }
                case "STAT:APORT:SIGNAL?":
                    {
                        SystemStatus.SetAportSignalBits(e.ResponseCMD);
                        break;
                    }
                case "*idn?":
                    {
                        SetSpecificLaserSystem(e.ResponseCMD);
                        break;
                    }
                // A reply that does not parse gives 0, which ReadSTBByteSetStatus handles as no
                // emission, no warning and no error.
                case "*STB?":
                    {
                        this.LaserStatus = e.ResponseCMD;
                        SystemStatus.SetSytemStatus(LaserStatus);
                        _ = uint.TryParse(LaserStatus, out uint systemstatusnumber);
                        ReadSTBByteSetStatus(systemstatusnumber);
                        break;
                    }
                // Skips replies equal to the last one. FaultListLast is updated before processing,
                // so a repeated list is never processed twice, and a "0" reply neither sets the
                // lock nor requests sub-faults.
                case "READ:FAULT:LIST?":
                    {
                        if (e.ResponseCMD != FaultListLast)
                        {
                            Stopwatch stopWatch = new Stopwatch();
                            stopWatch.Start();
                            this.FaultListLast = e.ResponseCMD;
                            SystemStatus.SetSystemFaultList(e.ResponseCMD);
                            actFaultNumbers = SystemStatus.GetMainFaultsWithSubFaults();//Get the mainfaults from the laser in complete fault list 
                            if(e.ResponseCMD!="0")
                            {
                                // Set before the sub-fault requests are queued. It is cleared when
                                // the reply for the last active fault number arrives, or at once
                                // when there is no fault number to ask for.
                                SystemStatus.actSubErrors_locked = true;
                                GetSubFaultsFromLaser(actFaultNumbers);
                            }
                            stopWatch.Stop();
                            Trace.WriteLine($"{DateTime.Now.ToString()} *********READ:FAULT:LIST? execution duration:{stopWatch.ElapsedMilliseconds.ToString()}ms*******");
                            Trace.Flush();
                        }
                        break;
                    }
                // Re-handles a reply when it differs from the last one, or after a failed lookup.
                // "0" clears the description; any other code is looked up with its sub-fault and
                // description.
                case "READ:FAULT?":
                    {
                        if (e.ResponseCMD != actFaultLast || actFaultLast == "not found")
                        {
                            ActFault = e.ResponseCMD;
                            //get RSP Text according to actFault:
                            actFaultLast = ActFault;
                            if (e.ResponseCMD != "0")
                            {
                                ActFaultDescription = SystemStatus.GetFaultWithSubAndDiscriptionFromCode(ActFault);
                                // Storing "not found" as the last value makes the next identical
                                // reply pass the check above, so the lookup is retried.
                                if (ActFaultDescription == "not found")
                                {
                                    actFaultLast = ActFaultDescription;
                                }
                            }
                            else
                                ActFaultDescription = "";
                        }
                        break;
                    }
                case "READ:FAULT:HIST?":
                    {
                        if (e.ResponseCMD != faultHistLast)
                        {
                            SystemStatus.SetSystemFaultHist(e.ResponseCMD);
                        }
                        break;
                    }
                case "USER?":
                    {
                        // Writing Acceslevel updates SystemStatus.UserStatus before
                        // SetUserCheckDispatcher passes the same value to SetUserStatus.
                        Acceslevel = e.ResponseCMD;
                        SetUserCheckDispatcher(Acceslevel);
                        break;
                    }
                case "READ:POW?":
                    {
                        // Power stores the trimmed text and derives the rounded Power_Value.
                        Power = CutUnit(e.ResponseCMD);
                        break;
                    }

                case "READ:DIOD1:CURR?":
                    {
                        Current = CutUnit(e.ResponseCMD);
                        break;
                    }

                case "READ:FAULT:SUB?":
                    {
                        // RequestCMDParameter is the fault number sent by
                        // SendCMDGetSubFaultsFromLaser; replies without one are ignored.
                        if (e.RequestCMDParameter != string.Empty)
                        {
                            SystemStatus.SetSystemSubFaultList(e.RequestCMDParameter, e.ResponseCMD);
                            SystemStatus.AddActiveSubFaultToModel();
                            // Completion is detected by the parameter matching the number sent
                            // last: the scheduler adds a published batch in reverse, so that is the
                            // first in activeFaultNumbers. This relies on activeFaultNumbers not
                            // being rebuilt while they are pending. Until then the tree view is not
                            // rebuilt and actSubErrors_locked stays set.
                            if (e.RequestCMDParameter == activeFaultNumbers[0].ToString())
                            {
                                SystemStatus.AddCompleteFaultModelAndCreateTreeView();
                                SystemStatus.actSubErrors_locked = false; 
                            }
                        }
                        break;
                    }

                // Convert.ToUInt32 throws on text that is not a non-negative number within uint
                // range; the empty catch then leaves LaserIsWarmingUp and the event bits
                // unchanged.
                case "STAT:COND:EVEN?":
                    {
                        uint GETConditionEventStatus;
                        try
                        {
                            GETConditionEventStatus = Convert.ToUInt32(e.ResponseCMD);
                            LaserIsWarmingUp = (GETConditionEventStatus & 1) == 1;
                            SystemStatus.SetCondEventBits(GETConditionEventStatus);
                        }
                        catch { }

                        break;
                    }

                case "STAT:COND:OPER?":
                    {
                        SystemStatus.SetCondOperational(e.ResponseCMD);
                        break;
                    }

                case "STAT:COND:SYST?":
                    {
                        SystemStatus.SetCondSystemBits(e.ResponseCMD);
                        break;
                    }

                case "INTRACAVSHUTTER?":
                    {
                        // A reply that does not parse leaves c at 0, so the shutter counts as
                        // closed; any non-zero value counts as open.
                        uint.TryParse(e.ResponseCMD, out uint c);
                        IntercavityShutterOpen = Convert.ToBoolean(c);
                        break;
                    }

                case "CONFIG:INTRACAVSHUTTER:DELAY?":
                    {
                        // Only a parsed value replaces the delay: "12s" gives 12, and an
                        // unparseable reply keeps the previous delay.
                        if (uint.TryParse(CutUnit(e.ResponseCMD), out uint shutDelay))
                        {
                            ShutterDelay_sec = shutDelay;
                        }
                        break;
                    }

                case "READ:PENER?":
                    {
                        PulseEnergy = CutUnit(e.ResponseCMD);
                        break;
                    }
            }
        }

        /// <summary>
        /// Attaches SHTTimerElapsed to the timer created in the constructor; calling it again would
        /// attach the handler once more.
        /// </summary>
        public void ConfigureShutterDelayProgressbarTimer()
        {
            SHTDelayProgressTimer.setElapsedEvent(new ElapsedEventHandler(SHTTimerElapsed));
        }

        /// <summary>
        /// Adds one per elapsed event and stops at 100, so extra ticks leave the progress full.
        /// </summary>
        private void SHTTimerElapsed(Object source, ElapsedEventArgs e)
        {
            if (ShutterDelayProgess < 100)
            {
                ShutterDelayProgess++;
            }
        }
        /// <summary>
        /// Raises the disconnect notification first, then runs the "cleanUp" view command.
        /// </summary>
        public void CleanUpOnClosing()
        {
            NotifySerialConnectorDisconnect?.Invoke();
            UpdateViewCommand.Execute("cleanUp");

        }

        /// <summary>
        /// Stops the progress timer and removes the event subscriptions this instance added to the
        /// response subscriber, the tour manager and the shared SystemStatus, so those long-lived
        /// objects no longer call back into it.
        /// </summary>
        public void Dispose()
        {
            SHTDelayProgressTimer.Dispose();
            subscriber2.CMD_Response -= CmdResponseEvent;
            TourManager.Instance.TourClosed -= OnTourClosed;
            SystemStatus.ConnectionStateChangendEvent -= ConnectionStateChanged;
        }
    }
}
