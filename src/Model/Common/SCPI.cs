/*
 * Defines the command texts of an instrument control protocol as compile-time string constants.
 * Most commands come in two spellings. One is a colon-separated SCPI-style header, whose query is
 * the set text plus a trailing question mark. The other is a short mnemonic, whose query is the
 * mnemonic with a leading question mark. The class has no state and no methods, so nothing here
 * depends on call order. Because the members are const, C# copies their values into every assembly
 * that uses them at build time, so changing a value means rebuilding those assemblies.
 */
using System.Linq;

namespace TellaRio.Model.Common
{
    /// <summary>
    /// Static and made only of const fields, so it can never be instantiated and each value is read
    /// as SCPI.NAME. The class offers no way to map a received string back to its constant. Any
    /// such lookup must compare against these exact texts, including case and punctuation.
    /// </summary>
    public static class SCPI
    {
        /// <summary>
        /// These two start with an asterisk, the IEEE 488.2 common-command prefix, and are written
        /// in lowercase, unlike "*STB?" further down. A case-sensitive comparison against a device
        /// echo in uppercase would not match them.
        /// </summary>
        public const string GET_IDN = "*idn?";
        public const string GET_IDNC = "*idnc?";
        /// <summary>
        /// Shows the long-form pairing used throughout: the query is the set header with "?"
        /// appended. For example, "SYST:COMM:SER:BAUD" becomes "SYST:COMM:SER:BAUD?". BDR is the
        /// short mnemonic for the set side, and no short query is defined for it.
        /// </summary>
        public const string GET_COMM_BAUDRATE = "SYST:COMM:SER:BAUD?";
        public const string SET_COMM_BAUDRATE = "SYST:COMM:SER:BAUD";
        public const string BDR = "BDR";
        /// <summary>
        /// Shows the short-form pairing used throughout: the mnemonic RMT becomes the query "?RMT"
        /// by putting the question mark in front rather than behind.
        /// </summary>
        public const string SET_REMOTE_MODE = "MODE:RMT";
        public const string GET_REMOTE_MODE = "MODE:RMT?";
        public const string RMT = "RMT";
        public const string RMT_QUERY = "?RMT";
        /// <summary>
        /// Diode 1 current has one set header and several readbacks. "DIOD1:CURR?" and
        /// "READ:DIOD1:CURR?" are separate headers, and the constant names label the first as last
        /// commanded and the second as actual. The short side has both "?CS1" and "?C1" alongside
        /// the bare C1.
        /// </summary>
        public const string SET_DIODE1_CURRENT_AMPS = "DIOD1:CURR";
        public const string GET_LAST_COMMANDED_DIODE1_CURRENT = "DIOD1:CURR?";
        public const string GET_ACTUAL_DIODE_CURRENT = "READ:DIOD1:CURR?";
        public const string C1 = "C1";
        public const string CS1 = "?CS1";
        public const string C1_QUERY = "?C1";
        /// <summary>
        /// The short form for the percent setting is "C1%". It is one of the few mnemonics that
        /// contains a symbol, so any code that treats mnemonics as letters and digits only would
        /// not handle it.
        /// </summary>
        public const string SET_DIODE1_CURRENT_PERCENT = "PCUR";
        public const string GET_DIODE1_CURRENT_PERCENT = "PCUR?";
        public const string C1_PERCENT = "C1%";
        public const string C1_PERCENT_QUERY = "?C1%";
        public const string GET_READ_DIODE1_CURRENT_PERCENT = "READ:PCUR?";
        /// <summary>
        /// Current limit and standby current follow the same four-constant layout: long set, long
        /// query, short mnemonic, short query.
        /// </summary>
        public const string SET_ADJUSTED_DIODE1_CURRENT_LIMIT = "DIOD1:MAXC";
        public const string GET_ADJUSTED_DIODE1_CURRENT_LIMIT = "DIOD1:MAXC?";
        public const string DCL1 = "DCL1";
        public const string DCL1_QUERY = "?DCL1";
        public const string SET_ADJUSTED_DIODE1_STANDBY_CURRENT = "DIOD1:STANDBYC";
        public const string GET_ADJUSTED_DIODE1_STANDBY_CURRENT = "DIOD1:STANDBYC?";
        public const string STB = "STB";
        public const string STB_QUERY = "?STB";
        /// <summary>
        /// Only the long pair is defined for the analogue-port current mode. No mnemonic exists for
        /// it in this class.
        /// </summary>
        public const string SET_MODE_CURRENT_APORT = "MODE:CURR:APORT";
        public const string GET_MODE_CURRENT_APORT = "MODE:CURR:APORT?";  
        /// <summary>
        /// Q-switch repetition rate. Besides the set/query pair there are separate min, max and
        /// READ-branch max queries. None of these extra three has a short form here.
        /// </summary>
        public const string SET_QSW_PRF = "QSW:PRF";
        public const string GET_QSW_PRF = "QSW:PRF?";
        public const string GET_ACTUAL_PRF = "READ:QSW:PRF?";
        public const string GET_QSW_PRF_MIN = "QSW:PRF:MIN?";
        public const string GET_QSW_PRF_MAX = "QSW:PRF:MAX?";
        public const string GET_READ_QSW_PRF_MAX = "READ:QSW:PRF:MAX?";
        public const string SET_EXTERNAL_TRIGGER = "MODE:QSW:EXT";
        public const string GET_EXTERNAL_TRIGGER = "MODE:QSW:EXT?";
        public const string SET_TRIGGER_CW_MODE = "MODE:QSW:CW";
        public const string GET_TRIGGER_CW_MODE = "MODE:QSW:CW?";
        public const string SET_QSW_TIMING_DELAY = "QSW:TIMG:DELAY";
        public const string GET_QSW_TIMING_DELAY = "QSW:TIMG:DELAY?";
        /// <summary>
        /// The low-current monitor switch uses IMON for setting but LMON for querying. The two
        /// short spellings differ, so the query is not simply "?" plus the set mnemonic in this
        /// case.
        /// </summary>
        public const string SET_LOW_CURRENT_MONITOR_ON_OFF = "MODE:LOWC:MON";
        public const string GET_LOW_CURRENT_MONITOR_ON_OFF = "MODE:LOWC:MON?";
        public const string IMON = "IMON";
        public const string LMON_QUERY = "?LMON";
        public const string SET_LOW_CURRENT_MONITOR_THRESHOLD = "LOWC:MON:MIN";
        public const string GET_LOW_CURRENT_MONITOR_THRESHOLD = "LOWC:MON:MIN?";
        public const string IMONMIN = "IMONMIN";
        public const string IMONMIN_QUERY = "?IMONMIN";
        /// <summary>
        /// Only a query exists for the user minimum current, in both spellings. There is no set
        /// constant for it.
        /// </summary>
        public const string GET_USER_MIN_CURRENT = "DIOD1:USER:CURR:MIN?";
        public const string C1UMIN_QUERY = "?C1UMIN";
        public const string SET_LOW_CURRENT_MONITOR_MARGIN = "DIOD1:CMD:CURR:MAGN";
        public const string GET_LOW_CURRENT_MONITOR_MARGIN = "DIOD1:CMD:CURR:MAGN?";
        public const string C1CMAGN = "C1CMAGN";
        public const string C1CMAGN_QUERY = "?C1CMAGN";
        /// <summary>
        /// Diode 1 temperature keeps the commanded/actual split of the current block. The long
        /// forms are DIOD1:TEMP? and READ:DIOD1:TEMP?. The short queries are ?TS1 and ?T1, with T1
        /// as the set mnemonic.
        /// </summary>
        public const string SET_DIOD1_TEMP_CELSIUS = "DIOD1:TEMP";
        public const string GET_LAST_COMMANDED_DIODE1_TEMP = "DIOD1:TEMP?";
        public const string GET_ACTUAL_DIODE1_TEMP_CELSIUS= "READ:DIOD1:TEMP?";
        public const string T1 = "T1"; 
        public const string TS1 = "?TS1"; //set the diode to this temp
        public const string T1_QUERY = "?T1";
        /// <summary>
        /// SHG and THG crystal temperatures are given in counts, each with a commanded query and a
        /// READ-branch query. The short forms carry a trailing T on the second query (?SHGT,
        /// ?THGT).
        /// </summary>
        public const string SET_SHG_TEMP_COUNTS = "CONT:SHG:TEMP";
        public const string GET_LAST_COMMANDED_SHG_COUNTS = "CONT:SHG:TEMP?";
        public const string GET_ACTUAL_SHG_TEMP_COUNTS = "READ:SHG:TEMP?";
        public const string SHG = "SHG";
        public const string SHG_QUERY = "?SHG";
        public const string SHGT_QUERY = "?SHGT";
        /// <summary>
        /// Drift values for SHG, and for THG further down, extend the temperature header with
        /// ":DRIF". Their mnemonics are the crystal name plus DRFT.
        /// </summary>
        public const string SET_DRIFT_SHG_COUNTS = "CONT:SHG:TEMP:DRIF";
        public const string GET_DRIFT_SHG_COUNTS = "CONT:SHG:TEMP:DRIF?";
        public const string SHGDRFT = "SHGDRFT";
        public const string SHGDRFT_QUERY = "?SHGDRFT";
        public const string SET_TEMP_THG_COUNTS = "CONT:THG:TEMP";
        public const string GET_LAST_COMMANDED_THG_COUNTS = "CONT:THG:TEMP?";
        public const string GET_ACTUAL_THG_TEMP_COUNTS = "READ:THG:TEMP?";
        public const string THG = "THG";
        public const string THG_QUERY = "?THG";
        public const string THGT_QUERY = "?THGT";
        public const string SET_DRIFT_THG_COUNTS = "CONT:THG:TEMP:DRIF";
        public const string GET_DRIFT_THG_COUNTS = "CONT:THG:TEMP:DRIF?";
        public const string THGDRFT = "THGDRFT";
        public const string THGDRFT_QUERY = "?THGDRFT";
        /// <summary>
        /// Head base temperature limits. The max and min headers differ only in their last level.
        /// Their mnemonics differ only in the final letter (HDBPTL, HDBPTM).
        /// </summary>
        public const string SET_TEMP_BASE_MAX = "HEAD:BAS:TEMP:MAX";
        public const string GET_TEMP_BASE_MAX = "HEAD:BAS:TEMP:MAX?";
        public const string HDBPTL = "HDBPTL";
        public const string HDBPTL_QUERY = "?HDBPTL";
        public const string SET_TEMP_BASE_MIN = "HEAD:BAS:TEMP:MIN";
        public const string GET_TEMP_BASE_MIN = "HEAD:BAS:TEMP:MIN?";
        public const string HDBPTM = "HDBPTM";
        public const string HDBPTM_QUERY = "?HDBPTM";
        public const string GET_TEMP_BASE_OR_HOUSING = "READ:HEAD:BAS:TEMP?";
        public const string THDBP_QUERY = "?THDBP";
        /// <summary>
        /// Power supply PCB temperature: a settable limit plus a READ-branch actual reading, each
        /// with a short query.
        /// </summary>
        public const string SET_TEMP_MAIN_PCB_LIMIT = "PSUPPLY:PCB:TEMP:MAX";
        public const string GET_TEMP_MAIN_PCB_LIMIT = "PSUPPLY:PCB:TEMP:MAX?";
        public const string PSPCBTL = "PSPCBTL"; //limit :PSUPPLY:PCB:TEMP:MAX
        public const string PSPCBTL_QUERY = "?PSPCBTL";
        public const string GET_TEMP_SUPPLY_PCB_PAR1 = "READ:PSUPPLY:PCB:TEMP?";
        public const string TPSPCB_QUERY = "?TPSPCB"; //actual temp
        /// <summary>
        /// Fan control constants all sit under HEAD:FANCONT. The max speed and the percent speed
        /// readback are query-only. Min speed, setpoint, mode, parameter and voltage are settable.
        /// </summary>
        public const string SET_FAN_CNTRL_PAR = "HEAD:FANCONT:CPAR";
        public const string GET_FAN_CNTRL_PAR = "HEAD:FANCONT:CPAR?";
        public const string HDFCPAR = "HDFCPAR";
        public const string HDFCPAR_QUERY = "?HDFCPAR";
        public const string SET_FAN_SPEED_MIN = "HEAD:FANCONT:SPEED:MIN";
        public const string GET_FAN_SPEED_MIN = "HEAD:FANCONT:SPEED:MIN?";
        public const string HDFCMNSPD = "HDFCMNSPD";
        public const string HDFCMNSPD_QUERY = "?HDFCMNSPD";
        public const string GET_FAN_SPEED_MAX = "HEAD:FANCONT:SPEED:MAX?";
        public const string HDFCMXSPD_QUERY = "?HDFCMXSPD";
        public const string SET_FAN_TEMP_SETPOINT = "HEAD:FANCONT:TEMP";
        public const string GET_FAN_TEMP_SETPOINT = "HEAD:FANCONT:TEMP?";
        public const string HDFCT = "HDFCT";
        public const string HDFCT_QUERY = "?HDFCT";
        public const string GET_FAN_SPEED_PERCENT = "READ:HEAD:FANCONT:SPEED?";
        public const string HDFCSPD_QUERY = "?HDFCSPD";
        public const string SET_FAN_OPERATION_MODE = "MODE:HEAD:FANCONT";
        public const string GET_FAN_OPERATION_MODE = "MODE:HEAD:FANCONT?";
        public const string HDFC = "HDFC";
        public const string HDFC_QUERY = "?HDFC";
        public const string SET_FAN_OPERATION_VOLTAGE = "HEAD:FANCONT:PVOLT";
        public const string GET_FAN_OPERATION_VOLTAGE = "HEAD:FANCONT:PVOLT?";
        public const string HDFCPV = "HDFCPV";
        public const string HDFCPV_QUERY = "?HDFCPV";
        /// <summary>
        /// Fan drive state and fan velocity in counts use their own branches, MODE:FAN and
        /// FAN:CNTS, outside HEAD:FANCONT.
        /// </summary>
        public const string SET_FAN_DRIVE_STATE = "MODE:FAN";
        public const string GET_FAN_DRIVE_STATE = "MODE:FAN?";
        public const string FAN = "FAN";
        public const string FAN_QUERY = "?FAN";
        public const string SET_FAN_VELOCITY_CNTS = "FAN:CNTS";
        public const string GET_FAN_VELOCITY_CNTS = "FAN:CNTS?";
        public const string FCNTS = "FCNTS";
        public const string FCNTS_QUERY = "?FCNTS";
        /// <summary>
        /// The short text sent for the UV gain is "POREFV" and for IR is "POREFVIR". These strings
        /// differ from the constant names POWREFV and POWREFVIR.
        /// </summary>
        public const string SET_GAIN_UV = "POW:REFVOLT:CNTS";
        public const string GET_GAIN_UV = "POW:REFVOLT:CNTS?";
        public const string POWREFV = "POREFV";
        public const string POWREFV_QUERY = "?POREFV";
        public const string SET_GAIN_IR = "POW:REFVOLT:CNTS:IR";
        public const string GET_GAIN_IR = "POW:REFVOLT:CNTS:IR?";
        public const string POWREFVIR = "POREFVIR";
        public const string POWREFVIR_QUERY = "?POREFVIR";
        /// <summary>
        /// Actual power readings for the main output and for IR, each in long and short query form,
        /// with no set counterpart.
        /// </summary>
        public const string GET_ACTUAL_POWER = "READ:POW?";
        public const string PWR_QUERY = "?PWR";
        public const string GET_ACTUAL_POWER_IR = "READ:POW:IR?";
        public const string PWRIR_QUERY = "?PWRIR";
        /// <summary>
        /// Noise source selection for UV and for the general noise source, followed by query-only
        /// noise readings for IR and UV.
        /// </summary>
        public const string SET_UV_NOISE_SOURCE = "POW:NOISE:UV:SRC";
        public const string GET_UV_NOISE_SOURCE = "POW:NOISE:UV:SRC?";
        public const string PWUNOISSRC = "PWUNOISSRC";
        public const string PWUNOISSRC_QUERY = "?PWUNOISSRC";
        public const string SET_NOISE_SOURCE = "POW:NOISE:SRC";
        public const string GET_NOISE_SOURCE = "POW:NOISE:SRC?";
        public const string PWUNOISSRC2 = "PWUNOISSRC";
        public const string PWUNOISSRC2_QUERY = "?PWUNOISSRC";
        public const string GET_POWER_NOISE_IR = "READ:POW:IR:NOISE?";
        public const string PWINOIS_QUERY = "?PWINOIS";
        public const string GET_POWER_NOISE_UV = "READ:POW:UV:NOISE?";
        public const string PWUNOIS_QUERY = "?PWUNOIS";
        /// <summary>
        /// Calibration factors for UV and IR power. The IR variant adds ":IR" to the long header
        /// and "IR" to the mnemonic.
        /// </summary>
        public const string SET_POWER_CALIBRATION_UV = "POW:CALF";
        public const string GET_POWER_CALIBRATION_UV = "POW:CALF?";
        public const string CALP = "CALP";
        public const string CALP_QUERY = "?CALP";
        public const string SET_POWER_CALIBRATION_IR = "POW:CALF:IR";
        public const string GET_POWER_CALIBRATION_IR = "POW:CALF:IR?";
        public const string CALPIR = "CALPIR";
        public const string CALPIR_QUERY = "?CALPIR";
        /// <summary>
        /// Power monitoring switch and its maximum, both settable.
        /// </summary>
        public const string SET_POWER_MONITORING = "MODE:POW:MON";
        public const string GET_POWER_MONITORING = "MODE:POW:MON?";
        public const string PWRMON = "PWRMON";
        public const string PWRMON_QUERY = "?PWRMON";
        public const string SET_POWER_MONITORING_MAX = "POW:MON:MAX";
        public const string GET_POWER_MONITORING_MAX = "POW:MON:MAX?";
        public const string PWRLIM = "PWRLIM";
        public const string PWRLIM_QUERY = "?PWRLIM";
        /// <summary>
        /// Fault reads come as the current code, a sub-fault, a history and a list. All are
        /// query-only. The sub-fault short form ends in a colon, unlike the other short queries
        /// beside it.
        /// </summary>
        public const string GET_ACTUAL_ERROR_CODE = "READ:FAULT?";
        public const string S_QUERY = "?S"; // Takt 1s
        public const string GET_FAULT_SUB = "READ:FAULT:SUB?";
        public const string SSUB_COLON = "?SSUB:";
        public const string GET_ERROR_CODE_HISTORY = "READ:FAULT:HIST?";
        public const string SH_QUERY = "?SH"; // Takt 1s
        public const string GET_ACTUAL_ERROR_LIST = "READ:FAULT:LIST?";
        public const string SL_QUERY = "?SL"; // Takt 1s
        /// <summary>
        /// "*STB?" is the IEEE 488.2 status byte query and is written in uppercase. The STAT:COND
        /// family that follows reads separate condition groups: command, system, event, internal,
        /// operation and two voltage conditions.
        /// </summary>
        public const string GET_STATUS_BYTE = "*STB?";
        public const string STS_QUERY = "?STS";
        public const string GET_SERIAL_COMMAND_STATUS = "STAT:COND:CMD?";
        public const string SCMDCON_QUERY = "?SCMDCON";
        public const string GET_SYSTEM_STATUS = "STAT:COND:SYST?";
        public const string SSYSCON_QUERY = "?SSYSCON";
        public const string GET_EVENT_CONDITION_STATUS = "STAT:COND:EVEN?";
        public const string SEVTCON_QUERY = "?SEVTCON";
        public const string GET_CONDITION_INTERNAL = "STAT:COND:INTERNAL?";
        public const string INTRNL_QUERY = "?INTRNL";
        public const string GET_OPERATION_CONDITION_STATUS = "STAT:COND:OPER?";
        public const string SOPCON_QUERY = "?SOPCON";
        public const string GET_CONDITION_VOLTAGE_START = "STAT:COND:VOLT:STAR?";
        public const string SVLTPUP_QUERY = "?SVLTPUP";
        public const string GET_CONDITION_VOLTAGE_FAIL = "STAT:COND:VOLT:FAIL?";
        public const string VLTPUPF_QUERY = "?VLTPUPF";
        /// <summary>
        /// Hour counters for the supply, the system, diode 1 and operation are query-only. The
        /// customer key query between them has no short form.
        /// </summary>
        public const string GET_SUPPLY_ON_HOURS = "READ:PSUPPLY:HOUR?";
        public const string PSHRS_QUERY = "?PSHRS";
        public const string GET_SYST_HOUR = "READ:SYST:HOUR?";
        public const string SYSHRS_QUERY = "?SYSHRS";
        public const string GET_DIODE1_ON_HOURS = "READ:DIOD1:HOUR?";
        public const string DH1_QUERY = "?DH1";
        public const string GET_CUST_KEY = "CUST:KEY?";
        public const string GET_OPERATION_HOURS = "READ:OPER:HOUR?";
        public const string OPHRS_QUERY = "?OPHRS";
        /// <summary>
        /// The auto-on setting is a standard four-constant group.
        /// </summary>
        public const string SET_AUTO_ON = "MODE:AUTOON";
        public const string GET_AUTO_ON = "MODE:AUTOON?";
        public const string AON = "AON";
        public const string AON_QUERY = "?AON";
        /// <summary>
        /// Unlike most set constants, which hold only the header, these three already include their
        /// argument after a space. They can be sent as they stand to pick one of three user levels.
        /// </summary>
        public const string SWITCH_USER_USER = "USER USER";
        public const string SWITCH_USER_SERVICE = "USER SERVICE";
        public const string SWITCH_USER_HARDWARE = "USER HARDWARE";
        public const string GET_USER = "USER?";
        /// <summary>
        /// Parameter sets: the boot set has set and query forms, while store and load are set-only.
        /// The active set is read with its own query.
        /// </summary>
        public const string SET_BOOT_SET = "CONFIG:PARSET:BOOT";
        public const string GET_BOOT_SET = "CONFIG:PARSET:BOOT?";
        public const string BPS = "BPS";
        public const string BPS_QUERY = "?BPS";
        public const string SET_STORE_DATA = "CONFIG:PARSET:STOR";
        public const string SET_LOAD_DATA = "CONFIG:PARSET:LOAD";
        public const string CFGST = "CFGST";
        public const string CFGLD = "CFGLD";
        public const string GET_ACT_USER_PARSET = "CONFIG:PARSET:ACT?";
        public const string PS_QUERY = "?PS";
        /// <summary>
        /// Laser on and off are single words with no header hierarchy and no short mnemonic.
        /// </summary>
        public const string SET_LASER_ON = "ON";
        public const string SET_LASER_OFF = "OFF";
        /// <summary>
        /// System standby is a standard four-constant group.
        /// </summary>
        public const string SET_SYSTEM_STANDBY = "MODE:STBY";
        public const string GET_SYSTEM_STANDBY = "MODE:STBY?";
        public const string STBY = "STBY";
        public const string STBY_QUERY = "?STBY";
        /// <summary>
        /// Analogue port polarity, its pin configuration, and the signal status byte use long forms
        /// only here. The APRT mnemonics further down are a separate set.
        /// </summary>
        public const string SET_APORT_POLARITY_CONFIG = "CONFIG:APORT:POLAR";
        public const string GET_APORT_POLARITY_CONFIG = "CONFIG:APORT:POLAR?";
        public const string SET_APORT_POLARITY_PIN = "CONFIG:APORT:POLAR:PIN";
        public const string GET_APORT_POLARITY_PIN = "CONFIG:APORT:POLAR:PIN?";
        public const string GET_APORT_PIN_STATUS_BYTE = "STAT:APORT:SIGNAL?";
        /// <summary>
        /// Password handling is split into set, lock and unlock. Unlock has no query form in either
        /// spelling.
        /// </summary>
        public const string SET_PASSWORD_KEY = "KEY:SET";
        public const string GET_PASSWORD_KEY = "KEY:SET?";
        //key SU, key SE, key HW
        public const string KEYSET = "KEYSET";
        public const string KEYSET_QUERY = "?KEYSET";
        public const string SET_PASSWORD_LOCK = "KEY:LOCK";
        public const string GET_PASSWORD_LOCK = "KEY:LOCK?"; // key: OFF;US;EN;SV;HW from user level of master lock
        public const string KEYLCK = "KEYLCK";
        public const string KEYLCK_QUERY = "?KEYLCK";
        public const string SET_PASSWORD_UNLOCK = "KEY:UNLOCK";
        public const string KEYUNLCK = "KEYUNLCK";  //AKTKEYEN
        /// <summary>
        /// THG and SESAM shifter short forms. SHFSPOT, SHFSPOTMAX and SHFSPOTH share the leading
        /// text SHFSPOT, as do their queries. A comparison by prefix would not tell them apart, so
        /// the longer texts must be checked first or compared whole.
        /// </summary>
        public const string MTHGSHF = "MTHGSHF"; //move THG pinch
        public const string MTHGSHF_QUERY = "?MTHGSHF";
        public const string THGSHFT = "THGSHFT";
        public const string THGSHFT_QUERY = "?THGSHFT";
        public const string THGSHF = "THGSHF";
        public const string THGSHF_QUERY = "?THGSHF";
        public const string THGSHFHRS_QUERY = "?THGSHFHRS";
        public const string SHFSPOT_QUERY = "?SHFSPOT";
        public const string SHFSPOTMAX_QUERY = "?SHFSPOTMAX";
        public const string SHFSPOTH_QUERY = "?SHFSPOTH"; //earlier named SHFPOTHRS
        public const string SHFHOME = "SHFHOME";
        public const string SESSHFT = "SESSHFT";
        public const string SESSHFT_QUERY = "?SESSHFT";
        public const string MSESSHF = "MSESSHF";
        public const string MSESSHF_QUERY = "?MSESSHF";
        public const string SHFSPOT = "SHFSPOT";
        /// <summary>
        /// This ends with a colon, unlike the bare SHFSPOT above it. It is a distinct string and
        /// not interchangeable with it.
        /// </summary>
        public const string SHFSPOT_COLON = "SHFSPOT:";
        public const string SHFSPOTMAX = "SHFSPOTMAX";
        public const string SHFSPOTH = "SHFSPOTH";
        public const string SHFHOME_QUERY = "?SHFHOME"; // from user level - Service --- earlier named SYST:SHFH
        /// <summary>
        /// Intra-cavity shutter and its delay, plus the CFGPWREGDE pair, which has the same DE
        /// suffix. These are the short counterparts of the long forms near the end of the class.
        /// </summary>
        public const string INCAVSHT = "INCAVSHT"; // Input IR intra cavity shutter
        public const string INCAVSHT_QUERY = "?INCAVSHT";
        public const string INCAVSHTDE = "INCAVSHTDE"; //Input IR intra cavity shutter delay
        public const string INCAVSHTDE_QUERY = "?INCAVSHTDE";
        public const string CFGPWREGDE = "CFGPWREGDE";
        public const string CFGPWREGDE_QUERY = "?CFGPWREGDE";
        /// <summary>
        /// Pulse energy: reading, calibration factor, history, history reset and reference voltage
        /// counts. The reset has no query, and its mnemonic is PEHISTRESET, written without
        /// separators.
        /// </summary>
        public const string GET_ACTUAL_PULSEENERGY = "READ:PENER?";
        public const string PE_QUERY = "?PE";
        public const string SET_PECALIBRATIONFACTOR = "PENER:CALF";
        public const string PECALF = "PECALF";
        public const string GET_PECALIBRATIONFACTOR = "PENER:CALF?";
        public const string PECALF_QUERY = "?PECALF";
        public const string GET_PE_HISTORY = "READ:PENER:HIST?";
        public const string PEHST_QUERY = "?PEHST";
        public const string SET_PENER_HIST_RESET = "PENER:HIST:RESET";
        public const string PEHIST_RESET = "PEHISTRESET";
        public const string SET_PENER_REFVOLT_CNTS = "PENER:REFVOLT:CNTS";
        /// <summary>
        /// The text sent is "PEREFVOLT", without the CNTS that the constant name carries.
        /// </summary>
        public const string PEREFVOLT_CNTS = "PEREFVOLT";
        public const string GET_PENER_REFVOLT_CNTS = "PENER:REFVOLT:CNTS?";
        public const string PEREFVOLT_CNTS_QUERY = "?PEREFVOLT";
        /// <summary>
        /// Power averaging resolution and the FPS timing values. Both the normal and the fast
        /// relaxation time sit under DIOD1:RTIME, and the fast variant adds a FAST level.
        /// </summary>
        public const string SET_POW_AVRG_RES = "POW:AVRG:RES";
        public const string POWAVRGRES = "POWAVRGRES";
        public const string GET_POW_AVRG_RES = "POW:AVRG:RES?";
        public const string POWAVRGRES_QUERY = "?POWAVRGRES";
        public const string SET_FPS_DELAY = "FPS:DELAY";
        public const string FPSDELAY = "FPSDELAY";
        public const string GET_FPS_DELAY = "FPS:DELAY?";
        public const string FPSDELAY_QUERY = "?FPSDELAY";
        public const string SET_RELAXATIONTIME_FPS = "FPS:DIOD1:RTIME";
        public const string FPSRTIME = "FPSRTIME";
        public const string GET_RELAXATIONTIME_FPS = "FPS:DIOD1:RTIME?";
        public const string FPSRTIME_QUERY = "?FPSRTIME";
        /// <summary>
        /// The fast FPS mode switch has its own mode header and mnemonic, separate from the fast
        /// relaxation time below it.
        /// </summary>
        public const string SET_FAST_FPS = "MODE:FPS:FAST";
        public const string FPSFAST = "FPSFAST";
        public const string GET_FAST_FPS = "MODE:FPS:FAST?";
        public const string FPSFAST_QUERY = "?FPSFAST";
        public const string SET_RELAXATIONTIME_FAST_FPS = "FPS:FAST:DIOD1:RTIME";
        public const string FPSFASTRTIME = "FPSFASTRTIME";
        public const string GET_RELAXATIONTIME_FAST_FPS = "FPS:FAST:DIOD1:RTIME?";
        public const string FPSFASTRTIME_QUERY = "?FPSFASTRTIME";
        /// <summary>
        /// Energy-pulse settings. The long forms live under MODE:EPULSE and CONFIG:EPULSE, and the
        /// short forms glue EPULSE directly to a suffix without separators, such as EPULSEPTIME or
        /// EPULSEQSWLOW.
        /// </summary>
        public const string SET_EPULSE_MODE = "MODE:EPULSE";
        public const string EPULSE = "EPULSE";
        public const string GET_EPULSE_MODE = "MODE:EPULSE?";
        public const string EPULSE_QUERY = "?EPULSE";
        public const string SET_EPULSE_PUMPTIME = "CONFIG:EPULSE:PTIME"; 
        public const string EPULSE_PTIME = "EPULSEPTIME";
        public const string GET_EPULSE_PUMPTIME = "CONFIG:EPULSE:PTIME?";
        public const string EPULSE_PTIME_QUERY = "?EPULSEPTIME";
        public const string SET_EPULSE_SET_LOW_DIODE_CURR = "CONFIG:EPULSE:LOWC";
        public const string EPULSE_LOWC = "EPULSELOWC";
        public const string GET_EPULSE_SET_LOW_DIODE_CURR = "CONFIG:EPULSE:LOWC?";
        public const string EPULSE_LOWC_QUERY = "?EPULSELOWC";
        public const string SET_EPULSE2_RF_level2 = "CONFIG:EPULSE:QSW:LOW";
        public const string EPULSE_QSW_LOW = "EPULSEQSWLOW";
        public const string GET_EPULSE2_RF_level2 = "CONFIG:EPULSE:QSW:LOW?";
        public const string EPULSE_QSW_LOW_QUERY = "?EPULSEQSWLOW";
        public const string SET_EPULSE2_NO_LEAK = "CONFIG:EPULSE:NOLEAK";
        public const string EPULSE_NOLEAK = "EPULSENOLEAK";
        public const string GET_EPULSE2_NO_LEAK = "CONFIG:EPULSE:NOLEAK?";
        public const string EPULSE_NOLEAK_QUERY = "?EPULSENOLEAK";
        /// <summary>
        /// Pump-time limits are query-only. The CONFIG pair and the READ:EPULSE max use different
        /// short spellings (?PTIMEMAX, ?PTIMEMIN, ?EPTIMEMAX).
        /// </summary>
        public const string GET_CONFIG_PTIME_MAX = "CONFIG:PTIME:MAX?";
        public const string CONFIG_PTIME_MAX_QUERY = "?PTIMEMAX";
        public const string GET_CONFIG_PTIME_MIN = "CONFIG:PTIME:MIN?";
        public const string CONFIG_PTIME_MIN_QUERY = "?PTIMEMIN";
        public const string GET_READ_EPULSE_PTIME_MAX= "READ:EPULSE:PTIME:MAX?";
        public const string READ_EPULSE_PTIME_MAX_QUERY = "?EPTIMEMAX";
        /// <summary>
        /// PWM mode is listed query-first, unlike most groups. Order inside the class has no
        /// effect, since every member is an independent constant.
        /// </summary>
        public const string GET_MODE_PWM = "MODE:PWM?";
        public const string MODE_PWM_QUERY = "?MODEPWM";
        public const string SET_MODE_PWM = "MODE:PWM";
        public const string MODE_PWM = "MODEPWM";
        /// <summary>
        /// Burst count, burst trigger and burst sync. For the trigger, the long and short spellings
        /// are the same text, "BURST", so either constant sends identical bytes.
        /// </summary>
        public const string SET_BURST_CNTS = "BURST:CNTS";
        public const string BURST_CNTS = "BURSTCNTS";
        public const string GET_BURST_CNTS = "BURST:CNTS?";
        public const string BURST_CNTS_QUERY = "?BURSTCNTS";
        public const string SET_BURST_PERFORM = "BURST";
        public const string BURST = "BURST";
        public const string SET_BURST_SYNCH = "BURST:SYNC";
        public const string BURST_SYNC = "BURSTSYNC";
        public const string GET_BURST_SYNCH = "BURST:SYNC?";
        public const string BURST_SYNC_QUERY = "?BURSTSYNC";
        public const string APRTPCFG = "APRTPCFG"; //new PIN settings of external APORT
        public const string APRTPCFG_QUERY = "?APRTPCFG"; //old name CONFIG:APORT:POLAR
        public const string APRTPCFG2 = "APRTPCFG2"; //physical APORT Pin status
        public const string APRTPCFG2_QUERY = "?APRTPCFG2"; //old name CONFIG:APORT:PIN:STAT
        public const string APRTSSTS_QUERY = "?APRTSSTS"; // Include Analogue status of Pin2 (quench/off)
        /// <summary>
        /// Pulse-energy analogue-port mode and analogue-port sync, both standard four-constant
        /// groups.
        /// </summary>
        public const string SET_MODE_PENER_APORT = "MODE:PENER:APORT";
        public const string MODE_PENER_APORT = "MODEPENERAPORT";
        public const string GET_MODE_PENER_APORT = "MODE:PENER:APORT?";
        public const string MODE_PENER_APORT_QUERY = "?MODEPENERAPORT";
        public const string SET_MODE_APORT_SYNCH = "MODE:APORT:SYNC"; //HW: component MODE:PENER:APORT:SYNC changed
        public const string MODE_APORT_SYNC = "MODEAPORTSYNC"; //HW: property set button changed in APORTSYNC
        public const string GET_MODE_APORT_SYNCH = "MODE:APORT:SYNC?";
        public const string MODE_APORT_SYNC_QUERY = "?MODEAPORTSYNC";
        /// <summary>
        /// The watchdog uses the long header WDOG and the mnemonic SWWDT.
        /// </summary>
        public const string SET_WDOG = "WDOG";
        public const string SWWDT = "SWWDT";
        public const string GET_WDOG = "WDOG?";
        public const string SWWDT_QUERY = "?SWWDT";

