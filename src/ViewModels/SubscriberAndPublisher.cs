/*
 * Carries data between the serial layer and its listeners. ResponseDetails records one request and
 * its reply, SerialEventArgs wraps it for the response event, and SerialParameterArgs with
 * LaserFound report the port and baud rate on which a reply line was seen.
 */
using System;

namespace TellaRio.ViewModels
{
    public class ResponseDetails
    {
        public string RequestCMD;
        public string RequestCMDParameter;
        public string ResponseCMD;
        public object DestinationObject;
        public ushort DestinationEnum;
        public float Scale;
        public string Unit;

        /// <summary>
        /// Strings start empty rather than null, so an IsNullOrEmpty test on RequestCMD treats a
        /// new object as having no request pending.
        /// </summary>
        public ResponseDetails()
        {
            RequestCMD = string.Empty;
            RequestCMDParameter = string.Empty;
            ResponseCMD = string.Empty;
            DestinationObject = null;
            DestinationEnum = 0;
            Scale = 0;
            Unit = string.Empty;
        }
    }

    public class SerialEventArgs : EventArgs
    {
        /// <summary>
        /// readonly fixes only the reference; the fields of the shared object can still change.
        /// </summary>
        public readonly ResponseDetails Details;

        public SerialEventArgs(ResponseDetails details)
        {
            Details = details;
        }
    }
    public class SerialParameterArgs
    {
        public string comport;
        public int baudrate;

        public SerialParameterArgs() { }
    }


    public class LaserFound
    {
        public event EventHandler<SerialParameterArgs> LaserFoundCallback;

        /// <summary>
        /// Does nothing when nobody has subscribed to LaserFoundCallback.
        /// </summary>
        public void PassParameter(object o, SerialParameterArgs serPar)
        {
            LaserFoundCallback?.Invoke(o, serPar);
        }
    }
}
