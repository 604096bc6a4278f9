using System.Collections.Generic;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.ViewModels;
using Xunit;

namespace LaserControl.Tests
{
    public class SendPathTests
    {
        [Fact]
        public void ReplyReachesOnlyTheViewModelThatAsked()
        {
            var mediator = SingeltonMediator.GetGetMediator();
            var got = new List<CmdSourceViewModel>();
            foreach (var vm in new[] { CmdSourceViewModel.MAINWINDOW_VM, CmdSourceViewModel.SERVICE_VM, CmdSourceViewModel.CONNECTIONS_VM })
                new Subscriber2(mediator, vm).CMD_Response += (s, r) => got.Add(vm);

            var details = new ResponseDetails { DestinationEnum = (ushort)CmdSourceViewModel.SERVICE_VM };
            new MySerThread().PublishSerialResponseCmd(new SerialEventArgs(details));

            Assert.Equal(new[] { CmdSourceViewModel.SERVICE_VM }, got);
        }

        [Fact]
        public void CommandQueueWithNoListenerAttachedIsSkipped()
        {
            var mediator = new ConcreteMediator();
            new Subscriber1(mediator, Topic.COMMANDS_ACTUALVIEWMODEL);
            new Subscriber1(mediator, Topic.SINGLE_COMMAND_QUE);
            var subscriber2 = new Subscriber2(mediator, CmdSourceViewModel.SERVICE_VM);

            mediator.PublishCMDList(new CommandQue(), Topic.COMMANDS_ACTUALVIEWMODEL);
            mediator.PublishCMDList(new CommandQue(), Topic.SINGLE_COMMAND_QUE);
            subscriber2.Handle(new CommandQue());
            subscriber2.Handle(new CommandQue(), true);
        }
    }
}