        /// <summary>
        /// TEC control separates driver from regulator. Driver headers end in TEC:DRV under the
        /// component, while regulator headers sit under HEAD:TEC. For SHG only a PWM-count query
        /// exists on the driver side, while THG has both a driver status query and a PWM-count
        /// query.
        /// </summary>
        public const string SET_DIODE1_TEC_DRIVER_ON_OFF = "DIOD1:TEC:DRV";
        public const string TECD1DRV = "TECD1DRV"; //TECDRVDIO1
        public const string GET_DIODE1_TEC_DRIVER_STATUS = "DIOD1:TEC:DRV?";
        public const string TECD1DRV_QUERY = "?TECD1DRV";
        public const string SET_DIODE1_TEC_REGULATOR_ON_OFF = "HEAD:TEC:DIOD1";
        public const string TECD1 = "TECD1"; //TECRDIO1
        public const string GET_DIODE1_TEC_REGULATOR_ON_OFF = "HEAD:TEC:DIOD1?";
        public const string TECD1_QUERY = "?TECD1";
        public const string SET_SHG_TEC_DRIVER_ON_OFF = "SHG:TEC:DRV";
        public const string TECSHGDRV = "TECSHGDRV"; //TECDRVSHG
        public const string GET_SHG_TEC_DRIVER_PWM_COUNTS = "SHG:TEC:PWM:CNTS?"; //TECPWMSHG
        public const string CTECSHG_QUERY = "?CTECSHG";
        public const string SET_SHG_TEC_REGULATOR_ON_OFF = "HEAD:TEC:SHG";
        public const string TECSHG = "TECSHG"; //TECRSHG
        public const string GET_SHG_TEC_REGULATOR_ON_OFF = "HEAD:TEC:SHG?";
        public const string TECSHG_QUERY = "?TECSHG";
        public const string SET_THG_TEC_DRIVER_ON_OFF = "THG:TEC:DRV";
        public const string TECTHGDRV = "TECTHGDRV"; //TECDRVTHG
        public const string GET_THG_TEC_DRIVER_STATUS = "THG:TEC:DRV?";
        public const string TECTHGDRV_QUERY = "?TECTHGDRV";
        public const string GET_THG_TEC_DRIVER_PWM_COUNTS = "THG:TEC:PWM:CNTS?"; //TECNTHG
        public const string CTECTHG_QUERY = "?CTECTHG";
        public const string SET_THG_TEC_REGULATOR_ON_OFF = "HEAD:TEC:THG";
        public const string TECTHG = "TECTHG"; //TECRTHG
        public const string GET_THG_TEC_REGULATOR_ON_OFF = "HEAD:TEC:THG?"; //TECTHG_QUERY
        /// <summary>
        /// Sleep mode is a standard four-constant group.
        /// </summary>
        public const string SET_SLEEP_MODE = "MODE:SLEEP";
        public const string SLP = "SLP";
        public const string GET_SLEEP_MODE = "MODE:SLEEP?";
        public const string SLP_QUERY = "?SLP";

