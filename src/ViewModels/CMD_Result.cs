/*
 * Pairs a command's long form with its short form, both given to the constructor.
 */
namespace TellaRio.ViewModels
{
    public class CMD_Result
    {
        public string LongCMD = string.Empty;
        public string ShortCMD = string.Empty;
        public CMD_Result(string longCMD, string shortCMD)
        {
            this.LongCMD = longCMD;
            this.ShortCMD = shortCMD;
        }
    }
}
