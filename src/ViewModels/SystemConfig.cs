namespace TellaRio.ViewModels
{
    /// <summary>
    /// Timing defaults. The units are in the comments above each field.
    /// </summary>
    public class SystemConfig
    {
        // Time in miliseconds
        public uint   DefaultSerialDisconnectDelay = 300;
        // Time in seconds
        public uint  DefaultCommandRepeatDelay = 5;
        /// <summary>
        /// No unit is given. Going by the name it is used as a loop modulo count, not a time.
        /// </summary>
        public uint  DefaultStatusLoopModulo = 5;
        // Time in miliseconds //notvalue inbetween 0-80ms to avoid i.v 0,09s readwrite timeout serialport
        public uint   DefaultReconnectDelay = 80; 
    }
}
