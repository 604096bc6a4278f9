/*
 * Holds the settings for one serial link as plain read-write properties: a port name, which starts
 * as null, plus baud rate, parity, data bits, stop bits and handshake, which start at 9600 baud, 8
 * data bits, no parity, one stop bit and no handshake.
 */
using System;
using System.IO.Ports;

namespace TellaRio.ViewModels
{
    public class ComStructure
    {
        private String portName;
        public String PortName
        {
            get { return portName; }
            set { portName = value; }
        }
        /// <summary>
        /// The setters take any value without checking it.
        /// </summary>
        private int baudRate = 9600;
        public int BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }
        private Parity parity = Parity.None;
        public Parity Parity
        {
            get { return parity; }
            set { parity = value; }
        }
        private int dataBits = 8;
        public int DataBits
        {
            get { return dataBits; }
            set { dataBits = value; }
        }
        private StopBits stopBits = StopBits.One;
        public StopBits StopBits
        {
            get { return stopBits; }
            set { stopBits = value; }
        }
        private Handshake handshake = Handshake.None;
        public Handshake Handshake
        {
            get { return handshake; }
            set { handshake = value; }
        }

    }
}
