using TellaRio.Commands;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using System;
using System.Windows.Input;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// View model of the key-lock dialog, created in KeyDialog.xaml. The entered key goes to the
    /// laser with KEY:UNLOCK or KEY:LOCK, a new key with KEY:SET. The laser decides; its verdict
    /// from the tagged STAT:COND:CMD? is shown as LockFeedback, and KEY:LOCK? gives LockState.
    /// </summary>
    public class KeyDialogViewmodel : ViewModelBase
    {
        public event EventHandler? Ok;
        public event EventHandler? Cancel;

        private Subscriber2 subscriber2;
        private Subscriber3 SingleCommandPublisher;

        CommandQue SingleCommandList = new CommandQue();

        public CMD_List Cmdl => SingletonCmdList.GetCmdListInstance();

        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand SendUnlock { get; }
        public ICommand SendLock { get; }
        public ICommand SendSetNewCode { get; }

        string key = "";
        public string Key
        {
            get { return key; }
            set { key = value; OnPropertyChanged(nameof(Key)); }
        }

        // Entered in the view's NewKeyEnterPanel.
        string newKey = "";
        public string NewKey
        {
            get { return newKey; }
            set { newKey = value; OnPropertyChanged(nameof(NewKey)); }
        }

        string? lockState;
        public string? LockState
        {
            get { return lockState; }
            set { lockState = value; OnPropertyChanged(nameof(LockState)); }
        }

        string? lockFeedback;
        public string? LockFeedback
        {
            get { return lockFeedback; }
            set { lockFeedback = value; OnPropertyChanged(nameof(LockFeedback)); }
        }

        public KeyDialogViewmodel()
        {
            OkCommand = new RelayCommand((o) => Ok?.Invoke(this, EventArgs.Empty));
            CancelCommand = new RelayCommand((c) => Cancel?.Invoke(this, EventArgs.Empty));

            IMediator mediator = SingeltonMediator.GetMediator();
            subscriber2 = new Subscriber2(mediator, CmdSourceViewModel.KEYDIALOG_VM);
            SingleCommandPublisher = new Subscriber3(mediator);
            subscriber2.CMD_Response += UpdateKeyDialogCMD;

            // Each id is the text shown when the laser reports the command done.
            SendUnlock = new RelayCommand(o => SendKeyCommand("Unlocked", eCMD.SET_PASSWORD_UNLOCK, Key));
            SendLock = new RelayCommand(o => SendKeyCommand("Locked", eCMD.SET_PASSWORD_LOCK, Key));
            SendSetNewCode = new RelayCommand(o => SendKeyCommand("New key set", eCMD.SET_PASSWORD_KEY, NewKey));

            GetLockState();
        }

        /// <summary>
        /// Queues a status query tagged with the id before the key command and publishes both as
        /// one batch, as the access-level dialog does; then asks for the lock state again.
        /// </summary>
        private void SendKeyCommand(string id, eCMD cmd, string par)
        {
            SingleCommandList.Add(ShowOn.SHOW_ON_STATUS_BAR, CmdSourceViewModel.KEYDIALOG_VM, id, Cmdl.GetCmd(eCMD.GET_SERIAL_COMMAND_STATUS));
            SingleCommandList.Add(ShowOn.SHOW_ON_STATUS_BAR, CmdSourceViewModel.KEYDIALOG_VM, null, Cmdl.SetCmdPar(cmd, par, ""));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
            GetLockState();
        }

        private void GetLockState()
        {
            SingleCommandList.Add(ShowOn.SHOW_ON_STATUS_BAR, CmdSourceViewModel.KEYDIALOG_VM, null, Cmdl.GetCmd(eCMD.GET_PASSWORD_LOCK));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        void UpdateKeyDialogCMD(object? sender, ResponseDetails e)
        {
            switch (e.RequestCMD)
            {
                case "KEY:LOCK?":
                    LockState = e.ResponseCMD;
                    break;
                case "STAT:COND:CMD?":
                    // Only a status of 0 from the laser counts as done; a reply that is no number
                    // shows as refused.
                    if (!UInt32.TryParse(e.ResponseCMD, out uint cmdSTS)) cmdSTS = uint.MaxValue;
                    switch (cmdSTS)
                    {
                        case 0: LockFeedback = e.DestinationObject.ToString(); break;
                        case 1: LockFeedback = "unknown Command"; break;
                        case 2: LockFeedback = "cmd not allowed"; break;
                        case 4: LockFeedback = "code wrong"; break;
                        default: LockFeedback = "wrong code"; break;
                    }
                    break;
            }
        }
    }
}
