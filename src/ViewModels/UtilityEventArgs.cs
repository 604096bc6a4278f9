/*
 * Event arguments: StatusEventArgs carries a LaserStatus and IdnEventArgs an eLaserClass, each set
 * once in its constructor into a readonly field.
 */
using System;

namespace TellaRio.ViewModels
{
    public class StatusEventArgs : EventArgs
    {
        public readonly LaserStatus Status;

        public StatusEventArgs(LaserStatus status)
        {
            Status = status;
        }
    }

    public class IdnEventArgs : EventArgs
    {
        public readonly eLaserClass lClass;

        public IdnEventArgs(eLaserClass lclass)
        {
            lClass = lclass;
        }
    }
}
