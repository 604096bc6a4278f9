using System.Collections.Generic;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.ViewModels;
using Xunit;

namespace LaserControl.Tests
{
    public class AccessLevelDialogTests
    {
        [Fact]
        public void ServiceCodeGoesOutAfterATaggedStatusQueryAndTheLaserDecides()
        {
            SingletonSystemStatus.GetSystemStatusInstance().SetLaserClass(eLaserClass.RANGER);
            SingletonCmdList.GetCmdListInstance().FillList(eLaserClass.RANGER);
            var mediator = SingeltonMediator.GetGetMediator();
            var sent = new List<CommandQue>();
            new Subscriber1(mediator, Topic.SINGLE_COMMAND_QUE).CMD_Queue_Single += (s, q) => sent.Add(q.DeepCopy());

            var vm = new AccesslevelDialogViewmodel { Key = "4711" };
            vm.SendCodeToEnterServiceMode.Execute(null);

            // queues: access level at start, [status query, service code]
            CmdTable status = sent[1].ReadIndex(0);
            Assert.Equal(("STAT:COND:CMD?", "USER SERVICE 4711"), (status.CmdU, sent[1].ReadIndex(1).CmdU));

            var publisher = new Subscriber3(mediator);
            publisher.PublishReponseDetails(new ResponseDetails { RequestCMD = "USER?", ResponseCMD = "USER" }, CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM);
            publisher.PublishReponseDetails(new ResponseDetails { RequestCMD = "STAT:COND:CMD?", ResponseCMD = "4", DestinationObject = status.O }, CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM);
            Assert.Equal(("code wrong", false), (vm.LockFeedback, vm.ServiceModeState));
            publisher.PublishReponseDetails(new ResponseDetails { RequestCMD = "STAT:COND:CMD?", ResponseCMD = "0", DestinationObject = status.O }, CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM);
            Assert.Equal(("Service Mode!", true), (vm.LockFeedback, vm.ServiceModeState));
        }
    }
}