        /// <summary>
        /// Control-loop and energy-tracking settings use long forms only, with no mnemonics. The
        /// reset is set-only, and the READ output and PENER max are query-only.
        /// </summary>
        public const string SET_CONT_PENER = "CONT:PENER";
        public const string GET_CONT_PENER = "CONT:PENER?";
        public const string SET_CONT_PENER_EPULSE = "CONT:PENER:EPULSE";
        public const string GET_CONT_PENER_EPULSE = "CONT:PENER:EPULSE?";
        public const string SET_CONT_POW = "CONT:POW";
        public const string GET_CONT_POW = "CONT:POW?";
        public const string SET_MODE_ETRACK = "MODE:ETRACK";
        public const string GET_MODE_ETRACK = "MODE:ETRACK?";
        public const string SET_CONFIG_ETRACK_PENER = "CONFIG:ETRACK:PENER";
        public const string GET_CONFIG_ETRACK_PENER = "CONFIG:ETRACK:PENER?";
        public const string SET_ETRACK_RESET = "ETRACK:RESET";
        public const string SET_CONFIG_ETRACK_CHAR = "CONFIG:ETRACK:CHAR";
        public const string GET_CONFIG_ETRACK_CHAR = "CONFIG:ETRACK:CHAR?";
        public const string GET_CONFIG_ETRACK_APORT = "CONFIG:ETRACK:APORT?"; //APRTECFG
        public const string SET_CONFIG_ETRACK_APORT = "CONFIG:ETRACK:APORT"; //APRTECFG
        public const string SET_CONFIG_ETRACK_PTIME_MAX = "CONFIG:ETRACK:PTIME:MAX";
        public const string GET_CONFIG_ETRACK_PTIME_MAX = "CONFIG:ETRACK:PTIME:MAX?";
        public const string GET_READ_ETRACK_OUTPUT = "READ:ETRACK:OUTPUT?";
        public const string GET_CONFIG_ETRACK_PENER_MAX = "CONFIG:ETRACK:PENER:MAX?";

