using CommunityToolkit.Mvvm.ComponentModel;
using TellaRio.Commands;
using TellaRio.Helper;
using TellaRio.Interfaces;
using TellaRio.Mediator;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using static TellaRio.Model.Common.DataStructures;
using TellaRio.Services;
using TellaRio.Source;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// Dashboard view model. Polled reads go out as DashboardCommandQue on
    /// COMMANDS_ACTUALVIEWMODEL, and one-shot reads and writes as SingleCommandList on
    /// SINGLE_COMMAND_QUE. Replies come back through subscriber2 into UpdateDashboardCMD, matched
    /// on the request string.
    /// </summary>
    public class Ranger_DashboardViewModel : ViewModelBase, INotifyPropertyChanged, IResponseHandler
    {

        //-== Class Variables ==-\\

        #region Class Variables

        private IMediator _mediator;
        private Subscriber2 subscriber2;
        /// <summary>
        /// Two publishers share one mediator: this one carries only the polled queue, and
        /// SingleCommandPublisher carries only one-shot lists.
        /// </summary>
        private Subscriber3 MultiCommandPublisher;
        private Subscriber3 SingleCommandPublisher;
        /// <summary>
        /// Created on the application dispatcher, so Tick runs on the UI thread. It clears the
        /// store feedback 2.5 s after an "Ok".
        /// </summary>
        private DispatcherTimer _clearFeedbackTimer;


        /// <summary>
        /// This Queue is used to pull and use data from the backend
        /// </summary>
        private CommandQue DashboardCommandQue;
        /// <summary>
        /// This quere ha no use in back end. It is used to create a copy of the Command queue, because the Command queue will be cleared after commands are sent.
        /// Banckend need a empty Queue to stop pulling data.
        /// </summary>
        private CommandQue SingleCommandList;
        /// <summary>
        /// This command Queue is used to set the commmands that will be sent later.
        /// </summary>
        private CommandQue UpdateCommandsQueue;

        //Power Regulator Mode GroupBox variables
        private StdTimer PowerSetInputCaptureTimer = new StdTimer();
        /// <summary>
        /// Each setpoint send is deferred 500 ms through its own capture timer, whose elapsed
        /// handler stops the timer and then sends.
        /// </summary>
        private StdTimer CurrentSetInputCaptureTimer = new StdTimer();
        /// <summary>
        /// Optional sign, digits, optional point, digits. Group 1 is the whole number: "125.5mW"
        /// gives 125.5, "-3A" gives -3 and ".5" gives 0.5.
        /// </summary>
        private string ExtractFloatNumberPattern = @"([-+]?[0-9]*\.?[0-9]+)";

        /// <summary>
        /// Input text stays gray until a value inside the limits has been sent, and then turns
        /// black.
        /// </summary>
        private Brush _CurrentSetpointInputTxtColor = Brushes.Gray;
        private Brush _PowerSetpointInputTxtColor = Brushes.Gray;

        //Diode Current Mode GroupBox variables

        private float regulatorCMDSetpoint_Buffer = Ranger_DefaultValues.PowerRegulatorSetpoint;
        /// <summary>
        /// Stays 1 until a CONFIG:PARSET:ACT? reply overwrites it. SET_STORE_DATA sends this
        /// number.
        /// </summary>
        private int actParset = 1;
        /// <summary>
        /// The default 4.5 lies inside the default current maximum of 6 set in the constructor.
        /// </summary>
        private float currentCMDSetpoint_Buffer = 4.5f;

        private string _storeParsetFeedbackText = "";

        #endregion

        #region Properties

        /// <summary>
        /// Bindings listen here. Every setter raises it through RaisePropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Read from the singleton on every access.
        /// </summary>
        public CMD_List Cmdl => SingletonCmdList.GetCmdListInstance();

        //================== Dashboard GroupBox

        /// <summary>
        /// Housing temperature
        /// </summary>
        private String housingtemperature;

        /// <summary>
        /// Power Setpoint
        /// </summary>
        private bool powerRegulatorModeEnable;

        /// <summary>
        /// The setter has no equality check, so every assignment raises a change and the button
        /// binding refreshes even when the value is unchanged.
        /// </summary>
        private bool powerRegulatorModeEnableButtonState;

        private decimal power_Value;

        private string power;

        //================== Setting & Actual Setpoint parameters

        /// <summary>
        /// Power regulator/Setpoint setpoint input. Manually input by user
        /// </summary>
        private float powerRegulatorSetPoint_Value;

        private string powerRegulatorSetPoint_mW;

        /// <summary>
        ///  Power regulator maximum setPoint. The maximum input to power setpoint textnox by user
        /// </summary>
        private float powerRegulatorSetMax_Value;

        private string powerRegulatorSetMax_mW;

        /// <summary>
        ///  Power regulator minium setPoint. The minimum input to power setpoint textnox by user
        /// </summary>
        private float powerRegulatorSetMin_Value;

        private string powerRegulatorSetMin_mW;

        /// <summary>
        /// Psower regulator setpoint. Take the setpoint after user input has been captured and validated
        /// </summary>
        private float regulatorCMDSetpoint;


        //________________//
        /// <summary>
        /// The actual diod current
        /// </summary>
        private float actualDiodeCurrent_Value;
        private string actualDiodeCurrent_A;


        /// <summary>
        /// The minimum diode current allowed, which is input by the user.
        /// </summary>
        private float diodeCurrentSetMin_Value;

        /// <summary>
        /// The maximum diode current allowed, which is input by the user.
        /// </summary>     
        public string diodeCurrentSetMin_A;
        private float diodeCurrentSetMax_Value;

        public string diodeCurrentSetMax_A;

        /// <summary>
        /// The actual Diod current
        /// </summary>
        private float actualCurrentSetpoint_Value;
        private string actualCurrentSetpoint;

        /// <summary>
        /// The diode setpoint after user input has been captured and vaidated
        /// </summary>
        private float currentCMDSetpoint;

        #region Commands

        private ICommand _SendPowerSetPoint_Delayed;

        private ICommand _SendPowerSetPoint;

        private ICommand _SendCurrentSetPoint_Delayed;

        private ICommand _SendCurrentSetPoint;

        private ICommand _ActivateCurrentMode;

        private ICommand _ActivateRegulator;

        private ICommand _SaveConfiguration;


        #endregion

        #endregion

        #region Properties Implemetation

        #region Dashboard prporties 

        public string Housingtemperature
        {
            get
            {
                return housingtemperature;
            }
            set
            {
                if (housingtemperature != value)
                {
                    housingtemperature = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool PowerRegulatorModeEnable
        {
            get
            {
                return powerRegulatorModeEnable;
            }
            set
            {
                if (powerRegulatorModeEnable != value)
                {
                    powerRegulatorModeEnable = value;
                    RaisePropertyChanged();
                }
            }
        }
        public bool PowerRegulatorModeEnableButtonState
        {
            get
            {
                return powerRegulatorModeEnableButtonState;
            }
            set
            {
                powerRegulatorModeEnableButtonState = value;
                RaisePropertyChanged();
            }
        }


        public decimal Power_Value
        {
            get
            {
                return power_Value;
            }
            set
            {
                if (power_Value != value)
                {
                    power_Value = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Raw reading text. Invariant parsing with one decimal away from zero gives "12.35" -&gt;
        /// 12.4 and "12.25" -&gt; 12.3. If parsing fails, the text still updates but Power_Value
        /// keeps its previous number.
        /// </summary>
        public string Power
        {
            get
            {
                return power;
            }
            set
            {
                if (power != value)
                {
                    power = value;

                    if (decimal.TryParse(power, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal powerValue))
                    {
                        // Decimal holds these values exactly, so the midpoint rule applies as
                        // written, with no binary rounding drift.
                        Power_Value = decimal.Round(powerValue, 1, MidpointRounding.AwayFromZero);
                    }

                    RaisePropertyChanged();

                }
            }
        }
        #endregion

        #region PowerREgulator Mode prporties
        public float PowerRegulatorSetPoint_Value
        {
            get
            {
                return powerRegulatorSetPoint_Value;
            }
            set
            {
                if (powerRegulatorSetPoint_Value != value)
                {
                    powerRegulatorSetPoint_Value = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Assigning the text also sets the numeric value, which changes first. Text without a
        /// number yields 0.
        /// </summary>
        public string PowerRegulatorSetPoint_mW
        {
            get
            {
                return powerRegulatorSetPoint_mW;
            }
            set
            {
                if (powerRegulatorSetPoint_mW != value)
                {
                    powerRegulatorSetPoint_mW = value;

                    // ExtractFloatFromString returns 0 when no number is found, so an empty reply
                    // sets the setpoint to 0.
                    PowerRegulatorSetPoint_Value = ExtractFloatFromString(powerRegulatorSetPoint_mW);

                    RaisePropertyChanged();
                }
            }

        }

        public float PowerRegulatorSetMax_Value
        {
            get
            {
                return powerRegulatorSetMax_Value;
            }
            set
            {
                if (powerRegulatorSetMax_Value != value)
                {
                    powerRegulatorSetMax_Value = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The numeric maximum comes from here. The send check and the RegulatorCMDSetpoint clamp
        /// both read it.
        /// </summary>
        public string PowerRegulatorSetMax_mW
        {
            get
            {
                return powerRegulatorSetMax_mW;
            }
            set
            {
                if (powerRegulatorSetMax_mW != value)
                {
                    powerRegulatorSetMax_mW = value;

                    PowerRegulatorSetMax_Value = ExtractFloatFromString(powerRegulatorSetMax_mW);

                    RaisePropertyChanged();
                }
            }
        }

        public float PowerRegulatorSetMin_Value
        {
            get
            {
                return powerRegulatorSetMin_Value;
            }
            set
            {
                if (powerRegulatorSetMin_Value != value)
                {
                    powerRegulatorSetMin_Value = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// PowerRegulatorSetMin_Value stays 0 until this text arrives from a CONFIG:PWREG:POW:MIN?
        /// reply.
        /// </summary>
        public string PowerRegulatorSetMin_mW
        {
            get
            {
                return powerRegulatorSetMin_mW;
            }
            set
            {
                if (powerRegulatorSetMin_mW != value)
                {
                    powerRegulatorSetMin_mW = value;

                    PowerRegulatorSetMin_Value = ExtractFloatFromString(powerRegulatorSetMin_mW);

                    RaisePropertyChanged();
                }
            }
        }

        public Brush CurrentSetpointInputTxtColor
        {
            get { return this._CurrentSetpointInputTxtColor; }
            set
            {
                this._CurrentSetpointInputTxtColor = value;
                RaisePropertyChanged();
            }
        }

        public Brush PowerSetpointInputTxtColor
        {
            get { return this._PowerSetpointInputTxtColor; }
            set
            {
                this._PowerSetpointInputTxtColor = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Command setpoint that is actually sent. Values at or above the maximum are stored as the
        /// maximum: with a maximum of 200, 250 becomes 200. Only the upper limit is applied here;
        /// the lower limit is checked before this setter is called.
        /// </summary>
        public float RegulatorCMDSetpoint
        {
            get
            {
                return regulatorCMDSetpoint;
            }

            set
            {
                if (regulatorCMDSetpoint != value)
                {
                    // The comparison is at or above, so a value equal to the maximum also takes
                    // this branch, with the same result.
                    if (value >= PowerRegulatorSetMax_Value)
                    {
                        regulatorCMDSetpoint = PowerRegulatorSetMax_Value;
                    }
                    else
                    {
                        regulatorCMDSetpoint = value;
                    }

                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The setter has no equality check, so snapping the buffer back to a limit always
        /// refreshes the bound input.
        /// </summary>
        public float RegulatorCMDSetpoint_Buffer
        {
            get { return regulatorCMDSetpoint_Buffer; }

            set
            {
                regulatorCMDSetpoint_Buffer = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Current Mode GroupBox Properties

        public float ActualDiodeCurrent_Value
        {
            get
            {
                return actualDiodeCurrent_Value;
            }
            set
            {
                if (actualDiodeCurrent_Value != value)
                {
                    actualDiodeCurrent_Value = value;
                    RaisePropertyChanged();
                }
            }
        }
        public string ActualDiodeCurrent_A
        {
            get
            {
                return actualDiodeCurrent_A;
            }
            set
            {
                if (actualDiodeCurrent_A != value)
                {
                    actualDiodeCurrent_A = value;

                    // ExtractFloatFromString hands a null reply to Regex.Match, which throws. The
                    // catch turns that into a message box, and the text is still stored.
                    try
                    {
                        ActualDiodeCurrent_Value = (ExtractFloatFromString(actualDiodeCurrent_A));
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message + ex.StackTrace, nameof(ActualDiodeCurrent_A));
                    }


                    RaisePropertyChanged();
                }
            }
        }

        public float DiodeCurrentSetMin_Value
        {
            get
            {
                return diodeCurrentSetMin_Value;
            }
            set
            {
                if (diodeCurrentSetMin_Value != value)
                {
                    diodeCurrentSetMin_Value = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int ActParset
        {
            get
            {
                return actParset;
            }
            set
            {
                if (actParset != value)
                {
                    actParset = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Here the text change is raised before the numeric minimum is updated, so listeners on
        /// the text see the old number.
        /// </summary>
        public string DiodeCurrentSetMin_A
        {
            get
            {
                return diodeCurrentSetMin_A;
            }
            set
            {
                if (diodeCurrentSetMin_A != value)
                {
                    diodeCurrentSetMin_A = value;
                    RaisePropertyChanged();
                    try
                    {
                        DiodeCurrentSetMin_Value = (ExtractFloatFromString(diodeCurrentSetMin_A));
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message + ex.StackTrace, nameof(DiodeCurrentSetMax_A));
                    }
                }
            }
        }

        public float DiodeCurrentSetMax_Value
        {
            get
            {
                return diodeCurrentSetMax_Value;
            }
            set
            {
                if (diodeCurrentSetMax_Value != value)
                {
                    diodeCurrentSetMax_Value = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// The numeric diode current maximum comes from this text. It bounds the send check and the
        /// CurrentCMDSetpoint clamp.
        /// </summary>
        public string DiodeCurrentSetMax_A
        {
            get
            {
                return diodeCurrentSetMax_A;
            }
            set
            {
                if (diodeCurrentSetMax_A != value)
                {
                    diodeCurrentSetMax_A = value;
                    RaisePropertyChanged();
                    try
                    {
                        DiodeCurrentSetMax_Value = (ExtractFloatFromString(diodeCurrentSetMax_A));
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message + ex.StackTrace, nameof(DiodeCurrentSetMax_A));
                    }
                }
            }
        }

        public float ActualCurrentSetpoint_Value
        {
            get
            {
                return actualCurrentSetpoint_Value;
            }
            set
            {
                if (actualCurrentSetpoint_Value != value)
                {
                    actualCurrentSetpoint_Value = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The CutUnit method removes the unit portion (e.g., "C", "A", etc.) from the string response, ensuring that only the numeric value is returned.
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private string CutUnit(string response)
        {
            // Keeps the leading digits and points and cuts at the first other character: "25.3C"
            // gives "25.3". A leading sign or space stops it at once and yields "". A string with
            // no other character is returned whole.
            for (int i = 0; i < response.Length; i++)
            {
                if (!char.IsDigit(response[i]) && response[i] != '.')
                {
                    response = response.Substring(0, i);
                    break;
                }
            }
            return response;
        }
        /// <summary>
        /// The ExtractFloatFromString method uses regex to find a floating-point number (including negative numbers and decimal points) in the string. 
        /// It extracts the number and converts it into a float, returning 0.0f if parsing fails.
        /// </summary>
        /// <param name="StringContainingNumbers"></param>
        /// <returns></returns>
        private float ExtractFloatFromString(string StringContainingNumbers)
        {
            // The pattern is built again on every call from ExtractFloatNumberPattern.
            var pattern = new System.Text.RegularExpressions.Regex(ExtractFloatNumberPattern);
            var matches = pattern.Match(StringContainingNumbers);
            float number;
            // The en-US culture fixes '.' as the decimal point whatever the machine culture is.
            // With no match, Groups[1].Value is empty, TryParse fails and 0 is returned. "1.2.3"
            // matches "1.2".
            float.TryParse(matches.Groups[1].Value, NumberStyles.Float,
                new CultureInfo("en-US"), out number);
            return number;
        }

        public string ActualCurrentSetpoint
        {
            get
            {
                return actualCurrentSetpoint;
            }
            set
            {
                if (actualCurrentSetpoint != value)
                {
                    actualCurrentSetpoint = value;
                    RaisePropertyChanged();

                    try
                    {
                        ActualCurrentSetpoint_Value = (ExtractFloatFromString(actualCurrentSetpoint));
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message + ex.StackTrace, nameof(ActualCurrentSetpoint));
                    }
                }
            }
        }

        public float CurrentCMDSetpoint_Buffer
        {
            get { return currentCMDSetpoint_Buffer; }
            set
            {
                currentCMDSetpoint_Buffer = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The setter has no equality check. Like the power setpoint, only the upper limit is
        /// clamped: with a maximum of 6, 7.2 is stored as 6.
        /// </summary>
        public float CurrentCMDSetpoint
        {
            get { return currentCMDSetpoint; }
            set
            {
                if (value >= DiodeCurrentSetMax_Value)
                {
                    currentCMDSetpoint = DiodeCurrentSetMax_Value;
                }
                else
                {
                    currentCMDSetpoint = value;
                }

                RaisePropertyChanged();
            }
        }

        #endregion

        public string StoreParsetFeedbackText
        {
            get { return this._storeParsetFeedbackText; }
            set
            {
                this._storeParsetFeedbackText = value;
                RaisePropertyChanged();
            }
        }

        #region Functions

        private void ClearAllFeedback()
        {
            StoreParsetFeedbackText = "";
        }

        #endregion

        #region Events

        private void ClearFeedbackTimer_Tick(object sender, EventArgs e)
        {
            // Stopped on the first tick, so the timer acts as a one-shot until the next "Ok"
            // starts it again.
            _clearFeedbackTimer.Stop();
            ClearAllFeedback();
        }

        /// <summary>
        /// This Method will Configure Timer for Messages in the dashboard In the UI
        /// </summary>
        public void ConfigureClearFeedbackTimer()
        {
            // Needs Application.Current to exist, so the view model must be built inside a running
            // WPF application. Background priority lets pending UI work run before the clear.
            _clearFeedbackTimer = new DispatcherTimer(DispatcherPriority.Background, System.Windows.Application.Current.Dispatcher);
            _clearFeedbackTimer.Interval = TimeSpan.FromMilliseconds(2500);
            _clearFeedbackTimer.Tick += ClearFeedbackTimer_Tick;

        }

        //================= Commands =================
        #region Commands Get and Set

        //================ Power Regutator Mode commands
        public ICommand SendPowerSetPoint_Delayed { get => _SendPowerSetPoint_Delayed; set => _SendPowerSetPoint_Delayed = value; }

        public ICommand SendPowerSetPoint { get => _SendPowerSetPoint; set => _SendPowerSetPoint = value; }

        //================ Diode Current Mode Comands
        public ICommand SendCurrentSetPoint_Delayed { get => _SendCurrentSetPoint_Delayed; set => _SendCurrentSetPoint_Delayed = value; }
        public ICommand SendCurrentSetPoint { get => _SendCurrentSetPoint; set => _SendCurrentSetPoint = value; }
        public ICommand ActivateCurrentMode { get => _ActivateCurrentMode; set => _ActivateCurrentMode = value; }

        //================ Acivation Commands
        public ICommand ActivateRegulatorMode { get => _ActivateRegulator; set => _ActivateRegulator = value; }

        public ICommand SaveConfiguration { get => _SaveConfiguration; set => _SaveConfiguration = value; }

        #endregion

        //================== Throttled Commands
        #region Throttled Commands

        public ICommand ActivateRegulatorThrottledCommand { get; }
        public ICommand ActivateCurrentModeThrottledCommand { get; }

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// The PropertyChanged method is called when the property has been changed
        /// It Uses the INotify Changed interface to detect changes and activate an event accuringly
        /// The event will change auto updeate the binding properties
        /// </summary>
        /// <param name="propertyname"></param>
        private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
        {
            // An empty name raises nothing. CallerMemberName fills the name in when the method is
            // called from a property setter.
            if (!string.IsNullOrEmpty(propertyname))
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        #region Commands Methods
        /// <summary>
        /// First step of storing: ask for the active parameter set. Its CONFIG:PARSET:ACT? reply
        /// calls SendSaveActualConfiguration.
        /// </summary>
        private void SendGetActualParsetAndSaveConfig(object obj) //get last parset "Storage"
        {
            SingleCommandList.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_ACT_USER_PARSET));

            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            // Cleared right after publishing, so the next Add starts from an empty list.
            SingleCommandList.ClearAll();
        }
        private void SendSaveActualConfiguration()
        {
            // The status query carries this tag. UpdateDashboardCMD shows "Ok" only for a
            // STAT:COND:CMD? reply of 0 that carries StoreParset.
            SingleCommandList.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, FeedbackReferenz.StoreParset, Cmdl.GetCmd(eCMD.GET_SERIAL_COMMAND_STATUS));
            // Stores the parameter set named by ActParset, as read in the first step.
            SingleCommandList.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.SetCmdPar(eCMD.SET_STORE_DATA, ActParset.ToString(), ""));

            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Sends the CMD that allows the user to switch on power regulator mode.
        /// </summary>
        private async Task SendActivateRegulatorMode()
        {
            // Runs on the thread pool, so SingleCommandList is filled, published and cleared off
            // the UI thread. The mode is read before it is written.
            await Task.Run(() =>
            {
                SingleCommandList.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_LASER_OPERATION_MODE)); //Low Level command, not in GUI command Que
                // 1 switches power regulation on. SetPowerModeState treats any nonzero MODE:PWREG?
                // reply as regulation on.
                SingleCommandList.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.SetCmdPar(eCMD.SET_LASER_OPERATION_MODE, Convert.ToString(1), "")); //Low Level command, not in GUI command Que

                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE); //Send Que to backend, execute the command queue
                SingleCommandList.ClearAll();

            });
        }
        /// <summary>
        /// Sends the CMD that allows the user to switch back to current mode.
        /// </summary>
        private async Task SendActivateCurrentMode()
        {
            await Task.Run(() =>
            {
                SingleCommandList.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_LASER_OPERATION_MODE)); //Low Level command, not in GUI command Que
                // 0 switches back to current mode.
                SingleCommandList.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.SetCmdPar(eCMD.SET_LASER_OPERATION_MODE, Convert.ToString(0), "")); //Low Level command, not in GUI command Que

                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE); //Send Que to backend, execute the command queue
                SingleCommandList.ClearAll();

            });
        }


        /// <summary>
        /// Start the Input Capture for the Power Set Point
        /// </summary>
        /// <param name="obj"></param>
        private void SendNewPowerSetPoint_Delayed(object obj)
        {
            PowerSetInputCaptureTimer.Start(500);
        }

        /// <summary>
        /// Executes command to send the This command sets the Power Regulator Setpoint Value in Milli Watt (mW).
        /// It can only be used if the Printhead is connected, otherwise it will fail.
        /// The value of RegulatorCMDSetpoint_Buffer is checked against minimum and maximum power limits before sending.
        /// </summary>
        /// <param name="obj"></param>
        private void SendNewPowerSetPoint(object obj)
        {
            // Limits are inclusive. Out of range, nothing is sent and the buffer snaps to the
            // nearer limit: with min 10 and max 200, a buffer of 250 becomes 200, and the user has
            // to send again.
            if (RegulatorCMDSetpoint_Buffer >= PowerRegulatorSetMin_Value && RegulatorCMDSetpoint_Buffer <= PowerRegulatorSetMax_Value)
            {
                PowerSetpointInputTxtColor = Brushes.Black;
                RegulatorCMDSetpoint = RegulatorCMDSetpoint_Buffer;

                // Invariant culture always writes '.' as the decimal point, so 125.5 goes out as
                // "125.5". The GET queued next reads the setpoint back so the display follows the
                // device.
                SingleCommandList.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.SetCmdPar(eCMD.SET_PWREG_POWER, Convert.ToString(RegulatorCMDSetpoint, CultureInfo.InvariantCulture), "")); //Low Level command, not in GUI command Que
                SingleCommandList.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_PWREG_SET_POWER)); //Low Level command, not in GUI command Que

                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE); //Send Que to backend, execute the command queue
                SingleCommandList.ClearAll();
            }
            else if (RegulatorCMDSetpoint_Buffer < PowerRegulatorSetMin_Value)
            {
                RegulatorCMDSetpoint_Buffer = PowerRegulatorSetMin_Value;
            }
            else
            {
                RegulatorCMDSetpoint_Buffer = PowerRegulatorSetMax_Value;
            }
        }

        /// <summary>
        /// Once the delay between user input is performed, we stop the Get and Set input captued timers
        /// and raise an event to send the new power setpoint input by user tp the sytsem
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void SendCompletedInputPowerSetPoint(object source, ElapsedEventArgs e)
        {
            PowerSetInputCaptureTimer.Stop();
            // Runs in the capture timer's elapsed handler after the timer has been stopped, so
            // each capture sends once.
            SendNewPowerSetPoint(e);

        }

        /// <summary>
        /// Start the Input Capture for the Current Set Point
        /// </summary>
        /// <param name="obj"></param>
        private void SendNewCurrentSetPoint_Delayed(object obj)
        {
            CurrentSetInputCaptureTimer.Start(500);
        }

        /// <summary>
        /// Executes command to send the new Current Setpoint Value. 
        /// It can onlt be used if the Printhead is connected, otherwise it will fail.
        /// </summary>
        /// <param name="obj"></param>
        private void SendNewCurrentSetPoint(object obj)
        {
            // Same inclusive range rule as the power setpoint. Out-of-range buffers snap to the
            // nearer limit and nothing is sent.
            if (CurrentCMDSetpoint_Buffer >= DiodeCurrentSetMin_Value && CurrentCMDSetpoint_Buffer <= DiodeCurrentSetMax_Value)
            {
                CurrentSetpointInputTxtColor = Brushes.Black;
                CurrentCMDSetpoint = CurrentCMDSetpoint_Buffer;

                // en-GB also uses '.', so 4.5 goes out as "4.5". The read-back that follows
                // refreshes the displayed commanded current.
                SingleCommandList.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.SetCmdPar(eCMD.SET_DIODE1_CURRENT_AMPS, CurrentCMDSetpoint.ToString(CultureInfo.CreateSpecificCulture("en-GB")), "")); //Low Level command, not in GUI command Que
                SingleCommandList.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_DIODE1_CURRENT)); //Low Level command, not in GUI command Que

                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE); //Send Que to backend, execute the command queue
                SingleCommandList.ClearAll();
            }
            else if (CurrentCMDSetpoint_Buffer < DiodeCurrentSetMin_Value)
            {
                CurrentCMDSetpoint_Buffer = DiodeCurrentSetMin_Value;
            }
            else
            {
                CurrentCMDSetpoint_Buffer = DiodeCurrentSetMax_Value;
            }

        }

        /// <summary>
        /// Once the delay between user input is performed, we stop the Get and Set input captued timers
        /// and raise an event to send the new diod setpoint to the sytsem
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void SendCompletedInputCurrentSetPoint(object source, ElapsedEventArgs e)
        {
            //Stop the timer
            CurrentSetInputCaptureTimer.Stop();
            SendNewCurrentSetPoint(e);
        }

        #endregion

        /// <summary>
        /// Order matters here. The queues must exist before FillCommandQueue, and the mediator and
        /// both publishers must exist before PublishCommandQueues sends anything.
        /// </summary>
        public Ranger_DashboardViewModel()
        {
            //Execute Clear Feedback Timer for Message To be displayed if window is in the region of view
            ConfigureClearFeedbackTimer();

            //Power Regulator Mode Timers
            PowerSetInputCaptureTimer.setElapsedEvent(SendCompletedInputPowerSetPoint);

            //Diod Current Mode Timers
            CurrentSetInputCaptureTimer.setElapsedEvent(SendCompletedInputCurrentSetPoint);

            //==================  Default values for the power setpoint
            PowerRegulatorSetPoint_Value = Ranger_DefaultValues.PowerRegulatorSetpoint;

            // Defaults that apply until device replies arrive. Both minimums stay 0 until their
            // replies overwrite them.
            PowerRegulatorSetMax_Value = Ranger_DefaultValues.PowerRegulatorMaxValue;

            //================== Default Max value for Current Setpoint
            DiodeCurrentSetMax_Value = Ranger_DefaultValues.DiodeMaxCurrent;

            DashboardCommandQue = new CommandQue();

            SingleCommandList = new CommandQue();

            FillCommandQueue();

            _mediator = SingeltonMediator.GetMediator();

            subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.DASHBOARD_VM);

            MultiCommandPublisher = new Subscriber3(_mediator);

            SingleCommandPublisher = new Subscriber3(_mediator);

            // Hooked before the first publish, so replies to the initial queues reach
            // UpdateDashboardCMD.
            subscriber2.CMD_Response += UpdateDashboardCMD;

            //==================   Save         
            SaveConfiguration = new RelayCommand(SendGetActualParsetAndSaveConfig);
            //================== Power Regulator Mode Commands   
            SendPowerSetPoint = new RelayCommand(SendNewPowerSetPoint);

            SendPowerSetPoint_Delayed = new RelayCommand(SendNewPowerSetPoint_Delayed);

            //================== Current Mode Commands
            SendCurrentSetPoint = new RelayCommand(SendNewCurrentSetPoint);

            SendCurrentSetPoint_Delayed = new RelayCommand(SendNewCurrentSetPoint_Delayed);

            //================== Throted Activation Commands
            ActivateRegulatorThrottledCommand = new ThrottledCommand(SendActivateRegulatorMode, TimeSpan.FromMilliseconds(500), null);
            ActivateCurrentModeThrottledCommand = new ThrottledCommand(SendActivateCurrentMode, TimeSpan.FromMilliseconds(500), null);

            PublishCommandQueues();
        }

        /// <summary>
        /// The one-shot mode read goes first, which also captures UpdateCommandsQueue. The polled
        /// queue is filled and published after it.
        /// </summary>
        public void PublishCommandQueues()
        {
            PublishCommandQueueOnce();
            FillCommandQueue();
            PublishCommandQueue();
        }

        /// <summary>
        /// The deep copy is taken before publish and clear, because ClearAll empties the list. The
        /// copy keeps the entries that terminal commands are matched against in
        /// OnTerminalSuccededCommandReceived.
        /// </summary>
        private void PublishCommandQueueOnce()
        {
            SingleCommandList.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_LASER_OPERATION_MODE)); //Low Level command, not in GUI command Que
            UpdateCommandsQueue = SingleCommandList.DeepCopy();

            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Empties DashboardCommandQue first, so every call leaves the whole list in it once.
        /// </summary>
        private void FillCommandQueue()
        {
            DashboardCommandQue.ClearAll();
            DashboardCommandQue.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_FAN_TEMP_SETPOINT));
            DashboardCommandQue.Add(ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_DIODE1_CURRENT));


            // These entries carry both the StartUp and the Ranger filters. The two above carry
            // only Ranger.
            DashboardCommandQue.Add(ShowOn.StartUp | ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_TEMP_BASR_OR_HOUSING));
            DashboardCommandQue.Add(ShowOn.StartUp | ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_PWREG_SET_POWER));
            DashboardCommandQue.Add(ShowOn.StartUp | ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_PWREG_MIN_POWER));
            DashboardCommandQue.Add(ShowOn.StartUp | ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_PWREG_MAX_POWER));
            DashboardCommandQue.Add(ShowOn.StartUp | ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_ACTUAL_POWER));
            DashboardCommandQue.Add(ShowOn.StartUp | ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_ADJUSTED_DIODE1_CURRENT_LIMIT));
            DashboardCommandQue.Add(ShowOn.StartUp | ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_DIODE1_CURRENT));
            DashboardCommandQue.Add(ShowOn.StartUp | ShowOn.Ranger, CmdSourceViewModel.DASHBOARD_VM, null, Cmdl.GetCmd(eCMD.GET_USER_MIN_CURRENT));

        }

        private void PublishCommandQueue()
        {
            MultiCommandPublisher.PublishCommandQue(DashboardCommandQue, Topic.COMMANDS_ACTUALVIEWMODEL);
        }

        /// <summary>
        /// Sets the Laster State
        /// </summary>
        /// <param name="state"></param>
        private void SetPowerModeState(string state)
        {
            // A reply that cannot be parsed leaves 0, so regulation reads as off. "1" and "2" both
            // read as on.
            uint.TryParse(state, out var result);
            PowerRegulatorModeEnable = Convert.ToBoolean(result);
            // The button state mirrors the mode flag. Its setter raises a change even when the
            // value is the same.
            PowerRegulatorModeEnableButtonState = PowerRegulatorModeEnable;
        }

        /// <summary>
        /// Refreshes the dashboard after a terminal command succeeds. Only the first token counts:
        /// "DIOD1:CURR 4.5" is matched as "DIOD1:CURR".
        /// </summary>
        public void OnTerminalSuccededCommandReceived(object sender, SendedCommand e)
        {
            if (e == null || string.IsNullOrWhiteSpace(e.SCommand))
                return;

            string sendedCommand = e.SCommand.Trim();

            int splitIndex = sendedCommand.IndexOf(' ');
            string sendedCommandFromTerminal = splitIndex >= 0 ? sendedCommand.Substring(0, splitIndex) : sendedCommand;

            // Loading a parameter set changes the operating mode, so the mode read is sent again.
            // That call also renews UpdateCommandsQueue.
            if (string.Equals(sendedCommandFromTerminal, "CONFIG:PARSET:LOAD", StringComparison.OrdinalIgnoreCase))
            {
                PublishCommandQueueOnce();
                return;
            }

            // Prefix match, ignoring case: "MODE:PWREG" matches the stored "MODE:PWREG?". Only the
            // first matching entry is used.
            CmdTable queueCommand = UpdateCommandsQueue.CMD_List.FirstOrDefault(cmd =>
                cmd.CmdU.StartsWith(sendedCommandFromTerminal, StringComparison.OrdinalIgnoreCase));

            if (queueCommand != null)
            {
                // Sends the stored query again with its own filter and type, so the reply updates
                // the dashboard value that the terminal changed.
                SingleCommandList.Add(queueCommand.Filter, queueCommand.Type, null, queueCommand.CmdU);
                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
            }
        }

        /// <summary>
        /// Dispatches on the exact request string, and unmatched requests are ignored. Setters run
        /// on whatever thread raises the event; only the store feedback is moved to the UI thread
        /// explicitly.
        /// </summary>
        private void UpdateDashboardCMD(object sender, ResponseDetails e)
        {
            switch (e.RequestCMD)
            {
                //================= Dasboard GroupBox
                case "READ:HEAD:BAS:TEMP?":
                    // Only the leading number is kept, so the displayed temperature carries no
                    // unit.
                    Housingtemperature = CutUnit(e.ResponseCMD);
                    break;

                case "MODE:PWREG?":
                    SetPowerModeState(e.ResponseCMD);
                    break;

                case "CONFIG:PWREG:POW?":
                    PowerRegulatorSetPoint_mW = e.ResponseCMD;
                    break;

                case "CONFIG:PWREG:POW:MIN?":
                    PowerRegulatorSetMin_mW = e.ResponseCMD;
                    break;

                case "CONFIG:PWREG:POW:MAX?":
                    PowerRegulatorSetMax_mW = e.ResponseCMD;
                    break;

                case "READ:POW?":
                    // The unit is cut before the Power setter parses the text and rounds it.
                    Power = CutUnit(e.ResponseCMD);
                    break;
                case "DIOD1:MAXC?":
                    DiodeCurrentSetMax_A = e.ResponseCMD;
                    break;

                case "DIOD1:CURR?":
                    ActualCurrentSetpoint = e.ResponseCMD;
                    break;

                case "DIOD1:USER:CURR:MIN?":
                    DiodeCurrentSetMin_A = e.ResponseCMD;
                    break;


                case "CONFIG:PARSET:ACT?":
                    // Second step of storing: once the active set number is known, the store and
                    // status commands go out.
                    ActParset = int.Parse(e.ResponseCMD);
                    SendSaveActualConfiguration();
                    break;

                case "STAT:COND:CMD?":
                    // A status of 0 means the store command succeeded. Any other reply, or one
                    // that is not a number, shows nothing.
                    if (uint.TryParse(e.ResponseCMD, out var result) && result == 0)
                    {
                        var s = e.DestinationObject;
                        if (s is FeedbackReferenz && (FeedbackReferenz)s == FeedbackReferenz.StoreParset)
                        {
                            // The feedback text and the timer start are moved onto the UI thread,
                            // where the DispatcherTimer ticks.
                            DispatcherHelper.ExecuteOnUIThread(() =>
                            {
                                StoreParsetFeedbackText = "Ok";
                                _clearFeedbackTimer.Start();
                            });
                        }
                    }
                    break;
            }
        }
        #region IDisposable functions
        /// <summary>
        /// Timers are stopped before disposal, and the handlers are removed so the subscriber and
        /// the timer no longer call into this instance.
        /// </summary>
        public void Dispose()
        {
            PowerSetInputCaptureTimer.Stop();
            PowerSetInputCaptureTimer.Dispose();

            CurrentSetInputCaptureTimer.Stop();
            CurrentSetInputCaptureTimer.Dispose();

            MultiCommandPublisher = null;
            SingleCommandPublisher = null;
            subscriber2.CMD_Response -= UpdateDashboardCMD;
            subscriber2 = null;

            if (_clearFeedbackTimer != null)
            {
                _clearFeedbackTimer.Stop();
                _clearFeedbackTimer.Tick -= ClearFeedbackTimer_Tick;
                _clearFeedbackTimer = null;
            }
        }
        #endregion
    }
}
