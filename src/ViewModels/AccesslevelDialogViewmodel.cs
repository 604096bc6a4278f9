/*
 * Drives a dialog that switches an instrument between user mode and service mode through queued
 * serial commands. Each action fills the shared CommandQue with a status query tagged by an id
 * string and the switch command. It then publishes the queue through the mediator on the
 * single-command topic and clears it. Replies arrive through a Subscriber2 registered for this
 * view model's source, and UpdateAccesslevelDialogCMD turns them into ServiceModeState, its icon
 * and LockFeedback text. Ok and Cancel only raise events for the hosting window.
 */
using TellaRio.Commands;
using TellaRio.Controls;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using System;
using System.ComponentModel;
using System.Windows.Input;
using MaterialDesignThemes.Wpf;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// Event data holding one byte request id, set by the constructor.
    /// </summary>
    public class TimerEventArgs : EventArgs
    {
        public byte RequestId;
        public TimerEventArgs(byte RequestId) 
        { 
            this.RequestId = RequestId;
        }
    }
    public class AccesslevelDialogViewmodel : ViewModelBase, INotifyPropertyChanged
    {
       

        /// <summary>
        /// Raised by OkCommand and CancelCommand with empty arguments; the null-conditional invoke
        /// means nothing happens when no handler is attached.
        /// </summary>
        public event EventHandler? Ok;
        public event EventHandler? Cancel;

        private IMediator _mediator;
        private Subscriber2 subscriber2;
        private Subscriber3 SingleCommandPublisher;

        /// <summary>
        /// One scratch queue shared by every send method: each adds entries, publishes, then calls
        /// ClearAll, so one action's entries are not published again by the next.
        /// </summary>
        CommandQue SingleCommandList;

        private ICommand _SendSwitchToUserMode;
        private ICommand _SendCodeToEnterServiceMode;
        private ICommand _SendSetNewCode;
        private ICommand _OkCommand; 
        private ICommand _CancelCommand;
        private PackIconKind _userModeStateIcon;


        /// <summary>
        /// Looks up the shared command list on every read instead of caching it; GetCmd and
        /// SetCmdPar on it build the entries queued below.
        /// </summary>
        public CMD_List? Cmdl
        {
            get
            {
                return SingletonCmdList.GetCmdListInstance();   
            }
        }


        public ICommand SendSwitchToUserMode
        {
            get { return _SendSwitchToUserMode; }
            set
            {
                _SendSwitchToUserMode = value;
            }
        }

        public ICommand SendCodeToEnterServiceMode
        {
            get { return _SendCodeToEnterServiceMode; }
            set
            {
                _SendCodeToEnterServiceMode = value;
            }
        }
        public ICommand SendSetNewCode
        {
            get { return _SendSetNewCode; }
            set
            {
                _SendSetNewCode = value;
            }
        }

        public ICommand OkCommand
        {
            get { return _OkCommand; }
            set
            {
                _OkCommand = value;
            }
        }
        public ICommand CancelCommand
        {
            get { return _CancelCommand; }
            set
            {
                _CancelCommand = value;
            }
        }
        

        

        
        string key = "";
        /// <summary>
        /// Code typed by the user, sent as the parameter of the service-mode switch; change
        /// notification fires only when the text actually differs.
        /// </summary>
        public string Key
        {
            get { return key; }
            set
            {
                if (key != value)
                {
                    key = value;
                    OnPropertyChanged(nameof(Key));
                }
            }
        }

        public PackIconKind UserModeStateIcon
        {

            get { return _userModeStateIcon; }

            // Unlike Key, this setter raises PropertyChanged even when the value is unchanged.
            set { _userModeStateIcon = value; OnPropertyChanged(nameof(UserModeStateIcon)); }

        }

        /// <summary>
        /// Initialised without going through the setter, so the icon stays SecurityLock from the
        /// constructor until the first reply sets the state.
        /// </summary>
        bool _serviceModeState = true;

        public bool ServiceModeState
        {

            get { return _serviceModeState; }

            // Setting the state also picks the icon: false gives GoogleController, true gives
            // Certificate.
            set 
            { 
                _serviceModeState = value;
                OnPropertyChanged(nameof(ServiceModeState));
                if (_serviceModeState == false)
                {
                    UserModeStateIcon = MaterialDesignThemes.Wpf.PackIconKind.GoogleController;                   
                }
                else
                {
                    UserModeStateIcon = MaterialDesignThemes.Wpf.PackIconKind.Certificate;                 
                }
            }

             
        }


        string? newCodeFeedback;
        public string? NewCodeFeedback
        {
            get { return newCodeFeedback; }
            set { newCodeFeedback = value; OnPropertyChanged(nameof(NewCodeFeedback)); }

        }

        string? lockFeedback;

        public string? LockFeedback
        {
            get { return lockFeedback; }
            set { lockFeedback = value; OnPropertyChanged(nameof(LockFeedback)); }
        }

        /// <summary>
        /// Queues a status query tagged with the id, then the user-switch command with two empty
        /// parameters. Only the status query carries the id, so only its reply reaches
        /// TranslateSerialCmdSTSForKeyOperations.
        /// </summary>
        private void SwitchToUserMode(object obj)
        {
            object id = "SwitchToUserModeCMD";

            SingleCommandList.Add(
                       ShowOn.SHOW_ON_STATUS_BAR,
                       CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM,
                       id,
                       Cmdl.GetCmd(eCMD.GET_SERIAL_COMMAND_STATUS));
            SingleCommandList.Add(ShowOn.SHOW_ON_STATUS_BAR,
                                         CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM, null,
                                         Cmdl.SetCmdPar(eCMD.SWITCH_USER_USER, "", ""));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            // Clearing right after publishing leaves the shared queue empty for the next action.
            SingleCommandList.ClearAll();


        }

        private void UnlockServiceMode(object obj)
        {
            // This id string must match the literal checked in UpdateAccesslevelDialogCMD and
            // TranslateSerialCmdSTSForKeyOperations, or the reply is dropped.
            object id = "SwitchToServiceModeCMD";

            SingleCommandList.Add(
                       ShowOn.SHOW_ON_STATUS_BAR,
                       CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM,
                       id,
                       Cmdl.GetCmd(eCMD.GET_SERIAL_COMMAND_STATUS));
            // The entered Key is passed as the first parameter of the service-mode switch, and
            // this entry carries no id.
            SingleCommandList.Add(ShowOn.SHOW_ON_STATUS_BAR,
                                         CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM, null,
                                         Cmdl.SetCmdPar(eCMD.SWITCH_USER_SERVICE, Key.ToString(), ""));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Asks for the current user level without an id; the reply is handled by the "USER?" case
        /// of UpdateAccesslevelDialogCMD.
        /// </summary>
        private void GetUserModeStateInit()
        {
            SingleCommandList.Add(
                       ShowOn.SHOW_ON_STATUS_BAR,
                       CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM,
                       null,
                       Cmdl.GetCmd(eCMD.GET_USER));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        /// <summary>
        /// Order matters here: the queue and mediator must exist before the subscribers are built.
        /// The response handler is attached before GetUserModeStateInit publishes, so the startup
        /// reply can be handled.
        /// </summary>
        public AccesslevelDialogViewmodel()
        {
            UserModeStateIcon = MaterialDesignThemes.Wpf.PackIconKind.SecurityLock;

            OkCommand = new RelayCommand((o) => Ok?.Invoke(this, EventArgs.Empty));
            CancelCommand = new RelayCommand((c) => Cancel?.Invoke(this, EventArgs.Empty));

            SingleCommandList = new CommandQue();
            _mediator = SingeltonMediator.GetMediator();  

            subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM);
            SingleCommandPublisher = new Subscriber3(_mediator);

            subscriber2.CMD_Response += UpdateAccesslevelDialogCMD;

            SendSwitchToUserMode = new RelayCommand(SwitchToUserMode);
            SendCodeToEnterServiceMode = new RelayCommand(UnlockServiceMode);

            GetUserModeStateInit();
        }


        /// <summary>
        /// Maps a command-status code to feedback text for one of the two switch ids, and on code 0
        /// also sets ServiceModeState. Example: target "SwitchToServiceModeCMD" with 0 gives
        /// "Service Mode!" and state true; 4 gives "code wrong"; 3 or any other unlisted code gives
        /// "wrong code". Any other target string keeps "error".
        /// </summary>
        private string TranslateSerialCmdSTSForKeyOperations(string target, uint cmdSTS)
        {
            string SerialCmdStatus = "error";

            if (target == "SwitchToUserModeCMD")
            {
                switch (cmdSTS)
                {
                    case 0:
                        SerialCmdStatus = "User mode"; ServiceModeState = false;
                        break;
                    case 1: SerialCmdStatus = "unknown Command"; break;
                    case 2: SerialCmdStatus = "cmd not allowed"; break;
                    case 4: SerialCmdStatus = "code wrong"; break;
                    default: SerialCmdStatus = "wrong code"; break;
                }
            }

            if (target == "SwitchToServiceModeCMD")
            {
                switch (cmdSTS)
                {
                    case 0:
                        SerialCmdStatus = "Service Mode!"; ServiceModeState = true;
                        break;
                    case 1: SerialCmdStatus = "unknown Command"; break;
                    case 2: SerialCmdStatus = "cmd not allowed"; break;
                    case 4: SerialCmdStatus = "code wrong"; break;
                    default: SerialCmdStatus = "wrong code"; break;
                }
            }

            return SerialCmdStatus;
        }


        /// <summary>
        /// Handles responses routed to this view model, choosing on the request text. The startup
        /// user query sets the mode, and the status query updates LockFeedback. Other requests are
        /// ignored.
        /// </summary>
        void UpdateAccesslevelDialogCMD(object? sender, ResponseDetails e)
        {
            uint lCMD_STS;

            switch (e.RequestCMD)
            {
                case "USER?":   // reveals whether the instrument is already in service mode at startup
                    switch (e.ResponseCMD)
                    {
                        case "SERVICE":
                            ServiceModeState = true;
                            break;
                        case "USER":
                            ServiceModeState = false;
                            break;
                        // Any reply other than SERVICE or USER is treated as user mode.
                        default:
                            ServiceModeState = false;
                            break;
                    }
                    break;
                case "STAT:COND:CMD?":
                    UInt32.TryParse(e.ResponseCMD, out lCMD_STS);
                    // Only status replies tagged by SwitchToUserMode or UnlockServiceMode change
                    // the feedback; untagged status replies are left alone.
                    if (e.DestinationObject.ToString() == "SwitchToServiceModeCMD" || e.DestinationObject.ToString() == "SwitchToUserModeCMD")
                    {
                        LockFeedback = TranslateSerialCmdSTSForKeyOperations(e.DestinationObject.ToString(), lCMD_STS);
                    }
                    break;
                default:
                    break;
            }
        }

    }
}
