/*
 * Talks to a serial device one request at a time, or to an in-process simulator when one of two
 * reserved port names is given. SendDataToSerialPort stores the request in the shared
 * responseDetails and writes it ending in a carriage return. Received text reaches
 * ProcessResponse, which buffers fragments until a line end arrives and then raises the private
 * response event. PublishSerialResponseCmd hands the details to subscriber3 and clears the pending
 * request, and CommandProcessed fires afterwards. A static one-shot timer, restarted on every
 * receive, flags a timeout when data stops, and _sync guards state shared by the receive, timer
 * and caller threads.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Timers;
using System.Windows;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.Service;
using TellaRio.Source;

namespace TellaRio.ViewModels
{
    public class MySerThread
    {
        /// <summary>
        /// Environment.NewLine is carriage return plus line feed on Windows. A reply is complete
        /// only once this whole pair appears in the buffered text.
        /// </summary>
        private static readonly string breakCondition = System.Environment.NewLine;

        private bool laserSimulation = false;
        public bool LaserSimulation { get { return laserSimulation; } }

        private string simulatedLaserModel = "";
        private LaserSystemSimulator simulatedLasersystem = new LaserSystemSimulator();

        private readonly TellaRio.Source.VirtualSerialPort _virtualSerialPort = new TellaRio.Source.VirtualSerialPort();

        public SerialPort serport = null;
        public LaserFound laserFound_CB = null;
        public byte[] Serial_data;
        /// <summary>
        /// Holds the unterminated start of a reply between receive events. It is static, so all
        /// instances share it.
        /// </summary>
        private static string lastRecievedDataString = "";

        /// <summary>
        /// A single object is reused for every request. Subscribers get this same instance, so it
        /// can change under them after the publish (RequestCMD is cleared) and when the next
        /// command is sent.
        /// </summary>
        private ResponseDetails responseDetails = null;
        private IMediator _mediator;
        private Subscriber3 subscriber3;

        public event EventHandler CommandProcessed;
        public event SerialDataReceivedEventHandler NewSerData;
        private event SenderHandler _responseCmdEvent;
        private delegate void SenderHandler(SerialEventArgs e);

        private readonly object _sync = new object();

        private bool _timeOutFaultPresent = false;
        public bool TimeOutFaultPresent
        {
            get
            {
                lock (_sync)
                {
                    return _timeOutFaultPresent;
                }
            }
            set
            {
                // The comparison runs outside the lock. Monitor locks are reentrant, so
                // ThrowMessageNoReply and ProcessResponse can set this while already inside
                // lock(_sync) without deadlocking.
                if (_timeOutFaultPresent != value)
                {
                    lock (_sync)
                    {
                        _timeOutFaultPresent = value;
                    }
                }
            }
        }

        /// <summary>
        /// ResponseReceived returns this flag unchanged. It reads true while a caller's
        /// WaitForResponse(true) is in force, and false once PublishSerialResponseCmd or the
        /// timeout clears it.
        /// </summary>
        private bool waitForResponseReceived = false;
        public void WaitForResponse(bool onOff)
        {
            lock (_sync)
            {
                waitForResponseReceived = onOff;
            }
        }
        public bool ResponseReceived()
        {
            lock (_sync)
            {
                return waitForResponseReceived;
            }
        }

        /// <summary>
        /// Static and replaced on every ConfigureSerialTimeOutTimer call, so all instances use
        /// whichever timer the latest constructor made.
        /// </summary>
        private static System.Timers.Timer SerialTimeOutTimer;

        /// <summary>
        /// Runs on a thread-pool thread when the timer elapses. Clearing the fragment buffer keeps
        /// a late fragment from being joined onto the next reply.
        /// </summary>
        private void ThrowMessageNoReply(Object source, ElapsedEventArgs e)
        {
            lock (_sync)
            {
                SerialTimeOutTimer.Enabled = false;

                waitForResponseReceived = false;
                TimeOutFaultPresent = true;
                lastRecievedDataString = string.Empty;
            }

            Notification.ReportConnectionTimeoutFault();
        }

        //Timer wird beim Aufbau und beim Empfang neu gestartet
        public void ConfigureSerialTimeOutTimer()
        {
            SerialTimeOutTimer = new System.Timers.Timer();
            SerialTimeOutTimer.Interval = 6000;
            SerialTimeOutTimer.Elapsed += ThrowMessageNoReply;
            // With AutoReset false the timer fires once per start. ResetTimeout's Stop and Start
            // begin a full 6000 ms countdown again.
            SerialTimeOutTimer.AutoReset = false;
        }


        public MySerThread()
        {
            //Timer konfigurieren
            ConfigureSerialTimeOutTimer();
            _mediator = Mediator.Mediator.SingeltonMediator.GetMediator();
            subscriber3 = new Subscriber3(_mediator);

            responseDetails = new ResponseDetails();
            _responseCmdEvent += PublishSerialResponseCmd;
        }

        public Boolean checkCommandQuestionMark(SerialEventArgs e)
        {
            if (e.Details.ResponseCMD == GuiConst.QuestionMark)
            {
                return true;
            }
            return false;
        }

        public Boolean IsEnumValueValid(ushort value)
        {
            return Enum.IsDefined(typeof(CmdSourceViewModel), value);
        }

        public CmdSourceViewModel ConvertUShortToEnum(ushort value)
        {
            if (Enum.IsDefined(typeof(CmdSourceViewModel), value))
            {
                return (CmdSourceViewModel)value;
            }
            throw new ArgumentException("invalid enum value");
        }

        public void PublishSerialResponseCmd(SerialEventArgs e)
        {
            if (subscriber3 != null)
            {

                // If DestinationEnum is not a defined CmdSourceViewModel value, nothing is
                // published, but the request is still cleared and the wait flag reset.
                if (IsEnumValueValid(e.Details.DestinationEnum))
                {
                    subscriber3.PublishReponseDetails(responseDetails, ConvertUShortToEnum(e.Details.DestinationEnum));
                }
                // The request is answered: a further line before the next send is dropped.
                responseDetails.RequestCMD = string.Empty;
                //Wenn delegierter Publisher in anderer Klassem
                //Also derseite der die Antwort anfragt und bearbeitet
                WaitForResponse(false);
            }
        }

        /// <summary>
        /// Saves port and speed to the settings before connecting, so a port that fails to open is
        /// still stored as the last one used. Returns false only when opening throws. Each
        /// successful start adds a receive handler, which StopSerialConnectionSafe removes once.
        /// </summary>
        public Boolean StartSerialConnection(string ComPort, int BaudRate)
        {
            Boolean success = false;
            lastRecievedDataString = string.Empty;

            Properties.Settings.Default.ComportLastTime = ComPort;
            Properties.Settings.Default.BaudrateLastTime = BaudRate;
            Properties.Settings.Default.Save();

            // Both simulator names run the same "Explorer HP" model. StopSerialConnectionSafe
            // removes the handler again, so start and stop must be paired.
            if ((ComPort == "SIM HP") || (ComPort == "SIM VANG"))
            {
                _virtualSerialPort.DataReceived += SimulatedDeviceResponse;
                laserSimulation = true;
                simulatedLaserModel = "Explorer HP";
                lock (_sync)
                {
                    SerialTimeOutTimer.Enabled = true;
                }

                success = true;
            }
            else
            {
                laserSimulation = false;
                try
                {
                    // A reused serport keeps its object. Opening a port that is already open
                    // throws, which ends in the catch with false, so the port must be closed
                    // before starting again.
                    if (serport == null)
                    {
                        serport = new SerialPort(ComPort, BaudRate);
                        serport.Open();
                    }
                    else
                    {
                        if (serport.PortName == ComPort && serport.BaudRate == BaudRate)
                        {
                            serport.Open();
                        }
                        else
                        {
                            serport.PortName = ComPort;
                            serport.BaudRate = BaudRate;
                            serport.Open();
                        }
                    }

                    if (serport.IsOpen)
                    {
                        serport.DiscardInBuffer();
                        serport.DiscardOutBuffer();

                        serport.DataReceived += DataReceivedHandler;
                    }

                    success = true;
                    lock (_sync)
                    {
                        SerialTimeOutTimer.Enabled = true;
                    }
                }
                catch
                {
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Stops the timer first so no timeout fires during shutdown. The receive handler is
        /// detached before the buffers are discarded and the port closed. Any exception is shown in
        /// a message box, and the method then returns false.
        /// </summary>
        public Boolean StopSerialConnectionSafe()
        {
            Boolean success = false;

            lock (_sync)
            {
                SerialTimeOutTimer.Enabled = false;
            }
            try
            {
                // The simulator has no port; its handler comes off as the port's does.
                if (laserSimulation)
                {
                    _virtualSerialPort.DataReceived -= SimulatedDeviceResponse;
                    laserSimulation = false;
                }
                else if (serport != null)
                {
                    serport.DataReceived -= DataReceivedHandler;

                    Thread.Sleep(500);
                    serport.DiscardInBuffer();
                    serport.DiscardOutBuffer();

                    serport.Close();
                }
                success = true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message + ex.StackTrace, "serial connection error by closing");
            }

            return success;
        }

        /// <summary>
        /// Takes the place of DataReceivedHandler during simulation. If the written text holds
        /// NewLine's first character (a carriage return on Windows, which SendDataToSerialPort
        /// appends), it asks the simulator for a reply after a 150 ms pause and reads it back. Any
        /// other text, or a simulator exception, leaves an empty string, which ProcessResponse
        /// ignores.
        /// </summary>
        public void SimulatedDeviceResponse(string data)
        {
            ResetTimeout();
            string dataToProceed = string.Empty;

            try
            {
                if (data.Contains(breakCondition[0]))
                {
                    simulatedLasersystem.SetLaserModel(simulatedLaserModel);
                    Thread.Sleep(150);
    
                    _virtualSerialPort.SimulateResponse( simulatedLasersystem.generateResponse(data));

                    dataToProceed = _virtualSerialPort.Read();
                }
            }
            catch (Exception) { }

            ProcessResponse(dataToProceed);
        }

        /// <summary>
        /// Joins new text to any buffered fragment and takes one of three paths. A line end with a
        /// request pending fills ResponseCMD and raises the response event and CommandProcessed. A
        /// line end with no request pending discards the text. Text without a line end is stored
        /// for the next call. Example: with a request pending, "POW" is stored; then "ER 5\r\n"
        /// makes "POWER 5\r\n", giving ResponseCMD "POWER 5".
        /// </summary>
        private void ProcessResponse(string recievedDataString)
        {
            SerialEventArgs eventArgs = null;
            var success = false;
            if (string.IsNullOrEmpty(recievedDataString))
            {
                return;
            }

            string requestCMD;

            lock (_sync)
            {
                if (!string.IsNullOrEmpty(lastRecievedDataString))
                {
                    recievedDataString = lastRecievedDataString + recievedDataString;
                }
                // RequestCMD is read once under the lock, so both branch tests below see the same
                // value.
                requestCMD = responseDetails.RequestCMD;
            }

            try
            {
                if (!string.IsNullOrEmpty(recievedDataString))
                {
                    if (recievedDataString.Contains(breakCondition) &&
                        !string.IsNullOrEmpty(requestCMD))
                    {
                        lock (_sync)
                        {
                            // Replace removes every NewLine, so any text after the first line end
                            // is joined onto this reply rather than kept for the next one.
                            responseDetails.ResponseCMD = recievedDataString.Replace(breakCondition, "");

                            lastRecievedDataString = string.Empty;

                            TimeOutFaultPresent = false;

                            eventArgs = new SerialEventArgs(responseDetails);

                            success = true;
                        }
                    }
                    else if (recievedDataString.Contains(breakCondition) &&
                             string.IsNullOrEmpty(requestCMD))
                    {
                        lock (_sync)
                        {
                            lastRecievedDataString = string.Empty;

                            TimeOutFaultPresent = false;
                        }
                    }
                    else
                    {
                        lock (_sync)
                        {
                            lastRecievedDataString = recievedDataString;
                            // Only text without a line end is capped. A 300-character fragment
                            // keeps its first 256 characters, and the rest is lost.
                            if (lastRecievedDataString.Length > ResponseMaxLength)
                            {
                                //Cut last bits off
                                lastRecievedDataString = lastRecievedDataString.Substring(0, ResponseMaxLength);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // ProcessResponse can run off the UI thread, so the error box is posted through
                // the WPF dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBox.Show(ex.Message + ex.StackTrace, "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                }));
            }

            // Pass it to other events.
            if (eventArgs != null)
            {
                _responseCmdEvent?.Invoke(eventArgs);
            }

            if (success)
            {
                // success is set only on the pending-request path, so CommandProcessed follows the
                // response event for an answered request.
                CommandProcessed?.Invoke(this, EventArgs.Empty);
            }
        }
        private const int ResponseMaxLength = 256;

        private void ResetTimeout()
        {
            lock (_sync)
            {
                SerialTimeOutTimer.Stop();
                SerialTimeOutTimer.Start();
            }
        }

        /// <summary>
        /// Runs on the thread SerialPort uses for DataReceived. The timeout restarts before the
        /// read, so any incoming bytes, even part of a line, keep the link from timing out.
        /// NewSerData is raised after processing, with the original arguments.
        /// </summary>
        public void DataReceivedHandler(object s, SerialDataReceivedEventArgs e)
        {
            string dataToProceed = string.Empty;

            try
            {
                ResetTimeout();

                    dataToProceed = serport.ReadExisting();


            }
            catch (Exception)
            {
            }

            ProcessResponse(dataToProceed);

            NewSerData?.Invoke(s, e);
        }

        /// <summary>
        /// destinationEnum must be a CmdSourceViewModel value for the reply to be published. The request is
        /// recorded before writing, so a quick reply finds it.
        /// </summary>
        public void SendDataToSerialPort(ushort destinationEnum, object destinationObject, string data, string dataParameter, float scale, string unit)
        {
            // Outside simulation, serport is used before the try, so a connection must already be
            // started. Write errors are swallowed, so a failed send shows up only as a timeout.
            string dataToSend = string.Empty;

            if (!laserSimulation)
            {
                serport.DiscardInBuffer();
            }

            if (dataParameter != "")
            {
                dataToSend = data + dataParameter;

                responseDetails.RequestCMDParameter = dataParameter;
                // With a parameter, the device gets data plus parameter with spaces kept, while
                // RequestCMD stores data alone with spaces removed. For example, data "SET PWR "
                // with parameter "5" writes "SET PWR 5" and a carriage return, and stores
                // RequestCMD "SETPWR". A null parameter also takes this branch and adds nothing to
                // the text sent.
                data = data.Replace(" ", "");
            }
            else
            {
                dataToSend = data;
                responseDetails.RequestCMDParameter = string.Empty;
            }

            // A non-empty RequestCMD is what ProcessResponse treats as a pending request. Empty
            // data leaves nothing pending, so the reply to it is dropped.
            responseDetails.RequestCMD = data;
            responseDetails.DestinationObject = destinationObject;
            responseDetails.DestinationEnum = destinationEnum;
            responseDetails.Scale = scale;
            responseDetails.Unit = unit;

            try
            {
                if (laserSimulation)
                {
                    _virtualSerialPort.Write(dataToSend + "\r");
                }
                else
                {
                    //Senden an Serialport
                    serport.Write(dataToSend + "\r");
                }
            }
            catch (Exception)
            {
            }
        }

        public string[] GetAvailablePorts()
        {
            return SerialPort.GetPortNames();
        }


        //Events and Firing of Events
        public void TempDataReceivedHandler(object s, SerialDataReceivedEventArgs e)
        {
            if (serport.ReadExisting().Contains(breakCondition))
            {
                var parameter = new SerialParameterArgs();
                parameter.baudrate = serport.BaudRate;
                parameter.comport = serport.PortName;
                laserFound_CB.PassParameter(this, parameter);
            }

            // If anyone is listening to event, send notification.
            if (NewSerData != null)
                NewSerData(s, e);
        }
        /// <summary>
        /// Detaches TempDataReceivedHandler rather than DataReceivedHandler and leaves the timeout
        /// timer running. Any exception, a null serport included, makes it return false.
        /// </summary>
        public Boolean StopSerialConnectionSafe_LS()
        {
            Boolean success = false;

            try
            {
                serport.DataReceived -= TempDataReceivedHandler;
                serport.DiscardInBuffer();
                serport.DiscardOutBuffer();
                if (serport.IsOpen)
                {
                    serport.Close();
                }
                success = true;
            }
            catch { }
            return success;
        }

        /// <summary>
        /// The timer is static, so disposing it here takes it from every instance until another
        /// MySerThread is constructed.
        /// </summary>
        public void Dispose()
        {
            _responseCmdEvent -= PublishSerialResponseCmd;

            SerialTimeOutTimer.Stop();
            SerialTimeOutTimer.Elapsed -= ThrowMessageNoReply;
            SerialTimeOutTimer.Dispose();
        }
    }
}