        //Misc
        public const string SET_BOOT_SYSTEM = "SYST:BLDR";
        /// <summary>
        /// Bootloader entry, in long and short form, with no query.
        /// </summary>
        public const string BOOTLDR = "BOOTLDR";

        /// <summary>
        /// Remote power-off uses the same text, "POFF", for both its long and short constants.
        /// </summary>
        public const string SET_REM_POFF = "POFF";
        public const string POFF = "POFF";
        /// <summary>
        /// Emission delay and system compatibility mode. The LEDLY query is placed after the
        /// compatibility pair but belongs with SYST:EMIS:DELAY.
        /// </summary>
        public const string SET_EMISSION_DELAY = "SYST:EMIS:DELAY";
        public const string LEDLY = "LEDLY"; //NEW, from master REMOTE_SYS 
        public const string GET_EMISSION_DELAY = "SYST:EMIS:DELAY?";
        public const string SET_MODE_SYST_COMPAT = "MODE:SYST:COMPAT"; ///NEW
        public const string GET_MODE_SYST_COMPAT = "MODE:SYST:COMPAT?";
        public const string LEDLY_QUERY = "?LEDLY";


        //THG Shifter
        public const string SET_THG_SHIFTER_MODE = "MODE:THG:SHIF";
        /// <summary>
        /// THG shifter long forms only, covering mode, shifting, minimum hours, type, spot, max
        /// spot, spot hours and home. Min hours, type, max spot and spot hours are query-only, and
        /// home is set-only.
        /// </summary>
        public const string GET_THG_SHIFTER_MODE = "MODE:THG:SHIF?";

