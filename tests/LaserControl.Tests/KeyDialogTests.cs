using System.Collections.Generic;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.ViewModels;
using Xunit;

namespace LaserControl.Tests
{
    public class KeyDialogTests
    {
        [Fact]
        public void KeyDialogSendsLockAndShowsOnlyTheLasersVerdict()
        {
            SingletonSystemStatus.GetSystemStatusInstance().SetLaserClass(eLaserClass.RANGER);
            SingletonCmdList.GetCmdListInstance().FillList(eLaserClass.RANGER);
            var mediator = SingeltonMediator.GetGetMediator();
            var sent = new List<CommandQue>();
            new Subscriber1(mediator, Topic.SINGLE_COMMAND_QUE).CMD_Queue_Single += (s, q) => sent.Add(q.DeepCopy());

            var vm = new KeyDialogViewmodel { Key = "1234" };
            vm.SendLock.Execute(null);

            // queues: lock state at start, [status query, lock], lock state again
            CmdTable status = sent[1].ReadIndex(0), lockCmd = sent[1].ReadIndex(1);
            Assert.Equal(("STAT:COND:CMD?", "KEY:LOCK 1234"), (status.CmdU, lockCmd.CmdU));
            Assert.All(new[] { status, lockCmd }, c => Assert.Equal(CmdSourceViewModel.KEYDIALOG_VM, c.Type));

            foreach (var (reply, shown) in new[] { ("4", "code wrong"), ("1.23", "wrong code"), ("0", "Locked") })
            {
                var details = new ResponseDetails { RequestCMD = "STAT:COND:CMD?", ResponseCMD = reply, DestinationObject = status.O };
                new Subscriber3(mediator).PublishReponseDetails(details, CmdSourceViewModel.KEYDIALOG_VM);
                Assert.Equal(shown, vm.LockFeedback); // "1.23" is no status, so not done
            }
        }
    }
}
