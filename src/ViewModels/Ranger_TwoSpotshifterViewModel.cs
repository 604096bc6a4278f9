/*
 * Presents and drives a two-spot shifter procedure. Device replies arrive through subscriber2 into
 * UpdateTwoSpotShifterCMDs, which parses each reply into a bound property. Setters of the flags
 * that matter raise StateChanged, and SwitchState then moves the private shifterState through its
 * sequence, updating the status text and the progress bar. ShifterProgressTimer adds to the bar
 * while shifting runs. Outgoing requests are batched in the shared SingleCommandList, published on
 * Topic.SINGLE_COMMAND_QUE and cleared, all under a lock on that list.
 */
namespace TellaRio.ViewModels
{
    using TellaRio.Mediator;
    using TellaRio.Source;
    using TellaRio.Commands;
    using TellaRio.Mediator.Subscriber;
    using TellaRio.Mediator.Mediator;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Timers;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Data;
    using System.Threading.Tasks;

    public class Ranger_TwoSpotshifterViewModel : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by the setters of FactoryMode, ShiftMode, ShifterShifted, MinHoursReached and
        /// ShiftProcedureActive, and once by the constructor; SwitchState is the subscriber added
        /// in the constructor.
        /// </summary>
        public event EventHandler StateChanged;
        private void OnStateChanged()
        {
            if (StateChanged != null)
            {
                StateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised only by ExecOpenDialog, and only while the shifter is neither shifted nor in an
        /// active shift procedure.
        /// </summary>
        public event EventHandler OpenDialog;

        /// <summary>
        /// This event hides the PropertyChanged inherited from ViewModelBase; every setter in this
        /// class notifies through this one via RaisePropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Calls with a null or empty name are dropped, so this never sends the empty-name "all
        /// properties changed" notification.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
        {
            if (!String.IsNullOrEmpty(propertyname))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        #region Properties

        public CMD_List Cmdl { get { return SingletonCmdList.GetCmdListInstance(); } }

        private IMediator _mediator { get; set; }
        private Subscriber2 subscriber2;
        private Subscriber3 MultiCommandPublisher;
        private Subscriber3 SingleCommandPublisher;
        private CommandQue ShifterCommandQue;
        private CommandQue SingleCommandList;

        public enum ShifterState
            : ushort
        {
            DEFAULT = 0,
            SHIFTER_MODE_ACTIVE  = 1,
            SHIFTING_STARTED  = 2,
            CRYSTAL_IS_SHIFTED  = 3,
            COOLDOWN = 4,
            SHIFTER_IS_SHIFTED = 5
        }

        /// <summary>
        /// Changed only inside SwitchState and not exposed; the view sees the state only through
        /// ShifterStateViewInfo and ShifterStatusBarValue.
        /// </summary>
        private ShifterState shifterState = ShifterState.DEFAULT;
            
        private bool factoryMode = false;
        /// <summary>
        /// Notifies and raises StateChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool FactoryMode
        {
            get { return factoryMode; }
            set
            {
                factoryMode = value;
                RaisePropertyChanged();
                OnStateChanged();
            }
            
        }

        private bool shiftModeButtonState = false;
        public bool ShiftModeButtonState
        {
            get { return shiftModeButtonState; }
            set
            {
                shiftModeButtonState = value;
                RaisePropertyChanged();
            }

        }

        private bool shiftMode = false;
        public bool ShiftMode
        {
            get { return shiftMode; }
            set
            {
                // The equality check means a repeated identical reply does not rerun SwitchState.
                if (shiftMode != value)
                {
                    shiftMode = value;                    
                    RaisePropertyChanged();
                    OnStateChanged();
                }
            }
        }

        private bool shifterShifted = false;
        public bool ShifterShifted
        {
            get { return shifterShifted; }
            set
            {
                if (shifterShifted != value)
                {
                    shifterShifted = value;
                    // Mirrors the shifted flag onto the two SpotStats rows: true marks the 2nd
                    // spot active, false the 1st. Both rows must already exist, which
                    // InitObservableCollectionDataTable ensures.
                    if (value == true)
                    {
                        this.SpotStats[0].SpotState = false;
                        this.SpotStats[1].SpotState = true;
                    }
                    else
                    {
                        this.SpotStats[0].SpotState = true;
                        this.SpotStats[1].SpotState = false;
                    }

                    RaisePropertyChanged();
                    OnStateChanged();
                }
            }
        }

    /// <summary>
    /// One row of the spot table (name, active flag, hours, minimum hours); notifies through its
    /// own PropertyChanged event, like the outer class.
    /// </summary>
    public class SpotStat :ViewModelBase,  INotifyPropertyChanged
        {
            #region Properties

            private bool spotState;
            private string spothours;
            private string minSpothours;

        /// <summary>
        /// Plain auto-property without notification; it is set once when the row is created.
        /// </summary>
        public string Spot { get; set; }

            public bool SpotState
            {
                get { return spotState; }
                set
                {
                    if (spotState != value)
                    {
                        spotState = value;
                        RaisePropertyChanged();
                    }
                }
            }

            public string Spothours
            {
                get { return spothours; }
                set
                {
                    if (spothours != value)
                    {
                        spothours = value;
                        RaisePropertyChanged();
                    }

                }
            }

            public string MinSpothours
            {
                get { return minSpothours; }
                set
                {
                    if(minSpothours!=value)
                    {
                        minSpothours = value;
                        RaisePropertyChanged();
                    }

                }
            }
            #endregion

            public event PropertyChangedEventHandler PropertyChanged;
            private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
            {
                if (!String.IsNullOrEmpty(propertyname))
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
                }
            }
        }

        /// <summary>
        /// Status text shown to the user; SwitchState is the only code that writes it.
        /// </summary>
        private string shifterStateViewInfo;
        public string ShifterStateViewInfo
        {
            get { return shifterStateViewInfo; }
            set
            {
                if (shifterStateViewInfo != value)
                {
                    shifterStateViewInfo = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool minHoursReached = false;
        /// <summary>
        /// Only FirstSpotHrsValue sets this, and only to true; nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool MinHoursReached
        {
            get { return minHoursReached; }
            set
            {
                if (minHoursReached != value)
                {
                    minHoursReached = value;
                    RaisePropertyChanged();
                    OnStateChanged();
                }
            }
        }

        /// <summary>
        /// Each elapsed tick calls ShifterProgressTimerElapsed; SwitchState starts it on entering
        /// SHIFTING_STARTED and stops it on abort or completion.
        /// </summary>
        public StdTimer ShifterProgressTimer = new StdTimer();

        private float spotHrsMinValue;
        public float SpotHrsMinValue
        {
            get { return spotHrsMinValue; }
            set
            {
                if(SpotHrsMinValue!=value)
                {
                    spotHrsMinValue = value;
                    RaisePropertyChanged();
                }
            }
        }

        private float firstSpotHrsValue;
        public float FirstSpotHrsValue
        {
            get { return firstSpotHrsValue; }
            set
            {
                firstSpotHrsValue = value;
                RaisePropertyChanged();
                // Checked only when the first-spot hours change, so a new minimum takes effect at
                // the next first-spot reply. Example: first "1234Hrs" gives 1234 and minimum
                // "1000" gives 1000; 1234 > 1000, so MinHoursReached becomes true. A value of 0 in
                // either, such as a failed parse, never sets it.
                if(FirstSpotHrsValue!=0&&
                    SpotHrsMinValue!=0&&
                    FirstSpotHrsValue>SpotHrsMinValue)
                {
                    MinHoursReached = true;
                }

            }
        }

        /// <summary>
        /// Strips the exact, case-sensitive text "Hrs" and parses the rest as a float, so "1234Hrs"
        /// gives 1234. Any text that does not parse gives 0.
        /// </summary>
        private float ReplaceHrsAndConvertToFloat(string ValAsStringToCut)
        {
            float result = 0.0F;
            if(float.TryParse( ValAsStringToCut.Replace("Hrs", ""), out result))
            {

            }
            else
            {
                result = 0.0F;
            }

            return result;
        }

        /// <summary>
        /// Lock shared with WPF through EnableCollectionSynchronization, so SpotStats can be
        /// changed off the UI thread while bound.
        /// </summary>
        private object _SpotStatsLock = new object();
        public ObservableCollection<SpotStat> SpotStats { get; set; } =new ObservableCollection<SpotStat>();
        
        private SpotStat spotStat;


        private string spotHrsMin;
        public string SpotHrsMin
        {
            get { return spotHrsMin; }
            set
            {
                if (spotHrsMin != value)
                {
                    spotHrsMin = value;
                    RaisePropertyChanged();
                    // The raw reply goes to row 0 unchanged, while the parsed number is kept for
                    // the comparison in FirstSpotHrsValue.
                    this.SpotStats[0].MinSpothours = spotHrsMin;
                    this.SpotHrsMinValue = ReplaceHrsAndConvertToFloat(spotHrsMin);
                }
            }
        }

        private string firstSpotHrs;
        public string FirstSpotHrs
        {
            get { return firstSpotHrs; }
            set
            {
                // With no equality check, every first-spot reply updates the row and re-parses the
                // value, which repeats the minimum-hours test.
                firstSpotHrs = value;
                RaisePropertyChanged();
                this.SpotStats[0].Spothours = firstSpotHrs;
                FirstSpotHrsValue = ReplaceHrsAndConvertToFloat(firstSpotHrs);
            }
        }

        private string secondSpotHrs;
        public string SecondSpotHrs
        {
            get { return secondSpotHrs; }
            set
            {
                // Unlike the first spot, these hours are only displayed and never parsed or
                // compared.
                if (secondSpotHrs != value)
                {
                         secondSpotHrs = value;
                         this.SpotStats[1].Spothours = value;
                        RaisePropertyChanged();
                }
            }
        }
       

        private bool shiftProcedureActive = false;
        public bool ShiftProcedureActive
        {
            get { return shiftProcedureActive; }
            set
            {
                if (shiftProcedureActive != value)
                {
                    shiftProcedureActive = value;
                    RaisePropertyChanged();
                    OnStateChanged();
                }
            }

        }

        private int shifterStatusBarValue = 0;
        public int ShifterStatusBarValue
        {
            get { return shifterStatusBarValue; }
            set
            {
                if (shifterStatusBarValue != value)
                {
                    shifterStatusBarValue = value;
                    RaisePropertyChanged();                    
                }
            }
        }


        public SystemStatus SystemStatus { get { return SingletonSystemStatus.GetSystemStatusInstance(); } }

        private string tHG_Temperatur;

        public string THG_Temperatur
        {
            get { return tHG_Temperatur; }
            set
            {
                // Only strings containing "degC" are accepted; any other reply leaves the previous
                // temperature in place.
                if (tHG_Temperatur != value && value.Contains("degC"))
                {
                    tHG_Temperatur = value;
                    RaisePropertyChanged();
                                      
                }
            }
        }


        #endregion

        #region ICommands
        private ICommand _StartShiftProcedure;
        public ICommand StartShiftProcedure
        {
            get { return _StartShiftProcedure; }
            set { _StartShiftProcedure = value; }
        }

        private ICommand _ActivateShifterMode;
        public ICommand EnableShifterMode
        {
            get { return _ActivateShifterMode; }
            set { _ActivateShifterMode = value; }
        }

        /// <summary>
        /// Wraps SendEnableShifterMode in a ThrottledCommand with a 500 ms span;
        /// DisablehifterModeThrottledCommand does the same for SendDisableShifterMode.
        /// </summary>
        public ICommand EnableShifterModeThrottledCommand { get; }

        private ICommand _DisableShifterMode;
        public ICommand DisableShifterMode
        {
            get { return _DisableShifterMode; }
            set { _DisableShifterMode = value; }
        }

        public ICommand DisablehifterModeThrottledCommand { get; }

        private ICommand _OpenDialogCommand;
        public ICommand OpenDialogCommand
        {
            get { return _OpenDialogCommand; }
            set { _OpenDialogCommand = value; }
        }

        #endregion



        /// <summary>
        /// The checks run in order within one call, so a single change can advance several states.
        /// Example: in DEFAULT with ShiftMode and ShiftProcedureActive both true, it goes to
        /// SHIFTER_MODE_ACTIVE and then straight on to SHIFTING_STARTED, starting the timer.
        /// </summary>
        private void SwitchState(object sender, EventArgs e)
        {
            // A shifted state is left as soon as the device reports not shifted; the DEFAULT block
            // below then re-evaluates in the same call.
            if( (shifterState == ShifterState.SHIFTER_IS_SHIFTED) &&
                (this.ShifterShifted == false))
            {
                shifterState = ShifterState.DEFAULT;
            }


            if (shifterState==ShifterState.DEFAULT)
            {
                // This text stays only when none of the branches below match, for example when
                // shift mode is off and the minimum hours are reached.
                ShifterStateViewInfo = "To start shifting procedure unlock the shifter mode";

                if (ShifterShifted)
                {
                    shifterState = ShifterState.SHIFTER_IS_SHIFTED;
                    ShifterStateViewInfo = "Shifter is already shifted";

                }

                else if (ShiftMode)
                {
                    shifterState = ShifterState.SHIFTER_MODE_ACTIVE;
                    ShifterStateViewInfo = "Shifter Mode is activated. Press \"Shift\" to continue. Shifting takes 10-15 minutes!";
                }
                else if(!MinHoursReached)
                {
                    ShifterStateViewInfo = "Minimal shifter spot hours not reached! The minimal spot hours are: " + SpotHrsMin;
                }
            }

            // Shift mode is active: a running procedure starts the shift; turning the mode off
            // returns to DEFAULT with empty text.
            if (shifterState == ShifterState.SHIFTER_MODE_ACTIVE)
            {
                if (ShiftProcedureActive)
                {
                    shifterState = ShifterState.SHIFTING_STARTED;
                    ShifterStateViewInfo = "Crystal is shifting";
                    ShifterProgressTimer.Start(10000);
                }
                else if (ShiftMode == false)
                {
                    shifterState = ShifterState.DEFAULT;
                    ShifterStateViewInfo = "";
                }
            }


            if (shifterState == ShifterState.SHIFTING_STARTED)
            {
                // Losing the procedure flag before the shifter reports shifted counts as an abort,
                // and this is the only place the bar is reset to 0.
                if(ShiftProcedureActive==false)
                {
                    shifterState = ShifterState.DEFAULT;
                    this.ShifterProgressTimer.Stop();
                    ShifterStateViewInfo = "shifting is aborted";
                    ShifterStatusBarValue = 0;
                }

                // Shifted while the procedure is still running means cooldown; the bar jumps to at
                // least 50.
                if(this.ShifterShifted && this.ShiftProcedureActive)
                {
                    shifterState = ShifterState.COOLDOWN;
                    SetShifterStatusBarValue(50);
                    ShifterStateViewInfo = "Crystal is cooling down";
  
                }
            }

            // Shifting is complete only when the shifter reports shifted and the procedure flag
            // has cleared, which sets the bar to 100.
            if((shifterState==ShifterState.COOLDOWN)&&
               (this.ShifterShifted)&&
               (this.ShiftProcedureActive==false))
            {
                shifterState = ShifterState.SHIFTER_IS_SHIFTED;
                SetShifterStatusBarValue(100);
                this.ShifterProgressTimer.Stop();
                ShifterStateViewInfo = "Crystal is succesfull shifted";
            }   
         }

        /// <summary>
        /// Applies the sum only if it is larger than the current value, so zero or negative steps
        /// are ignored. Example: 48 + 2 gives 50.
        /// </summary>
        public void AddShifterStatusBarValue(int value)
        {
            int tmpValue = this.ShifterStatusBarValue + value;
            if (tmpValue>this.ShifterStatusBarValue)
            {
                this.ShifterStatusBarValue = tmpValue;
            }
        }

        /// <summary>
        /// Only ever raises the bar: at 70, a call with 50 leaves it at 70.
        /// </summary>
        public void SetShifterStatusBarValue(int value)
        {
            if(this.ShifterStatusBarValue<value)
            {
                this.ShifterStatusBarValue = value;
            }
        }


        private DataTable _myDataTable;

        public DataTable MyDataTable
        {
            get { return _myDataTable; }
            set
            {
                _myDataTable = value;
                RaisePropertyChanged("MyDataTable");
            }
        }

        /// <summary>
        /// SpotStats rows must exist before any reply arrives, because several setters index rows 0
        /// and 1; the response subscription is therefore added after
        /// InitObservableCollectionDataTable.
        /// </summary>
        public Ranger_TwoSpotshifterViewModel()
        {
    
            BindingOperations.EnableCollectionSynchronization(SpotStats, _SpotStatsLock);
            InitObservableCollectionDataTable();
      

            this.ShifterCommandQue = new CommandQue();
            this.SingleCommandList = new CommandQue();
            this._mediator = SingeltonMediator.GetMediator();
            this.subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM);
            this.MultiCommandPublisher = new Subscriber3(_mediator);
            this.SingleCommandPublisher = new Subscriber3(_mediator);

            // subscription for responses to solicitation
            subscriber2.CMD_Response += UpdateTwoSpotShifterCMDs;

            /// for the two spot shifter
            this.StartShiftProcedure = new RelayCommand(SendStartShiftProcedure);
            this.OpenDialogCommand = new RelayCommand(ExecOpenDialog);


            this.EnableShifterModeThrottledCommand = new ThrottledCommand(SendEnableShifterMode, 
                                                                          TimeSpan.FromMilliseconds(500));

            this.DisablehifterModeThrottledCommand = new ThrottledCommand(SendDisableShifterMode,
                                                                          TimeSpan.FromMilliseconds(500));




            // Subscribing before the OnStateChanged call at the end lets the first SwitchState run
            // set the initial status text.
            this.StateChanged += SwitchState;

            ShifterProgressTimer.setElapsedEvent(ShifterProgressTimerElapsed);

            /// Method is called to be sure everything is set correct
            OnStateChanged();

       }

        /// <summary>
        /// Adds 2 per tick while below 100. Because the bar only moves in steps of 2 from 0 or
        /// jumps to 50, it stops at exactly 100, which takes 50 ticks from 0.
        /// </summary>
        private void ShifterProgressTimerElapsed(Object source, ElapsedEventArgs e)
        {
             if (this.shifterStatusBarValue < 100)
             {
                AddShifterStatusBarValue(2);
             }
        }

        #region
        /// <summary>
        /// Creates exactly two rows, "1st" active and "2nd" inactive, in the order ShifterShifted
        /// and the hour setters expect.
        /// </summary>
        private void InitObservableCollectionDataTable()
        {            
           this.spotStat = new SpotStat();
           this.spotStat.Spot = "1st";
           this.spotStat.SpotState = true;
           this.spotStat.Spothours = "0 hrs";
           this.spotStat.MinSpothours = "0 hrs";
           this.SpotStats.Add(this.spotStat);

           this.spotStat = new SpotStat();
           this.spotStat.Spot = "2nd";
           this.spotStat.SpotState = false;
           this.spotStat.Spothours = "0 hrs";
           this.spotStat.MinSpothours = "";
           this.SpotStats.Add(this.spotStat);

        }       
        #endregion


        /// <summary>
        /// Outside this condition the command does nothing.
        /// </summary>
        private void ExecOpenDialog(object obj)
        {
            if(this.ShifterShifted == false && this.ShiftProcedureActive ==false)
            {  
                    if (OpenDialog != null)
                    {
                        OpenDialog(this, EventArgs.Empty);
                    }

            }
  
        }

        #region

        private void SendStartShiftProcedure(object obj)
        {
            // Queries the event condition status first, then sends the shift command. The lock
            // keeps the mode switches on pool threads out of this batch.
            lock (SingleCommandList)
            {
                // The event-condition query comes first, so its reply can update
                // ShiftProcedureActive through SetShiftProcedureActiveONOFF.
                SingleCommandList.Add(ShowOn.ShowOnAll, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, this.Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
                SingleCommandList.Add(ShowOn.ShowOnResponse, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, this.Cmdl.SetCmdPar(eCMD.SET_THG_SHIFTER_SHIFTING, " shift", ""));
                this.SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                this.SingleCommandList.ClearAll();
            }
        }

        /// <summary>
        /// Runs on a pool thread; the lock keeps its add, publish and clear sequence from
        /// interleaving with other batches in SingleCommandList. It queues a mode query, then sets
        /// the mode to 1.
        /// </summary>
        private async Task SendEnableShifterMode()
        {
            await Task.Run(() =>
            {
                lock (SingleCommandList)
                {
                    SingleCommandList.Add(ShowOn.ShowOnResponse, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, this.Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_MODE));
                    SingleCommandList.Add(ShowOn.ShowOnResponse, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, this.Cmdl.GetCmdPar(eCMD.SET_THG_SHIFTER_MODE, Convert.ToString(1), ""));
                    this.SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                    this.SingleCommandList.ClearAll();
                }
            });            
        }

        /// <summary>
        /// Same pattern as SendEnableShifterMode, but sets the mode to 0.
        /// </summary>
        private async Task SendDisableShifterMode()
        {
            await Task.Run(() =>
            {
                lock (SingleCommandList)
                {
                    SingleCommandList.Add(ShowOn.ShowOnResponse, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, this.Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_MODE));
                    SingleCommandList.Add(ShowOn.ShowOnResponse, CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM, null, this.Cmdl.GetCmdPar(eCMD.SET_THG_SHIFTER_MODE, Convert.ToString(0), ""));
                    this.SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                    this.SingleCommandList.ClearAll();
                }
            });
        }


        /// <summary>
        /// Any nonzero unsigned integer gives true ("1" or "2"); "0", negative numbers or
        /// non-numeric text such as "ON" give false.
        /// </summary>
        private bool ConvertResponseToBool(string response)
        {
            bool result = false;
            uint number;

            if (uint.TryParse(response, out number))
            {
                result = Convert.ToBoolean(number);
            }

            return result;

        }
        /// <summary>
        /// The button state follows the parsed mode, so the toggle reflects the device reply.
        /// </summary>
        private void SetShiftMode(string response)
        {            
            ShiftMode = ConvertResponseToBool(response);
            ShiftModeButtonState = ShiftMode;                        
        }

        private void SetUserMode(string response)
        {
            // Exact, case-sensitive match; any other reply clears FactoryMode.
            if (response == "FACTORY")
            {
                this.FactoryMode = true;
            }
            else
            {
                this.FactoryMode = false;
            }
        }

        private void SetShiftProcedureActiveONOFF(string response)
        {
            try
            { 
                // Text that is not an unsigned number throws, the exception is swallowed and
                // ShiftProcedureActive keeps its previous value.
                UInt32 responseAsNumber = Convert.ToUInt32(response);
                // Only this single bit is tested. Example: "16385" has it set, so the flag becomes
                // true; "1" does not.
                UInt32 shiftingBit = 16384;
                this.ShiftProcedureActive = ((responseAsNumber & shiftingBit) == shiftingBit);  // Crystal plate shifting
            }
            catch
            {
            }


        }

        /// <summary>
        /// Removes the last five characters and appends "Hrs". Example: "1234.5678" becomes
        /// "1234Hrs"; input of five characters or fewer becomes "0.0Hrs".
        /// </summary>
        private string CutDecimalPlaces(string inputString)
        {
            string result = "0.0Hrs";

            if (inputString.Length >5)
            {
                result = inputString.Substring(0, inputString.Length - 5)+"Hrs";
            }

            return result;
        }
        #endregion

        private void UpdateTwoSpotShifterCMDs(object sender, ResponseDetails e)
        {

            // Dispatches on the exact request text, including the trailing spot number; unlisted
            // requests are ignored.
            switch (e.RequestCMD)
            {
                case "USER?":
                    this.SetUserMode(e.ResponseCMD);
                    break;

                case "MODE:THG:SHIF?":
                    this.SetShiftMode(e.ResponseCMD);
                    break;

                case "THG:SHIF?":
                    this.ShifterShifted = ConvertResponseToBool(e.ResponseCMD);
                    break;

                case "THG:SHIF:SPOT:HOUR? 1":
                    FirstSpotHrs = CutDecimalPlaces(e.ResponseCMD);
                break;

                case "THG:SHIF:SPOT:HOUR? 2":
                    SecondSpotHrs = CutDecimalPlaces(e.ResponseCMD);
                break;

                case "THG:SHIF:HOUR:MIN?":
                    SpotHrsMin = e.ResponseCMD;
                break;

                case "STAT:COND:EVEN?":
                    this.SetShiftProcedureActiveONOFF(e.ResponseCMD);
                break;

                case "READ:THG:TEMP?":
                    this.THG_Temperatur = e.ResponseCMD;                                    
                break;

                default: 
                break;
            }

        }

        /// <summary>
        /// Stops and releases the timer and detaches the response handler, so this instance no
        /// longer reacts to device replies.
        /// </summary>
        public void Dispose()
        {
            ShifterProgressTimer.Stop();
            ShifterProgressTimer.Dispose();

            MultiCommandPublisher = null;
            SingleCommandPublisher = null;
            subscriber2.CMD_Response -= UpdateTwoSpotShifterCMDs;
            subscriber2 = null;
        }
    }
}