        public const string SET_THG_SHIFTER_SHIFTING = "THG:SHIF"; //MOVES THG SHIFTER
        public const string GET_THG_SHIFTER_SHIFTED = "THG:SHIF?";
        public const string GET_THG_SHIFTER_MIN_HOURS = "THG:SHIF:HOUR:MIN?";
        public const string GET_THG_SHIFTER_TYPE = "THG:SHIF:TYPE?"; //RENAME OF SYST:THGSH

        public const string SET_THG_SHIF_SPOT = "THG:SHIF:SPOT"; //replace OF SYST:SHF:SPOT
        public const string GET_THG_ACTUAL_SPOT = "THG:SHIF:SPOT?";
        public const string GET_THG_MAXSPOT = "THG:SHIF:SPOT:MAX?";
        public const string GET_THG_SHIFTER_SPOT_HOURS = "THG:SHIF:SPOT:HOUR?"; //10miliseconds, RENAME OF SYST:SHF:HOUR query 

        public const string SET_THG_SHIF_HOME = "THG:SHIF:HOME"; //RENAME OF following : SYST:SHPARK



        //External DIO
        public const string GET_EXTERNAL_SUPPLY_VOLTAGE = "READ:PSUPPLY:VOLT:EXT?";
        /// <summary>
        /// External supply voltage and the ADC value in SI units are query-only. The DAC current
        /// mode is settable, and the CPU pin status is query-only.
        /// </summary>
        public const string VSEXT_QUERY = "?VSEXT";
        public const string GET_ADC_VALUE_SI_UNIT = "READ:ADC:UNIT?";
        public const string ADCU_QUERY = "?ADCU";
        public const string SET_CURRENT_DAC_MODE = "MODE:DAC:CURR:FAST";
        public const string MDACFST = "MDACFST";
        public const string GET_CURRENT_DAC_MODE = "MODE:DAC:CURR:FAST?";
        public const string MDACFST_QUERY = "?MDACFST";
        public const string GET_CPU_PIN_STATUS = "PIN:CPU?";
        public const string PINC_QUERY = "?PINC";
        /// <summary>
        /// This query pairs with the TECTHG mnemonic defined in the TEC block above, not with
        /// anything in this group.
        /// </summary>
        public const string TECTHG_QUERY = "?TECTHG";


