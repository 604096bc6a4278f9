/*
 * Checks that the key and access-level dialogs send their code right after a status query, and
 * that the text they show comes from the laser's status reply. The constructor sets the shared
 * status and command list to RANGER and records a copy of every queue published on the
 * single-command topic, so sent[1] is the queue the button produced. Status plays a status reply
 * back through the mediator and carries the query's tag object, which lets the dialog match the
 * reply to its own request.
 */
using System.Collections.Generic;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.ViewModels;
using Xunit;

namespace LaserControl.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// The process-wide mediator, shared by the dialogs, the subscriber below and the Status
        /// helper.
        /// </summary>
        private readonly IMediator mediator = SingeltonMediator.GetMediator();
        private readonly List<CommandQue> sent = new List<CommandQue>();

        public DialogTests()
        {
            SingletonSystemStatus.GetSystemStatusInstance().SetLaserClass(eLaserClass.RANGER);
            SingletonCmdList.GetCmdListInstance().FillList(eLaserClass.RANGER);
            // Each queue is copied on arrival, so later changes to the published object cannot
            // alter what the assertions read.
            new Subscriber1(mediator, Topic.SINGLE_COMMAND_QUE).CMD_Queue_Single += (s, q) => sent.Add(q.DeepCopy());
        }

        /// <summary>
        /// DestinationObject must be the O object of the queued status query; the dialog matches
        /// the reply through it.
        /// </summary>
        private void Status(string reply, object tag, CmdSourceViewModel dialog) =>
            new Subscriber3(mediator).PublishReponseDetails(new ResponseDetails { RequestCMD = "STAT:COND:CMD?", ResponseCMD = reply, DestinationObject = tag }, dialog);

        [Fact]
        public void KeyDialogSendsLockAndShowsOnlyTheLasersVerdict()
        {
            var vm = new KeyDialogViewmodel { Key = "1234" };
            vm.SendLock.Execute(null);

            // queues: lock state at start, [status query, lock], lock state again
            CmdTable status = sent[1].ReadIndex(0), lockCmd = sent[1].ReadIndex(1);
            Assert.Equal(("STAT:COND:CMD?", "KEY:LOCK 1234"), (status.CmdU, lockCmd.CmdU));
            Assert.All(new[] { status, lockCmd }, c => Assert.Equal(CmdSourceViewModel.KEYDIALOG_VM, c.Type));

            // Replies are applied in order to the same dialog: status "4" shows "code wrong", the
            // non-status "1.23" shows "wrong code", and only "0" shows "Locked".
            foreach (var (reply, shown) in new[] { ("4", "code wrong"), ("1.23", "wrong code"), ("0", "Locked") })
            {
                Status(reply, status.O, CmdSourceViewModel.KEYDIALOG_VM);
                Assert.Equal(shown, vm.LockFeedback); // "1.23" is no status, so not done
            }
        }

        [Fact]
        public void ServiceCodeGoesOutAfterATaggedStatusQueryAndTheLaserDecides()
        {
            var vm = new AccesslevelDialogViewmodel { Key = "4711" };
            vm.SendCodeToEnterServiceMode.Execute(null);

            // queues: access level at start, [status query, service code]
            CmdTable status = sent[1].ReadIndex(0);
            Assert.Equal(("STAT:COND:CMD?", "USER SERVICE 4711"), (status.CmdU, sent[1].ReadIndex(1).CmdU));

            // A USER? reply of "USER" comes first; after it, status "4" leaves ServiceModeState
            // false, and only status "0" sets it true with "Service Mode!".
            new Subscriber3(mediator).PublishReponseDetails(new ResponseDetails { RequestCMD = "USER?", ResponseCMD = "USER" }, CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM);
            Status("4", status.O, CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM);
            Assert.Equal(("code wrong", false), (vm.LockFeedback, vm.ServiceModeState));
            Status("0", status.O, CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM);
            Assert.Equal(("Service Mode!", true), (vm.LockFeedback, vm.ServiceModeState));
        }
    }
}
