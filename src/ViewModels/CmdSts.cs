/*
 * Byte status codes; apart from UNKNOWN_ERROR at zero, each value is a single bit.
 */
namespace TellaRio.ViewModels
{
    public enum CmdSts : byte
    {
        UNKNOWN_ERROR = 0x00,
        UNKNOWN_CMD = 0x01,
        CMD_NOT_ALLOWED = 0x02,
        INVALID_PAR = 0x04,
        CMD_FAILED = 0x08,
        INVALID_PAR_RANGE = 0x10
    }
}
