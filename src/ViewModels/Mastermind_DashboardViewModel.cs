/*
 * Keeps a WPF dashboard in step with a device that is driven by text query and set commands. It
 * builds batches of GET requests, publishes them through a mediator, and turns each reply routed
 * to UpdateDashboardCMD into checkbox states, parameter values, limits and setpoints. User clicks
 * and typed setpoints come in through throttled or relay commands and end in UpdateOptionStatus or
 * the setpoint senders; each of these fills the shared SingleCommandList, publishes it on the
 * single-command topic and clears it again. After mode changes, ApplyFilters walks
 * _exclusionMatrix to disable options that conflict with what is checked and to hide the related
 * parameters. The constructor builds the option lists and publishers before PublishCommandQueues,
 * because FillCommandQueue and the first replies read Modes, Options and the parameter lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Messaging;
using TellaRio.Commands;
using TellaRio.Helper;
using TellaRio.Interfaces;
using TellaRio.Mediator;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.Messages;
using TellaRio.Model;
using static TellaRio.Model.Common.DataStructures;
using static TellaRio.Model.ExplorerDashboardModel;
using TellaRio.Service;
using TellaRio.Source;
using TellaRio.Views;

namespace TellaRio.ViewModels
{
    public class Mastermind_DashboardViewModel : ViewModelBase, INotifyPropertyChanged, IResponseHandler
    {
        /// <summary>
        /// Opens the burst/FPS setup window and the pulse histogram window for the two window
        /// commands; it is supplied by whoever constructs this view model.
        /// </summary>
        private readonly WindowService _windowService;
        private IMediator _mediator;
        /// <summary>
        /// Delivers device replies addressed to this view model; its CMD_Response event is wired to
        /// UpdateDashboardCMD in the constructor and unhooked in Dispose.
        /// </summary>
        private Subscriber2 subscriber2;
        /// <summary>
        /// MultiCommandPublisher sends the repeating poll set on Topic.COMMANDS_ACTUALVIEWMODEL,
        /// while SingleCommandPublisher sends one-off batches on Topic.SINGLE_COMMAND_QUE.
        /// </summary>
        private Subscriber3 MultiCommandPublisher;
        private Subscriber3 SingleCommandPublisher;
        /// <summary>
        /// Backing fields for the option lists bound to the view; ETrackModes and EPulseModes hold
        /// the same TriggerOption objects as Modes, picked out by FilterModesByName, so a change to
        /// one is visible through the other.
        /// </summary>
        private ObservableCollection<TriggerOption> _triggerSelection;
        private ObservableCollection<TriggerOption> _EtrackModes;
        private ObservableCollection<TriggerOption> _EPulseModes;
        private ObservableCollection<TriggerOption> _modes;
        private ObservableCollection<TriggerOption> _options;
        private ObservableCollection<TriggerOption> _selectedConfiguration;
        /// <summary>
        /// Parameter items shown for the active mode; UpdateConfigurationParameterRelatedToMode
        /// replaces the whole list whenever the checked modes change.
        /// </summary>
        private ObservableCollection<ConfigLaserParameterDataItem> _relatedParameterSettings;
        /// <summary>
        /// DashboardCommandQue is the repeating poll set rebuilt by FillCommandQueue.
        /// SingleCommandList is a scratch queue shared by every sending method, each of which adds,
        /// publishes and then calls ClearAll so that the next sender starts with an empty list.
        /// UpdateCommandsQueue is a deep copy of the start-up query batch, searched when a terminal
        /// command needs a single value refreshed.
        /// </summary>
        private CommandQue DashboardCommandQue;
        private CommandQue SingleCommandList;
        private CommandQue UpdateCommandsQueue;
        /// <summary>
        /// Resolved from the singleton on each access rather than stored.
        /// </summary>
        public SystemStatus SystemStatus => SingletonSystemStatus.GetSystemStatusInstance();
        public ObservableCollection<FeedbackMessage> FeedbackMessages { get; set; } = new ObservableCollection<FeedbackMessage>();
        /// <summary>
        /// Holds one outstanding mode change at a time: CreatePendingRequestModeAppliedCheck
        /// overwrites it, and CheckPendingModeApplied compares the next reply to the matching query
        /// against ExpectedState.
        /// </summary>
        public ModeActivationRequest _modeActivationRequest = new ModeActivationRequest();
        /// <summary>
        /// Debounce timers for the typed current and PRF setpoints. The delayed commands start them
        /// with 500 ms, and their elapsed handlers stop them and then run the real validation and
        /// send.
        /// </summary>
        private StdTimer CurrentSetInputCaptureTimer = new StdTimer();
        private StdTimer PRFSetInputCaptureTimer = new StdTimer();
        /// <summary>
        /// Value written to the "Reset Regulator" parameter after each empty ETRACK:RESET reply;
        /// the post-increment there makes the first written value 0, then 1, then 2.
        /// </summary>
        private uint _resetETrackCounter;
        /// <summary>
        /// Maps a mode or option name to the names it blocks. ApplyFilters reads it both ways: a
        /// checked key blocks every name in its list, and a checked item whose name appears in some
        /// key's list blocks that key. For example, a checked "External" blocks "First Pulse
        /// Suppression" and the rest of its own list, and it also blocks "Burst", because the
        /// "Burst" list contains "External". Names are compared as exact strings, so an entry only
        /// has an effect when it equals a TriggerOption Name, the shortened "E-Track 2" label, or a
        /// parameter item Name.
        /// </summary>
        private Dictionary<string, List<string>> _exclusionMatrix = new Dictionary<string, List<string>>
        {

            {"Internal", new List<string>{ "CW as RF Level 2","Burst + E-Pulse 2",
                                                "PWM"}},

            {"External", new List<string>{ "First Pulse Suppression","E-Track 2","Fast FPS",
                                                "Synch over Burst","CW as RF Level 2"}},

             {"Burst", new List<string>{ "External","E-Track 2", "CW as RF Level 2", "E-Pulse 1"}},

             {"E-Pulse 1", new List<string>{"First Pulse Suppression","Ext. Current Control",
                                                "E-Track 1","E-Track 2", "E-Track 2 - E-Pulse 2 required",
                                                 "QSW Timing Delay","Fast FPS","Synch over Burst","CW as RF Level 2",
                                                 "Burst","Burst + E-Pulse 2","E-Pulse 2" ,"E-Pulse No Leak", "Q-Switch Power level 2" }},

             {"E-Pulse 2", new List<string>{ "First Pulse Suppression" ,"QSW Timing Delay", "Ext. Current Control",
                                                "Synch over Burst", "Fast FPS", "Synch over Burst", "",
                    "E-Pulse 1", "PWM" , "Low diode current level"}},

             {"PWM", new List<string>{  "First Pulse Suppression", "E-Track 1" ,"E-Track 2",
                                               "E-Track 2 - E-Pulse 2 required","QSW Timing Delay","Fast FPS",
                                                "Synch over Burst", "CW as RF Level 2","Burst","Burst + E-Pulse 2",
                                                "E-Pulse 2", "E-Pulse 1", "Ext. Current Control"}},

             {"E-Track 2", new List<string>{  "Ext. Current Control", "E-Track 1" ,"E-Pulse 1", "E-Pulse Pumptime"}},

             {"E-Track 2 - E-Pulse 2 required", new List<string>{"Ext. Current Control", "E-Track 1", "E-Pulse 1", "E-Pulse Pumptime" , "Low diode current level" }},

             {"E-Track 1", new List<string>{ "Ext. Current Control", "E-Track 2", "E-Pulse 1"}},

             {"First Pulse Suppression", new List<string>{ "Synch over Burst","CW as RF Level 2", "E-Pulse 2", "E-Pulse 1"}},

             {"Ext. Current Control", new List<string>{ "E-Pulse 1", "E-Pulse 2", "E-Track 1", "E-Track 2 - E-Pulse 2 required"}}

            };

        /// <summary>
        /// Shared command catalogue from which every queued GET and SET entry in this class is
        /// built.
        /// </summary>
        public CMD_List Cmdl
        {
            get => SingletonCmdList.GetCmdListInstance();
        }
        /// <summary>
        /// Remembers the command whose serial status was last requested and the status text that
        /// came back, so that SerialCommandStatusResponseActions can evaluate them as a pair.
        /// </summary>
        private SendedCommand sendedCommand = new SendedCommand();
        /// <summary>
        /// For each option name it holds the value sent to switch the option on, the query command
        /// and the set command. UpdateOptionStatus queues the query before the set. The "First
        /// Pulse Suppression" entry is rewritten on each QSW:PRF? reply with a delay value derived
        /// from the PRF.
        /// </summary>
        private readonly Dictionary<string, (float, eCMD, eCMD)> commandMappings;
        /// <summary>
        /// Opened by tour step 3 and closed on any other step by OnTourStepChanged.
        /// </summary>
        public bool IsTriggerModeSelectorPopupOpen
        {
            get => _isTriggerModeSelectorPopupOpen;
            set
            {
                if (_isTriggerModeSelectorPopupOpen != value)
                {
                    _isTriggerModeSelectorPopupOpen = value;
                    RaisePropertyChanged(nameof(IsTriggerModeSelectorPopupOpen));
                }
            }
        }

        /// <summary>
        /// Opened by tour step 4 and closed on any other step by OnTourStepChanged.
        /// </summary>
        public bool IsTriggerModeParameterDatagridPopupOpen
        {
            get => _isTriggerModeParameterDatagridPopupOpen;
            set
            {
                if (_isTriggerModeParameterDatagridPopupOpen != value)
                {
                    _isTriggerModeParameterDatagridPopupOpen = value;
                    RaisePropertyChanged(nameof(IsTriggerModeParameterDatagridPopupOpen));
                }
            }
        }

        public ICommand NextStepCommand { get; }
        public ICommand PreviousStepCommand { get; }
        public ICommand ResetStepCommand { get; }


        /// <summary>
        /// Parameter lists per feature, filled once from the parameter service in the constructor.
        /// Replies update their actual values, limits and descriptions by item name, so the names
        /// used in UpdateDashboardCMD must match the names in these lists exactly.
        /// </summary>
        public ObservableCollection<ConfigLaserParameterDataItem> BurstAndFirstPulseSuppressionParameterItems { get; set; }
        public ObservableCollection<ConfigLaserParameterDataItem> EPulseParameterItems { get; set; }
        public ObservableCollection<ConfigLaserParameterDataItem> ETrackParameterItems { get; set; }
        public ObservableCollection<ConfigLaserParameterDataItem> QSWParameterItems { get; set; }
        public ObservableCollection<ConfigLaserParameterDataItem> CurrentAndPRFParameterItems { get; set; }
        public ObservableCollection<ConfigLaserParameterDataItem> FanParameterItems { get; set; }

        /// <summary>
        /// Acquired in the constructor and released in Dispose. Separately, UpdateDashboardCMD
        /// reads the static SendDelayedCommandHelper.ActualBufferedCommand before it evaluates the
        /// burst, FPS delay and QSW delay replies.
        /// </summary>
        public SendDelayedCommandHelper BufferedCommandHelper { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        private bool showAllModesAndFeatures;
        private bool showAllParameters;

        /// <summary>
        /// Open states of the parameter sections; SetExpander recomputes ParameterExpander as the
        /// OR of the four inner ones.
        /// </summary>
        private bool parameterExpander;
        private bool epulseModeExpander;
        private bool burstAndFPS_Expander;
        private bool _QSW_Delay_Expander;
        private bool eTrackModeExpander;

        private bool _isTriggerModeSelectorPopupOpen;
        private bool _isTriggerModeParameterDatagridPopupOpen;

        private string housingtemperature;

        /// <summary>
        /// PRF copied from replies that fall strictly between 0 and 1000000 in SetPrfTriggerMode.
        /// </summary>
        private uint _setPRF = 0;
        /// <summary>
        /// Static, so its value is shared by all instances of this view model. Together with
        /// BurstIsActive it decides whether the shared burst/FPS expander may close.
        /// </summary>
        private static bool FPS_IsActive = false;
        private bool _BurstIsActive = false;


        /// <summary>
        /// Setpoint text brushes start gray and are set to black once a value within the limits has
        /// been sent.
        /// </summary>
        private Brush _CurrentSetpointInputTxtColor = System.Windows.Media.Brushes.Gray;
        private Brush _PRFSetpointInputTxtColor = System.Windows.Media.Brushes.Gray;

        private float prfSetPoint_Value;
        private float prfCMDSetpoint;

        private uint prfMin_Value;
        /// <summary>
        /// Upper PRF limit used for input validation, for the PRF_CMD_Setpoint clamp and for the
        /// percentage display. It is overwritten by the constructor default and later by each
        /// parsed QSW:PRF:MAX? reply.
        /// </summary>
        private uint prfMax_Value = 1000000;

        /// <summary>
        /// PRF as typed by the user, held until SendNew_PRF_SetPoint checks it against
        /// PRF_Min_Value and PRF_Max_Value.
        /// </summary>
        private uint prfCMDSetpoint_Buffer = 1000;
        /// <summary>
        /// Set on the first DIOD1:CURR? and QSW:PRF? replies, so that only those first replies seed
        /// the input buffers; later poll replies leave the typed values alone.
        /// </summary>
        private bool initCurrentValueForControl = false;
        private bool initPRFValueForControl = false;

        /// <summary>
        /// Active bounds for CurrentCMDSetpoint_Buffer. They hold the device amps limits in amps
        /// mode and 0 and 100 in percent mode, and ExecuteCurrentUnitToggleCommand switches between
        /// them.
        /// </summary>
        private float diodeCurrentMax_Value = 6.5f;
        private float diodeCurrentMin_Value = 0.5f;
        /// <summary>
        /// Reflects the unit toggle; SendNewCurrentSetPoint picks the percent or amps set command
        /// from it.
        /// </summary>
        private bool currentSetUnitIsPercent = false;

        private float actualDiodeCurrent_Value = 0f;
        private string actualDiodeCurrent_A;


        /// <summary>
        /// Standby current from the last DIOD1:STANDBYC? reply; the same value becomes
        /// DiodeCurrentSetMin_Value.
        /// </summary>
        private float DiodeCurrentStandbyCurrent_Value = 0f;
        public string diodeCurrentSetMin_A;
        private float diodeCurrentSetMin_Value = 0.5f;


        /// <summary>
        /// Device current limit in amps, taken from the DIOD1:MAXC? reply, or the constructor
        /// default until that reply arrives.
        /// </summary>
        private float diodeCurrentSetMax_Value;
        public string diodeCurrentSetMax_A;

        /// <summary>
        /// Numeric part of the last DIOD1:CURR? reply; it is restored into the input buffer when
        /// the unit is switched back to amps.
        /// </summary>
        private float actualCurrentSetpoint_Value = 0F;
        /// <summary>
        /// Last PCUR? value; it is restored into the input buffer when the unit is switched to
        /// percent.
        /// </summary>
        private float setCurrent_percent = 0F;
        /// <summary>
        /// Current setpoint as typed, rounded to two decimals, held until SendNewCurrentSetPoint
        /// validates it.
        /// </summary>
        private float currentCMDSetpoint_Buffer = 4.5f;
        private float currentCMDSetpoint = 0f;

        private string actualCurrent;
        private string actualCurrentSetpoint;
        private uint actualPRFSetpoint_Value;
        private uint actualPRFSetpoint_percentage;

        private ICommand _SendPRFSetPoint_Delayed;
        private ICommand _SendPRFSetPoint;
        private ICommand _SendCurrentSetPoint_Delayed;
        private ICommand _OpenBurstFPS_Window;
        private ICommand _OpenPulseHistogramm_Window;
        private ICommand _SendCurrentSetPoint;
        private ICommand _SaveConfiguration;

        /// <summary>
        /// Last E-Track and E-Pulse mode numbers that were handled. The start value 4 matches none
        /// of the handled replies 0, 1 and 2, so the first such reply is not skipped as unchanged.
        /// </summary>
        private uint eTrackOnOffLast = 4;
        private uint ePulseOnOffLast = 4;

        /// <summary>
        /// Supplies the parameter lists and updates single items by name: actual value, minimum,
        /// maximum and description.
        /// </summary>
        ConfigLaserParameterService laserParameterService = new ConfigLaserParameterService();

        /// <summary>
        /// Refreshes the dashboard after a command typed elsewhere has succeeded. Only the first
        /// whitespace-separated token is used, so "QSW:PRF 20000" becomes "QSW:PRF". A
        /// "CONFIG:PARSET:LOAD" token re-sends the whole start-up batch. Any other token re-sends
        /// only the first entry of the saved start-up copy whose CmdU starts with it, compared
        /// case-insensitively, so a short token can match a longer query that is listed earlier. A
        /// token with no match sends nothing.
        /// </summary>
        public void OnTerminalSuccededCommandReceived(object sender, SendedCommand e)
        {
            // Null events and blank commands are ignored.
            if (e == null || string.IsNullOrWhiteSpace(e.SCommand))
                return;

            var trimmed = e.SCommand.Trim();
            var firstSpaceIndex = trimmed.IndexOf(' ');
            string sendedCommandFromTerminal = firstSpaceIndex >= 0
                ? trimmed.Substring(0, firstSpaceIndex)
                : trimmed;

            if (string.Equals(sendedCommandFromTerminal, "CONFIG:PARSET:LOAD", StringComparison.OrdinalIgnoreCase))
            {
                PublishCommandQueueOnce();
                return;
            }

            var matchingCommand = UpdateCommandsQueue.CMD_List
                .FirstOrDefault(cmd => cmd.CmdU.StartsWith(sendedCommandFromTerminal, StringComparison.OrdinalIgnoreCase));

            if (matchingCommand != null)
            {
                // The matched entry is re-added with its own filter and type, published on its
                // own, and then cleared from the scratch queue.
                SingleCommandList.Add(matchingCommand.Filter, matchingCommand.Type, null, matchingCommand.CmdU);
                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
            }
        }


        /// <summary>
        /// Numeric form of the current setpoint reply, kept in step by the ActualCurrentSetpoint
        /// text setter.
        /// </summary>
        public float ActualCurrentSetpoint_Value
        {
            get => actualCurrentSetpoint_Value;
            set
            {
                if (actualCurrentSetpoint_Value != value)
                {
                    actualCurrentSetpoint_Value = value;
                    RaisePropertyChanged(nameof(ActualCurrentSetpoint_Value));
                }
            }
        }

        /// <summary>
        /// Keeps the leading run of digits and dots and drops everything from the first other
        /// character on. "4.50 A" gives "4.50", and "20000Hz" gives "20000". A reply that starts
        /// with a sign or a letter gives an empty string, which makes the callers' TryParse fail
        /// and leave 0. A reply made only of digits and dots comes back unchanged.
        /// </summary>
        private string CutUnit(string response)
        {
            for (int i = 0; i < response.Length; i++)
            {
                //wir brauchen den punkt i. A. 4.5 amp der punkt ist aber ein "." was wir in einem String einlesen
                if (!Char.IsDigit(response[i]) & response[i] != '.')
                {
                    response = response.Substring(0, i);
                    break;
                }
            }
            return response;
        }
        /// <summary>
        /// Captures the first optionally signed decimal number, such as "-3.5" or ".25"; exponents
        /// are not part of the pattern.
        /// </summary>
        private string ExtractFloatNumberPattern = @"([-+]?[0-9]*\.?[0-9]+)";
        /// <summary>
        /// Returns the first number found in the text, parsed with en-US rules so that the dot is
        /// the decimal separator whatever the UI culture. "Max 6.50 A" gives 6.5. With no number
        /// the group is empty, TryParse fails and 0 is returned. A null argument makes Regex.Match
        /// throw ArgumentNullException; the string setters catch that and show it in a message box.
        /// </summary>
        private float ExtractFloatFromString(string StringContainingNumbers)
        {
            Regex regex = new Regex(ExtractFloatNumberPattern);
            Match match = regex.Match(StringContainingNumbers);
            float n;
            float.TryParse(match.Groups[1].Value, NumberStyles.Float, new CultureInfo("en-US"), out n);

            return n;
        }

        /// <summary>
        /// Last PCUR? value; ExecuteCurrentUnitToggleCommand copies it into the input buffer on a
        /// switch to percent.
        /// </summary>
        public float SetCurrent_percent
        {
            get => setCurrent_percent;
            set
            {
                if (setCurrent_percent != value)
                {
                    setCurrent_percent = value;
                    RaisePropertyChanged(nameof(SetCurrent_percent));
                }
            }
        }
        public string ActualCurrent
        {
            get => actualCurrent;
            set
            {
                if (actualCurrent != value)
                {
                    actualCurrent = value;
                }
            }
        }
        /// <summary>
        /// Takes the raw DIOD1:CURR? reply text and mirrors its number into
        /// ActualCurrentSetpoint_Value; only the numeric property raises a change notification
        /// here.
        /// </summary>
        public string ActualCurrentSetpoint
        {
            get => actualCurrentSetpoint;
            set
            {
                if (actualCurrentSetpoint != value)
                {
                    actualCurrentSetpoint = value;
                    try
                    {
                        ActualCurrentSetpoint_Value = ExtractFloatFromString(actualCurrentSetpoint);

                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + e.StackTrace, "ActualCurrentSetpoint");
                    }


                }
            }
        }
        /// <summary>
        /// Holds the PRF last reported by the device. A change also queues a query for the maximum
        /// E-Pulse pump time at the new PRF, so the pump-time descriptions follow the PRF.
        /// </summary>
        public uint ActualPRFSetpoint_Value
        {
            get => actualPRFSetpoint_Value;
            set
            {
                if (actualPRFSetpoint_Value != value)
                {
                    actualPRFSetpoint_Value = value;
                    RaisePropertyChanged(nameof(ActualPRFSetpoint_Value));
                    GetNewMaxPumptime();


                }
            }
        }

        public uint ActualPRFSetpoint_percentage
        {
            get => actualPRFSetpoint_percentage;
            set
            {
                if (actualPRFSetpoint_percentage != value)
                {
                    actualPRFSetpoint_percentage = value;
                    RaisePropertyChanged(nameof(ActualPRFSetpoint_percentage));
                }
            }
        }

        /// <summary>
        /// The comparison uses the unrounded value, so setting 4.501 over a stored 4.5 stores 4.5
        /// again and still raises PropertyChanged.
        /// </summary>
        public float CurrentCMDSetpoint_Buffer
        {
            get => currentCMDSetpoint_Buffer;
            set
            {
                if (currentCMDSetpoint_Buffer != value)
                {
                    currentCMDSetpoint_Buffer = (float)Math.Round(value, 2);
                    // Notify UI that it should display the new value
                    RaisePropertyChanged(nameof(CurrentCMDSetpoint_Buffer));
                }
            }
        }

        /// <summary>
        /// Raises this class's own PropertyChanged event; a null or empty name raises nothing.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
        {
            if (!string.IsNullOrEmpty(propertyname))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        public bool ShowAllModesAndFeatures
        {
            get => showAllModesAndFeatures;
            set
            {
                if (showAllModesAndFeatures == value) return;
                showAllModesAndFeatures = value;
                RaisePropertyChanged(nameof(ShowAllModesAndFeatures));
            }
        }
        public bool ShowAllParameters
        {
            get => showAllParameters;
            set
            {
                if (showAllParameters == value) return;
                showAllParameters = value;
                RaisePropertyChanged(nameof(ShowAllParameters));
            }
        }
        public ICommand CheckBoxCheckThrottledCommand { get; }
        public ICommand CurrentSetUnitToggleThrottledCommand { get; }
        public bool ParameterExpander
        {
            get => parameterExpander;
            set
            {
                if (parameterExpander == value) return;
                parameterExpander = value;
                RaisePropertyChanged(nameof(ParameterExpander));
            }
        }
        /// <summary>
        /// Opening the E-Pulse section re-queries the maximum pump time so that the description
        /// shown with it matches the current PRF.
        /// </summary>
        public bool EpulseModeExpander
        {
            get => epulseModeExpander;
            set
            {
                if (epulseModeExpander == value) return;
                epulseModeExpander = value;
                RaisePropertyChanged(nameof(EpulseModeExpander));
                if (value)
                {
                    GetNewMaxPumptime();
                }
            }
        }
        public bool BurstAndFPS_Expander
        {
            get => burstAndFPS_Expander;
            set
            {
                if (burstAndFPS_Expander == value) return;
                burstAndFPS_Expander = value;
                RaisePropertyChanged(nameof(BurstAndFPS_Expander));
            }
        }
        public bool QSW_Delay_Expander
        {
            get => _QSW_Delay_Expander;
            set
            {
                if (_QSW_Delay_Expander == value) return;
                _QSW_Delay_Expander = value;
                RaisePropertyChanged(nameof(QSW_Delay_Expander));
            }
        }
        /// <summary>
        /// Opening the E-Track section re-queries the maximum pump time for the same reason as the
        /// E-Pulse section.
        /// </summary>
        public bool ETrackModeExpander
        {
            get => eTrackModeExpander;
            set
            {
                if (eTrackModeExpander == value) return;
                eTrackModeExpander = value;
                RaisePropertyChanged(nameof(ETrackModeExpander));
                if (value)
                {
                    GetNewMaxPumptime();
                }
            }
        }

        public string Housingtemperature
        {
            get => housingtemperature;
            set
            {
                if (housingtemperature == value) return;
                housingtemperature = value;
                RaisePropertyChanged(nameof(Housingtemperature));
            }
        }
        public uint SetPRF
        {
            get => _setPRF;
            set
            {
                if (_setPRF == value) return;
                _setPRF = value;
                RaisePropertyChanged(nameof(SetPRF));
            }
        }
        public bool BurstIsActive
        {
            get => _BurstIsActive;
            set
            {
                if (_BurstIsActive == value) return;
                _BurstIsActive = value;
                RaisePropertyChanged(nameof(BurstIsActive));
            }
        }


        public Brush CurrentSetpointInputTxtColor
        {
            get => _CurrentSetpointInputTxtColor;
            set
            {
                _CurrentSetpointInputTxtColor = value;
                RaisePropertyChanged(nameof(CurrentSetpointInputTxtColor));
            }
        }

        public Brush PRFSetpointInputTxtColor
        {
            get => _PRFSetpointInputTxtColor;
            set
            {
                _PRFSetpointInputTxtColor = value;
                RaisePropertyChanged(nameof(PRFSetpointInputTxtColor));
            }
        }
        public float PRF_SetPoint_Value
        {
            get => prfSetPoint_Value;
            set
            {
                if (prfSetPoint_Value != value)
                {
                    prfSetPoint_Value = value;
                    RaisePropertyChanged(nameof(PRF_SetPoint_Value));
                }
            }
        }
        /// <summary>
        /// Values at or above PRF_Max_Value are stored as the maximum; there is no lower clamp
        /// here, because SendNew_PRF_SetPoint checks the minimum before it assigns.
        /// </summary>
        public float PRF_CMD_Setpoint
        {
            get => prfCMDSetpoint;
            set
            {
                if (prfCMDSetpoint == value) return;
                if (value >= PRF_Max_Value)
                {
                    prfCMDSetpoint = PRF_Max_Value;
                }
                else
                {
                    prfCMDSetpoint = value;
                }
                RaisePropertyChanged(nameof(PRF_CMD_Setpoint));
            }
        }
        public uint PRF_Max_Value
        {
            get => prfMax_Value;
            set
            {
                if (prfMax_Value != value)
                {
                    prfMax_Value = value;
                    RaisePropertyChanged(nameof(PRF_Max_Value));
                }
            }
        }
        public uint PRF_Min_Value
        {
            get => prfMin_Value;
            set
            {
                if (prfMin_Value != value)
                {
                    prfMin_Value = value;
                    RaisePropertyChanged(nameof(PRF_Min_Value));
                }
            }
        }
        public uint PRF_CMD_Setpoint_Buffer
        {
            get => prfCMDSetpoint_Buffer;
            set
            {
                if (prfCMDSetpoint_Buffer != value)
                {
                    prfCMDSetpoint_Buffer = value;
                    RaisePropertyChanged(nameof(PRF_CMD_Setpoint_Buffer));
                }
            }
        }
        /// <summary>
        /// Bound to the unit toggle, which ExecuteCurrentUnitToggleCommand then reads to swap the
        /// limits. It raises PropertyChanged even when the value does not change.
        /// </summary>
        public bool CurrentSetUnitIsPercent
        {
            get => currentSetUnitIsPercent;
            set
            {
                currentSetUnitIsPercent = value;
                RaisePropertyChanged(nameof(CurrentSetUnitIsPercent));
            }
        }
        public float ActualDiodeCurrent_Value
        {
            get => actualDiodeCurrent_Value;
            set
            {
                if (actualDiodeCurrent_Value != value)
                {
                    actualDiodeCurrent_Value = value;
                    RaisePropertyChanged(nameof(ActualDiodeCurrent_Value));
                }
            }
        }
        /// <summary>
        /// Takes the raw READ:DIOD1:CURR? reply and mirrors its number into
        /// ActualDiodeCurrent_Value before it announces the text change.
        /// </summary>
        public string ActualDiodeCurrent_A
        {
            get => actualDiodeCurrent_A;
            set
            {
                if (actualDiodeCurrent_A != value)
                {
                    actualDiodeCurrent_A = value;
                    try
                    {
                        ActualDiodeCurrent_Value = ExtractFloatFromString(actualDiodeCurrent_A);

                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + e.StackTrace, "ActualDiodeCurrent_A");
                    }
                    RaisePropertyChanged(nameof(ActualDiodeCurrent_A));
                }
            }
        }
        public float DiodeCurrentMax_Value
        {
            get => diodeCurrentMax_Value;
            set
            {
                if (diodeCurrentMax_Value != value)
                {
                    diodeCurrentMax_Value = value;
                    RaisePropertyChanged(nameof(DiodeCurrentMax_Value));
                }
            }
        }

        public float DiodeCurrentMin_Value
        {
            get => diodeCurrentMin_Value;
            set
            {
                if (diodeCurrentMin_Value != value)
                {
                    diodeCurrentMin_Value = value;
                    RaisePropertyChanged(nameof(DiodeCurrentMin_Value));
                }
            }
        }

        public float DiodeCurrentSetMin_Value
        {
            get => diodeCurrentSetMin_Value;
            set
            {
                if (diodeCurrentSetMin_Value != value)
                {
                    diodeCurrentSetMin_Value = value;
                    RaisePropertyChanged(nameof(DiodeCurrentSetMin_Value));
                }
            }
        }
        /// <summary>
        /// Parses the text into DiodeCurrentSetMin_Value; the active lower bound
        /// DiodeCurrentMin_Value only picks it up on the next switch to amps.
        /// </summary>
        public string DiodeCurrentSetMin_A
        {
            get => diodeCurrentSetMin_A;
            set
            {
                if (diodeCurrentSetMin_A != value)
                {
                    diodeCurrentSetMin_A = value;
                    RaisePropertyChanged(nameof(DiodeCurrentSetMin_A));
                    try
                    {
                        DiodeCurrentSetMin_Value = ExtractFloatFromString(diodeCurrentSetMin_A);

                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + e.StackTrace, "DiodeCurrentSetMax_A");
                    }
                }
            }
        }

        public float DiodeCurrentSetMax_Value
        {
            get => diodeCurrentSetMax_Value;
            set
            {
                if (diodeCurrentSetMax_Value != value)
                {
                    diodeCurrentSetMax_Value = value;
                    RaisePropertyChanged(nameof(DiodeCurrentSetMax_Value));
                }
            }
        }
        /// <summary>
        /// Parses the device current limit text into DiodeCurrentSetMax_Value, which also becomes
        /// the maximum of two parameter items in the DIOD1:MAXC? handler.
        /// </summary>
        public string DiodeCurrentSetMax_A
        {
            get => diodeCurrentSetMax_A;
            set
            {
                if (diodeCurrentSetMax_A != value)
                {
                    diodeCurrentSetMax_A = value;
                    RaisePropertyChanged(nameof(DiodeCurrentSetMax_A));
                    try
                    {
                        DiodeCurrentSetMax_Value = ExtractFloatFromString(diodeCurrentSetMax_A);
                        // In amps mode the active upper bound follows the device limit, so setpoint
                        // validation uses it at once. Percent mode keeps its 100.
                        if (!CurrentSetUnitIsPercent)
                            DiodeCurrentMax_Value = DiodeCurrentSetMax_Value;
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + e.StackTrace, "DiodeCurrentSetMax_A");
                    }

                }
            }
        }
        /// <summary>
        /// Value actually sent as the current setpoint. Anything at or above DiodeCurrentMax_Value
        /// is stored as that maximum, so 7.0 with a 6.5 limit becomes 6.5. PropertyChanged is
        /// raised on every set.
        /// </summary>
        public float CurrentCMDSetpoint
        {
            get => currentCMDSetpoint;
            set
            {


                if (value >= DiodeCurrentMax_Value)
                {
                    currentCMDSetpoint = DiodeCurrentMax_Value;
                }
                else
                {
                    currentCMDSetpoint = value;
                }
                RaisePropertyChanged(nameof(CurrentCMDSetpoint));

            }
        }
        public ICommand SendPRFSetPoint_Delayed
        {
            get => _SendPRFSetPoint_Delayed;
            set
            {
                _SendPRFSetPoint_Delayed = value;
            }
        }
        public ICommand SendPRFSetPoint
        {
            get => _SendPRFSetPoint;
            set
            {
                _SendPRFSetPoint = value;
            }
        }
        public ICommand SendCurrentSetPoint_Delayed
        {
            get => _SendCurrentSetPoint_Delayed;
            set
            {
                _SendCurrentSetPoint_Delayed = value;
            }
        }
        public ICommand OpenBurstFPS_Window
        {
            get => _OpenBurstFPS_Window;
            set
            {
                _OpenBurstFPS_Window = value;
            }
        }
        public ICommand OpenPulseHistogramm_Window
        {
            get => _OpenPulseHistogramm_Window;
            set
            {
                _OpenPulseHistogramm_Window = value;
            }
        }

        public ICommand SendCurrentSetPoint
        {
            get => _SendCurrentSetPoint;
            set
            {
                _SendCurrentSetPoint = value;
            }
        }
        public ICommand SaveConfiguration
        {
            get => _SaveConfiguration;
            set
            {
                _SaveConfiguration = value;
            }
        }
        /// <summary>
        /// Runs after the toggle has flipped CurrentSetUnitIsPercent, and swaps the validation
        /// range and the input value to the new unit. In percent mode the range is 0 to 100 and the
        /// input shows the last PCUR? value; in amps mode it takes the device limits and the last
        /// DIOD1:CURR? value. For example, with 4.5 A set and PCUR? reporting 70, switching to
        /// percent shows 70 and accepts 0 to 100. It is wrapped in a ThrottledCommand with a 500 ms
        /// interval.
        /// </summary>
        private Task ExecuteCurrentUnitToggleCommand()
        {
            if (CurrentSetUnitIsPercent) //jetzt auf percent geändert
            {
                this.DiodeCurrentMin_Value = 0;
                this.DiodeCurrentMax_Value = 100;
                this.CurrentCMDSetpoint_Buffer = this.SetCurrent_percent;
            }
            else
            {
                this.DiodeCurrentMin_Value = this.DiodeCurrentSetMin_Value;
                this.DiodeCurrentMax_Value = this.DiodeCurrentSetMax_Value;
                this.CurrentCMDSetpoint_Buffer = this.ActualCurrentSetpoint_Value;
            }

            return Task.CompletedTask;
        }
        /// <summary>
        /// Replaces all feedback with a single prompt asking for a sub-mode, posted through
        /// DispatcherHelper to the UI thread.
        /// </summary>
        private void GiveFeedbackTypeIsNeeded(string TriggerMode)
        {
            DispatcherHelper.ExecuteOnUIThread(() =>
            {

                FeedbackMessages.Clear();
                FeedbackMessages.Add(new FeedbackMessage
                {
                    ModeName = TriggerMode,
                    Details = "please select a type of " + TriggerMode
                });
            });
        }
        /// <summary>
        /// Handles a click on a mode or option checkbox, wrapped in a ThrottledCommand with a 0.3 s
        /// interval. LabelName wins over Name: once the device has reported a sub-mode, the E-Pulse
        /// and E-Track parents carry it as their label, so a click acts on, for example, "E-Pulse
        /// 2", which is a commandMappings key. While the label still reads "E-Pulse" or "E-Track",
        /// no sub-mode is known, so both modes are queried and the user is asked to pick a type
        /// instead of a set command being sent. A parameter that is not a TriggerOption does
        /// nothing.
        /// </summary>
        private Task ExecuteCommand(object parameter)
        {
            if (parameter is TriggerOption selectedOption)
            {

                string TriggerModeName;

                // Check if LabelName is not empty; otherwise, use Name
                if (selectedOption.LabelName != null && selectedOption.LabelName != "")
                {
                    TriggerModeName = selectedOption.LabelName;
                }
                else
                {
                    TriggerModeName = selectedOption.Name;
                }

                if (selectedOption != null && TriggerModeName != null)
                {
                    if (TriggerModeName != "E-Pulse" && TriggerModeName != "E-Track")
                    {
                        UpdateOptionStatus(TriggerModeName, selectedOption.IsChecked);
                    }
                    else
                    {
                        SendGetETrackAndEPulseState();
                        GiveFeedbackTypeIsNeeded(TriggerModeName);
                    }
                }
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Queries both the E-Track and the E-Pulse mode in one batch; their replies refresh the
        /// parent labels through SetTrackMode and SetEPulseMode.
        /// </summary>
        private void SendGetETrackAndEPulseState()
        {
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_MODE_ETRACK));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_EPULSE_MODE));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        /// <summary>
        /// Sends the store command with parameter "1"; this method does not wait for or check a
        /// reply.
        /// </summary>
        private void SendSaveConfiguration(Object obj)
        {
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.SetCmdPar(eCMD.SET_STORE_DATA, Convert.ToString(1), ""));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        /// <summary>
        /// Only starts the 500 ms capture timer; the value is sent later from
        /// SendCompletedInput_PRF_SetPoint, which reads PRF_CMD_Setpoint_Buffer at that moment.
        /// </summary>
        private void Send_PRF_SetPoint_Delayed(Object obj)
        {
            PRFSetInputCaptureTimer.Start(500);




        }
        /// <summary>
        /// Sends PRF_CMD_Setpoint_Buffer when it lies between PRF_Min_Value and PRF_Max_Value
        /// inclusive: the text turns black, the value is copied into PRF_CMD_Setpoint, and a PRF
        /// query followed by the PRF set is published as one batch. Out of range nothing is sent,
        /// and the buffer is clamped to the bound it broke, so 500 with a minimum of 1000 becomes
        /// 1000 and needs another send.
        /// </summary>
        private void SendNew_PRF_SetPoint(Object obj)
        {
            if (PRF_CMD_Setpoint_Buffer >= PRF_Min_Value && PRF_CMD_Setpoint_Buffer <= PRF_Max_Value)
            {
                this.PRFSetpointInputTxtColor = System.Windows.Media.Brushes.Black;
                this.PRF_CMD_Setpoint = PRF_CMD_Setpoint_Buffer;
                SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_QSW_PRF));
                SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.SetCmdPar(eCMD.SET_QSW_PRF, Convert.ToString(this.PRF_CMD_Setpoint), ""));
                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
            }
            else
            {
                if (PRF_CMD_Setpoint_Buffer < PRF_Min_Value)
                {
                    PRF_CMD_Setpoint_Buffer = PRF_Min_Value;
                }
                else
                {
                    PRF_CMD_Setpoint_Buffer = PRF_Max_Value;
                }
            }
        }
        /// <summary>
        /// Stops the capture timer, then validates and sends the buffered PRF.
        /// </summary>
        private void SendCompletedInput_PRF_SetPoint(object source, ElapsedEventArgs e)
        {
            PRFSetInputCaptureTimer.Stop();

            SendNew_PRF_SetPoint(e);
        }
        /// <summary>
        /// Only starts the 500 ms capture timer; SendCompletedInputCurrentSetPoint sends whatever
        /// the buffer holds when it elapses.
        /// </summary>
        private void SendNewCurrentSetPoint_Delayed(Object obj)
        {
            CurrentSetInputCaptureTimer.Start(500);
        }
        /// <summary>
        /// Uses the same range check as the PRF, against DiodeCurrentMin_Value and
        /// DiodeCurrentMax_Value, which hold amps or 0 to 100 depending on the unit. In range, the
        /// batch reads back the last commanded current and the percent value and then sets the new
        /// value in the active unit. The value is written with en-GB formatting, so 4.5 goes out as
        /// "4.5" with a dot. Out of range the buffer is clamped and nothing is sent.
        /// </summary>
        private void SendNewCurrentSetPoint(Object obj)
        {
            if (CurrentCMDSetpoint_Buffer >= DiodeCurrentMin_Value && CurrentCMDSetpoint_Buffer <= DiodeCurrentMax_Value)
            {
                this.CurrentSetpointInputTxtColor = System.Windows.Media.Brushes.Black;
                this.CurrentCMDSetpoint = this.CurrentCMDSetpoint_Buffer;
                if (currentSetUnitIsPercent)
                {
                    SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_DIODE1_CURRENT));
                    SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_DIODE1_CURRENT_PERCENT));
                    SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.SetCmdPar(eCMD.SET_DIODE1_CURRENT_PERCENT, CurrentCMDSetpoint.ToString(CultureInfo.CreateSpecificCulture("en-GB")), ""));
                }
                else
                {
                    SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_DIODE1_CURRENT_PERCENT));
                    SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_DIODE1_CURRENT));
                    SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.SetCmdPar(eCMD.SET_DIODE1_CURRENT_AMPS, CurrentCMDSetpoint.ToString(CultureInfo.CreateSpecificCulture("en-GB")), ""));
                }
                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
            }
            else
            {
                if (CurrentCMDSetpoint_Buffer < DiodeCurrentMin_Value)
                {
                    CurrentCMDSetpoint_Buffer = DiodeCurrentMin_Value;
                }
                else
                {
                    CurrentCMDSetpoint_Buffer = DiodeCurrentMax_Value;
                }
            }
        }
        /// <summary>
        /// Stops the capture timer, then validates and sends the buffered current.
        /// </summary>
        private void SendCompletedInputCurrentSetPoint(object source, ElapsedEventArgs e)
        {
            CurrentSetInputCaptureTimer.Stop();

            SendNewCurrentSetPoint(e);
        }
        /// <summary>
        /// Asks for the maximum E-Pulse pump time at the current PRF, passing " " plus the PRF as
        /// the extra argument to Add; with 20000 that is " 20000". The READ:EPULSE:PTIME:MAX? reply
        /// rewrites both pump-time descriptions. It is called from the PRF setter and when either
        /// mode expander opens.
        /// </summary>
        private void GetNewMaxPumptime()
        {
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_READ_EPULSE_PTIME_MAX), " " + ActualPRFSetpoint_Value.ToString());
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        private void OpenBurstAndFpsSetupWindow(Object obj)
        {
            _windowService.ShowFPSBurstWindow();

        }
        private void OpenPulseHistogrammWindow(Object obj)
        {
            _windowService.ShowPulseHistogrammWindow();
        }

        /// <summary>
        /// Tour steps drive the two popups: step 3 opens only the mode selector, step 4 only the
        /// parameter grid, and every other step closes both.
        /// </summary>
        private void OnTourStepChanged(object recipient, TourStepChangedMessage message)
        {
            if (message.Step == 3)
                IsTriggerModeSelectorPopupOpen = true;
            else
                IsTriggerModeSelectorPopupOpen = false;

            if (message.Step == 4)
                IsTriggerModeParameterDatagridPopupOpen = true;
            else
                IsTriggerModeParameterDatagridPopupOpen = false;
        }

        /// <summary>
        /// Wires everything in a fixed order: command helper and tour commands, the
        /// option-to-command table, parameter lists, defaults, queues, publishers and the reply
        /// handler, UI commands and timers, then the option lists, and only then the first
        /// publishes. PublishCommandQueues comes last because FillCommandQueue reads Modes, and the
        /// replies it triggers update Modes, Options and the parameter lists.
        /// </summary>
        public Mastermind_DashboardViewModel(WindowService windowService)
        {

            BufferedCommandHelper = new SendDelayedCommandHelper();
            // Paired with the Release call in Dispose.
            BufferedCommandHelper.Acquire();
            _windowService = windowService;
            // --- TOUR NAV COMMANDS ---
            NextStepCommand = new RelayCommand(_ => TourManager.Instance.NextStep());
            PreviousStepCommand = new RelayCommand(_ => TourManager.Instance.PreviousStep());
            ResetStepCommand = new RelayCommand(_ => TourManager.Instance.ResetSteps());

            // --- Listen for TOUR STEP CHANGED MESSAGES ---
            WeakReferenceMessenger.Default.Register<TourStepChangedMessage>(this, OnTourStepChanged);

            // Item1 is the value sent to switch the option on; E-Pulse 2 and E-Track 2 send 2
            // through the same mode command that their first variant sets to 1.
            commandMappings = new Dictionary<string, (float, eCMD, eCMD)>
            {
                { "Burst", (1f, eCMD.GET_BURST_CNTS, eCMD.SET_BURST_CNTS) },
                { "E-Pulse 1", (1f, eCMD.GET_EPULSE_MODE, eCMD.SET_EPULSE_MODE) },
                { "E-Pulse 2", (2f, eCMD.GET_EPULSE_MODE, eCMD.SET_EPULSE_MODE) },
                { "Internal", (1f, eCMD.GET_EXTERNAL_TRIGGER, eCMD.SET_EXTERNAL_TRIGGER) },
                { "External", (1f, eCMD.GET_EXTERNAL_TRIGGER, eCMD.SET_EXTERNAL_TRIGGER) },
                { "E-Track 1", (1f, eCMD.GET_MODE_ETRACK, eCMD.SET_MODE_ETRACK) },
                { "E-Track 2", (2f, eCMD.GET_MODE_ETRACK, eCMD.SET_MODE_ETRACK) },
                { "PWM", (1f, eCMD.GET_MODE_PWM, eCMD.SET_MODE_PWM) },
                { "Fast FPS", (1f, eCMD.GET_FAST_FPS, eCMD.SET_FAST_FPS) },
                { "First Pulse Suppression", (1f, eCMD.GET_FPS_DELAY, eCMD.SET_FPS_DELAY) },
                { "QSW Timing Delay", (1f, eCMD.GET_QSW_TIMING_DELAY, eCMD.SET_QSW_TIMING_DELAY) },
                { "Ext. Current Control", (1f, eCMD.GET_MODE_CURRENT_APORT, eCMD.SET_MODE_CURRENT_APORT) },
                { "Synch after Q-Switch", (1f, eCMD.GET_MODE_APORT_SYNCH, eCMD.SET_MODE_APORT_SYNCH) },
                { "Synch over Burst", (1f, eCMD.GET_BURST_SYNCH, eCMD.SET_BURST_SYNCH) },
            };

            // Each list comes from the service. RelatedParameterSettings later receives new lists
            // that hold the same item objects, so changes made by ApplyFilters and the reply
            // handler show up in both.
            EPulseParameterItems = laserParameterService.GetEPulseParameterItems();
            ETrackParameterItems = laserParameterService.GetETrackParameterItems();
            BurstAndFirstPulseSuppressionParameterItems = laserParameterService.GetBurstAndFPSParameterItems();
            QSWParameterItems = laserParameterService.GetQSWParameterItems();
            CurrentAndPRFParameterItems = laserParameterService.GetCurrentAndPRFParameterItems();
            FanParameterItems = laserParameterService.GetFanParameterItems();
            // Starts empty until a checked mode selects a list.
            RelatedParameterSettings = new ObservableCollection<ConfigLaserParameterDataItem>();
            SelectedItems = new ObservableCollection<TriggerOption>();

            // These defaults hold until the device replies with its own PRF and current limits.
            PRF_SetPoint_Value = Mastermind_DefaultValues.PRF_Setpoint;
            PRF_Max_Value = Mastermind_DefaultValues.PRF_MaxValue;
            DiodeCurrentSetMax_Value = Mastermind_DefaultValues.DiodeMaxCurrent;
            DashboardCommandQue = new CommandQue();

            // One scratch queue reused by every one-off send; it is also the source that
            // UpdateCommandsQueue is copied from.
            SingleCommandList = new CommandQue();

            // The mediator comes from a process-wide singleton, so both publishers and the
            // subscriber share one instance.
            _mediator = Mediator.Mediator.SingeltonMediator.GetMediator();

            subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.DASHBOARD_VM);
            MultiCommandPublisher = new Subscriber3(_mediator);
            SingleCommandPublisher = new Subscriber3(_mediator);

            // Hooked before the first publish in this constructor.
            subscriber2.CMD_Response += UpdateDashboardCMD;

            // Checkbox clicks go through a ThrottledCommand with a 0.3 s interval into
            // ExecuteCommand.
            CheckBoxCheckThrottledCommand = new ThrottledCommand(
              param => ExecuteCommand(param),
               TimeSpan.FromSeconds(0.3)
           );

            CurrentSetUnitToggleThrottledCommand = new ThrottledCommand(() => ExecuteCurrentUnitToggleCommand(), TimeSpan.FromMilliseconds(500));
            SaveConfiguration = new RelayCommand(SendSaveConfiguration);
            SendPRFSetPoint = new RelayCommand(SendNew_PRF_SetPoint);
            SendPRFSetPoint_Delayed = new RelayCommand(Send_PRF_SetPoint_Delayed);
            // The timers call back into the send methods once their 500 ms delay has elapsed.
            PRFSetInputCaptureTimer.setElapsedEvent(SendCompletedInput_PRF_SetPoint);
            CurrentSetInputCaptureTimer.setElapsedEvent(SendCompletedInputCurrentSetPoint);
            SendCurrentSetPoint = new RelayCommand(SendNewCurrentSetPoint);
            SendCurrentSetPoint_Delayed = new RelayCommand(SendNewCurrentSetPoint_Delayed);
            OpenBurstFPS_Window = new RelayCommand(OpenBurstAndFpsSetupWindow);
            OpenPulseHistogramm_Window = new RelayCommand(OpenPulseHistogrammWindow);

            // Must run before PublishCommandQueues, because FillCommandQueue looks up the PWM
            // entry in Modes.
            InitializeTriggerModiAndOptions();

            PublishCommandQueues();
        }
        /// <summary>
        /// Collects the top-level entries of the three option lists whose Name equals filterName
        /// exactly; sub-options are not searched. "E-Track" yields the single E-Track parent, and
        /// the result shares its items with Modes.
        /// </summary>
        private ObservableCollection<TriggerOption> FilterModesByName(string filterName)
        {
            var collections = new List<ObservableCollection<TriggerOption>>
            {
                TriggerSourceSelection, Modes, Options
            };


            var result = new ObservableCollection<TriggerOption>();

            foreach (var collection in collections)
            {
                foreach (var option in collection)
                {
                    if (option.Name == filterName)
                    {
                        result.Add(option);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the three option lists. E-Pulse and E-Track are parents with two sub-modes each
        /// and start with LabelName equal to Name, which ExecuteCommand reads as no sub-mode known
        /// yet. Burst is the one entry in Modes without IsMainFeature. Replies later check and
        /// enable these items by name, so renaming an entry also means updating _exclusionMatrix,
        /// commandMappings and the reply handlers.
        /// </summary>
        private void InitializeTriggerModiAndOptions()
        {
            TriggerSourceSelection = new ObservableCollection<TriggerOption>
             {
                 new TriggerOption { Name = "Internal", IsEnabled = true, IsMainFeature = true },
                 new TriggerOption { Name = "External", IsEnabled = true, IsMainFeature = true }
             };

            Modes = new ObservableCollection<TriggerOption>
             {
                 new TriggerOption
                 {
                     Name = "E-Pulse",
                     LabelName = "E-Pulse",
                     IsEnabled = true,
                     HasSubMode = true,
                     IsMainFeature = true,
                     SubOptionsLV1 = new ObservableCollection<TriggerOption>{
                         new TriggerOption { Name = "E-Pulse 1", IsEnabled = true ,IsMainFeature = true },
                         new TriggerOption { Name = "E-Pulse 2", IsEnabled = true ,IsMainFeature = true }
                     }
                 },
                 new TriggerOption
                 {
                     Name = "E-Track",
                     LabelName = "E-Track",
                     IsEnabled = true,
                     HasSubMode = true,
                     IsMainFeature = true,
                     SubOptionsLV1 = new ObservableCollection<TriggerOption>{
                         new TriggerOption { Name = "E-Track 1", IsEnabled = true ,IsMainFeature = true },
                         new TriggerOption { Name = "E-Track 2 - E-Pulse 2 required", IsEnabled = true , IsMainFeature = true }
                     }
                 },
                 new TriggerOption { Name = "PWM", IsEnabled = true, IsMainFeature = true },
                 new TriggerOption { Name = "Burst", IsEnabled = true},
             };

            Options = new ObservableCollection<TriggerOption>
             {
                 new TriggerOption { Name = "First Pulse Suppression", IsEnabled = true , IsMainFeature = true },
                 new TriggerOption { Name = "Ext. Current Control", IsEnabled = true , IsMainFeature = true },
                 new TriggerOption { Name = "QSW Timing Delay", IsEnabled = true },
                 new TriggerOption { Name = "Synch after Q-Switch", IsEnabled = true },

 };

            // Views of the E-Track and E-Pulse parents for their own bindings; they can only be
            // built once Modes exists.
            ETrackModes = FilterModesByName("E-Track");
            EPulseModes = FilterModesByName("E-Pulse");


            // Re-enables every top-level entry; ApplyFilters decides the real availability once
            // replies arrive.
            foreach (var item in TriggerSourceSelection)
            {
                item.IsEnabled = true;
            }
            foreach (var item in Modes)
            {
                item.IsEnabled = true;
            }
            foreach (var item in Options)
            {
                item.IsEnabled = true;
            }
        }
        /// <summary>
        /// Public entry point that marks which sub-mode in Modes is active by rewriting its
        /// parent's LabelName.
        /// </summary>
        public void UpdateSubtriggerModeInCollection(string subTrigger)
        {


            UpdateCollectionSubTriggerMode(Modes, subTrigger);

        }

        /// <summary>
        /// For each parent whose sub-options contain subTriggerName exactly, sets the parent's
        /// LabelName to that name. The long "E-Track 2 - E-Pulse 2 required" name is shortened to
        /// "E-Track 2", the form that commandMappings, ApplyFilters and
        /// UpdateConfigurationParameterRelatedToMode look for. SelectedItems and the related
        /// parameter list are refreshed afterwards.
        /// </summary>
        private void UpdateCollectionSubTriggerMode(ObservableCollection<TriggerOption> collection, string subTriggerName)
        {
            foreach (var item in collection)
            {
                foreach (var subOption in item.SubOptionsLV1)
                {
                    if (subOption != null)
                    {
                        if (subOption.Name == subTriggerName)
                        {
                            if (subTriggerName == "E-Track 2 - E-Pulse 2 required")
                            {
                                item.LabelName = "E-Track 2";
                            }
                            else { item.LabelName = subOption.Name; }


                        }
                    }
                }
            }
            UpdateSelectedItems();
            UpdateConfigurationParameterRelatedToMode();
        }
        /// <summary>
        /// Sets IsChecked on the items named triggerName. Top-level names are matched by substring,
        /// so "E-Pulse" checks the E-Pulse parent; a top-level item's sub-options are searched, by
        /// exact name, only when its own name does not contain triggerName. So "E-Pulse 2" does not
        /// match the parent "E-Pulse" and lands on the sub-option of that name instead. Every call
        /// then rebuilds SelectedItems and the related parameter list, so several consecutive calls
        /// repeat that refresh each time.
        /// </summary>
        private void UpdateCollectionActualValue(ObservableCollection<TriggerOption> collection, string triggerName, bool newValue)
        {
            foreach (var item in collection)
            {

                if (item.Name.Contains(triggerName))
                {
                    item.IsChecked = newValue;
                }
                else
                {
                    foreach (var subOption in item.SubOptionsLV1)
                    {
                        if (subOption != null)
                        {
                            if (subOption.Name == triggerName)
                            {
                                subOption.IsChecked = newValue;
                            }
                        }
                    }
                    foreach (var subOption in item.SubOptionsLV2)
                    {
                        if (subOption != null)
                        {
                            if (subOption.Name == triggerName)
                            {
                                subOption.IsChecked = newValue;
                            }
                        }
                    }
                }
            }
            UpdateSelectedItems();
            UpdateConfigurationParameterRelatedToMode();
        }
        /// <summary>
        /// Lists only the checked top-level items, in source, mode, option order; unlike
        /// GetSelectedTriggerItems it leaves out sub-options.
        /// </summary>
        private void UpdateSelectedItems()
        {
            SelectedItems.Clear();
            foreach (var item in TriggerSourceSelection.Concat(Modes).Concat(Options))
            {
                if (item.IsChecked)
                    SelectedItems.Add(item);
            }
        }
        /// <summary>
        /// The last checked mode that has a parameter list wins. E-Pulse and E-Track are known by
        /// the active sub-mode that their LabelName holds. With no mode checked the list is
        /// emptied. A checked mode without its own list leaves the previous list in place.
        /// </summary>
        private void UpdateConfigurationParameterRelatedToMode()
        {
            // Records whether any mode is checked at all, whether or not that mode has a parameter
            // list.
            bool anyTrue = false;

            foreach (var item in Modes)
            {

                if (item.IsChecked)
                {
                    if (item.LabelName == "E-Pulse 1" || item.LabelName == "E-Pulse 2")
                    {
                        RelatedParameterSettings = new ObservableCollection<ConfigLaserParameterDataItem>(this.EPulseParameterItems);
                    }
                    else if (item.LabelName == "E-Track 1" || item.LabelName == "E-Track 2")
                    {
                        RelatedParameterSettings = new ObservableCollection<ConfigLaserParameterDataItem>(this.ETrackParameterItems);
                    }
                    else if (item.Name == "Burst")
                    {
                        RelatedParameterSettings = new ObservableCollection<ConfigLaserParameterDataItem>(this.BurstAndFirstPulseSuppressionParameterItems);
                    }

                    anyTrue = true;

                }
            }

            if (!anyTrue)
            {
                RelatedParameterSettings = new ObservableCollection<ConfigLaserParameterDataItem>();
            }
        }

        /// <summary>
        /// The setter replaces the whole collection and notifies; UpdateSelectedItems instead
        /// clears and refills the existing one, which needs no setter call.
        /// </summary>
        public ObservableCollection<TriggerOption> SelectedItems
        {
            get => _selectedConfiguration;
            set
            {
                _selectedConfiguration = value;
                OnPropertyChanged(nameof(SelectedItems));

            }
        }
        /// <summary>
        /// Each assignment from UpdateConfigurationParameterRelatedToMode is a new list holding the
        /// shared parameter items, so bindings see a fresh collection while edits still reach the
        /// same items.
        /// </summary>
        public ObservableCollection<ConfigLaserParameterDataItem> RelatedParameterSettings
        {
            get => _relatedParameterSettings;
            set
            {
                _relatedParameterSettings = value;
                RaisePropertyChanged(nameof(RelatedParameterSettings));
            }
        }
        public ObservableCollection<TriggerOption> TriggerSourceSelection
        {
            get => _triggerSelection;
            set
            {
                _triggerSelection = value;
                OnPropertyChanged(nameof(TriggerSourceSelection));
            }
        }
        public ObservableCollection<TriggerOption> EPulseModes
        {
            get => _EPulseModes;
            set
            {
                _EPulseModes = value;
                OnPropertyChanged(nameof(EPulseModes));
            }
        }
        public ObservableCollection<TriggerOption> ETrackModes
        {
            get => _EtrackModes;
            set
            {
                _EtrackModes = value;
                OnPropertyChanged(nameof(ETrackModes));
            }
        }
        public ObservableCollection<TriggerOption> Modes
        {
            get => _modes;
            set
            {
                _modes = value;
                OnPropertyChanged(nameof(Modes));
            }
        }
        public ObservableCollection<TriggerOption> Options
        {
            get => _options;
            set
            {
                _options = value;
                OnPropertyChanged(nameof(Options));
            }
        }
        /// <summary>
        /// Queues the query, then the set with the value in en-GB form (2f is written as "2"),
        /// publishes both as one batch and empties the scratch queue.
        /// </summary>
        private void SendCommands(float setParameter, eCMD getCmd, eCMD setCmd)
        {
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(getCmd));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.SetCmdPar(setCmd, setParameter.ToString(CultureInfo.CreateSpecificCulture("en-GB")), ""));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        /// <summary>
        /// Records what the next reply to the query should report. CommandGetValue is the query's
        /// LongCMD, which CheckPendingModeApplied compares with the RequestCMD of incoming replies.
        /// Old feedback is cleared first on the UI thread, so no message from an earlier request
        /// stays next to the new one. A newer request replaces one that is still unfinished.
        /// </summary>
        private void CreatePendingRequestModeAppliedCheck(string buttonOption, float setParameter, eCMD getCmd, eCMD setCmd)
        {
            DispatcherHelper.ExecuteOnUIThread(() =>
            {
                FeedbackMessages.Clear();

            });

            // Set before the commands go out, so a reply to this batch finds the request already
            // pending.
            _modeActivationRequest.RequestPending = true;
            _modeActivationRequest.ModeName = buttonOption;
            _modeActivationRequest.ExpectedState = setParameter;
            _modeActivationRequest.CommandSent = Cmdl.GetCmd(setCmd).LongCMD;
            _modeActivationRequest.CommandGetValue = Cmdl.GetCmd(getCmd).LongCMD;
        }

        /// <summary>
        /// Turns a click on a named mode or option into a pending check plus a query-and-set batch.
        /// A checked option is switched off by sending 0, and an unchecked one is switched on by
        /// sending its mapped value, so clicking an unchecked "E-Pulse 2" sends 2 with
        /// SET_EPULSE_MODE. Names without a mapping send nothing, but ApplyFilters still runs.
        /// </summary>
        public void UpdateOptionStatus(string ButtonOption, bool isChecked)//mode = button wsa man drückt
        {
            //nur diese befehle, werden mit index 1 einmal am beginn gesendet->wird nur im RequestPendingCommand index auf 1 gesetzt->man kriegt den wert erst vom gerät zurückgeliefert
            //die possibelen befehle wie Burst, E-Pulse,E-Track,First Puls Suppressen und individual parameter sind die, die über den RequestPendingCommand index 1 beginnen
            //wichtig ist: Man muss bei den commands eine bestimmte logik einhalten, im "GetResponseAndValueCheck" werden mehrere commands angefordert, umso mehr commands gesendet werden müssen,
            //umso wichtiger ist die korrekte reihenfolge wie sie in der precommand (contains get outcommands for example only burst stuff goes always on index 0) im Responsecommand.cs steht

            if (commandMappings.TryGetValue(ButtonOption, out var commandData))
            {
                float newStateValue = isChecked ? 0f : commandData.Item1;

                // Override for "Internal" case.
                if (ButtonOption == "Internal")
                {

                    // "Internal" shares the external-trigger commands with "External", so its
                    // sense is reversed: checked sends 1 and unchecked sends 0.
                    newStateValue = isChecked ? commandData.Item1 : 0f;

                }
                CreatePendingRequestModeAppliedCheck(ButtonOption, newStateValue, commandData.Item2, commandData.Item3);
                SendCommands(newStateValue, commandData.Item2, commandData.Item3);
            }
            ApplyFilters();
        }


        /// <summary>
        /// Gathers checked items from all three lists, including checked sub-options at both
        /// levels, as the input to ApplyFilters.
        /// </summary>
        private ObservableCollection<TriggerOption> GetSelectedTriggerItems()
        {

            var collections = new List<ObservableCollection<TriggerOption>>
            {
                TriggerSourceSelection, Modes, Options
            };

            var selectedItems = new ObservableCollection<TriggerOption>();

            foreach (var collection in collections)
            {

                foreach (var trigger in collection)
                {
                    if (trigger.IsChecked)
                    {
                        selectedItems.Add(trigger);
                    }
                    foreach (var subMode in trigger.SubOptionsLV1)
                    {
                        if (subMode.IsChecked)
                        {
                            selectedItems.Add(subMode);
                        }
                    }
                    foreach (var subMode in trigger.SubOptionsLV2)
                    {
                        if (subMode.IsChecked)
                        {
                            selectedItems.Add(subMode);
                        }

                    }
                }
            }
            return selectedItems;
        }
        /// <summary>
        /// Recomputes which entries can be clicked. It first collects blocked names from every
        /// checked item, then enables each entry unless it is blocked, and finally hides blocked
        /// E-Pulse and E-Track parameters. Example: with PWM checked, "E-Track 1" and the long
        /// E-Track 2 sub-mode are both blocked, so the E-Track parent is disabled too; "Internal"
        /// is blocked as well because its list names "PWM", unless it is itself checked.
        /// </summary>
        private void ApplyFilters()
        {
            var unavailableOptions = new HashSet<string>();

            // Includes sub-options, so a checked "E-Pulse 1" sub-mode contributes its own
            // exclusion list.
            var SelectedTriggerItems = GetSelectedTriggerItems();

            foreach (var trigger in SelectedTriggerItems)
            {


                // The E-Track parent keeps the Name "E-Track", which is not a key, so its active
                // sub-mode is read from LabelName.
                if (trigger.LabelName == "E-Track 2")
                {
                    if (_exclusionMatrix.ContainsKey(trigger.LabelName))
                    {
                        foreach (var restriction in _exclusionMatrix[trigger.LabelName])
                        {
                            unavailableOptions.Add(restriction);
                        }

                    }
                }

                if (_exclusionMatrix.ContainsKey(trigger.Name))
                {


                    foreach (var restriction in _exclusionMatrix[trigger.Name])
                    {


                        unavailableOptions.Add(restriction);

                    }
                }

                // Reverse direction: a key is blocked when the checked item appears in that key's
                // list.
                foreach (var restricted in _exclusionMatrix.Keys)
                {
                    if (_exclusionMatrix[restricted].Contains(trigger.Name))
                    {
                        unavailableOptions.Add(restricted);
                    }





                }
            }
            // Being checked overrides being blocked, so a checked entry stays clickable and can
            // still be switched off.
            foreach (var trigger in TriggerSourceSelection)
            {
                trigger.IsEnabled = !unavailableOptions.Contains(trigger.Name) || trigger.IsChecked;
            }


            // Apply restrictions to Modes
            foreach (var mode in Modes)
            {
                // The parent is first set from its own name; the sub-mode pass below can then
                // override it.
                mode.IsEnabled = !unavailableOptions.Contains(mode.Name) || mode.IsChecked;

                foreach (var subMode in mode.SubOptionsLV1)
                {
                    subMode.IsEnabled = !unavailableOptions.Contains(subMode.Name) || subMode.IsChecked;
                    // The parent follows its sub-modes: all enabled turns it on, none enabled
                    // turns it off, and a mix leaves the value set from its own name. These checks
                    // run after each sub-mode, so the last pass, with every sub-mode updated,
                    // decides.
                    var allLv1SubOptionsSelectable = mode.SubOptionsLV1.All(lsubMode => lsubMode.IsEnabled);
                    var invalidateEtrack = mode.SubOptionsLV1.All(lsubMode => !lsubMode.IsEnabled);

                    if (allLv1SubOptionsSelectable || invalidateEtrack)
                    {
                        mode.IsEnabled = allLv1SubOptionsSelectable;
                    }
                }
                foreach (var subMode in mode.SubOptionsLV2)
                {
                    subMode.IsEnabled = !unavailableOptions.Contains(subMode.Name) || subMode.IsChecked;
                }
            }

            // Apply restrictions to Options
            foreach (var option in Options)
            {
                option.IsEnabled = !unavailableOptions.Contains(option.Name) || option.IsChecked;
            }

            // Only E-Pulse and E-Track parameters are hidden by name; the other parameter lists
            // are not filtered here.
            foreach (var param in this.EPulseParameterItems)
            {
                param.IsVisible = !unavailableOptions.Contains(param.Name);

            }
            foreach (var param in this.ETrackParameterItems)
            {
                param.IsVisible = !unavailableOptions.Contains(param.Name);

            }


        }
        /// <summary>
        /// The one-off batch goes first; then the poll set is rebuilt and published.
        /// </summary>
        public void PublishCommandQueues()
        {
            PublishCommandQueueOnce();
            FillCommandQueue();
            PublishCommandQueue();
        }
        /// <summary>
        /// Queries limits, modes, parameter values and fan settings once, as a single batch; it is
        /// sent again in full after a "CONFIG:PARSET:LOAD" from the terminal. Replies arrive
        /// through UpdateDashboardCMD.
        /// </summary>
        private void PublishCommandQueueOnce()
        {

            // The pump-time limit is queried first among these.
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_CONFIG_PTIME_MAX));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_MODE_ETRACK));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_EPULSE_MODE));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_BURST_CNTS));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_MODE_PWM));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_MODE_CURRENT_APORT));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_QSW_TIMING_DELAY));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_MODE_APORT_SYNCH));



            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_ADJUSTED_DIODE1_STANDBY_CURRENT));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_ADJUSTED_DIODE1_CURRENT_LIMIT));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_QSW_PRF_MAX));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_FAST_FPS));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_EXTERNAL_TRIGGER));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_DIODE1_CURRENT));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_QSW_PRF_MIN));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_EPULSE_PUMPTIME));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_EPULSE_SET_LOW_DIODE_CURR));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_EPULSE2_RF_level2));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_EPULSE2_NO_LEAK));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_BURST_CNTS));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_FPS_DELAY));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_RELAXATIONTIME_FPS));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_BURST_SYNCH));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_CONFIG_ETRACK_PENER));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_CONFIG_ETRACK_PENER_MAX));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_CONFIG_ETRACK_CHAR));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_CONFIG_ETRACK_PTIME_MAX));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_CONFIG_ETRACK_APORT));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_QSW_TIMING_DELAY));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_FAN_OPERATION_MODE));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_FAN_TEMP_SETPOINT));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_FAN_OPERATION_VOLTAGE));
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_FAN_SPEED_PERCENT));


            // The temperature query carries the LASER_INTEGRATION filter instead of ALL_PAGES.
            SingleCommandList.Add(ShowOn.LASER_INTEGRATION, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_TEMP_BASR_OR_HOUSING));

            // Copied before ClearAll empties the scratch queue; OnTerminalSuccededCommandReceived
            // searches this copy to re-send single queries.
            this.UpdateCommandsQueue = this.SingleCommandList.DeepCopy();

            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Rebuilds the repeating poll set from scratch, so calling it again does not duplicate
        /// entries. PWM is left out once a reply has flagged it as unsupported, which is how the
        /// MODE:PWM? handler drops that query from the poll.
        /// </summary>
        private void FillCommandQueue()
        {
            DashboardCommandQue.ClearAll();
            DashboardCommandQue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_QSW_PRF));
            DashboardCommandQue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_DIODE1_CURRENT));
            DashboardCommandQue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_DIODE1_CURRENT_PERCENT));
            DashboardCommandQue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_DIODE_CURRENT));

            DashboardCommandQue.Add(ShowOn.LASER_INTEGRATION, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_TEMP_BASR_OR_HOUSING));
            DashboardCommandQue.Add(ShowOn.LASER_INTEGRATION, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_ADJUSTED_DIODE1_CURRENT_LIMIT));
            DashboardCommandQue.Add(ShowOn.LASER_INTEGRATION, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_DIODE1_CURRENT));

            DashboardCommandQue.Add(ShowOn.LASER_INTEGRATION, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_EPULSE_MODE));
            DashboardCommandQue.Add(ShowOn.LASER_INTEGRATION, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_MODE_ETRACK));
            // If Modes is null or has no PWM entry, the query is still added.
            if (!(Modes?.FirstOrDefault(m => Equals(m.Name, "PWM"))?.IsNotSupported ?? false))
            {
                DashboardCommandQue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_MODE_PWM));
            }

            DashboardCommandQue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_BURST_CNTS));
            DashboardCommandQue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_FPS_DELAY));
            DashboardCommandQue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_MODE_CURRENT_APORT));
            DashboardCommandQue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_QSW_TIMING_DELAY));
            DashboardCommandQue.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_MODE_APORT_SYNCH));
        }
        /// <summary>
        /// Hands the whole poll set to the mediator; the MODE:PWM? handler repeats this call after
        /// FillCommandQueue has rebuilt the set.
        /// </summary>
        private void PublishCommandQueue()
        {
            MultiCommandPublisher.PublishCommandQue(DashboardCommandQue, Topic.COMMANDS_ACTUALVIEWMODEL);
        }

        /// <summary>
        /// Derives the trigger source from the PRF reply. 0 checks External and unchecks Internal.
        /// Exactly 1000000 takes the branch that checks an option named "CW" and enables it if
        /// found. Values in between check Internal and store the PRF in SetPRF, and values above
        /// 1000000 only update ActualPRFSetpoint_Value. Every parsed value, 0 included, lands in
        /// ActualPRFSetpoint_Value, which triggers the pump-time query when it changes. Text that
        /// is not an unsigned integer changes nothing.
        /// </summary>
        private void SetPrfTriggerMode(string stringPRF)
        {
            if (uint.TryParse(stringPRF, out uint prf))
            {
                if (prf == 0)
                {
                    UpdateCollectionActualValue(TriggerSourceSelection, "External", true);
                    UpdateCollectionActualValue(TriggerSourceSelection, "Internal", false);
                    UpdateCollectionActualValue(Options, "CW", false);
                }
                else if (prf == 1000000)
                {
                    UpdateCollectionActualValue(Options, "CW", true);
                    UpdateCollectionActualValue(TriggerSourceSelection, "External", false);
                    // Looked up by exact name after the substring-based update above.
                    var cwOption = Options.Where(x => x.Name == "CW").FirstOrDefault();
                    if (cwOption != null)
                    {
                        cwOption.IsEnabled = true;
                    }

                }
                else if (prf > 0 && prf < 1000000)
                {
                    UpdateCollectionActualValue(TriggerSourceSelection, "External", false);
                    UpdateCollectionActualValue(TriggerSourceSelection, "Internal", true);
                    SetPRF = prf;
                }

                ActualPRFSetpoint_Value = prf;
            }
        }
        /// <summary>
        /// Mirrors the E-Pulse mode reply 0, 1 or 2 into the checkboxes. A reply equal to the last
        /// one handled is skipped, so repeated polls cause no refresh. For 1 or 2, the sub-mode is
        /// checked and the parent's label set before the parent itself is checked, so the parameter
        /// refresh run by that last update already sees the new label. 0 unchecks everything and
        /// collapses the section, while the parent keeps its last sub-mode label. A non-numeric
        /// reply unchecks the sub-modes and collapses the section but leaves ePulseOnOffLast as it
        /// was.
        /// </summary>
        private void SetEPulseMode(string epulse)
        {
            if (uint.TryParse(epulse, out uint ePulseOnOff))
            {
                if (ePulseOnOff != ePulseOnOffLast)
                {
                    ePulseOnOffLast = ePulseOnOff;
                    // Other numbers only update ePulseOnOffLast and change no checkbox.
                    if (ePulseOnOff == 1)
                    {
                        UpdateCollectionActualValue(Modes, "E-Pulse 1", true);
                        UpdateCollectionActualValue(Modes, "E-Pulse 2", false);
                        UpdateSubtriggerModeInCollection("E-Pulse 1");
                        UpdateCollectionActualValue(Modes, "E-Pulse", true);
                        SetExpander("E-Pulse 1", true);

                    }
                    if (ePulseOnOff == 2)
                    {

                        UpdateCollectionActualValue(Modes, "E-Pulse 1", false);
                        UpdateCollectionActualValue(Modes, "E-Pulse 2", true);
                        UpdateSubtriggerModeInCollection("E-Pulse 2");
                        UpdateCollectionActualValue(Modes, "E-Pulse", true);
                        SetExpander("E-Pulse 2", true);

                    }
                    // The expander is addressed as "E-Pulse 2" only because SetExpander treats
                    // either E-Pulse name the same way.
                    if (ePulseOnOff == 0)
                    {

                        UpdateCollectionActualValue(Modes, "E-Pulse 1", false);
                        UpdateCollectionActualValue(Modes, "E-Pulse 2", false);
                        SetExpander("E-Pulse 2", false);
                        UpdateCollectionActualValue(Modes, "E-Pulse", false);

                    }
                }
            }
            else
            {
                //nicht aktiv, wird vom p-versucht
                UpdateCollectionActualValue(Modes, "E-Pulse 1", false);
                UpdateCollectionActualValue(Modes, "E-Pulse 2", false);
                SetExpander("E-Pulse 2", false);
            }
        }
        /// <summary>
        /// Follows the same scheme as SetEPulseMode for E-Track. For 2, the long sub-mode name is
        /// used to find the entry, and UpdateCollectionSubTriggerMode turns it into the label
        /// "E-Track 2" that ApplyFilters and the E-Track parameter selection look for. The expander
        /// is addressed with the short names that SetExpander checks.
        /// </summary>
        private void SetTrackMode(string etrack)
        {
            if (uint.TryParse(etrack, out uint eTrackOnOff))
            {
                if (eTrackOnOff != eTrackOnOffLast)
                {
                    eTrackOnOffLast = eTrackOnOff;
                    if (eTrackOnOff == 1)
                    {
                        UpdateCollectionActualValue(Modes, "E-Track 1", true);
                        UpdateCollectionActualValue(Modes, "E-Track 2", false);


                        UpdateSubtriggerModeInCollection("E-Track 1");


                        UpdateCollectionActualValue(Modes, "E-Track", true);
                        SetExpander("E-Track 1", true);

                    }
                    if (eTrackOnOff == 2)
                    {

                        UpdateCollectionActualValue(Modes, "E-Track 1", false);
                        UpdateCollectionActualValue(Modes, "E-Track 2", true);


                        UpdateSubtriggerModeInCollection("E-Track 2 - E-Pulse 2 required");

                        UpdateCollectionActualValue(Modes, "E-Track", true);
                        SetExpander("E-Track 2", true);


                    }
                    // The parent is unchecked last, so the final parameter refresh no longer sees
                    // E-Track as checked.
                    if (eTrackOnOff == 0)
                    {

                        UpdateCollectionActualValue(Modes, "E-Track 1", false);
                        UpdateCollectionActualValue(Modes, "E-Track 2", false);
                        UpdateCollectionActualValue(Modes, "E-Track", false);
                        SetExpander("E-Track 2", false);

                    }
                }
            }
            else
            {
                //nicht aktiv, wird vom p-versucht
                UpdateCollectionActualValue(Modes, "E-Track 1", false);
                UpdateCollectionActualValue(Modes, "E-Track 2", false);
                SetExpander("E-Track 2", false);
            }
        }
        /// <summary>
        /// Opens or closes the parameter section for a mode. Burst and First Pulse Suppression
        /// share one expander that closes only when both are off, so turning Burst off while
        /// FPS_IsActive is true keeps it open. Names without a case here only recompute
        /// ParameterExpander.
        /// </summary>
        private void SetExpander(string TriggerModeOrOptionDesciption, bool value)
        {
            if (TriggerModeOrOptionDesciption == "E-Pulse 1" || TriggerModeOrOptionDesciption == "E-Pulse 2")
            {
                EpulseModeExpander = value;
            }
            if (TriggerModeOrOptionDesciption == "E-Track 1" || TriggerModeOrOptionDesciption == "E-Track 2")
            {
                ETrackModeExpander = value;
            }
            if (TriggerModeOrOptionDesciption == "Burst")
            {
                // Burst on opens the shared section at once; off only clears its own flag and
                // closes the section if FPS is off as well.
                if (value == true)
                {
                    BurstIsActive = true;
                    BurstAndFPS_Expander = true;
                }
                else if (value == false)
                {
                    BurstIsActive = false;
                    if (!FPS_IsActive)
                    {
                        BurstAndFPS_Expander = false;
                    }
                }
            }
            if (TriggerModeOrOptionDesciption == "First Pulse Suppression")
            {
                if (value == true)
                {
                    FPS_IsActive = true;
                    BurstAndFPS_Expander = true;
                }
                else if (value == false)
                {
                    FPS_IsActive = false;
                    if (!BurstIsActive)
                    {
                        BurstAndFPS_Expander = false;
                    }
                }
            }
            if (TriggerModeOrOptionDesciption == "QSW Timing Delay")
            {
                QSW_Delay_Expander = value;
            }
            // The outer section stays open while any inner one is open.
            ParameterExpander = EpulseModeExpander || ETrackModeExpander || BurstAndFPS_Expander || QSW_Delay_Expander;
        }
        /// <summary>
        /// Applies an integer on/off reply: 1 checks the entry and opens its section, 0 unchecks
        /// and closes it, other integers change nothing, and non-numeric text such as "?" unchecks
        /// without touching the expander.
        /// </summary>
        private void SetTriggerModeOrOptionOnOFF(ObservableCollection<TriggerOption> TriggerModeOrOptionType, string setValue, string TriggerModeOrOptionDesciption)
        {
            if (int.TryParse(setValue, out int triggerMode))
            {
                if (triggerMode == 1)
                {
                    UpdateCollectionActualValue(TriggerModeOrOptionType, TriggerModeOrOptionDesciption, true);
                    SetExpander(TriggerModeOrOptionDesciption, true);
                }
                else if (triggerMode == 0)
                {
                    UpdateCollectionActualValue(TriggerModeOrOptionType, TriggerModeOrOptionDesciption, false);
                    SetExpander(TriggerModeOrOptionDesciption, false);
                }
            }
            else
            {

                UpdateCollectionActualValue(TriggerModeOrOptionType, TriggerModeOrOptionDesciption, false);

            }
        }
        /// <summary>
        /// Works like SetTriggerModeOrOptionOnOFF, but for replies that carry a value instead of a
        /// flag: any positive number counts as on (a burst count of 5 checks Burst), 0 counts as
        /// off, and negative numbers change nothing.
        /// </summary>
        private void SetTriggerModeOrOptionOnOFF_withValue(ObservableCollection<TriggerOption> TriggerModeOrOptionType, string setValue, string TriggerModeOrOptionDesciption)
        {
            if (float.TryParse(setValue, out float replyValue))
            {
                if (replyValue > 0)
                {
                    UpdateCollectionActualValue(TriggerModeOrOptionType, TriggerModeOrOptionDesciption, true);
                    SetExpander(TriggerModeOrOptionDesciption, true);
                }
                else if (replyValue == 0)
                {
                    UpdateCollectionActualValue(TriggerModeOrOptionType, TriggerModeOrOptionDesciption, false);
                    SetExpander(TriggerModeOrOptionDesciption, false);
                }
            }
            else
            {

                UpdateCollectionActualValue(TriggerModeOrOptionType, TriggerModeOrOptionDesciption, false);

            }
        }
        /// <summary>
        /// Reports a mode change the device did not take. Only a reply to the pending request's
        /// query is considered, and it is compared as text with ExpectedState: expecting 2 gives
        /// "2", so a reply of "0" produces feedback and ends the request. For E-Track 2 and E-Pulse
        /// 2 the feedback names the dependency; other modes get an empty detail. A reply equal to
        /// the expected text produces no feedback.
        /// </summary>
        private void CheckPendingModeApplied(string command, string response)
        {
            string _details = "";
            // The request is matched by the query's long command text, which is what replies carry
            // in RequestCMD.
            if (_modeActivationRequest != null && _modeActivationRequest.RequestPending && _modeActivationRequest.CommandGetValue == command)
            {
                // Whole values such as 2 format as "2", matching the digit-only text that CutUnit
                // leaves.
                if (_modeActivationRequest.ExpectedState.ToString() != response)
                {

                    if (_modeActivationRequest.ModeName == "E-Track 2" && (_modeActivationRequest.ExpectedState == 2))
                    {
                        _details = "E-Pulse 2 is required";
                    }
                    if (_modeActivationRequest.ModeName == "E-Pulse 2" && (_modeActivationRequest.ExpectedState == 0))
                    {
                        _details = "E-Track 2 must be turned off first!";
                    }
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        FeedbackMessages.Clear();
                        FeedbackMessages.Add(new FeedbackMessage
                        {
                            ModeName = _modeActivationRequest.ModeName,
                            Details = _details
                        });
                    });

                    // After this, later replies to the same query are no longer compared.
                    _modeActivationRequest.RequestPending = false;
                }
            }
        }
        /// <summary>
        /// Records which command is being checked and queues the serial-command status query;
        /// SerialCommandStatusResponseActions evaluates the pair once a "STAT:COND:CMD?" reply has
        /// filled in SStatus.
        /// </summary>
        private void GetSerialCommandStatus(string cmd)
        {
            sendedCommand.SCommand = cmd;
            SingleCommandList.Add(ShowOn.LASER_INTEGRATION, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_SERIAL_COMMAND_STATUS));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        /// <summary>
        /// A status of "1" for MODE:PWM? marks PWM as unsupported; from then on the MODE:PWM?
        /// handler rebuilds the poll without that query.
        /// </summary>
        private void SerialCommandStatusResponseActions()
        {
            if (sendedCommand.SCommand == "MODE:PWM?" && sendedCommand.SStatus == "1")
            {

                TriggerOption pwmItem = Modes?.FirstOrDefault(m => Equals(m.Name, "PWM"));

                if (pwmItem != null)
                {
                    pwmItem.IsNotSupported = true;
                }
            }
        }


        /// <summary>
        /// Central reply handler, keyed by the request text. Most cases parse the reply after
        /// CutUnit and push the value into the matching parameter item or option. Checkbox and
        /// collection changes are wrapped in DispatcherHelper.ExecuteOnUIThread, while some scalar
        /// properties are set directly on the calling thread. Replies whose request text has no
        /// case are ignored.
        /// </summary>
        private void UpdateDashboardCMD(object sender, ResponseDetails e)
        {
            switch (e.RequestCMD)
            {
                // Completes the status check started by GetSerialCommandStatus.
                case "STAT:COND:CMD?":
                    sendedCommand.SStatus = e.ResponseCMD;
                    SerialCommandStatusResponseActions();
                    break;
                // 1 checks External and 0 checks Internal; other values leave the boxes unchanged,
                // but ApplyFilters still runs.
                case "MODE:QSW:EXT?":
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        if (int.TryParse(e.ResponseCMD, out int triggerMode))
                        {
                            if (triggerMode == 1)
                            {
                                UpdateCollectionActualValue(TriggerSourceSelection, "External", true);
                                UpdateCollectionActualValue(TriggerSourceSelection, "Internal", false);
                            }
                            else if (triggerMode == 0)
                            {
                                UpdateCollectionActualValue(TriggerSourceSelection, "External", false);
                                UpdateCollectionActualValue(TriggerSourceSelection, "Internal", true);
                            }
                        }

                        ApplyFilters();
                    });
                    break;

                // The PRF reply feeds several things. The First Pulse Suppression mapping gets a
                // new on-value of round(1/PRF, 7 places) × 10^6, so at 10000 that is 0.0001 × 10^6
                // = 100. A reply of 0, or one that fails to parse, leaves 0, and the float
                // division then gives infinity. The remaining updates run on the UI thread.
                case "QSW:PRF?":
                    uint uint_actualprf = 0;
                    double SyncinDelayTime = 0;
                    float actualprf = 0;
                    float.TryParse(CutUnit(e.ResponseCMD), out actualprf);
                    uint.TryParse(CutUnit(e.ResponseCMD), out uint_actualprf);
                    SyncinDelayTime = Math.Round((1f / uint_actualprf), 7) * Math.Pow(10, 6);





                    commandMappings["First Pulse Suppression"] = ((float)SyncinDelayTime, eCMD.GET_FPS_DELAY, eCMD.SET_FPS_DELAY);

                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        // Only the first PRF reply seeds the input field; later polls leave it
                        // alone.
                        if (!initPRFValueForControl)
                        {
                            initPRFValueForControl = true;
                            PRF_CMD_Setpoint_Buffer = uint_actualprf;
                        }

                        // Passes the unit-free text so that SetPrfTriggerMode can parse it as an
                        // unsigned integer.
                        SetPrfTriggerMode(CutUnit(e.ResponseCMD));
                        laserParameterService.UpdateCollectionActualValue(CurrentAndPRFParameterItems, "PRF", actualprf);
                        ApplyFilters();
                        // Integer percentage of the maximum, with the maximum divided by 100
                        // first: 20000 of 1000000 gives 20000 / 10000 = 2, and the results are
                        // truncated.
                        ActualPRFSetpoint_percentage = uint_actualprf / (PRF_Max_Value / 100);
                    });
                    break;
                // A "?" reply is skipped. Otherwise the maximum is appended to both pump-time
                // descriptions with the PRF in kHz, so "500usec" at 20000 gives " Max: 500µs
                // @20kHz".
                case "READ:EPULSE:PTIME:MAX?":
                    if (e.ResponseCMD != "?")
                    {
                        string parameterUpdatedDescription = " Max: " + e.ResponseCMD.Replace("usec", "µs") + " @" + ((float)ActualPRFSetpoint_Value / 1000).ToString() + "kHz";
                        string ePulseDescription = "set the diode pump duration.";
                        string eTrackDescription = "set the max pump duration for the regulator.";

                        DispatcherHelper.ExecuteOnUIThread(() =>
                        {
                            laserParameterService.UpdateCollectionDescription(EPulseParameterItems, "E-Pulse Pumptime", ePulseDescription + parameterUpdatedDescription);
                            laserParameterService.UpdateCollectionDescription(ETrackParameterItems, "Pumptime Max", eTrackDescription + parameterUpdatedDescription);
                        });
                    }
                    break;

                // A failed parse sets the minimum to 0.
                case "QSW:PRF:MIN?":
                    uint prfMinimum = 0;
                    uint.TryParse(CutUnit(e.ResponseCMD), out prfMinimum);
                    PRF_Min_Value = prfMinimum;
                    break;
                case "MODE:PWM?":
                    // Once PWM is flagged unsupported, the reply is not evaluated and the poll is
                    // rebuilt and published without MODE:PWM?.
                    if (!(Modes?.FirstOrDefault(m => Equals(m.Name, "PWM"))?.IsNotSupported ?? false))
                    {
                        // A "?" reply asks for the command's serial status, whose answer can flag
                        // PWM as unsupported.
                        if (e.ResponseCMD == "?")
                        {
                            GetSerialCommandStatus("MODE:PWM?");
                            break;
                        }

                        DispatcherHelper.ExecuteOnUIThread(() =>
                        {
                            SetTriggerModeOrOptionOnOFF(Modes, e.ResponseCMD, "PWM");
                            ApplyFilters();
                        });
                    }
                    else
                    {
                        // With PWM flagged, the rebuilt poll set no longer contains MODE:PWM?.
                        FillCommandQueue();
                        PublishCommandQueue();
                    }
                    break;
                case "MODE:CURR:APORT?":

                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        SetTriggerModeOrOptionOnOFF(Options, e.ResponseCMD, "Ext. Current Control");
                        ApplyFilters();
                    });

                    break;
                case "MODE:APORT:SYNC?":
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        SetTriggerModeOrOptionOnOFF(Options, e.ResponseCMD, "Synch after Q-Switch");
                        ApplyFilters();
                    });
                    break;
                // The pending check runs right away, outside the UI dispatch, while the checkbox
                // update is queued for the UI thread.
                case "MODE:EPULSE?":
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        SetEPulseMode(e.ResponseCMD);
                        ApplyFilters();
                    });
                    CheckPendingModeApplied(e.RequestCMD, CutUnit(e.ResponseCMD));
                    break;
                case "MODE:ETRACK?":
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        SetTrackMode(e.ResponseCMD);
                        ApplyFilters();
                    });
                    CheckPendingModeApplied(e.RequestCMD, CutUnit(e.ResponseCMD));
                    break;
                case "BURST:CNTS?":
                    float burstCount;
                    // The reply is evaluated only while a buffered command exists whose name is
                    // not "Burst Pulses"; with none buffered, or with that parameter buffered, the
                    // case stops here. FPS:DELAY? and QSW:TIMG:DELAY? follow the same rule with
                    // their own parameter names.
                    if (SendDelayedCommandHelper.ActualBufferedCommand == null || SendDelayedCommandHelper.ActualBufferedCommand.Name == "Burst Pulses")
                    {
                        break;
                    }
                    float.TryParse(CutUnit(e.ResponseCMD), out burstCount);

                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        SetTriggerModeOrOptionOnOFF_withValue(Modes, CutUnit(e.ResponseCMD), "Burst"); //liegt unter den modi 
                        laserParameterService.UpdateCollectionActualValue(BurstAndFirstPulseSuppressionParameterItems, "Burst Pulses", burstCount);
                    });
                    break;

                case "FPS:DELAY?":
                    float FirstPulseSuppressionTime;
                    if (SendDelayedCommandHelper.ActualBufferedCommand == null || SendDelayedCommandHelper.ActualBufferedCommand.Name == "First Pulse delay time")
                    {
                        break;
                    }
                    float.TryParse(CutUnit(e.ResponseCMD), out FirstPulseSuppressionTime);

                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {

                        SetTriggerModeOrOptionOnOFF_withValue(Options, CutUnit(e.ResponseCMD), "First Pulse Suppression"); //liegt unter den Options
                        laserParameterService.UpdateCollectionActualValue(BurstAndFirstPulseSuppressionParameterItems, "First Pulse delay time", FirstPulseSuppressionTime);
                    });
                    break;
                // The reply both sets the Fast FPS flag and is stored as a parameter value.
                case "MODE:FPS:FAST?":
                    float FPSMode;
                    float.TryParse(CutUnit(e.ResponseCMD), out FPSMode);

                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        SetTriggerModeOrOptionOnOFF(Options, e.ResponseCMD, "Fast FPS");
                        laserParameterService.UpdateCollectionActualValue(BurstAndFirstPulseSuppressionParameterItems, "Fast FPS", FPSMode);
                    });
                    break;

                case "FPS:DIOD1:RTIME?":
                    float FPSRTime;
                    float.TryParse(CutUnit(e.ResponseCMD), out FPSRTime);

                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(BurstAndFirstPulseSuppressionParameterItems, "Crystal Relaxation Time", FPSRTime);
                    });
                    break;
                case "BURST:SYNC?":
                    float burstSync;
                    float.TryParse(CutUnit(e.ResponseCMD), out burstSync);

                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(BurstAndFirstPulseSuppressionParameterItems, "Synch over Burst", burstSync);
                    });
                    break;
                case "QSW:TIMG:DELAY?":
                    float qswTiming;
                    if (SendDelayedCommandHelper.ActualBufferedCommand == null || SendDelayedCommandHelper.ActualBufferedCommand.Name == "Q-Switch timing delay")
                    {
                        break;
                    }
                    float.TryParse(CutUnit(e.ResponseCMD), out qswTiming);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        SetTriggerModeOrOptionOnOFF_withValue(Options, CutUnit(e.ResponseCMD), "QSW Timing Delay");
                        laserParameterService.UpdateCollectionActualValue(QSWParameterItems, "Q-Switch timing delay", qswTiming);
                        ApplyFilters();
                    });
                    break;

                case "CONFIG:EPULSE:PTIME?":
                    float ePulsePumptime;
                    float.TryParse(CutUnit(e.ResponseCMD), out ePulsePumptime);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(EPulseParameterItems, "E-Pulse Pumptime", ePulsePumptime);
                    });
                    break;
                case "CONFIG:EPULSE:LOWC?":
                    float lowCurrentLv;
                    lowCurrentLv = 0;
                    float.TryParse(CutUnit(e.ResponseCMD), out lowCurrentLv);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(EPulseParameterItems, "Low diode current level", lowCurrentLv);
                    });
                    break;
                case "CONFIG:EPULSE:QSW:LOW?":
                    float ePulseQswLow;
                    float.TryParse(CutUnit(e.ResponseCMD), out ePulseQswLow);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(EPulseParameterItems, "Q-Switch Power level 2", ePulseQswLow);
                    });
                    break;
                case "CONFIG:EPULSE:NOLEAK?":
                    float ePulseNoLeak;
                    float.TryParse(CutUnit(e.ResponseCMD), out ePulseNoLeak);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(EPulseParameterItems, "E-Pulse No Leak", ePulseNoLeak);
                    });
                    break;
                case "CONFIG:ETRACK:PENER?":
                    float pulseEnergy;
                    pulseEnergy = 0;
                    float.TryParse(CutUnit(e.ResponseCMD), out pulseEnergy);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(ETrackParameterItems, "Pulse energy", pulseEnergy);
                    });
                    break;
                case "CONFIG:ETRACK:CHAR?":
                    float characteristic;
                    characteristic = 0;
                    float.TryParse(CutUnit(e.ResponseCMD), out characteristic);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(ETrackParameterItems, "E-Track Characteristic", characteristic);
                    });
                    break;
                case "CONFIG:ETRACK:PENER:MAX?":
                    float penerMax;
                    penerMax = 0;
                    float.TryParse(CutUnit(e.ResponseCMD), out penerMax);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionMax(ETrackParameterItems, "Pulse energy", penerMax);
                    });
                    break;
                case "CONFIG:ETRACK:PTIME:MAX?":  //Pumptime max e-track
                    float ptimeMax;
                    ptimeMax = 0;
                    float.TryParse(CutUnit(e.ResponseCMD), out ptimeMax);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(ETrackParameterItems, "Pumptime Max", ptimeMax);
                    });
                    break;
                // An empty reply writes the counter and then increments it, giving 0, 1, 2 on
                // successive resets; any other reply writes 0.
                case "ETRACK:RESET":
                    string retMessage = "";
                    retMessage = e.ResponseCMD;
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        if (retMessage == "")
                        {
                            laserParameterService.UpdateCollectionActualValue(ETrackParameterItems, "Reset Regulator", _resetETrackCounter++);

                        }
                        else
                        {
                            laserParameterService.UpdateCollectionActualValue(ETrackParameterItems, "Reset Regulator", 0);
                        }

                    });
                    break;
                case "CONFIG:ETRACK:APORT?":
                    float aPortOption;
                    aPortOption = 0;
                    float.TryParse(CutUnit(e.ResponseCMD), out aPortOption);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(ETrackParameterItems, "Setpoint A-Port", aPortOption);
                    });
                    break;
                // The raw text goes to Housingtemperature directly; only the parsed number is
                // routed through the UI thread.
                case "READ:HEAD:BAS:TEMP?":
                    Housingtemperature = e.ResponseCMD;
                    float baseplateTemp = 0f;
                    float.TryParse(CutUnit(e.ResponseCMD), out baseplateTemp);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionActualValue(FanParameterItems, "Baseplate temperature", baseplateTemp);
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
                case "DIOD1:MAXC?":
                    // The string setter parses the limit and in amps mode also sets
                    // DiodeCurrentMax_Value, so validation uses the new limit. It runs before the
                    // lambda reads DiodeCurrentSetMax_Value.
                    DiodeCurrentSetMax_A = e.ResponseCMD;
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        // The same device limit caps both the low diode current level and the
                        // diode current parameter.
                        laserParameterService.UpdateCollectionMax(EPulseParameterItems, "Low diode current level", DiodeCurrentSetMax_Value);
                        laserParameterService.UpdateCollectionMax(CurrentAndPRFParameterItems, "Diode Current", DiodeCurrentSetMax_Value);
                    });
                    break;
                // The standby current becomes the stored amps minimum and the lower bound of two
                // parameters; the active DiodeCurrentMin_Value only takes it on the next switch to
                // amps.
                case "DIOD1:STANDBYC?":
                    float standyCurr;
                    standyCurr = 0;
                    float.TryParse(CutUnit(e.ResponseCMD), out standyCurr);
                    this.DiodeCurrentStandbyCurrent_Value = standyCurr;
                    this.DiodeCurrentSetMin_Value = standyCurr;
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {
                        laserParameterService.UpdateCollectionMin(EPulseParameterItems, "Low diode current level", standyCurr);
                        laserParameterService.UpdateCollectionMin(CurrentAndPRFParameterItems, "Diode Current", standyCurr);
                    });
                    break;
                // The text setter extracts the number into ActualCurrentSetpoint_Value; the first
                // reply also seeds the input buffer.
                case "DIOD1:CURR?":
                    ActualCurrentSetpoint = e.ResponseCMD;
                    float actualSetpoint = 0f;
                    float.TryParse(CutUnit(e.ResponseCMD), out actualSetpoint);
                    DispatcherHelper.ExecuteOnUIThread(() =>
                    {

                        if (!initCurrentValueForControl)
                        {
                            initCurrentValueForControl = true;
                            this.CurrentCMDSetpoint_Buffer = actualSetpoint;
                        }
                        laserParameterService.UpdateCollectionActualValue(CurrentAndPRFParameterItems, "Diode Current", actualSetpoint);
                    });
                    break;
                case "READ:DIOD1:CURR?":
                    // The text setter parses and announces the measured current; this case makes
                    // no UI-thread hop.
                    ActualDiodeCurrent_A = e.ResponseCMD;
                    break;
                // Stored for the next switch to percent mode.
                case "PCUR?":
                    float setCurrentPercent;
                    setCurrentPercent = 0f;
                    float.TryParse(CutUnit(e.ResponseCMD), out setCurrentPercent);
                    this.SetCurrent_percent = setCurrentPercent;
                    break;
                // Only a parsed maximum replaces PRF_Max_Value, which also bounds PRF_CMD_Setpoint
                // and the percentage.
                case "QSW:PRF:MAX?":
                    uint prfLim;
                    if (uint.TryParse(CutUnit(e.ResponseCMD), out prfLim))
                    {
                        PRF_Max_Value = prfLim;
                        DispatcherHelper.ExecuteOnUIThread(() =>
                        {
                            laserParameterService.UpdateCollectionMax(CurrentAndPRFParameterItems, "PRF", prfLim);

                        });
                    }
                    break;

                // One pump-time limit caps four parameters at once.
                case "CONFIG:PTIME:MAX?":
                    float pTimeMax;
                    if (float.TryParse(CutUnit(e.ResponseCMD), out pTimeMax))
                    {
                        DispatcherHelper.ExecuteOnUIThread(() =>
                        {
                            laserParameterService.UpdateCollectionMax(ETrackParameterItems, "Pulse energy", pTimeMax);
                            laserParameterService.UpdateCollectionMax(ETrackParameterItems, "Pumptime Max", pTimeMax);
                            laserParameterService.UpdateCollectionMax(BurstAndFirstPulseSuppressionParameterItems, "First Pulse delay time", pTimeMax);
                            laserParameterService.UpdateCollectionMax(EPulseParameterItems, "E-Pulse Pumptime", pTimeMax);
                        });
                    }
                    break;

            }



        }
        /// <summary>
        /// Timers are stopped before they are disposed, the reply handler is removed before the
        /// subscriber reference is dropped, and the buffered-command helper is released to balance
        /// the Acquire call in the constructor.
        /// </summary>
        public void Dispose()
        {
            CurrentSetInputCaptureTimer.Stop();
            CurrentSetInputCaptureTimer.Dispose();
            PRFSetInputCaptureTimer.Stop();
            PRFSetInputCaptureTimer.Dispose();
            // Dropping the publishers means any later call to a sending method would fail, so
            // Dispose has to be the last call on this instance.
            MultiCommandPublisher = null;
            SingleCommandPublisher = null;
            subscriber2.CMD_Response -= UpdateDashboardCMD;
            subscriber2 = null;
            BufferedCommandHelper.Release();
        }






    }
}
