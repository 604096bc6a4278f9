/*
 * Tests the system status that decodes the laser's identity, status words and fault lists. The
 * first test uses the shared singleton: it sets an identity, derives the laser class from it and
 * fills the command list for that class. The other tests use their own SystemStatus, so they do
 * not touch the shared state. They check the flag and row decoding, the reset, and the fault tree,
 * which is built only after every listed fault has its sub-faults.
 */
using System.Linq;
using System.Threading.Tasks;
using TellaRio.ViewModels;
using Xunit;

namespace LaserControl.Tests
{
    public class SystemStatusTests
    {
        [Fact]
        public async Task SimulatorIdentityGivesEoneAndItsCommands()
        {
            SystemStatus status = SingletonSystemStatus.GetSystemStatusInstance();

            // An identity string without a known model gives UNKNOW, and the valid EONE identity
            // after it changes the class.
            await status.SetSystemIdnAsync("firmware is loading...");
            Assert.Equal(eLaserClass.UNKNOW, status.GetLaserClass());

            await status.SetSystemIdnAsync("IXNEDEX,EONE-HP-355-4W,XXXX-XXXX,V2.2.3.102");
            Assert.Equal(eLaserClass.EONE, status.GetLaserClass());

            // as MainWindowViewModel.SetSpecificLaserSystem does
            CMD_List cmdl = SingletonCmdList.GetCmdListInstance();
            cmdl.FillList(status.GetLaserClass());
            Assert.Equal("*idn?", cmdl.GetCmd(eCMD.GET_IDN).LongCMD);
            Assert.Equal("DIOD1:CURR 5", cmdl.SetCmdPar(eCMD.SET_DIODE1_CURRENT_AMPS, "5").LongCMD);
        }

        [Fact]
        public void StatusWordsSetFlagsBitsAndModeRows()
        {
            var status = new SystemStatus();
            status.SetLaserClass(eLaserClass.EONE);

            // 25 is 16+8+1, three set bits, which give exactly the three active StatusByte entries
            // asserted below. 32 is bit 5 alone, and 9 is 8+1, which give two active rows.
            status.SetSytemStatus("25"); // emission, system error, system warning
            status.SetCondEventBits(32); // burst busy
            status.SetCondOperational("9"); // standby, sleep mode

            Assert.True(status.LStatus.IsEmission && status.LStatus.isError && status.LStatus.isWarning);
            Assert.Equal(new[] { "Laser Emission", "System Error", "System Warning" },
                status.LStatus.StatusByte.Where(b => b.IsActive).Select(b => b.Description));
            Assert.True(status.lStatus.IsBurstBusy);
            Assert.Equal("Burst busy", status.LStatus.EventBits.Single(b => b.IsActive).Description);
            Assert.Equal(new[] { "Standby", "Sleep Mode" },
                status.CompoundStatusInfos.Where(r => r.IsActive).Select(r => r.CompoundStatusDiscription));

            // A value that does not parse as an integer leaves the operational rows as they were,
            // checked here on row 1.
            status.SetCondOperational("1.23"); // not a number: kept
            Assert.True(status.CompoundStatusInfos[1].IsActive);

            // ResetStatus clears the flags, the event bits, the operational bits and every
            // compound row.
            status.ResetStatus();
            Assert.False(status.LStatus.IsEmission || status.lStatus.IsBurstBusy || status.CompoundStatusInfos.Any(r => r.IsActive));
            Assert.DoesNotContain(status.LStatus.OperationalBits, b => b.IsActive);
        }

        [Fact]
        public void FaultListWithSubFaultsBuildsTreeAndUnknownCodeIsNotFound()
        {
            var status = new SystemStatus();
            status.SetLaserClass(eLaserClass.EONE);

            // The fault list "3,17" is kept and returned unchanged as the main faults.
            status.SetSystemFaultList("3,17");
            Assert.Equal("3,17", status.GetMainFaultsWithSubFaults());
            status.SetSystemSubFaultList("3", "1,2");
            status.AddActiveSubFaultToModel();
            // A sub-fault list of "0" means no sub-faults: fault 17 gets an empty SubFaults list.
            status.SetSystemSubFaultList("17", "0");
            status.AddActiveSubFaultToModel();
            // The tree stays empty until AddCompleteFaultModelAndCreateTreeView, even though both
            // faults already have their sub-faults.
            Assert.Empty(status.FaultTree); // shown only when complete
            status.AddCompleteFaultModelAndCreateTreeView();

            Assert.Equal(new[] { "3", "17" }, status.FaultTree.Select(f => f.Fault.Code));
            Assert.Equal(new[] { "1", "2" }, status.FaultTree[0].SubFaults.Select(s => s.SubCode));
            Assert.Empty(status.FaultTree[1].SubFaults);
            // The description lookup for code "3" returns "not found".
            Assert.Equal("not found", status.GetFaultWithSubAndDiscriptionFromCode("3"));

            // A fault list of "0" empties the tree.
            status.SetSystemFaultList("0");
            Assert.Empty(status.FaultTree);
        }
    }
}
