/*
 * Drives a multi-spot shifter panel by sending device requests and turning the replies into bound
 * properties. View commands fill the shared SingleCommandList, publish it through the mediator as
 * one batch and clear it. Replies come back through subscriber2's CMD_Response event into
 * UpdateMultiSpotShifterCMDs. A max-spot reply sets MaxSpots and queries hours for every spot, and
 * the hours reply for the last spot rebuilds the SpotStats grid. The command identifiers and
 * source tag are fixed by the constructor, so a subclass can reuse the whole flow with another
 * command set.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using TellaRio.Commands;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using System.Data;
using TellaRio.Source;

namespace TellaRio.ViewModels
{
    public class ExplorerHP_MultiShifterViewModel : ViewModelBase, INotifyPropertyChanged
    {
        #region RaisePropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// A call with an empty name raises nothing; the setters below pass their property names
        /// explicitly.
        /// </summary>
        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyname = "")
        {
            if (!string.IsNullOrEmpty(propertyname))
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        #endregion
        
        /// <summary>
        /// Fetched from the singleton on every access and used to build each queued request entry.
        /// </summary>
        public CMD_List Cmdl { get { return SingletonCmdList.GetCmdListInstance(); } }

        //mediator
        private IMediator _mediator;
        private Subscriber2 subscriber2;
        private Subscriber3 MultiCommandPublisher;
        private Subscriber3 SingleCommandPublisher;
        private CommandQue ShifterCommandQue;
        /// <summary>
        /// Shared batch buffer: each sender fills it under a lock on the list itself, publishes it
        /// and clears it, so it is empty between batches.
        /// </summary>
        private CommandQue SingleCommandList;
        // What the SESAM twin (Ranger_MultiShifterViewModel) hands in instead of the THG values.
        private readonly CmdSourceViewModel source;
        /// <summary>
        /// Set once by the constructor; the send methods build requests from these, and IsReplyTo
        /// compares replies against their request text.
        /// </summary>
        private readonly eCMD getModeCmd, setModeCmd, setSpotCmd, getSpotHoursCmd, getMaxSpotCmd, getActualSpotCmd;
        
        //MultiShifter Variables and Stuff
        #region multi spot shifter stuff
        bool factoryMode = false;
        public bool FactoryMode
        {
            get { return factoryMode; }
            set { factoryMode = value; RaisePropertyChanged("FactoryMode");
            }
        }
        
        /// <summary>
        /// Copied from ShiftMode after every mode reply in SetShiftMode.
        /// </summary>
        bool shiftModeButtonState = false;
        public bool ShiftModeButtonState
        {
            get { return shiftModeButtonState; }
            set
            {
                shiftModeButtonState = value; RaisePropertyChanged("ShiftModeButtonState");                
            }
        }

        bool shiftMode = false;
        public bool ShiftMode
        {
            get { return shiftMode; }
            set {
                
                if (shiftMode != value) 
                { 
                    shiftMode = value;
                    RaisePropertyChanged("ShiftMode");          
                }


            }
        }

        string shifterStateViewInfo;
        public string ShifterStateViewInfo
        {
            get => shifterStateViewInfo;
            set
            {
                if(shifterStateViewInfo != value)
                {
                    shifterStateViewInfo = value;
                    RaisePropertyChanged("ShifterStateViewInfo");
                }
            }
        }

        /// <summary>
        /// Eight slots, where spot n is stored at index n - 1. SetSpotHours writes elements in
        /// place, which raises no SpotHrs notification; the values reach the view only when
        /// CreateDataGridCollection copies them into rows.
        /// </summary>
        string[] spotHrs = { "", "", "", "", "", "", "", "" } ;
        public string[] SpotHrs
        {
            get { return spotHrs; }
            set { 
                if(spotHrs != value)
                {
                    spotHrs = value;
                    RaisePropertyChanged("SpotHrs");
                }
            }
        }

        /// <summary>
        /// Spot number sent as the parameter by SendShiftToSetPos; spots count from 1, matching the
        /// loops over 1..MaxSpots.
        /// </summary>
        int setSpot = 1;
        public int SetSpot {
            get { return setSpot; }
            set { 
                if(setSpot != value)
                {
                    setSpot = value;
                    RaisePropertyChanged("SetSpot");
                }
            }
        }

        int actualSpot = 0;
        public int ActualSpot
        {
            get { return actualSpot; }
            set
            {
                if(actualSpot != value)
                {
                    actualSpot = value;
                    RaisePropertyChanged("ActualSpot");
                }
            }
        }
        /// <summary>
        /// Raw text of the last max-spot reply, stored even when it does not parse; the spot-hours
        /// reply whose parameter equals it triggers the grid rebuild.
        /// </summary>
        public string MaxSpotsString { get; set; }


        
        int maxSpots = 0;
        public int MaxSpots { 
            get { return maxSpots; } 
            set { 
                if(maxSpots != value)
                {
                    maxSpots = value;
                    RaisePropertyChanged("MaxSpots");
                }
            } 
        }

        bool isIndeterminate = false;
        public bool IsIndeterminate
        {
            get { return isIndeterminate; }
            set { 
                if(isIndeterminate != value)
                {
                    isIndeterminate = value;
                    RaisePropertyChanged("IsIndeterminate");
                }
            }
        }

        uint progressbarProgess = 0;
        public uint ProgressbarProgess
        {
            get { return progressbarProgess; }
            set { 
                if(progressbarProgess != value)
                {
                    progressbarProgess = value;
                    RaisePropertyChanged("ProgressbarProgess");
                }
            }
        }

        /// <summary>
        /// Driven by bit 0x8000 of the event condition reply. Going true sets progress 35, an
        /// indeterminate bar and the text "shifting..."; going false resets all three. The equality
        /// check stops repeated identical replies from re-running these side effects.
        /// </summary>
        bool shiftProcedureActive = false;
        public bool IsShifting
        {
            get { return shiftProcedureActive; }
            set { 
                if(shiftProcedureActive != value)
                {
                    shiftProcedureActive = value;
                    RaisePropertyChanged("IsShifting");
                    if (shiftProcedureActive)
                    {
                        ProgressbarProgess = 35;
                        IsIndeterminate = true;
                        ShifterStateViewInfo = "shifting...";
                    }
                    else
                    {
                        ProgressbarProgess = 0;
                        IsIndeterminate = false;
                        ShifterStateViewInfo = "";
                    }
                }
            }
        }

        #endregion

        
        public SystemStatus SystemStatus { get { return SingletonSystemStatus.GetSystemStatusInstance(); } }
        private ICommand _ShiftToSetPos;
        private ICommand _ActivateShifterMode;
        private ICommand _DisableShifterMode;
        public ICommand ShiftToSetPos { get { return _ShiftToSetPos; } set { _ShiftToSetPos = value; } }
        public ICommand EnableShifterMode { get { return _ActivateShifterMode; } set { _ActivateShifterMode = value; } }
        public ICommand DisableShifterMode { get { return _DisableShifterMode; } set { _DisableShifterMode = value; } }

        public ICommand EnableShifterModeThrottledCommand { get; }
        public ICommand DisableShifterModeThrottledCommand { get; }

        //datagrid collection - table
        private object _SpotStatsLock = new object();
        /// <summary>
        /// Cleared and refilled in place by CreateDataGridCollection, so the bound view keeps the
        /// same collection instance.
        /// </summary>
        public ObservableCollection<SpotStat> SpotStats { get; set; } = new ObservableCollection<SpotStat>();
        private SpotStat spotStat;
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
                this.RaisePropertyChanged("MyDataTable");
            }
        }

        //class implementation
        public class SpotStat : ViewModelBase, INotifyPropertyChanged
        {
            #region raisepropertychanged

            public event PropertyChangedEventHandler PropertyChanged;
            private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyname = "")
            {
                if (!string.IsNullOrEmpty(propertyname))
                {
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
                }
            }

            #endregion
            /// <summary>
            /// Set once when the row is created, so it raises no change notification.
            /// </summary>
            public string Spot { get; set; }

            private bool spotState = false;
            public bool SpotState {
                get { return spotState; }
                set { 
                    if(spotState != value)
                    {
                        spotState = value;
                        RaisePropertyChanged("SpotState");

                    }
                } 
            }

            
            private string spothours;
            public string Spothours {
                get { return spothours; }
                set {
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

        /// <summary>
        /// Binds the view model to the Explorer HP source tag and the GET/SET_THG_* commands; the
        /// protected overload takes any other set.
        /// </summary>
        public ExplorerHP_MultiShifterViewModel()
            : this(CmdSourceViewModel.EXPLORER_HP_MULTISPOTSHIFTER_VM, eCMD.GET_THG_SHIFTER_MODE, eCMD.SET_THG_SHIFTER_MODE,
                   eCMD.SET_THG_SHIF_SPOT, eCMD.GET_THG_SHIFTER_SPOT_HOURS, eCMD.GET_THG_MAXSPOT, eCMD.GET_THG_ACTUAL_SPOT)
        {
        }

        protected ExplorerHP_MultiShifterViewModel(CmdSourceViewModel source, eCMD getModeCmd, eCMD setModeCmd,
            eCMD setSpotCmd, eCMD getSpotHoursCmd, eCMD getMaxSpotCmd, eCMD getActualSpotCmd)
        {
            this.source = source;
            (this.getModeCmd, this.setModeCmd, this.setSpotCmd) = (getModeCmd, setModeCmd, setSpotCmd);
            (this.getSpotHoursCmd, this.getMaxSpotCmd, this.getActualSpotCmd) = (getSpotHoursCmd, getMaxSpotCmd, getActualSpotCmd);

            // Registered before any reply can arrive, so WPF takes _SpotStatsLock when reading
            // SpotStats; this matches the lock CreateDataGridCollection holds when it rebuilds
            // from the reply path.
            BindingOperations.EnableCollectionSynchronization(SpotStats, _SpotStatsLock);
            ShifterCommandQue = new CommandQue();
            SingleCommandList = new CommandQue();

            _mediator = SingeltonMediator.GetMediator();
            // Replies reach UpdateMultiSpotShifterCMDs through this event; Dispose detaches the
            // handler again.
            subscriber2 = new Subscriber2(_mediator, source);
            MultiCommandPublisher = new Subscriber3(_mediator);
            SingleCommandPublisher = new Subscriber3(_mediator);
            subscriber2.CMD_Response += UpdateMultiSpotShifterCMDs;

            ShiftToSetPos = new RelayCommand(SendShiftToSetPos);

            // Both mode commands go through ThrottledCommand with a 500 ms interval; the batch is
            // built and published on a thread-pool task inside the send methods.
            EnableShifterModeThrottledCommand = new ThrottledCommand(async () => await SendEnableShifterMode(), TimeSpan.FromMilliseconds(500));
            DisableShifterModeThrottledCommand = new ThrottledCommand(async () => await SendDisableShifterMode(), TimeSpan.FromMilliseconds(500));
        }

        #region View Commands
        private void SendShiftToSetPos(object obj)
        {
            // The event condition query goes first. Its reply drives IsShifting and the progress
            // display. The lock keeps the mode switches and spot-hour queries of other threads out
            // of this batch.
            lock (SingleCommandList)
            {
                SingleCommandList.Add(ShowOn.EventStatus_Control, source, null, Cmdl.GetCmd(eCMD.GET_EVENT_CONDITION_STATUS));              //send SHIFTING check
                SingleCommandList.Add(ShowOn.None, source, null, Cmdl.SetCmdPar(setSpotCmd, "", ""), SetSpot.ToString());
                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
            }
        }

        /// <summary>
        /// Queries the mode, then sets it to 1, as one published batch; holding the list lock keeps
        /// spot-hour queries from mixing into it.
        /// </summary>
        private async Task SendEnableShifterMode()
        {
            await Task.Run(() =>
            {
                lock (SingleCommandList)
                {
                    SingleCommandList.Add(ShowOn.None, source, null, Cmdl.GetCmd(getModeCmd));              //send SHIFTER ON OFF control
                    // Convert.ToString(1) gives "1", the parameter text for switching the mode on.
                    SingleCommandList.Add(ShowOn.None, source, null, Cmdl.SetCmdPar(setModeCmd, "", ""), Convert.ToString(1));
                    SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                    SingleCommandList.ClearAll();
                }
            });
        }

        private async Task SendDisableShifterMode()
        {

            await Task.Run(() =>
            {
                lock (SingleCommandList)
                {
                    SingleCommandList.Add(ShowOn.None, source, null, Cmdl.GetCmd(getModeCmd));              //send SHIFTER ON OFF control
                    // Same batch as SendEnableShifterMode, but the parameter text is "0".
                    SingleCommandList.Add(ShowOn.None, source, null, Cmdl.SetCmdPar(setModeCmd, "", ""), Convert.ToString(0));
                    SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                    SingleCommandList.ClearAll();
                }
            });
        }
        #endregion
        /// <summary>
        /// Any nonzero unsigned number gives true; text that does not parse, such as "-1", "" or
        /// "ON", gives false. For example "2" gives true and "0" gives false.
        /// </summary>
        private bool ConvertResponseToBool(string response)
        {
            uint tmpResult = 0;
            bool result = false;
            if (UInt32.TryParse(response, out tmpResult))
            {
                result = Convert.ToBoolean(tmpResult);
            }
            return result;
        }
          

        private void SetShiftMode(string response)
        {
            ShiftMode = ConvertResponseToBool(response);
            ShiftModeButtonState = ShiftMode;
        }

        /// <summary>
        /// Only the exact text FACTORY enables factory mode; any other reply, including another
        /// casing, clears it.
        /// </summary>
        private void SetUserMode(string response)
        {
            if (response == "FACTORY")
            {
                FactoryMode = true;
            }
            else
            {
                FactoryMode = false;
            }
        }

        /// <summary>
        /// For example, reply "32768" has bit 0x8000 set, so IsShifting becomes true, and reply "1"
        /// makes it false. Text that Convert.ToUInt32 rejects throws, the exception is swallowed,
        /// and IsShifting keeps its value.
        /// </summary>
        private void SetShiftProcedureActiveONOFF(string response)
        {
            try
            {
                uint tmpEventCond = Convert.ToUInt32(response);
                IsShifting =(tmpEventCond & 0x8000) == 0x8000 ? true : false;
            }
            catch { }
        }
        
        /// <summary>
        /// Adds to the shared list without locking, so the caller must already hold the
        /// SingleCommandList lock, as GetSpotHours does.
        /// </summary>
        private void AddGetSpotHoursCMDToQue (uint spot)
        {

            SingleCommandList.Add(ShowOn.None, source, null, Cmdl.SetCmdPar(getSpotHoursCmd, "", ""), spot.ToString());
        }
        /// <summary>
        /// With MaxSpots = 3, queues spot-hours requests with parameters "1", "2" and "3" and
        /// publishes them as one batch. Zero or negative MaxSpots sends nothing.
        /// </summary>
        private void GetSpotHours()
        {

            if (MaxSpots > 0)
            {
                lock (SingleCommandList)
                {
                    for (uint i=1; i <= MaxSpots; i++)
                    {
                        AddGetSpotHoursCMDToQue(i);
                    }
                    // Clearing after the publish leaves the shared list empty for the next batch.
                    // The other senders hold the same lock, so none adds before the clear.
                    SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                    SingleCommandList.ClearAll();
                }
            }
        }

        /// <summary>
        /// The request parameter is the spot number, so the reply for spot n lands in SpotHrs[n -
        /// 1]. A non-numeric parameter is ignored.
        /// </summary>
        private void SetSpotHours(ResponseDetails e)
        {
            uint tmpRequestPar = 0;
            if (UInt32.TryParse(e.RequestCMDParameter, out tmpRequestPar))
            {
                SpotHrs[tmpRequestPar - 1] = e.ResponseCMD;
            }
        }

        /// <summary>
        /// Holds _SpotStatsLock while rebuilding rows 1..MaxSpots. Only the row equal to ActualSpot
        /// gets SpotState true, and row i takes its hours text from SpotHrs[i - 1].
        /// </summary>
        private void CreateDataGridCollection()
        {
            lock (_SpotStatsLock)
            {
                SpotStats.Clear();
                for (int i = 1; i <= MaxSpots; i++)
                {
                    spotStat = new SpotStat();
                    spotStat.Spot = i.ToString();
                    if(i == ActualSpot) { spotStat.SpotState = true; }
                    if (SpotHrs != null)
                    {
                        if (SpotHrs.Length > 0)
                        {
                            spotStat.Spothours = SpotHrs[i - 1];
                        }
                    }
                    SpotStats.Add(spotStat);
                }
            }
        }
        /// <summary>
        /// If the text does not parse, MaxSpots keeps its previous value, but MaxSpotsString still
        /// holds the new text.
        /// </summary>
        private void SetMaxSpots(string maxspots)
        {
            MaxSpotsString = maxspots;
            int tmpValue;
            if (Int32.TryParse(MaxSpotsString, out tmpValue)) { MaxSpots = tmpValue; };
        }

        /// <summary>
        /// A non-numeric reply leaves ActualSpot unchanged.
        /// </summary>
        private void SetActualSpot(string actualSpot)
        {
            int tmpValue;
            if (Int32.TryParse(actualSpot, out tmpValue)) { ActualSpot = tmpValue;}
        }


        /// <summary>
        /// MySerThread stores the request text without spaces when a parameter was sent.
        /// </summary>
        private bool IsReplyTo(string request, eCMD cmd) => request == Cmdl.GetLongCmdName(cmd).Replace(" ", "");

        /// <summary>
        /// Cases are tried in order and the first match wins, so if two configured commands shared
        /// the same request text, the earlier case would handle both.
        /// </summary>
        private void UpdateMultiSpotShifterCMDs(object sender, ResponseDetails e)
        {
            // Replies are matched on the request text of this shifter's commands; requests not
            // listed here are ignored.
            switch (e.RequestCMD)
            {
                case "USER?":
                    {
                        SetUserMode(e.ResponseCMD);
                        break;
                    }
                case string r when IsReplyTo(r, getModeCmd):
                    {
                        SetShiftMode(e.ResponseCMD);
                        break;
                    }
                case "STAT:COND:EVEN?":
                    {
                        SetShiftProcedureActiveONOFF(e.ResponseCMD);
                        break;
                    }
                case string r when IsReplyTo(r, getMaxSpotCmd):
                    {
                        // Stores the spot count first, because GetSpotHours loops up to MaxSpots;
                        // the grid itself is built later, when the reply for the last spot
                        // arrives.
                        SetMaxSpots(e.ResponseCMD);
                        GetSpotHours();
                        break;
                    }

                case string r when IsReplyTo(r, getActualSpotCmd):
                    {
                        SetActualSpot(e.ResponseCMD);
                        break;
                    }
                case string r when IsReplyTo(r, getSpotHoursCmd):
                    {
                        SetSpotHours(e);
                        // This is a text comparison: with a max-spot reply of "8", only the reply
                        // for parameter "8" rebuilds the grid, and the replies for spots 1 to 7
                        // only fill SpotHrs.
                        if (e.RequestCMDParameter == MaxSpotsString)
                        {
                           CreateDataGridCollection();
                        }
                        break;
                    }



            }
        }

        /// <summary>
        /// Detaches the reply handler so subscriber2 no longer calls into this instance, then drops
        /// the publishers and the subscriber.
        /// </summary>
        public void Dispose()
        {
            MultiCommandPublisher = null;
            SingleCommandPublisher = null;
            subscriber2.CMD_Response -= UpdateMultiSpotShifterCMDs;            
            subscriber2 = null;
        }
    }
}
