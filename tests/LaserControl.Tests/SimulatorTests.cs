/*
 * Tests the laser simulator behind the virtual serial port. Connect wires the port's DataReceived
 * event to the simulator and stores each answer in a one-element array that the test reads. The
 * assertions follow Write directly, so they rely on the handler running before Write returns. The
 * last test queues two responses and reads them back together.
 */
using TellaRio.Source;
using Xunit;

namespace LaserControl.Tests
{
    public class SimulatorTests
    {
        /// <summary>Joins the simulator to the virtual port as MySerThread does for "SIM HP".</summary>
        private static (VirtualSerialPort port, string[] reply) Connect(string model)
        {
            var port = new VirtualSerialPort();
            var simulator = new LaserSystemSimulator();
            var reply = new string[1];
            port.DataReceived += data =>
            {
                // The model is set again on every write, before the simulator generates the
                // response.
                simulator.SetLaserModel(model);
                port.SimulateResponse(simulator.generateResponse(data));
                reply[0] = port.Read();
            };
            return (port, reply);
        }

        [Fact]
        public void ExplorerHpAnswersIdentityEtrackAndAnyOtherCommand()
        {
            var (port, reply) = Connect("Explorer HP");

            port.Write("*idn?\r");
            Assert.Equal("IXNEDEX,EONE-HP-355-4W,XXXX-XXXX,V2.2.3.102\r\n", reply[0]);

            // This query is sent without a trailing "\r" and still gets "False\r\n".
            port.Write("MODE:ETRACK?");
            Assert.Equal("False\r\n", reply[0]);

            // A command the simulator has no special answer for gets "1.23\r\n".
            port.Write("DIOD1:CURR 5\r");
            Assert.Equal("1.23\r\n", reply[0]);
        }

        [Fact]
        public void UnknownModelIsNotConfigured()
        {
            var (port, reply) = Connect("Made-up Model 7");

            port.Write("*idn?\r");
            // For an unknown model, the reply text has no line ending.
            Assert.Equal("Laser Model not configured!", reply[0]);
        }

        [Fact]
        public void TwoRepliesQueuedBeforeReadAreBothReturned()
        {
            var port = new VirtualSerialPort();
            port.SimulateResponse("False\r\n");
            port.SimulateResponse("1.23\r\n");

            // One Read returns both queued responses joined, in the order they were queued.
            Assert.Equal("False\r\n1.23\r\n", port.Read());
        }
    }
}
