/*
 * Tests the routing of serial replies and command queues through the mediator. It also checks the
 * short command forms that the command list produces. One test subscribes three view models and
 * checks that a reply reaches only the one named in DestinationEnum. Another publishes to
 * subscribers that have no handler attached. The last fills the list for RANGER and then EONE and
 * compares the long and short strings.
 */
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
            var mediator = SingeltonMediator.GetMediator();
            var got = new List<CmdSourceViewModel>();
            // Each subscriber records its own view model, so got lists every receiver in the order
            // it was called.
            foreach (var vm in new[] { CmdSourceViewModel.MAINWINDOW_VM, CmdSourceViewModel.SERVICE_VM, CmdSourceViewModel.CONNECTIONS_VM })
                new Subscriber2(mediator, vm).CMD_Response += (s, r) => got.Add(vm);

            var details = new ResponseDetails { DestinationEnum = (ushort)CmdSourceViewModel.SERVICE_VM };
            // The reply goes out through the serial thread's publish path, which routes by the
            // numeric DestinationEnum.
            new MySerThread().PublishSerialResponseCmd(new SerialEventArgs(details));

            Assert.Equal(new[] { CmdSourceViewModel.SERVICE_VM }, got);
        }

        [Fact]
        public void CommandQueueWithNoListenerAttachedIsSkipped()
        {
            // A fresh ConcreteMediator keeps these subscribers off the shared singleton. The test
            // has no asserts, so it passes when none of these calls throws while no event handler
            // is attached.
            var mediator = new ConcreteMediator();
            new Subscriber1(mediator, Topic.COMMANDS_ACTUALVIEWMODEL);
            new Subscriber1(mediator, Topic.SINGLE_COMMAND_QUE);
            var subscriber2 = new Subscriber2(mediator, CmdSourceViewModel.SERVICE_VM);

            mediator.PublishCMDList(new CommandQue(), Topic.COMMANDS_ACTUALVIEWMODEL);
            mediator.PublishCMDList(new CommandQue(), Topic.SINGLE_COMMAND_QUE);
            subscriber2.Handle(new CommandQue());
            subscriber2.Handle(new CommandQue(), true);
        }

        [Fact]
        public void ShortFormsNameTheirOwnCommandAndTakeOneColonBeforeTheValue()
        {
            CMD_List cmdl = SingletonCmdList.GetCmdListInstance();
            cmdl.FillList(eLaserClass.RANGER);
            // Each short form starts with its own mnemonic. Queries are prefixed with "?", and a
            // value follows a single colon, as in "APRTPCFG:1" and "?SSUB:3".
            Assert.Equal("APRTPCFG:1", cmdl.SetCmdPar(eCMD.SET_APORT_POLARITY_CONFIG, "1").ShortCMD);
            Assert.Equal("?APRTPCFG", cmdl.GetCmd(eCMD.GET_APORT_POLARITY_CONFIG).ShortCMD);
            Assert.Equal("?APRTSSTS", cmdl.GetCmd(eCMD.GET_APORT_PIN_STATUS_BYTE).ShortCMD);
            Assert.Equal("?SSUB:3", cmdl.GetCmdPar(eCMD.GET_FAULT_SUB, "3").ShortCMD);
            Assert.Equal("SHFSPOT:2", cmdl.SetCmdPar(eCMD.SET_SESAM_SPOT, "2").ShortCMD);

            cmdl.FillList(eLaserClass.EONE);
            CMD_Result calf = cmdl.SetCmdPar(eCMD.SET_PECALIBRATIONFACTOR, "1.5");
            // The long form keeps a space before the value ("PENER:CALF 1.5"), while the short
            // form uses a colon.
            Assert.Equal(("PENER:CALF 1.5", "PECALF:1.5"), (calf.LongCMD, calf.ShortCMD));
        }
    }
}
