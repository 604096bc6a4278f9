/*
 * Tests the buffered sender that turns a parameter edit into a queue of a read-back query and a
 * set command. The queue goes out on the single-command topic. SimulatorClass puts the shared
 * status and command list into the EONE state, so both tests must await it before building view
 * models. NextSingleQueue turns the first published queue into "Type Command+Param" strings, and
 * the tests then assert on that text. The last test checks that a float read back from the laser
 * confirms a double setpoint.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.Service;
using TellaRio.ViewModels;
using Xunit;

namespace LaserControl.Tests
{
    public class SendDelayedCommandTests
    {
        private static async Task SimulatorClass()
        {
            // The identity string sets the laser class on the singleton status, and the command
            // list is then filled for EONE.
            await SingletonSystemStatus.GetSystemStatusInstance().SetSystemIdnAsync("IXNEDEX,EONE-HP-355-4W,XXXX-XXXX,V2.2.3.102");
            SingletonCmdList.GetCmdListInstance().FillList(eLaserClass.EONE);
        }

        /// <summary>
        /// Listens on the single command queue as ConnectionsViewModel does and copies the first
        /// queue published (the helper clears it after publishing).
        /// </summary>
        private static Task<string[]> NextSingleQueue()
        {
            // TrySetResult keeps only the first queue; later publications are ignored. WaitAsync
            // fails the test with a timeout if nothing arrives within two seconds.
            var published = new TaskCompletionSource<string[]>();
            new Subscriber1(SingeltonMediator.GetMediator(), Topic.SINGLE_COMMAND_QUE).CMD_Queue_Single +=
                (s, q) => published.TrySetResult(q.CMD_List.Select(c => $"{c.Type} {c.CmdU}{c.CMDParam}").ToArray());
            return published.Task.WaitAsync(TimeSpan.FromSeconds(2));
        }

        [Fact]
        public async Task UserServiceTemperatureEditQueuesSetAfterGetForThatViewModel()
        {
            await SimulatorClass();
            var listening = NextSingleQueue();
            var vm = new UserServiceViewModel();
            var shg = vm.SystemTemperaturesParameterItems.Single(i => i.Name == "SHG");

            // The value 1200.0000001 comes out as "CONT:SHG:TEMP 1200" in the expected set
            // command, so the extra digits are not sent.
            vm.BufferedCommandHelper.OnValueChanged(shg, 1200.0000001, CmdSourceViewModel.USER_SERVICE_VM); // Enter offset
            var queue = await listening;
            vm.Dispose();

            // ConnectionsViewModel reverses the queue, so the set is sent first.
            Assert.Equal(new[] { "USER_SERVICE_VM CONT:SHG:TEMP?", "USER_SERVICE_VM CONT:SHG:TEMP 1200" }, queue);
        }

        [Fact]
        public async Task SecondEditWithinBufferTimeReplacesFirstAndIsPendingUntilSent()
        {
            await SimulatorClass();
            var listening = NextSingleQueue();
            // Acquire and Release bracket the helper's use. The buffered command is read through a
            // static member, so it is shared between instances.
            var helper = new SendDelayedCommandHelper();
            helper.Acquire();
            var burst = new ConfigLaserParameterService().GetBurstAndFPSParameterItems()[0];
            var syncOutPin = new ConfigLaserParameterService().GetPolarityConfigurationParameterItems()[0];

            helper.OnValueChanged(burst, 100, CmdSourceViewModel.DASHBOARD_VM);
            helper.OnValueChanged(syncOutPin, 1, CmdSourceViewModel.CONNECTIONS_VM);
            // Only the second edit is pending: the buffered name is "19", the sync-out pin, and
            // the burst edit is gone.
            Assert.Equal("19", SendDelayedCommandHelper.ActualBufferedCommand.Name);
            var queue = await listening;
            helper.Release();

            Assert.Equal(new[] { "CONNECTIONS_VM CONFIG:APORT:POLAR:PIN? 19", "CONNECTIONS_VM CONFIG:APORT:POLAR:PIN 19,1" }, queue);
            // Nothing pending: the dashboard's name checks let polled replies through again.
            Assert.Null(SendDelayedCommandHelper.ActualBufferedCommand.Name);
        }

        [Fact]
        public void OneDecimalSetpointReadBackFromTheLaserIsConfirmed()
        {
            var service = new ConfigLaserParameterService();
            var items = service.GetEPulseParameterItems();
            var current = items.Single(i => i.Name == "Low diode current level");
            current.Value = 2.3;

            // 2.3f widens to about 2.29999995, not 2.3, so the confirmation must tolerate float
            // rounding against the 2.3 setpoint.
            service.UpdateCollectionActualValue(items, current.Name, 2.3f, false);

            Assert.True(current.IsConfirmed);
        }
    }
}
