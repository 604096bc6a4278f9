/*
 * Callback contract that receives the sender and a SendedCommand reported as having succeeded on a
 * terminal.
 */
using static TellaRio.Model.Common.DataStructures;

namespace TellaRio.Interfaces
{
    public interface IResponseHandler
    {
        void OnTerminalSuccededCommandReceived(object sender, SendedCommand e);

    }
}
