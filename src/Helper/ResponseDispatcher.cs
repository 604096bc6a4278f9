/*
 * Holds one process-wide, settable callback taking an object and a SendedCommand; it is null until
 * assigned.
 */
using static TellaRio.Model.Common.DataStructures;
using System;

namespace TellaRio.Helper
{
    internal class ResponseDispatcher
    {
        public static Action<object, SendedCommand> Dispatch { get; set; }
    }
}