        //PWREG
        public const string SET_LASER_OPERATION_MODE = "MODE:PWREG";
        public const string PWREG = "PWREG";
        public const string GET_LASER_OPERATION_MODE = "MODE:PWREG?";
        public const string PWREG_QUERY = "?PWREG";
        public const string SET_PWREG_POWER = "CONFIG:PWREG:POW";
        public const string PWSP = "PWSP";
        public const string GET_PWREG_SET_POWER = "CONFIG:PWREG:POW?";
        public const string PWSP_QUERY = "?PWSP";
        public const string SET_PWREG_APORT = "CONFIG:PWREG:APORT";
        public const string PWREAPRT = "PWREAPRT";
        public const string GET_PWREG_APORT = "CONFIG:PWREG:APORT?";
        public const string PWREAPRT_QUERY = "?PWREAPRT";
        /// <summary>
        /// Regulator output and minimum power are query-only. The maximum power is settable, under
        /// the mnemonic CFGPWRRKL.
        /// </summary>
        public const string GET_PWREG_ACTUAL_OUTPUT = "READ:PWREG:OUTPUT?";
        public const string PWREGO_QUERY = "?PWREGO";
        public const string SET_PWREG_MAX_POWER = "CONFIG:PWREG:POW:MAX";
        public const string CFGPWRRKL = "CFGPWRRKL";
        public const string GET_PWREG_MAX_POWER = "CONFIG:PWREG:POW:MAX?";
        public const string CFGPWRRKL_QUERY = "?CFGPWRRKL";
        public const string GET_PWREG_MIN_POWER = "CONFIG:PWREG:POW:MIN?";
        public const string CFGPWRMIN_QUERY = "?CFGPWRMIN";

