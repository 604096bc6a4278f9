/*
 * Tests the terminal view model's suggestions and the path of a typed command. EoneTerminal puts
 * the shared status and command list into the EONE state, sets the access level and builds the
 * terminal last. The first test shows that the suggestion list grows with the access level. The
 * second sends typed commands and plays the command reply and then the status reply back through
 * the mediator, both carrying the command's tag. A row is handed to ResponseDispatcher.Dispatch
 * only when the status reply is "0".
 */
using System.Threading.Tasks;
using TellaRio.Helper;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.ViewModels;
using Xunit;
using static TellaRio.Model.Common.DataStructures;

namespace LaserControl.Tests
{
    public class TerminalTests
    {
        private static async Task<TerminalViewModel> EoneTerminal(string accessLevel)
        {
            SystemStatus status = SingletonSystemStatus.GetSystemStatusInstance();
            await status.SetSystemIdnAsync("IXNEDEX,EONE-HP-355-4W,XXXX-XXXX,V2.2.3.102");
            SingletonCmdList.GetCmdListInstance().FillList(status.GetLaserClass());
            status.SetUserStatus(accessLevel);
            return new TerminalViewModel();
        }

        [Fact]
        public async Task SuggestionsFollowTheAccessLevel()
        {
            var terminal = await EoneTerminal("USER");
            string applied = null;
            // SuggestionApplied reports the full suggestion and how many characters were typed, so
            // applied holds the typed prefix.
            terminal.SuggestionApplied += (text, typed) => applied = text.Substring(0, typed);
            terminal.UserInputRaw = "READ:";
            var userList = terminal.Suggestions;
            Assert.Equal("READ:", applied);
            Assert.StartsWith("READ:", terminal.SuggestedText);

            // The access level is read again on the next input, so FACTORY yields more suggestions
            // than USER.
            SingletonSystemStatus.GetSystemStatusInstance().SetUserStatus("FACTORY");
            terminal.UserInputRaw = "READ:";
            Assert.True(terminal.Suggestions.Count > userList.Count);
            Assert.Equal("READ:", terminal.SuggestedText); // not grown: the typed text stays
        }

        [Fact]
        public async Task TypedCommandGoesOutTaggedAndItsRepliesFillTheRow()
        {
            var terminal = await EoneTerminal("USER");
            var mediator = SingeltonMediator.GetMediator();
            CommandQue sent = null;
            new Subscriber1(mediator, Topic.SINGLE_COMMAND_QUE).CMD_Queue_Single += (s, q) => sent = q.DeepCopy();
            SendedCommand passedOn = null;
            // Dispatch is a static hook, replaced here and reset to null at the end of the test.
            ResponseDispatcher.Dispatch = (s, c) => passedOn = c;

            terminal.SuggestedText = "MODE:AUTOON 1";
            terminal.SendCommand.Execute(null);

            CmdTable command = sent.ReadIndex(1); // the scheduler sends index 1 first
            Assert.Equal(("MODE:AUTOON 1", CmdSourceViewModel.TERMINAL_VM), (command.CmdU, command.Type));
            // Index 0 holds the status query and index 1 holds the typed command. Both carry the
            // same tag, command.O.
            Assert.Equal("STAT:COND:CMD?", sent.ReadIndex(0).CmdU);

            var publisher = new Subscriber3(mediator);
            publisher.PublishReponseDetails(new ResponseDetails { RequestCMD = command.CmdU, ResponseCMD = "1", DestinationObject = command.O }, CmdSourceViewModel.TERMINAL_VM);
            // The command reply alone fills part of the row and does not dispatch it. The status
            // reply "0" completes the row and hands it on.
            Assert.Null(passedOn);
            publisher.PublishReponseDetails(new ResponseDetails { RequestCMD = "STAT:COND:CMD?", ResponseCMD = "0", DestinationObject = command.O }, CmdSourceViewModel.TERMINAL_VM);

            SendedCommand row = Assert.Single(terminal.SendedCommands);
            Assert.Equal(("MODE:AUTOON 1", "1", "0"), (row.SCommand, row.SResponse, row.SStatus));
            Assert.Same(row, passedOn);

            // A command the laser refuses fills its row but is not handed on.
            terminal.SuggestedText = "MODE:AUTOON 2";
            terminal.SendCommand.Execute(null);
            object refused = sent.ReadIndex(1).O;
            // An empty reply with status "2" still fills the second row, but passedOn remains the
            // first row.
            publisher.PublishReponseDetails(new ResponseDetails { RequestCMD = "MODE:AUTOON 2", ResponseCMD = "", DestinationObject = refused }, CmdSourceViewModel.TERMINAL_VM);
            publisher.PublishReponseDetails(new ResponseDetails { RequestCMD = "STAT:COND:CMD?", ResponseCMD = "2", DestinationObject = refused }, CmdSourceViewModel.TERMINAL_VM);
            Assert.Equal(("", "2"), (terminal.SendedCommands[1].SResponse, terminal.SendedCommands[1].SStatus));
            Assert.Same(row, passedOn);
            ResponseDispatcher.Dispatch = null;
        }
    }
}
