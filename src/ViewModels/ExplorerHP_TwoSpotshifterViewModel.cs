/*
 * Keeps a WPF view of a two-spot crystal shifter in step with a device that is reached through a
 * mediator. Device replies come in through subscriber2 and go to UpdateTwoSpotShifterCMDs, which
 * picks a property setter by the request string. Those setters raise PropertyChanged, and many
 * also raise StateChanged, which runs SwitchState; SwitchState then updates the status text, the
 * progress timer and the progress bar. The user commands put request batches into the shared
 * SingleCommandList, publish them on SINGLE_COMMAND_QUE and clear the list, all under a lock on
 * that list. SpotStats mirrors the per-spot hours and which spot is active.
 */
using TellaRio.Commands;
using TellaRio.Mediator.Subscriber;
using TellaRio.Source;
using System;
using System.CodeDom;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TellaRio.Mediator;
using TellaRio.Mediator.Mediator;
using System.Timers;
using System.Windows.Data;
using System.Data;
using System.Threading.Tasks;

namespace TellaRio.ViewModels
{
    public class ExplorerHP_TwoSpotshifterViewModel : ViewModelBase, INotifyPropertyChanged
    {
        #region Fields
        private IMediator _mediator;
        private Subscriber2 subscriber2;
        private Subscriber3 MultiCommandPublisher;
        private Subscriber3 SingleCommandPublisher;
        private CommandQue ShifterCommandQue;
        private CommandQue SingleCommandList = null;
        /// <summary>
        /// Current step of the shifting workflow; only SwitchState changes it, and it starts at
        /// DEFAULT.
        /// </summary>
        private ShifterState shifterState = ShifterState.DEFAULT;
        private bool factoryMode = false;
        private bool shiftModeButtonState = false;
        private bool shiftMode = false;
        private bool shifterShifted = false;
        private string shifterStateViewInfo;
        private bool minHoursReached = false;
        private float spotHrsMinValue = 0f;
        private float firstSpotHrsValue = 0f;
        private string spotHrsMin;
        private string diodeOnHrs;
        private string secondSpotHrs;
        private bool shiftProcedureActive = false;
        private int shifterStatusBarValue = 0;
        private string tHG_Temperatur;

        #endregion

        #region Properties