        //Sesam shifter
        public const string SET_SESAM_SHIFTER_TYPE = "SESAM:SHIF:TYPE";
        /// <summary>
        /// SESAM shifter long forms. Max spot and spot hours are query-only, home is set-only, and
        /// unlike the THG shifter its type is settable.
        /// </summary>
        public const string GET_SESAM_SHIFTER_TYPE = "SESAM:SHIF:TYPE?";
        public const string SET_SESAM_SHIFTER_MODE = "MODE:SESAM:SHIF";
        public const string GET_SESAM_SHIFTER_MODE = "MODE:SESAM:SHIF?";
        public const string SET_SESAM_SPOT = "SESAM:SHIF:SPOT";
        public const string GET_SESAM_ACTUAL_SPOT = "SESAM:SHIF:SPOT?";
        public const string GET_SESAM_MAXSPOT = "SESAM:SHIF:SPOT:MAX?";
        public const string GET_SESAM_SPOTHOURS = "SESAM:SHIF:SPOT:HOUR?";
        public const string SET_SESAM_HOME = "SESAM:SHIF:HOME";

        //IR intra cavity shutter
        public const string SET_IR_SHUTTER_ON_OFF = "INTRACAVSHUTTER";
        /// <summary>
        /// Long forms for the intra-cavity shutter and its delay, and for the power regulation
        /// delay.
        /// </summary>
        public const string GET_IR_SHUTTER_ON_OFF = "INTRACAVSHUTTER?";
        public const string SET_SHUTTER_DELAY = "CONFIG:INTRACAVSHUTTER:DELAY";
        public const string GET_SHUTTER_DELAY = "CONFIG:INTRACAVSHUTTER:DELAY?";
        public const string SET_PWREG_DELAY = "CONFIG:PWREG:DELAY";
        public const string GET_PWREG_DELAY = "CONFIG:PWREG:DELAY?";

