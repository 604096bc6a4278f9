/*
 * Drives a service page for a laser head. It builds a repeating poll of status queries and sends
 * one-off set commands when the user toggles regulators, the shutter or the user mode. Replies are
 * turned into bindable string and bool properties. All traffic goes through the singleton
 * mediator: the poll queue is published on COMMANDS_ACTUALVIEWMODEL by one Subscriber3, each
 * one-off batch on SINGLE_COMMAND_QUE by another, and replies come back through the Subscriber2
 * CMD_Response event into UpdateServiceCMD. Each regulator toggle sets a per-regulator block flag
 * that only the matching status reply clears, so a second toggle is dropped until the device has
 * answered.
 */
using TellaRio.Commands;
using TellaRio;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// Declares its own PropertyChanged event and raises it through the private
    /// RaisePropertyChanged, so every change notification from the properties below comes from this
    /// event.
    /// </summary>
    public class ServiceViewModel : ViewModelBase, INotifyPropertyChanged
    
    {
        #region Instance Variables

        /// <summary>
        /// Taken from SingeltonMediator in the constructor and handed to the subscriber and both
        /// publishers, so all three work through the same mediator instance.
        /// </summary>
        private IMediator _mediator;
        /// <summary>
        /// Created with SERVICE_VM as its source; its CMD_Response event is the only path by which
        /// replies reach UpdateServiceCMD.
        /// </summary>
        private Subscriber2 subscriber2;
        /// <summary>
        /// Publishes the repeating poll queue on COMMANDS_ACTUALVIEWMODEL; it is a separate
        /// Subscriber3 from SingleCommandPublisher, although both hold the same mediator.
        /// </summary>
        private Subscriber3 MultiCommandPublisher;
        private Subscriber3 SingleCommandPublisher;
        /// <summary>
        /// ServiceCommandQue holds the poll built by FillCommandQueue. SingleCommandList is a
        /// scratch batch that each one-off sender fills, publishes and clears in place, so two
        /// senders must not interleave between their Add calls and ClearAll.
        /// </summary>
        private CommandQue ServiceCommandQue;
        private CommandQue SingleCommandList;
        /// <summary>
        /// Backing fields for the ICommand properties below; each gets a RelayCommand in the
        /// constructor, and the public setters allow a binding or caller to replace it.
        /// </summary>
        private ICommand _switchDiodeRegulatorONOFF;
        private ICommand _switchTHGRegulatorONOFF;
        private ICommand _switchSHGRegulatorONOFF;
        private ICommand _switchFanRegulatorONOFF;
        private ICommand _SendActivateHardwareMode;
        private ICommand _SendActivateUserMode;
        private ICommand _SendOpenShutter;
        private ICommand _SendCloseShutter;
        private ICommand _SendActivateFactoryMode;
        #endregion

        /// <summary>
        /// Raised by RaisePropertyChanged with the property name; a handler attached here receives
        /// every change notification this class makes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Public Commands
        /// <summary>
        /// Fetched from SingletonCmdList on every access rather than cached, so each GetCmd or
        /// SetCmdPar call uses whatever instance the singleton returns at that moment.
        /// </summary>
        public CMD_List Cmdl { get { return SingletonCmdList.GetCmdListInstance(); } }
        /// <summary>
        /// The four regulator commands take a parameter whose text decides on or off; see
        /// SwitchDiodeRegulator_ONOFF for how it is read.
        /// </summary>
        public ICommand SwitchDiodeRegulatorONOFF
        {
            set { _switchDiodeRegulatorONOFF = value; }
            get { return _switchDiodeRegulatorONOFF; }
        }
        public ICommand SwitchTHGRegulatorONOFF
        {
            set { _switchTHGRegulatorONOFF = value; }
            get { return _switchTHGRegulatorONOFF; }
        }
        public ICommand SwitchSHGRegulatorONOFF
        {
            set { _switchSHGRegulatorONOFF = value; }
            get { return _switchSHGRegulatorONOFF; }
        }
        public ICommand SwitchFanRegulatorONOFF
        {
            set { _switchFanRegulatorONOFF = value; }
            get { return _switchFanRegulatorONOFF; }
        }
        /// <summary>
        /// The three mode commands each send a switch command followed by GET_USER, so the access
        /// level is read back after the switch.
        /// </summary>
        public ICommand SendActivateHardwareMode
        {
            set { _SendActivateHardwareMode = value; }
            get { return _SendActivateHardwareMode; }
        }

        public ICommand SendActivateUserMode
        {
            set { _SendActivateUserMode = value; }
            get { return _SendActivateUserMode; }
        }
        /// <summary>
        /// Open and close send the same shutter status query and set command with "1" or "0",
        /// without the block flag the regulators use.
        /// </summary>
        public ICommand SendOpenShutter
        {
            set { _SendOpenShutter = value; }
            get { return _SendOpenShutter; }
        }
        public ICommand SendCloseShutter
        {
            set { _SendCloseShutter = value; }
            get { return _SendCloseShutter; }
        }
        public ICommand SendActivateFactoryMode
        {
            set { _SendActivateFactoryMode = value; }
            get { return _SendActivateFactoryMode; }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Fetched from SingletonSystemStatus on every access; FillCommandQueue reads the laser
        /// class from it, and ActivateFactoryModeSerial takes factoryCmd from it.
        /// </summary>
        public SystemStatus SystemStatus { get { return SingletonSystemStatus.GetSystemStatusInstance(); } }

        private string _Acceslevel;
        /// <summary>
        /// Holds the raw reply to USER?. Every setter in this region compares first and raises
        /// PropertyChanged only when the value differs, so repeated identical poll replies cause no
        /// UI refresh.
        /// </summary>
        public string Acceslevel
        {
            get { return _Acceslevel; }
            set
            {
                if (_Acceslevel != value)
                {
                    _Acceslevel = value;
                    RaisePropertyChanged("Acceslevel");
                }
            }
        }

        private bool thg_TEC_RegulatorEnable;
        /// <summary>
        /// Set only from the HEAD:TEC:THG? reply: any nonzero integer gives true, and an unparsable
        /// reply gives false.
        /// </summary>
        public bool THG_TEC_RegulatorEnable
        {
            get { return thg_TEC_RegulatorEnable; }
            set
            {
                if (thg_TEC_RegulatorEnable != value)
                {
                    thg_TEC_RegulatorEnable = value;
                    RaisePropertyChanged("THG_TEC_RegulatorEnable");
                }
            }
        }

        private bool shg_TEC_RegulatorEnable;
        public bool SHG_TEC_RegulatorEnable
        {
            get { return shg_TEC_RegulatorEnable; }
            set
            {
                if (shg_TEC_RegulatorEnable != value)
                {
                    shg_TEC_RegulatorEnable = value;
                    RaisePropertyChanged("SHG_TEC_RegulatorEnable");
                }
            }
        }

        private bool diode_TEC_RegulatorEnable;
        public bool Diode_TEC_RegulatorEnable
        {
            get { return diode_TEC_RegulatorEnable; }
            set
            {
                if (diode_TEC_RegulatorEnable != value)
                {
                    diode_TEC_RegulatorEnable = value;
                    RaisePropertyChanged("Diode_TEC_RegulatorEnable");
                }
            }
        }

        private bool housing_Fan_RegulatorEnable;
        /// <summary>
        /// Set from the MODE:HEAD:FANCONT? reply, using the same nonzero-is-true rule as the TEC
        /// regulators.
        /// </summary>
        public bool Housing_Fan_RegulatorEnable
        {
            get { return housing_Fan_RegulatorEnable; }
            set
            {
                if (housing_Fan_RegulatorEnable != value)
                {
                    housing_Fan_RegulatorEnable = value;
                    RaisePropertyChanged("Housing_Fan_RegulatorEnable");
                }
            }
        }

        private string shg_TEMP_Set;
        /// <summary>
        /// The temperature, power, gain, noise and calibration properties keep the reply text
        /// exactly as received. No parsing or unit conversion is done here, so a null or empty
        /// reply is stored as it is.
        /// </summary>
        public string SHG_TEMP_Set
        {
            get { return shg_TEMP_Set; }
            set
            {
                if (shg_TEMP_Set != value)
                {
                    shg_TEMP_Set = value;
                    RaisePropertyChanged("SHG_TEMP_Set");
                }
            }
        }

        private string shg_TEMP;
        public string SHG_TEMP
        {
            get { return shg_TEMP; }
            set
            {
                if (shg_TEMP != value)
                {
                    shg_TEMP = value;
                    RaisePropertyChanged("SHG_TEMP");
                }
            }
        }

        private string diode_TEMP_Set;
        public string Diode_TEMP_Set
        {
            get { return diode_TEMP_Set; }
            set
            {
                if (diode_TEMP_Set != value)
                {
                    diode_TEMP_Set = value;
                    RaisePropertyChanged("Diode_TEMP_Set");
                }
            }
        }

        private string diode_TEMP;
        public string Diode_TEMP
        {
            get { return diode_TEMP; }
            set
            {
                if (diode_TEMP != value)
                {
                    diode_TEMP = value;
                    RaisePropertyChanged("Diode_TEMP");
                }
            }
        }

        private string thg_TEMP_Set;
        public string THG_TEMP_Set
        {
            get { return thg_TEMP_Set; }
            set
            {
                if (thg_TEMP_Set != value)
                {
                    thg_TEMP_Set = value;
                    RaisePropertyChanged("THG_TEMP_Set");
                }
            }
        }

        private string thg_TEMP;
        public string THG_TEMP
        {
            get { return thg_TEMP; }
            set
            {
                if (thg_TEMP != value)
                {
                    thg_TEMP = value;
                    RaisePropertyChanged("THG_TEMP");
                }
            }
        }

        private string intracavSHT;

        /// <summary>
        /// Filled from INTRACAVSHUTTER? replies; it changes only when the reply text differs from
        /// the stored one.
        /// </summary>
        public string IntracavSHT
        {
            get { return intracavSHT; }
            set
            {
                if (intracavSHT != value)
                {
                    intracavSHT = value;
                    RaisePropertyChanged("IntracavSHT");
                }
            }
        }

        private string uv_CALF;

        /// <summary>
        /// UV_CALF takes the POW:CALF? reply and IR_CALF takes POW:CALF:IR?; the UV keys carry no
        /// UV suffix in their request text.
        /// </summary>
        public string UV_CALF
        {
            get { return uv_CALF; }
            set
            {
                if (uv_CALF != value)
                {
                    uv_CALF = value;
                    RaisePropertyChanged("UV_CALF");
                }
            }
        }

        private string ir_CALF;

        public string IR_CALF
        {
            get { return ir_CALF; }
            set
            {
                if (ir_CALF != value)
                {
                    ir_CALF = value;
                    RaisePropertyChanged("IR_CALF");
                }
            }
        }

        private string uv_Noise;

        public string UV_Noise
        {
            get { return uv_Noise; }
            set
            {
                if (uv_Noise != value)
                {
                    uv_Noise = value;
                    RaisePropertyChanged("UV_Noise");
                }
            }
        }

        private string uv_Gain;

        public string UV_Gain
        {
            get { return uv_Gain; }
            set
            {
                if (uv_Gain != value)
                {
                    uv_Gain = value;
                    RaisePropertyChanged("UV_Gain");
                }
            }
        }

        private string ir_Noise;

        public string IR_Noise
        {
            get { return ir_Noise; }
            set
            {
                if (ir_Noise != value)
                {
                    ir_Noise = value;
                    RaisePropertyChanged("IR_Noise");
                }
            }
        }

        private string ir_Gain;

        public string IR_Gain
        {
            get { return ir_Gain; }
            set
            {
                if (ir_Gain != value)
                {
                    ir_Gain = value;
                    RaisePropertyChanged("IR_Gain");
                }
            }
        }

        private string ir_Power;

        public string IR_Power
        {
            get { return ir_Power; }
            set
            {
                if (ir_Power != value)
                {
                    ir_Power = value;
                    RaisePropertyChanged("IR_Power");
                }
            }
        }

        private string uv_Power;

        public string UV_Power
        {
            get { return uv_Power; }
            set
            {
                if (uv_Power != value)
                {
                    uv_Power = value;
                    RaisePropertyChanged("UV_Power");
                }
            }
        }

        /// <summary>
        /// CaseTemperature_Set takes the HEAD:FANCONT:TEMP? reply and CaseTemperature takes
        /// READ:HEAD:BAS:TEMP?.
        /// </summary>
        private string _caseTemperature_Set;
        public string CaseTemperature_Set
        {
            get { return _caseTemperature_Set; }
            set
            {
                if (_caseTemperature_Set != value)
                {
                    _caseTemperature_Set = value;
                    RaisePropertyChanged("CaseTemperature_Set");
                }
            }
        }

        private string _caseTemperature;
        public string CaseTemperature
        {
            get { return _caseTemperature; }
            set
            {
                if (_caseTemperature != value)
                {
                    _caseTemperature = value;
                    RaisePropertyChanged("CaseTemperature");
                }
            }
        }
        /// <summary>
        /// Per-regulator guards. Each is set to true right after a toggle batch is published and
        /// cleared whenever a reply to the matching status request arrives, including one from the
        /// repeating poll. While true, further toggles of that regulator do nothing. If no such
        /// reply ever arrives, the regulator stays locked for the life of this instance. Example:
        /// click diode ON, the flag becomes true, and a second click is ignored. A HEAD:TEC:DIOD1?
        /// reply of "1" then sets Diode_TEC_RegulatorEnable to true and unlocks the regulator.
        /// </summary>
        private bool CommandSendBlocked_Diode_TEC { get; set; }
        private bool CommandSendBlocked_SHG_TEC { get; set; }
        private bool CommandSendBlocked_THG_TEC { get; set; }
        private bool CommandSendBlocked_HOUSING_REG { get; set; }

        #endregion  
        /// <summary>
        /// With CallerMemberName, a call without arguments sends the calling member's name. The
        /// setters here pass explicit names, which must match the property names exactly for
        /// bindings to refresh. An empty name raises nothing.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
        {
            if(!String.IsNullOrEmpty(propertyname))
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        #region public functions , eventhandler and methods

        /// <summary>
        /// Command handler for the diode TEC toggle. obj.ToString() must be exactly "ON",
        /// case-sensitive, to send "1"; any other text sends "0", so "on" and "OFF" both switch it
        /// off. A null parameter throws inside the try, and the empty catch swallows it. Nothing is
        /// then published, and the block flag is left unchanged.
        /// </summary>
        void SwitchDiodeRegulator_ONOFF(object obj)
        {
            try
            {
                // Silently ignores the request while a previous toggle of this regulator still
                // waits for its status reply.
                if (!CommandSendBlocked_Diode_TEC)
                {
                    if (obj.ToString() == "ON")
                    {
                        // The status query is queued before the set command, and the single queue
                        // sends a batch last entry first, so the query follows the set. Its reply
                        // arrives through UpdateServiceCMD and clears CommandSendBlocked_Diode_TEC.
                        SingleCommandList.Add(ShowOn.ALL_PAGES,
                            CmdSourceViewModel.SERVICE_VM,
                            null, Cmdl.GetCmd(eCMD.GET_DIODE1_REGULATOR_STATUS));
                        SingleCommandList.Add(ShowOn.ALL_PAGES,
                            CmdSourceViewModel.SERVICE_VM,
                            null, Cmdl.SetCmdPar(eCMD.SET_DIODE1_TEC_REGULATOR_ON_OFF, "1", ""));
                    }
                    else
                    {
                        // The OFF branch queues the same status query before the set command,
                        // keeping the same order as the ON branch so the reply that clears the
                        // guard still follows the set.
                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,

                        CmdSourceViewModel.SERVICE_VM,

                        null,
                        Cmdl.GetCmd(eCMD.GET_DIODE1_REGULATOR_STATUS));


                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,

                        CmdSourceViewModel.SERVICE_VM,

                        null,
                        Cmdl.SetCmdPar(eCMD.SET_DIODE1_TEC_REGULATOR_ON_OFF, "0", ""));
                    }
                    // Publish, then clear, so the shared batch is empty for the next sender. The
                    // flag is set last, so if Add or the publish throws, the catch leaves the
                    // regulator unblocked.
                    SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                    SingleCommandList.ClearAll();
                    CommandSendBlocked_Diode_TEC = true;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same pattern as the diode toggle, here for the THG TEC: status query plus set command
        /// with "1" for exactly "ON", else "0". It is guarded by CommandSendBlocked_THG_TEC, which
        /// the HEAD:TEC:THG? reply clears.
        /// </summary>
        void SwitchTHGRegulator_ONOFF(object obj)
        {
            try
            {
                if (!CommandSendBlocked_THG_TEC)
                {
                    if (obj.ToString() == "ON")
                    {
                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,
                        CmdSourceViewModel.SERVICE_VM,
                        null,
                        Cmdl.GetCmd(eCMD.GET_THG_REGULATOR_STATUS));


                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,
                        CmdSourceViewModel.SERVICE_VM,
                        null,
                        Cmdl.SetCmdPar(eCMD.SET_THG_TEC_REGULATOR_ON_OFF, "1", ""));
                    }
                    else
                    {
                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,
                        CmdSourceViewModel.SERVICE_VM,
                        null, Cmdl.GetCmd(eCMD.GET_THG_REGULATOR_STATUS));


                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,
                        CmdSourceViewModel.SERVICE_VM,
                        null,
                        Cmdl.SetCmdPar(eCMD.SET_THG_TEC_REGULATOR_ON_OFF, "0", ""));
                    }
                    SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                    SingleCommandList.ClearAll();
                    CommandSendBlocked_THG_TEC = true;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same pattern for the SHG TEC, guarded by CommandSendBlocked_SHG_TEC, which is cleared by
        /// the HEAD:TEC:SHG? reply.
        /// </summary>
        void SwitchSHGRegulator_ONOFF(object obj)
        {
            try
            {
                if (!CommandSendBlocked_SHG_TEC)
                {
                    if (obj.ToString() == "ON")
                    {
                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,
                        CmdSourceViewModel.SERVICE_VM,
                        null, Cmdl.GetCmd(eCMD.GET_SHG_REGULATOR_STATUS));

                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,
                        CmdSourceViewModel.SERVICE_VM,
                        null,
                        Cmdl.SetCmdPar(eCMD.SET_SHG_TEC_REGULATOR_ON_OFF, "1", ""));
                    }
                    else
                    {
                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,
                        CmdSourceViewModel.SERVICE_VM,
                        null,
                        Cmdl.GetCmd(eCMD.GET_SHG_REGULATOR_STATUS));


                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,
                        CmdSourceViewModel.SERVICE_VM,
                        null,
                        Cmdl.SetCmdPar(eCMD.SET_SHG_TEC_REGULATOR_ON_OFF, "0", ""));
                    }
                    SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                    SingleCommandList.ClearAll();
                    CommandSendBlocked_SHG_TEC = true;
                }

            }
            catch
            {

            }
        }


        /// <summary>
        /// The housing fan toggle sets the fan operation mode rather than a TEC regulator. Its
        /// guard, CommandSendBlocked_HOUSING_REG, is cleared by the MODE:HEAD:FANCONT? reply.
        /// </summary>
        void SwitchFanRegulator_ONOFF(object obj)
        {
            try
            {
                if (!CommandSendBlocked_HOUSING_REG)
                {
                    if (obj.ToString() == "ON")
                    {
                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,
                        CmdSourceViewModel.SERVICE_VM,
                        null, Cmdl.GetCmd(eCMD.GET_FAN_OPERATION_MODE));

                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,
                       CmdSourceViewModel.SERVICE_VM,
                        null,
                        Cmdl.SetCmdPar(eCMD.SET_FAN_OPERATION_MODE, "1", ""));
                    }
                    else
                    {
                        SingleCommandList.Add(
                         ShowOn.ALL_PAGES,
                        CmdSourceViewModel.SERVICE_VM,
                        null,
                        Cmdl.GetCmd(eCMD.GET_FAN_OPERATION_MODE));


                        SingleCommandList.Add(
                        ShowOn.ALL_PAGES,
                        CmdSourceViewModel.SERVICE_VM,
                        null,
                        Cmdl.SetCmdPar(eCMD.SET_FAN_OPERATION_MODE, "0", ""));
                    }
                    SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                    SingleCommandList.ClearAll();
                    CommandSendBlocked_HOUSING_REG = true;
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Queues the shutter status query and the set with "1" in the same order as the regulator
        /// toggles. It has no guard flag and no try/catch, so repeated clicks each publish a batch,
        /// and exceptions reach the caller. The parameter is ignored.
        /// </summary>
        void SwitchShutterON(object obj)
        {
            SingleCommandList.Add(ShowOn.ALL_PAGES,
                       CmdSourceViewModel.SERVICE_VM,
                        null, Cmdl.GetCmd(eCMD.GET_IR_SHUTTER_ON_OFF));
            SingleCommandList.Add(ShowOn.ALL_PAGES,
                       CmdSourceViewModel.SERVICE_VM,
                        null, Cmdl.SetCmdPar(eCMD.SET_IR_SHUTTER_ON_OFF, "1", ""));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Mirror of SwitchShutterON, sending "0"; the parameter is ignored.
        /// </summary>
        void SwitchShutterOFF(object obj)
        {
            SingleCommandList.Add(ShowOn.ALL_PAGES,
                       CmdSourceViewModel.SERVICE_VM,
                        null, Cmdl.GetCmd(eCMD.GET_IR_SHUTTER_ON_OFF));
            SingleCommandList.Add(ShowOn.ALL_PAGES,
                       CmdSourceViewModel.SERVICE_VM,
                        null, Cmdl.SetCmdPar(eCMD.SET_IR_SHUTTER_ON_OFF, "0", ""));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Sends SWITCH_USER_HARDWARE and then a GET_USER query; the parameter is ignored. Because
        /// Acceslevel is set only from the USER? reply, the page shows the level the device reports
        /// rather than the one requested.
        /// </summary>
        void ActivateHardwareModeSerial(object obj)
        {
            SingleCommandList.Add(ShowOn.ALL_PAGES,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.SWITCH_USER_HARDWARE));
            SingleCommandList.Add(ShowOn.ALL_PAGES,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_USER));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Same as the hardware mode sender, but with SWITCH_USER_USER.
        /// </summary>
        void ActivateUserModeSerial(object obj)
        {
            SingleCommandList.Add(ShowOn.ALL_PAGES,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.SWITCH_USER_USER));
            SingleCommandList.Add(ShowOn.ALL_PAGES,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_USER));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Uses the command held in SystemStatus.factoryCmd instead of one built from the command
        /// list, so whatever that field holds at click time is what gets sent.
        /// </summary>
        void ActivateFactoryModeSerial(object obj)
        {
            SingleCommandList.Add(ShowOn.ALL_PAGES,
                CmdSourceViewModel.SERVICE_VM,
                  null, SystemStatus.factoryCmd);
            SingleCommandList.Add(ShowOn.ALL_PAGES,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_USER));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Order matters here. Both queues must exist before FillCommandQueue adds to them, and
        /// CMD_Response is hooked before PublishCommandQueues so that replies to the first poll
        /// have a handler. FillCommandQueue runs twice during construction, but each run clears the
        /// queue first, so one set of entries results.
        /// </summary>
        public ServiceViewModel()
        {
            ServiceCommandQue = new CommandQue();
            SingleCommandList = new CommandQue();
            FillCommandQueue();
            _mediator = SingeltonMediator.GetMediator();
            subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.SERVICE_VM);
            MultiCommandPublisher = new Subscriber3(_mediator);
            SingleCommandPublisher = new Subscriber3(_mediator);
            subscriber2.CMD_Response += UpdateServiceCMD;
            // Each handler takes an object argument; only the four regulator handlers read it,
            // comparing its text with "ON".
            SendActivateFactoryMode = new RelayCommand(ActivateFactoryModeSerial);
            SendActivateUserMode = new RelayCommand(ActivateUserModeSerial);
            SendActivateHardwareMode = new RelayCommand(ActivateHardwareModeSerial);
            SwitchFanRegulatorONOFF = new RelayCommand(SwitchFanRegulator_ONOFF);
            SwitchSHGRegulatorONOFF = new RelayCommand(SwitchSHGRegulator_ONOFF);
            SwitchTHGRegulatorONOFF = new RelayCommand(SwitchTHGRegulator_ONOFF);
            SwitchDiodeRegulatorONOFF = new RelayCommand(SwitchDiodeRegulator_ONOFF);
            SendOpenShutter = new RelayCommand(SwitchShutterON);
            SendCloseShutter = new RelayCommand(SwitchShutterOFF);
            PublishCommandQueues();
        }
        /// <summary>
        /// Rebuilds the poll from the current laser class and republishes it. Calling it after the
        /// laser class changes brings the RANGER-only queries in or takes them out.
        /// </summary>
        public void PublishCommandQueues()
        {
            FillCommandQueue();
            PublishCommandQueue();
        }
        /// <summary>
        /// Each fill empties the poll first. The laser class is read once per fill. For RANGER the
        /// poll also covers UV and IR power, gain, noise, calibration factor and the shutter state.
        /// Other classes poll only the user level, the temperatures and set points, the fan mode
        /// and the regulator states. All entries are marked SERVICE_PAGE_ONLY, whereas the one-off
        /// commands use ALL_PAGES.
        /// </summary>
        private void FillCommandQueue()
        {
            ServiceCommandQue.ClearAll();
            if (SystemStatus.GetLaserClass() == eLaserClass.RANGER)
            {
                ServiceCommandQue.Add(
                    ShowOn.SERVICE_PAGE_ONLY,
                    CmdSourceViewModel.SERVICE_VM,
                     null, Cmdl.GetCmd(eCMD.GET_ACTUAL_POWER));

                ServiceCommandQue.Add(
                    ShowOn.SERVICE_PAGE_ONLY,
                    CmdSourceViewModel.SERVICE_VM,
                     null, Cmdl.GetCmd(eCMD.GET_ACTUAL_POWER_IR));

                ServiceCommandQue.Add(
                    ShowOn.SERVICE_PAGE_ONLY,
                    CmdSourceViewModel.SERVICE_VM,
                     null, Cmdl.GetCmd(eCMD.GET_GAIN_IR));


                ServiceCommandQue.Add(
                    ShowOn.SERVICE_PAGE_ONLY,
                    CmdSourceViewModel.SERVICE_VM,
                     null, Cmdl.GetCmd(eCMD.GET_GAIN_UV));

                ServiceCommandQue.Add(
                    ShowOn.SERVICE_PAGE_ONLY,
                    CmdSourceViewModel.SERVICE_VM,
                     null, Cmdl.GetCmd(eCMD.GET_POWER_NOISE_IR));

                ServiceCommandQue.Add(
                    ShowOn.SERVICE_PAGE_ONLY,
                    CmdSourceViewModel.SERVICE_VM,
                     null, Cmdl.GetCmd(eCMD.GET_POWER_NOISE_UV));

                ServiceCommandQue.Add(
                    ShowOn.SERVICE_PAGE_ONLY,
                    CmdSourceViewModel.SERVICE_VM,
                     null, Cmdl.GetCmd(eCMD.GET_POWER_CALIBRATION_IR));

                ServiceCommandQue.Add(
                    ShowOn.SERVICE_PAGE_ONLY,
                    CmdSourceViewModel.SERVICE_VM,
                     null, Cmdl.GetCmd(eCMD.GET_POWER_CALIBRATION_UV));

                ServiceCommandQue.Add(
                    ShowOn.SERVICE_PAGE_ONLY,
                    CmdSourceViewModel.SERVICE_VM,
                     null, Cmdl.GetCmd(eCMD.GET_IR_SHUTTER_ON_OFF));
            }


            // Queries common to all classes follow. With RANGER, the nine power, gain, noise,
            // calibration and shutter entries come first, giving 22 entries; otherwise the poll
            // has 13.
            ServiceCommandQue.Add(
                ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_USER));



            ServiceCommandQue.Add(
                ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_SHG_COUNTS));

            ServiceCommandQue.Add(
                ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_THG_COUNTS));

            ServiceCommandQue.Add(
                ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_LAST_COMMANDED_DIODE1_TEMP));

            ServiceCommandQue.Add(ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_FAN_TEMP_SETPOINT));

            ServiceCommandQue.Add(
                ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_ACTUAL_SHG_TEMP_COUNTS));

            ServiceCommandQue.Add(
                ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_ACTUAL_THG_TEMP_COUNTS));

            ServiceCommandQue.Add(
                ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_ACTUAL_DIODE1_TEMP_CELSIUS));

            ServiceCommandQue.Add(
                ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_TEMP_BASR_OR_HOUSING));

            ServiceCommandQue.Add(
                ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_FAN_OPERATION_MODE));

            // The three regulator status queries in the poll also produce the replies that clear
            // the CommandSendBlocked flags, so a toggle whose own reply was lost unlocks on the
            // next polled reply.
            ServiceCommandQue.Add(ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_DIODE1_REGULATOR_STATUS));

            ServiceCommandQue.Add(ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_THG_REGULATOR_STATUS));

            ServiceCommandQue.Add(ShowOn.SERVICE_PAGE_ONLY,
                CmdSourceViewModel.SERVICE_VM,
                 null, Cmdl.GetCmd(eCMD.GET_SHG_REGULATOR_STATUS));
        }

        /// <summary>
        /// Only publishes. The queue is whatever FillCommandQueue last built; PublishCommandQueues
        /// is the public path that fills it first.
        /// </summary>
        private void PublishCommandQueue()
        {
            MultiCommandPublisher.PublishCommandQue(ServiceCommandQue, Topic.COMMANDS_ACTUALVIEWMODEL);
        }

        /// <summary>
        /// Routes each reply by the exact request text it answers. A request not listed here, such
        /// as any set command, falls through with no effect and no error.
        /// </summary>
        void UpdateServiceCMD(object sender, ResponseDetails e)
        {

            // Shared scratch for the four regulator cases. uint.TryParse writes 0 on failure, so a
            // garbled or negative reply reads as off.
            uint regulatorState;
            switch (e.RequestCMD)
            {
                case "USER?":
                    Acceslevel = e.ResponseCMD;
                    break;
                // The UV power, gain and calibration keys carry no UV in their text, while the IR
                // ones end in IR; the noise keys name both explicitly.
                case "READ:POW?":
                    UV_Power = e.ResponseCMD;
                    break;
                case "READ:POW:IR?":
                    IR_Power = e.ResponseCMD;
                    break;
                case "POW:REFVOLT:CNTS:IR?":
                    IR_Gain = e.ResponseCMD;
                    break;
                case "READ:POW:IR:NOISE?":
                    IR_Noise = e.ResponseCMD;
                    break;
                case "POW:REFVOLT:CNTS?":
                    UV_Gain = e.ResponseCMD;
                    break;
                case "READ:POW:UV:NOISE?":
                    UV_Noise = e.ResponseCMD;
                    break;
                case "POW:CALF:IR?":
                    IR_CALF = e.ResponseCMD;
                    break;
                case "POW:CALF?":
                    UV_CALF = e.ResponseCMD;
                    break;
                case "INTRACAVSHUTTER?":
                    IntracavSHT = e.ResponseCMD;
                    break;
                // CONT and DIOD1:TEMP? keys are set points and go to the _Set properties; READ
                // keys are measured values and go to the plain ones.
                case "CONT:THG:TEMP?":
                    THG_TEMP_Set = e.ResponseCMD;
                    break;
                case "READ:THG:TEMP?":
                    THG_TEMP = e.ResponseCMD;
                    break;
                case "HEAD:TEC:THG?":
                    // Example: a reply of "1" gives true and "0" gives false. "2" gives true,
                    // since Convert.ToBoolean treats any nonzero value as true, and "x" fails
                    // parsing and gives false. The block flag is cleared whatever the reply holds.
                    uint.TryParse(e.ResponseCMD, out regulatorState);
                    THG_TEC_RegulatorEnable = Convert.ToBoolean(regulatorState);
                    CommandSendBlocked_THG_TEC = false;
                    break;
                case "CONT:SHG:TEMP?":
                    SHG_TEMP_Set = e.ResponseCMD;
                    break;
                case "READ:SHG:TEMP?":
                    SHG_TEMP = e.ResponseCMD;
                    break;
                case "HEAD:TEC:SHG?":
                    uint.TryParse(e.ResponseCMD, out regulatorState);
                    SHG_TEC_RegulatorEnable = Convert.ToBoolean(regulatorState);
                    CommandSendBlocked_SHG_TEC = false;
                    break;
                case "DIOD1:TEMP?":
                    Diode_TEMP_Set = e.ResponseCMD;
                    break;
                case "READ:DIOD1:TEMP?":
                    Diode_TEMP = e.ResponseCMD;
                    break;
                case "HEAD:TEC:DIOD1?":
                    uint.TryParse(e.ResponseCMD, out regulatorState);
                    Diode_TEC_RegulatorEnable = Convert.ToBoolean(regulatorState);
                    CommandSendBlocked_Diode_TEC = false;
                    break;
                case "HEAD:FANCONT:TEMP?":
                    CaseTemperature_Set = e.ResponseCMD;
                    break;
                case "READ:HEAD:BAS:TEMP?":
                    CaseTemperature = e.ResponseCMD;
                    break;
                case "MODE:HEAD:FANCONT?":
                    uint.TryParse(e.ResponseCMD, out regulatorState);
                    Housing_Fan_RegulatorEnable = Convert.ToBoolean(regulatorState);
                    CommandSendBlocked_HOUSING_REG = false;
                    break;
            }
        }

        /// <summary>
        /// Unhooks UpdateServiceCMD so the subscriber's event no longer reaches this instance. It
        /// also drops the references to both publishers and the subscriber.
        /// </summary>
        public void Dispose()
        {
            MultiCommandPublisher = null;
            SingleCommandPublisher = null;
            subscriber2.CMD_Response -= UpdateServiceCMD;
            subscriber2 = null;
        }
        #endregion
    }
}