        /// <summary>
        /// The constructor subscribes SwitchState to this event, so each setter that raises it runs
        /// the state machine again, on whatever thread set the property.
        /// </summary>
        public event EventHandler StateChanged;
        private void OnStateChanged()
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler OpenDialog;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Empty names are dropped; every caller in this class passes the property name explicitly.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
        {
            if (!string.IsNullOrEmpty(propertyname))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        /// <summary>
        /// Fetched from the singleton on each access rather than cached in a field.
        /// </summary>
        public CMD_List Cmdl
        {
            get { return SingletonCmdList.GetCmdListInstance(); }
        }

        /// <summary>
        /// Unlike most setters here, this one raises both events even when the value does not
        /// change, so every USER? reply runs SwitchState again.
        /// </summary>
        public bool FactoryMode
        {
            get { return factoryMode; }
            set
            {
                factoryMode = value;
                RaisePropertyChanged("FactoryMode");
                OnStateChanged();                
            }
        }

        public bool ShiftModeButtonState
        {
            get { return shiftModeButtonState; }
            set
            {
                shiftModeButtonState = value;
                RaisePropertyChanged("ShiftModeButtonState");
            }
        }

        public bool ShiftMode
        {
            get { return shiftMode; }
            set
            {
                if (shiftMode != value)
                {
                    shiftMode = value;
                    RaisePropertyChanged("ShiftMode");
                    OnStateChanged();
                }
            }
        }

        /// <summary>
        /// Switches the two SpotStats rows so that exactly one is marked active: row 0 when not
        /// shifted, row 1 when shifted. Both rows must already exist, which is why the constructor
        /// fills SpotStats before it subscribes to replies.
        /// </summary>
        public bool ShifterShifted
        {
            get { return shifterShifted; }
            set
            {
                if (shifterShifted != value)
                {
                    shifterShifted = value;
                    if (value)
                    {
                        SpotStats[0].SpotState = false;
                        SpotStats[1].SpotState = true;
                    }                    
                    else
                    {
                        SpotStats[0].SpotState = true;
                        SpotStats[1].SpotState = false;
                    }                    
                    RaisePropertyChanged("ShifterShifted");
                    OnStateChanged();
                }
            }
        }

        public string ShifterStateViewInfo
        {
            get { return shifterStateViewInfo; }
            set
            {
                if (shifterStateViewInfo != value)
                {
                    shifterStateViewInfo = value;
                    RaisePropertyChanged("ShifterStateViewInfo");
                }
            }
        }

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
                    RaisePropertyChanged("MinHoursReached");
                    OnStateChanged();
                }
            }
        }

        /// <summary>
        /// A value of 0 also means the reply could not be parsed, and the hours check in
        /// FirstSpotHrsValue treats 0 as unknown.
        /// </summary>
        public float SpotHrsMinValue
        {
            get { return spotHrsMinValue; }
            set
            {
                if (SpotHrsMinValue != value)
                {
                    spotHrsMinValue = value;
                    RaisePropertyChanged("SpotHrsMinValue");
                }
            }
        }

        public float FirstSpotHrsValue
        {
            get { return firstSpotHrsValue; }
            set
            {
                firstSpotHrsValue = value;
                RaisePropertyChanged("FirstSpotHrsValue");

                // The flag is set only when both values are known (non-zero) and the first spot
                // has strictly more hours: 600 against a minimum of 500 sets it, while 500 against
                // 500 or 600 against 0 does not.
                if (FirstSpotHrsValue != 0 && SpotHrsMinValue != 0 && FirstSpotHrsValue > SpotHrsMinValue)
                {
                    MinHoursReached = true;
                }
            }
        }

        /// <summary>
        /// Removes every case-sensitive "Hrs" and parses what is left. On a parse failure the
        /// result is 0, so "500Hrs" gives 500 and "n/a" gives 0.
        /// </summary>
        private float ReplaceHrsAndConvertToFloat(string ValAsStringToCut)
        {
            float tmpResult = 0f;
            string sTmpResult = ValAsStringToCut.Replace("Hrs", "");

            if (!float.TryParse(sTmpResult, out tmpResult))
                tmpResult = 0;

            return tmpResult;
        }

        /// <summary>
        /// The raw reply string is shown in row 0 and also parsed into SpotHrsMinValue for the
        /// comparison with the diode hours.
        /// </summary>
        public string SpotHrsMin
        {
            get { return spotHrsMin; }
            set
            {
                if (spotHrsMin != value)
                {
                    spotHrsMin = value;
                    RaisePropertyChanged("SpotHrsMin");
                    SpotStats[0].MinSpothours = spotHrsMin;
                    SpotHrsMinValue = ReplaceHrsAndConvertToFloat(spotHrsMin);
                }
            }
        }

        /// <summary>
        /// Receives text already shortened by CutDecimalPlaces. It shows that text in row 0 and
        /// pushes the parsed number into FirstSpotHrsValue, which can set MinHoursReached.
        /// </summary>
        public string DiodeOnHrs
        {
            get { return diodeOnHrs; }
            set
            {
                if (diodeOnHrs != value)
                {
                    diodeOnHrs = value;
                    RaisePropertyChanged("DiodeOnHrs");
                    SpotStats[0].Spothours = diodeOnHrs;
                    FirstSpotHrsValue = ReplaceHrsAndConvertToFloat(diodeOnHrs);
                }
            }
        }

        /// <summary>
        /// Only updates row 1 of SpotStats; it does not take part in the state machine.
        /// </summary>
        public string SecondSpotHrs
        {
            get { return secondSpotHrs; }
            set
            {
                if (secondSpotHrs != value)
                {
                    secondSpotHrs = value;
                    SpotStats[1].Spothours = value;
                    RaisePropertyChanged("SecondSpotHrs");
                }
            }
        }

        /// <summary>
        /// Set from bit 0x8000 of the event condition reply; SwitchState uses it both to move into
        /// shifting and to detect that shifting was aborted or has finished.
        /// </summary>
        public bool ShiftProcedureActive
        {
            get { return shiftProcedureActive; }
            set
            {
                if (shiftProcedureActive != value)
                {
                    shiftProcedureActive = value;
                    RaisePropertyChanged("ShiftProcedureActive");
                    OnStateChanged();
                }
            }
        }

        public int ShifterStatusBarValue
        {
            get { return shifterStatusBarValue; }
            set
            {
                if (shifterStatusBarValue != value)
                {
                    shifterStatusBarValue = value;
                    RaisePropertyChanged("ShifterStatusBarValue");
                }
            }
        }

        public SystemStatus SystemStatus
        {
            get { return SingletonSystemStatus.GetSystemStatusInstance(); }
        }

        /// <summary>
        /// Replies that do not contain "degC" are ignored, so the last valid temperature stays on
        /// display.
        /// </summary>
        public string THG_Temperatur
        {
            get { return tHG_Temperatur; }
            set
            {
                if (tHG_Temperatur != value && value.Contains("degC"))
                {
                    tHG_Temperatur = value;
                    RaisePropertyChanged("THG_Temperatur");
                }
            }
        }

        #endregion

        #region Commands
        public ICommand StartShiftProcedure
        {
            get { return _StartShiftProcedure; }
            set { _StartShiftProcedure = value; }
        }
        private ICommand _StartShiftProcedure;

        public ICommand EnableShifterMode
        {
            get { return _ActivateShifterMode; }
            set { _ActivateShifterMode = value; }
        }
        private ICommand _ActivateShifterMode;

        public ICommand DisableShifterMode
        {
            get { return _DisableShifterMode; }
            set { _DisableShifterMode= value; }
        }
        private ICommand _DisableShifterMode;

 
        public ICommand OpenDialogCommand
        {
            get { return _OpenDialogCommand; }
            set { _OpenDialogCommand = value; }
        }
        private ICommand _OpenDialogCommand;

        /// <summary>
        /// Each command wraps the matching async send method in a ThrottledCommand with a 500 ms
        /// span.
        /// </summary>
        public ICommand EnableShifterModeThrottledCommand { get; }
        public ICommand DisablehifterModeThrottledCommand { get; }
        #endregion

        #region Enums

        /// <summary>
        /// Normal path: DEFAULT, SHIFTER_MODE_ACTIVE, SHIFTING_STARTED, COOLDOWN,
        /// SHIFTER_IS_SHIFTED. SwitchState never sets CRYSTAL_IS_SHIFTED.
        /// </summary>
        public enum ShifterState : ushort { DEFAULT, SHIFTER_MODE_ACTIVE, SHIFTING_STARTED, CRYSTAL_IS_SHIFTED, COOLDOWN, SHIFTER_IS_SHIFTED };

        #endregion

        #region Methods

        /// <summary>
        /// The state blocks are separate ifs and not else-ifs, so one call can pass through several
        /// states. For example, with ShiftMode and ShiftProcedureActive both true, a call starting
        /// in DEFAULT moves to SHIFTER_MODE_ACTIVE and then straight to SHIFTING_STARTED.
        /// </summary>
        private void SwitchState(object sender, EventArgs e)
        {

            // If the device reports the shifter as no longer shifted, the workflow starts again
            // from DEFAULT so the checks below can run.
            if (shifterState == ShifterState.SHIFTER_IS_SHIFTED && ShifterShifted == false)
            {
                shifterState = ShifterState.DEFAULT;
            }

            if (shifterState == ShifterState.DEFAULT)
            {
                // This prompt is the default text; the branches below replace it when a more
                // specific condition holds. String concatenation turns null hour strings into
                // empty text.
                ShifterStateViewInfo = "To start shifting procedure unlock the shifter mode";

                if (ShifterShifted            ) 
                {
                    shifterState = ShifterState.SHIFTER_IS_SHIFTED;
                    ShifterStateViewInfo = "Shifter is already shifted";
                }
                else if (ShiftMode)
                {
                    shifterState = ShifterState.SHIFTER_MODE_ACTIVE;
                    ShifterStateViewInfo = "Shifter Mode is activated. Press \"Shift\" to continue. Shifting takes 10-15 minutes!";
                }
                else if (MinHoursReached == false)
                {
                    ShifterStateViewInfo = "Minimal shifter spot hours not reached! The minimal spot hours are: " + SpotHrsMin +
                                           ". The actual diode operation hours are: " + DiodeOnHrs;                 
                }
            }

            // The progress timer starts only on entry to SHIFTING_STARTED. StdTimer's start
            // argument is passed through as is.
            if (shifterState == ShifterState.SHIFTER_MODE_ACTIVE)
            {
                if (ShiftProcedureActive == true)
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
                // Losing the procedure flag before the device reports shifted counts as an abort:
                // the timer stops and the bar resets to 0.
                if (ShiftProcedureActive == false)
                {
                    shifterState = ShifterState.DEFAULT;
                    ShifterProgressTimer.Stop();
                    ShifterStateViewInfo = "shifting is aborted";
                    ShifterStatusBarValue = 0;
                }
                 
                // Once shifted is reported while the procedure is still active, the bar jumps to
                // at least 50. The timer keeps adding to it during cooldown.
                if (ShifterShifted == true && ShiftProcedureActive == true)
                {
                    shifterState = ShifterState.COOLDOWN;
                    SetShifterStatusBarValue(50);
                    ShifterStateViewInfo = "Crystal is cooling down";
                }
            }

            // Cooldown ends when the procedure flag clears while the shifter stays shifted. The
            // bar is raised to 100 and the timer is stopped.
            if (shifterState == ShifterState.COOLDOWN && ShifterShifted == true && ShiftProcedureActive == false)
            {
              shifterState = ShifterState.SHIFTER_IS_SHIFTED;
              SetShifterStatusBarValue(100);
              ShifterProgressTimer.Stop();
              ShifterStateViewInfo = "Crystal is succesfull shifted";

            }
        }

        /// <summary>
        /// Its elapsed handler is attached in the constructor and runs ShifterProgressTimerElapsed.
        /// </summary>
        public StdTimer ShifterProgressTimer = new StdTimer();

        /// <summary>
        /// The value is written only if the sum is larger, so a zero or negative step does nothing.
        /// For example, 48 with a step of 2 becomes 50.
        /// </summary>
        public void AddShifterStatusBarValue(int value)
        {
            int result = ShifterStatusBarValue + value;
                     
            if (result > ShifterStatusBarValue)
            {
                ShifterStatusBarValue = result;
            }
        }

        /// <summary>
        /// Can only raise the bar, never lower it: a value of 60 stays 60 when
        /// SetShifterStatusBarValue(50) is called. Lowering it, as on an abort, goes through the
        /// property directly.
        /// </summary>
        public void SetShifterStatusBarValue(int value)
        {
            if (ShifterStatusBarValue < value)
            { 
                ShifterStatusBarValue = value;
            }
        }


        private DataTable _myDataTable;
        public DataTable MyDataTable
        {
            get
            {
                return _myDataTable;
            }

            set
            {
                _myDataTable = value;
                RaisePropertyChanged("MyDataTable");
            }
        }

        private SpotStat spotStat;
        /// <summary>
        /// Builds the two fixed rows in order, so index 0 is always the first spot and index 1 the
        /// second. Other code in this class indexes them directly.
        /// </summary>
        private void InitObservableCollectionDataTable()
        {
            spotStat = new SpotStat();
            spotStat.Spot = "1st";
            spotStat.SpotState = true;
            spotStat.Spothours = "0 hrs";
            spotStat.MinSpothours = "0 hrs";
            SpotStats.Add(spotStat);

            spotStat = new SpotStat();
            spotStat.Spot = "2nd";
            spotStat.SpotState = false;
            spotStat.Spothours = "0 hrs";
            spotStat.MinSpothours = "";
            SpotStats.Add(spotStat);
        }

        /// <summary>
        /// WPF takes this lock when the bound SpotStats collection changes from a thread other than
        /// the UI thread.
        /// </summary>
        private readonly object _SpotStatsLock = new object();
        public ObservableCollection<SpotStat> SpotStats { get; set; } = new ObservableCollection<SpotStat>();
        #endregion
       
        public ExplorerHP_TwoSpotshifterViewModel()
        {
            
            // Registered before any row is added, so every later change to the collection is made
            // under the lock.
            BindingOperations.EnableCollectionSynchronization(SpotStats, this._SpotStatsLock);
            InitObservableCollectionDataTable();
            ShifterCommandQue = new CommandQue();
            SingleCommandList = new CommandQue();

            _mediator = Mediator.Mediator.SingeltonMediator.GetMediator();
            subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM);
            MultiCommandPublisher = new Subscriber3(_mediator);
            SingleCommandPublisher = new Subscriber3(_mediator);

            // From here on, device replies can arrive and index SpotStats, which has already been
            // filled.
            subscriber2.CMD_Response += UpdateTwoSpotShifterCMDs;
            StartShiftProcedure = new RelayCommand(SendStartShiftProcedure);
            OpenDialogCommand = new RelayCommand(ExecOpenDialog);
            EnableShifterModeThrottledCommand = new ThrottledCommand(SendEnableShifterMode, TimeSpan.FromMilliseconds(500));
            DisablehifterModeThrottledCommand = new ThrottledCommand(SendDisableShifterMode, TimeSpan.FromMilliseconds(500));
            // Every later StateChanged call re-evaluates the shift workflow.
            StateChanged += this.SwitchState;

            ShifterProgressTimer.setElapsedEvent(new System.Timers.ElapsedEventHandler(ShifterProgressTimerElapsed));

            // Runs SwitchState once with the default values, so the status text is set before any
            // reply arrives. With the hours not yet reached, it shows the minimal-hours message.
            OnStateChanged();

        }

        /// <summary>
        /// Adds 2 per tick while below 100. Starting from 0, 48 or 50 the value stays even, so it
        /// stops at exactly 100.
        /// </summary>
        private void ShifterProgressTimerElapsed(object source, ElapsedEventArgs e)
        {
            if (shifterStatusBarValue < 100)
            {
                AddShifterStatusBarValue(2);
            }
        }

        /// <summary>
        /// The dialog event is raised only while the shifter is unshifted and no procedure is
        /// running.
        /// </summary>
        private void ExecOpenDialog(object obj)
        {
            if (ShifterShifted == false && ShiftProcedureActive == false)
            {
                OpenDialog?.Invoke(this, EventArgs.Empty);
            }
        }

        private void SendStartShiftProcedure(object obj)
        {
            // Queues an event condition request ahead of the shift command; its reply updates
            // ShiftProcedureActive. The list is cleared after publishing so it can be reused, and
            // the lock keeps the mode switches on pool threads out of the batch meanwhile.
            lock (SingleCommandList)
            {
                SingleCommandList.Add(ShowOn.CONSOLE, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));
                SingleCommandList.Add(ShowOn.ALL, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.SetCmdPar(eCMD.SET_THG_SHIFTER_SHIFTING, " shift", ""));
                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
            }
        }

        /// <summary>
        /// Runs on a pool thread. It queues a mode query before the set-mode-1 command, publishes
        /// the batch and clears the list inside the same lock, so batches from different commands
        /// are not mixed.
        /// </summary>
        async Task SendEnableShifterMode()
        {
            await Task.Run(() => {
                lock (SingleCommandList)
                {
                    SingleCommandList.Add(ShowOn.ALL, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_MODE));
                    SingleCommandList.Add(ShowOn.ALL, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmdPar(eCMD.SET_THG_SHIFTER_MODE, System.Convert.ToString(1), ""));
                    SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                    SingleCommandList.ClearAll();
                }
            }) ;
        }

        /// <summary>
        /// Same sequence as SendEnableShifterMode, but it writes mode 0.
        /// </summary>
        async Task SendDisableShifterMode()
        {
            await Task.Run(() => {
                lock (SingleCommandList)
                {
                    SingleCommandList.Add(ShowOn.ALL, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmd(eCMD.GET_THG_SHIFTER_MODE));
                    SingleCommandList.Add(ShowOn.ALL, CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM, null, Cmdl.GetCmdPar(eCMD.SET_THG_SHIFTER_MODE, Convert.ToString(0), ""));
                    SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                    SingleCommandList.ClearAll();
                }
            });
        }
        /// <summary>
        /// Any non-zero unsigned number gives true and "0" gives false. Text that does not parse as
        /// UInt32, such as "-1" or "ON", also gives false.
        /// </summary>
        bool ConvertResponseToBool (string response)
        {
            bool result = false;
            uint intRes = 0;
            if (UInt32.TryParse(response, out intRes))
                result = Convert.ToBoolean(intRes);

            return result;
        }

        /// <summary>
        /// The toggle button state follows the device's reported mode rather than the user's last
        /// click.
        /// </summary>
        private void SetShiftMode(string response)
        {
            ShiftMode = ConvertResponseToBool(response);
            ShiftModeButtonState = ShiftMode; 

        }

        private void SetUserMode(string response)
        {
            // Case-sensitive exact match: "factory" or "FACTORY " leave FactoryMode false.
            if (response == "FACTORY")
            {
                FactoryMode = true;
            }
            else
            {
                FactoryMode = false;
            }
        }

        private void SetShiftProcedureActiveONOFF(string response)
        {
            try
            {
                // Non-numeric, negative or too-large replies throw here; the empty catch leaves
                // ShiftProcedureActive as it was.
                uint eventCondition = Convert.ToUInt32(response);

                // Only bit 15 matters: 32768 (0x8000) or 0x8001 set the flag, while 0x7FFF clears
                // it.
                if ((eventCondition & 0x8000) == 0x8000)
                {
                    ShiftProcedureActive = true;
                }
                else
                {
                    ShiftProcedureActive = false;
                }                  
            }
            catch
            {

            }
        }

        //Cuts the last 5 characters and adds "Hrs" to view
        string CutDecimalPlaces (string inputString)
        {
            // Example: "1234.56789" has 10 characters and becomes "1234.Hrs". Any input of 5
            // characters or fewer, such as "12.5", gives the fallback "0.0Hrs".
            string result = "0.0Hrs";
            if (inputString.Length > 5)
            {
                result = (inputString.Substring(0, inputString.Length - 5) + "Hrs");
            }
            return result;
        }

        /// <summary>
        /// Matches the exact request text the reply belongs to. Requests that are not listed are
        /// ignored, and each case passes the reply text to one setter.
        /// </summary>
        private void UpdateTwoSpotShifterCMDs(object sender, ResponseDetails e)
        {
            switch (e.RequestCMD)
            {
                case "USER?":
                    SetUserMode(e.ResponseCMD);
                    break;

                case "MODE:THG:SHIF?":
                    SetShiftMode(e.ResponseCMD);
                    break;

                case "THG:SHIF?":
                    ShifterShifted = ConvertResponseToBool(e.ResponseCMD);
                    break;

                case "READ:DIOD1:HOUR?": 
                    DiodeOnHrs = CutDecimalPlaces(e.ResponseCMD);
                    break;

                case "THG:SHIF:HOUR:MIN?":
                    SpotHrsMin =  e.ResponseCMD;
                    break;

                case "STAT:COND:EVEN?":
                    SetShiftProcedureActiveONOFF(e.ResponseCMD);
                    break;

                case "READ:THG:TEMP?":
                    THG_Temperatur = e.ResponseCMD;
                    break;
            }
        }

        /// <summary>
        /// Stops and disposes the timer, then detaches from the response event, so replies
        /// published after this point no longer reach this instance.
        /// </summary>
        public void Dispose()
        {
            ShifterProgressTimer.Stop();
            ShifterProgressTimer.Dispose();
            MultiCommandPublisher = null;
            SingleCommandPublisher = null;
            subscriber2.CMD_Response -= this.UpdateTwoSpotShifterCMDs;
            subscriber2 = null;
        }
        

        /// <summary>
        /// One row of the spot table. Each setter raises its change notification only when the
        /// value really changes; Spot is fixed at creation and raises nothing.
        /// </summary>
        public class SpotStat : ViewModelBase, INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
            {
                if (!string.IsNullOrEmpty(propertyname))
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
                }
            }

            public string Spot { get; set; }

            private bool spotState;
            public bool SpotState
            {
                get { return spotState; }
                set
                {
                    if (spotState != value)
                    {
                        spotState = value;
                        RaisePropertyChanged("SpotState");
                    }
                }
            }

            private string spothours;
            public string Spothours
            {
                get { return spothours; }
                set
                {
                    if (spothours != value)
                    {
                        spothours = value;
                        RaisePropertyChanged("Spothours");
                    }
                }
            }

            private string minSpothours;
            public string MinSpothours
            {
                get { return minSpothours; }
                set
                {
                    if (minSpothours != value)
                    {
                        minSpothours = value;
                        RaisePropertyChanged("MinSpothours");
                    }
                }
            }
        }


    }
}
