using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using TellaRio.Commands;
using TellaRio.Helper;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.Model.Common;
using static TellaRio.Model.Common.DataStructures;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// View model of the terminal pane. It completes the typed command word from the commands of
    /// the current access level, sends the input followed by a STAT:COND:CMD? query, and keeps
    /// one history row per sent command that the two replies fill.
    /// </summary>
    public class TerminalViewModel : ViewModelBase
    {
        public SystemStatus SystemStatus => SingletonSystemStatus.GetSystemStatusInstance();
        public CMD_List Cmdl => SingletonCmdList.GetCmdListInstance();

        //mediator
        private IMediator _mediator;
        private Subscriber2 subscriber2;
        private Subscriber3 SingleCommandPublisher;
        private CommandQue SingleCommandList;

        /// <summary>
        /// Raised with the completed text and the length of the typed part, which the view keeps
        /// before the selected tail.
        /// </summary>
        public event Action<string, int> SuggestionApplied;
        public event Action<NotifyCollectionChangedEventArgs> CollectionChangedEvent;

        public ObservableCollection<SendedCommand> SendedCommands { get; } = new ObservableCollection<SendedCommand>();

        private List<string> suggestions = new List<string>();
        public List<string> Suggestions
        {
            get => suggestions;
            set => SetProperty(ref suggestions, value);
        }

        /// <summary>
        /// The whole input as sent: the completion, the typed text, or what the view copied in.
        /// </summary>
        public string SuggestedText { get; set; } = string.Empty;

        private string userInputRaw = string.Empty;
        public string UserInputRaw
        {
            get => userInputRaw;
            set
            {
                // Only a growing command word is completed, so deleting the suggested tail sticks.
                bool grown = value.Length > userInputRaw.Length;
                userInputRaw = value;
                int firstSpaceIndex = value.IndexOf(' ');
                string commandPart = firstSpaceIndex >= 0 ? value.Substring(0, firstSpaceIndex) : value;
                Suggestions = Cmdl.GetAutoCompletionList(SystemStatus.UserStatus, SystemStatus.GetLaserClass())
                    .Where(c => c.StartsWith(commandPart, StringComparison.OrdinalIgnoreCase)).ToList();
                SuggestedText = value;
                if (grown && firstSpaceIndex < 0 && Suggestions.Count > 0)
                {
                    SuggestedText = Suggestions[0];
                    SuggestionApplied?.Invoke(SuggestedText, value.Length);
                }
            }
        }

        public ICommand SendCommand { get; }

        public TerminalViewModel()
        {
            SingleCommandList = new CommandQue();
            _mediator = SingeltonMediator.GetMediator();
            subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.TERMINAL_VM);
            subscriber2.CMD_Response += UpdateTerminalCMD;
            SingleCommandPublisher = new Subscriber3(_mediator);
            SendedCommands.CollectionChanged += (s, e) => CollectionChangedEvent?.Invoke(e);
            SendCommand = new RelayCommand(SendTerminalCommand);
        }

        /// <summary>
        /// Both entries carry the history row. UpdateSingleCMDQueue reverses the published queue,
        /// so the status query goes out after the command.
        /// </summary>
        private void SendTerminalCommand(object obj)
        {
            string command = SuggestedText.Trim();
            // An empty command would make the scheduler reset the laser class.
            if (command == string.Empty)
            {
                return;
            }
            var row = new SendedCommand { SCommand = command, STimestamp = DateTime.Now.ToString("HH:mm:ss") };
            SingleCommandList.Add(ShowOn.TERMINAL, CmdSourceViewModel.TERMINAL_VM, row, SCPI.GET_SERIAL_COMMAND_STATUS);
            SingleCommandList.Add(ShowOn.TERMINAL, CmdSourceViewModel.TERMINAL_VM, row, command);
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
            SendedCommands.Add(row);
        }

        /// <summary>
        /// The first reply for a row is the command's, the second its STAT:COND:CMD? status. A
        /// status of 0 hands the row to the page shown, which reads the changed value back.
        /// </summary>
        private void UpdateTerminalCMD(object sender, ResponseDetails e)
        {
            if (!(e.DestinationObject is SendedCommand row))
            {
                return;
            }
            if (e.RequestCMD == SCPI.GET_SERIAL_COMMAND_STATUS && row.SResponse != null)
            {
                row.SStatus = e.ResponseCMD;
                if (row.SStatus == "0")
                {
                    ResponseDispatcher.Dispatch?.Invoke(this, row);
                }
            }
            else
            {
                row.SResponse = e.ResponseCMD;
            }
            // SendedCommand raises no change events, so the row is set again for the grid.
            DispatcherHelper.ExecuteOnUIThread(() =>
            {
                int index = SendedCommands.IndexOf(row);
                if (index >= 0)
                {
                    SendedCommands[index] = row;
                }
            });
        }
    }
}