        /// <summary>
        /// Q-switch counts reading, followed by system condition sub-groups that add one level
        /// under STAT:COND:SYST. Their short forms drop STAT:COND and the colons, so
        /// "STAT:COND:SYST:FAN?" pairs with "?SYSTFAN".
        /// </summary>
        public const string GET_READ_QSW_CNTS = "READ:QSW:CNTS?";
        public const string READ_QSW_CNTS_QUERY = "?QSWCNTS";
        public const string GET_STAT_COND_SYST_PARSET = "STAT:COND:SYST:PARSET?";
        public const string STAT_COND_SYST_PARSET_QUERY = "?SYSTPARSET";
        public const string GET_STAT_COND_SYST_PSUPPLY = "STAT:COND:SYST:PSUPPLY?";
        public const string STAT_COND_SYST_PSUPPLY_QUERY = "?SYSTPSUPPLY";
        public const string GET_STAT_COND_SYST_HEAD = "STAT:COND:SYST:HEAD?";
        public const string STAT_COND_SYST_HEAD_QUERY = "?SYSTHEAD";
        public const string GET_STAT_COND_SYST_TCONT = "STAT:COND:SYST:TCONT?";
        public const string STAT_COND_SYST_TCONT_QUERY = "?SYSTTCONT";
        public const string GET_STAT_COND_SYST_APORT = "STAT:COND:SYST:APORT?";
        public const string STAT_COND_SYST_APORT_QUERY = "?SYSTAPORT";
        public const string GET_STAT_COND_SYST_COMPAT = "STAT:COND:SYST:COMPAT?";
        public const string STAT_COND_SYST_COMPAT_QUERY = "?SYSTCOMPAT";
        public const string GET_STAT_COND_SYST_FAN = "STAT:COND:SYST:FAN?";
        public const string STAT_COND_SYST_FAN_QUERY = "?SYSTFAN";


    }
}
