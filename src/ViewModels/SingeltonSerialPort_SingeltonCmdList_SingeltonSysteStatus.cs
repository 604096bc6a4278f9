/*
 * Three holders, each with an internal getter, create one shared instance on the first call: a
 * SerialPort with default settings, a CMD_List and a SystemStatus. Every later call returns that
 * same object. Private constructors keep the holders themselves from being created, so the getters
 * are the only way to reach the instances.
 */
using System.IO.Ports;

namespace TellaRio.ViewModels
{
    public sealed class SingeletonSerialPort
    {
        private static SerialPort _instance;

        private SingeletonSerialPort() { }

        // Globaler Zugriff per Typ-Methode
        internal static SerialPort GetSerialPortInstance()
        {
            if (_instance == null)
            {
                // The port starts closed and with SerialPort's default settings.
                _instance = new SerialPort();
            }

            return _instance;
        }
    }

    public sealed class SingletonCmdList
    {
        private static CMD_List _instance;

        private SingletonCmdList() { }

        // Globaler Zugriff per Typ-Methode
        internal static CMD_List GetCmdListInstance()
        {
            if (_instance == null)
            {
                _instance = new CMD_List();
            }

            return _instance;
        }
    }

    public sealed class SingletonSystemStatus
    {
        private static SystemStatus _instance;

        private SingletonSystemStatus() { }

        // Globaler Zugriff per Typ-Methode
        internal static SystemStatus GetSystemStatusInstance()
        {
            if (_instance == null)
            {
                _instance = new SystemStatus();
            }

            return _instance;
        }
    }
}
