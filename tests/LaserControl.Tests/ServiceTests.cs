/*
 * Tests the service view model's command queues and its handling of replies. The constructor sets
 * RANGER, records a copy of each queue on the single-command topic in sent, and builds the view
 * model last. Reply publishes a reply addressed to SERVICE_VM without a tag object. Commands lists
 * a queue's command strings in index order.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.ViewModels;
using Xunit;

namespace LaserControl.Tests
{
    public class ServiceTests
    {
        private readonly List<CommandQue> sent = new List<CommandQue>();
        private readonly ServiceViewModel service;

        public ServiceTests()
        {
            SingletonSystemStatus.GetSystemStatusInstance().SetLaserClass(eLaserClass.RANGER);
            SingletonCmdList.GetCmdListInstance().FillList(eLaserClass.RANGER);
            new Subscriber1(SingeltonMediator.GetMediator(), Topic.SINGLE_COMMAND_QUE).CMD_Queue_Single += (s, q) => sent.Add(q.DeepCopy());
            service = new ServiceViewModel();
        }

        private static string[] Commands(CommandQue queue) =>
            Enumerable.Range(0, queue.Count()).Select(i => queue.ReadIndex(i).CmdU).ToArray();

        private void Reply(string request, string response) =>
            new Subscriber3(SingeltonMediator.GetMediator()).PublishReponseDetails(
                new ResponseDetails { RequestCMD = request, ResponseCMD = response }, CmdSourceViewModel.SERVICE_VM);

        [Fact]
        public void RegulatorSwitchWaitsForItsStatusReply()
        {
            service.SwitchDiodeRegulatorONOFF.Execute("ON");
            // Switching the regulator queues the status query before the set ("1" for ON), and
            // both are tagged SERVICE_VM.
            Assert.Equal(new[] { "HEAD:TEC:DIOD1?", "HEAD:TEC:DIOD1 1" }, Commands(sent[0]));
            Assert.All(Enumerable.Range(0, 2), i => Assert.Equal(CmdSourceViewModel.SERVICE_VM, sent[0].ReadIndex(i).Type));

            // A second switch before the query is answered queues nothing, so sent still holds one
            // queue.
            service.SwitchDiodeRegulatorONOFF.Execute("ON");
            Assert.Single(sent);

            // A reply of "1" marks the regulator enabled. OFF then queues a new pair whose set, at
            // index 1, carries "0".
            Reply("HEAD:TEC:DIOD1?", "1");
            Assert.True(service.Diode_TEC_RegulatorEnable);
            service.SwitchDiodeRegulatorONOFF.Execute("OFF");
            Assert.Equal("HEAD:TEC:DIOD1 0", sent[1].ReadIndex(1).CmdU);
        }

        [Fact]
        public void AccessLevelButtonsAskForTheLevelAfterTheSwitch()
        {
            service.SendActivateUserMode.Execute(null);
            service.SendActivateFactoryMode.Execute(null);
            // Each access-level button queues the switch first and a USER? query after it, one
            // queue per button.
            Assert.Equal(new[] { "USER USER", "USER?" }, Commands(sent[0]));
            Assert.Equal(new[] { "USER FACTORY", "USER?" }, Commands(sent[1]));
        }

        [Fact]
        public void FanSetPointReplyShowsTheCaseTemperatureSetPoint()
        {
            // The reply text "25.0" is shown unchanged as the case temperature set point.
            Reply("HEAD:FANCONT:TEMP?", "25.0");
            Assert.Equal("25.0", service.CaseTemperature_Set);
        }
    }
}
