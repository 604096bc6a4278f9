namespace TellaRio.ViewModels
{
    /// <summary>
    /// The Ranger's SESAM multi-spot shifter: the Explorer HP multi-spot shifter with the SESAM
    /// commands and its own reply tag. Shares MultiShifterView.
    /// </summary>
    public class Ranger_MultiShifterViewModel : ExplorerHP_MultiShifterViewModel
    {
        public Ranger_MultiShifterViewModel()
            : base(CmdSourceViewModel.RANGER_MULTISPOTSHIFTER_VM, eCMD.GET_SESAM_SHIFTER_MODE, eCMD.SET_SESAM_SHIFTER_MODE,
                   eCMD.SET_SESAM_SPOT, eCMD.GET_SESAM_SPOTHOURS, eCMD.GET_SESAM_MAXSPOT, eCMD.GET_SESAM_ACTUAL_SPOT)
        {
        }
    }
}
