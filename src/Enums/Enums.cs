/*
 * Groups the numeric codes the program uses as enums nested in one container class, so each is
 * reached as Enums.<name>. Most are bit masks over a uint: each member is a single bit 1 << n, so
 * one status word can hold several members at once, combined with | and tested with &. Masks are
 * split per laser family, and the same bit position can carry a different name or none at all from
 * family to family. The last three enums are plain sequential indices rather than masks.
 */
namespace TellaRio.Enums
{
    /// <summary>
    /// The declaration has no access modifier, so the class is internal and its public nested enums
    /// are usable only within this assembly.
    /// </summary>
    class Enums
    {
        /// <summary>
        /// LASER_EMISSION is 1 and OPERATIONAL is 128, so a status word of 129 (0x81) has both set.
        /// The enum has no [Flags] attribute, so calling ToString on such a combined value gives
        /// "129" rather than member names.
        /// </summary>
        public enum eSystemStatusEONE_and_HP : uint
        {
            LASER_EMISSION = (1 << 0),
            RESERVED = (1 << 1),
            CMD_ERROR = (1 << 2),
            SYSTEM_ERROR = (1 << 3),
            SYSTEM_WARNING = (1 << 4),
            STANDARD_EVENT = (1 << 5),
            RESERVED2 = (1 << 6),
            OPERATIONAL = (1 << 7),
        };

        /// <summary>
        /// Same layout as the EONE/HP status word, except that bit 1 is LASER_UV here and bit 6 has
        /// no member, so a set bit 6 matches no name.
        /// </summary>
        public enum eSystemStatusVanguardOne : uint
        {
            LASER_EMISSION = (1 << 0),
            LASER_UV = (1 << 1),
            CMD_ERROR = (1 << 2),
            SYSTEM_ERROR = (1 << 3),
            SYSTEM_WARNING = (1 << 4),
            STANDARD_EVENT = (1 << 5),
            OPERATIONAL = (1 << 7),
        };


        /// <summary>
        /// Bit 6 has no member and bit 7 is marked reserved.
        /// </summary>
        public enum eSystemSystemBitsEONE_and_HP : uint
        {
            PARAMETER_SET = (1 << 0),
            SUPPORT_BOARD = (1 << 1),
            TEMPERATURE_CONTROLLERS = (1 << 2),
            ANALOG_INTERFACE = (1 << 3),
            CONTROLLER_BOARD = (1 << 4),
            FAN = (1 << 5),
            RESERVED = (1 << 7),
        };


        public enum eSystemAnalogportBitsHP : uint
        {
            EXT_DIODE_CURRENT_SOURCE = (1 << 0),
            RESERVED = (1 << 1),
            EXT_TRIGGER = (1 << 2),
            EXT_GATE = (1 << 3),
            CW = (1 << 4),
            STANDBY = (1 << 5),
            EXT_DIODE_ON = (1 << 6),
            RESERVED3 = (1 << 7),
        };

        /// <summary>
        /// Covers bits 0 to 4 only, so any value above 31 has a bit set outside this set.
        /// </summary>
        public enum eStatusCmdError : uint
        {
            UNKNOWN_COMMAND = (1 << 0),
            COMMAND_NOT_ALLOWED = (1 << 1),
            INVALID_PARAMETER = (1 << 2),
            INVALID_PARAMETER_RANGE = (1 << 3),
            COMMAND_EXECUTION_FAILED = (1 << 4)

        };

        /// <summary>
        /// Bits 2, 4 and 9 have no member. This set differs from the HP set at bits 7, 13 and 15,
        /// so an event word has to be decoded with the enum for its own model.
        /// </summary>
        public enum econdEventEONE : uint
        {
            LASER_WARMUP = (1 << 0),
            USER_INTERLOCK = (1 << 1),
            FIBER_INTERLOCK = (1 << 3),
            BURSTBUSY = (1 << 5),
            PULSE_ENERGY_SETTING_BUSY = (1 << 6),
            MISSING_PULSE_DETECTED = (1 << 7),
            SYSTEMBOOT = (1 << 8),
            SOFTWARE_WATCHDOG = (1 << 10),
            HARDWARE_WATCHDOG = (1 << 11),
            REGULATOR_UNSTABLE = (1 << 12),
            PPL_SYNCH_UNLOCKED = (1 << 13),
            BIT_14_ACTIVE = (1 << 14),
            BIT_15_ACTIVE = (1 << 15),
        };

        public enum econdEventHP : uint
        {
            LASER_WARMUP = (1 << 0),
            USER_INTERLOCK = (1 << 1),
            FIBER_INTERLOCK = (1 << 3),
            BURSTBUSY = (1 << 5),
            PULSE_ENERGY_SETTING_BUSY = (1 << 6),
            SYSTEMBOOT = (1 << 8),
            SOFTWARE_WATCHDOG = (1 << 10),
            HARDWARE_WATCHDOG = (1 << 11),
            REGULATOR_UNSTABLE = (1 << 12),
            BIT_13_ACTIVE = (1 << 13),
            BIT_14_ACTIVE = (1 << 14),
            THG_SHIFTING_BUSY = (1 << 15),
        };

        /// <summary>
        /// THG_SHIFTING sits at bit 14 here, while the HP set puts THG_SHIFTING_BUSY at bit 15.
        /// </summary>
        public enum econdEventVanguardOne : uint
        {
            LASER_WARMUP = (1 << 0),
            USER_INTERLOCK = (1 << 1),
            FIBER_INTERLOCK = (1 << 3),
            RESERVEDBIT5 = (1 << 5),
            RESERVEDBIT6 = (1 << 6),
            SYSTEMBOOT = (1 << 8),
            SOFTWARE_WATCHDOG = (1 << 10),
            HARDWARE_WATCHDOG = (1 << 11),
            REGULATOR_UNSTABLE = (1 << 12),
            RESERVED = (1 << 13),
            THG_SHIFTING = (1 << 14),
            SESAM_SHIFTING = (1 << 15)
        }

        /// <summary>
        /// The highest member is bit 18 (262144), which still fits easily in the uint underlying
        /// type.
        /// </summary>
        public enum econdOperationalEONE : uint
        {
            STANDBY_ACTIVE = (1 << 0),
            EXT_TRIGGERING = (1 << 1),
            FPS = (1 << 2),
            SLEEP_MODE = (1 << 3),
            ANALOG_MODE = (1 << 4),
            BURST_MODE = (1 << 5),
            SYNCH_OVER_BURST = (1 << 6),
            EPULSE_MODE = (1 << 7),
            AUTO_ON = (1 << 8),
            EXT_DIODE_CONTROL = (1 << 9),
            CW_MODE = (1 << 10),
            FAN_REGULATION_MODE = (1 << 11),
            PLL_SYNCH_MODE = (1 << 12),
            MISSING_PULSE_DETECTION = (1 << 13),
            REGULATOR_MODE = (1 << 14),
            BIT_15_ACTIVE = (1 << 15),
            SYNCH_AFTER_TRIG = (1 << 16),
            SYSTEM_LOCKED = (1 << 17),
            PWM_MODE = (1 << 18)
        };


        /// <summary>
        /// Matches the EONE set except that bits 12 and 13 (PLL_SYNCH_MODE and
        /// MISSING_PULSE_DETECTION) are left out.
        /// </summary>
        public enum econdOperationalHP : uint
        {
            STANDBY_ACTIVE = (1 << 0),
            EXT_TRIGGERING = (1 << 1),
            FPS = (1 << 2),
            SLEEP_MODE = (1 << 3),
            ANALOG_MODE = (1 << 4),
            BURST_MODE = (1 << 5),
            SYNCH_OVER_BURST = (1 << 6),
            EPULSE_MODE = (1 << 7),
            AUTO_ON = (1 << 8),
            EXT_DIODE_CONTROL = (1 << 9),
            CW_MODE = (1 << 10),
            FAN_REGULATION_MODE = (1 << 11),
            REGULATOR_MODE = (1 << 14),
            BIT_15_ACTIVE = (1 << 15),
            SYNCH_AFTER_TRIG = (1 << 16),
            SYSTEM_LOCKED = (1 << 17),
            PWM_MODE = (1 << 18)
        };

        /// <summary>
        /// Bit 15 is REGULATOR_ACTIVE and bit 18 is EXT_STANDBY_INTERNAL here, where the EONE and
        /// HP sets have BIT_15_ACTIVE and PWM_MODE.
        /// </summary>
        public enum econdOperationalVanguardOne : uint
        {
            STANDBY_ACTIVE = (1 << 0),
            RESERVEDBIT2 = (1 << 1),
            RESERVEDBIT3 = (1 << 2),
            SLEEP_MODE = (1 << 3),
            ANALOG_MODE = (1 << 4),
            RESERVEDBIT5 = (1 << 5),
            RESERVEDBIT6 = (1 << 6),
            RESERVEDBIT7 = (1 << 7), 
            AUTO_ON = (1 << 8),
            EXT_DIODE_CONTROL = (1 << 9),
            RESERVEDBIT10 = (1 << 10),
            FAN_REGULATION_MODE = (1 << 11),
            RESERVEDBIT12 = (1 << 12), 
            RESERVEDBIT13 = (1 << 13),
            REGULATOR_MODE = (1 << 14),
            REGULATOR_ACTIVE = (1 << 15),
            RESERVEDBIT16 = (1 << 16),
            SYSTEM_LOCKED = (1 << 17),
            EXT_STANDBY_INTERNAL = (1 << 18)
        };

        /// <summary>
        /// Bit 5 has no member.
        /// </summary>
        public enum eAportStatus : uint
        {
            EXT_DIOD_CURRENT_SOURCE = (1 << 0),
            RESERVED_0 = (1 << 1),
            EXT_TRIGGER = (1 << 2),
            EXT_GATE = (1 << 3),
            RESERVED_1 = (1 << 4),
            SHUT_DOWN = (1 << 6),
            RESERVED_2 = (1 << 7),
        }

        /// <summary>
        /// EXT_DIOD_CURRENT_SOURCE is bit 8 (256), one bit beyond what a single byte holds.
        /// </summary>
        public enum eAportPolarity : uint
        {
            SYNC_OUT = (1 << 0),
            PULSE_MONITOR_OUT = (1 << 1),
            EXT_TRIGGER = (1 << 2),
            EXT_GATE = (1 << 3),
            RESERVED_0 = (1 << 4),
            EXT_STANDBY = (1 << 5),
            EXT_DIOD_ON = (1 << 6),
            RESERVED_1 = (1 << 7),
            EXT_DIOD_CURRENT_SOURCE = (1 << 8),
        }

        /// <summary>
        /// Members are numbered in order from 0: ModelList is 0, ErrorListEXP is 1, and so on up to
        /// AportListHP at 13. Inserting a member shifts every later value, which changes any number
        /// already stored or used as an index.
        /// </summary>
        public enum eFilenameXML : uint
        {
            ModelList = 0,
            ErrorListEXP,
            ErrorListXP,
            ErrorListONE,
            ErrorListHP,
            ErrorListRanger,
            SubErrorListXP,
            SubErrorListONE,
            SubErrorListHP,
            SubErrorListRanger,
            AportListEXP,
            AportListXP,
            AportListONE,
            AportListHP
        }


        /// <summary>
        /// Numbered in order from 0: MODEL_LIST is 0, ERROR_LIST is 1 and SUB_ERROR_LIST is 2.
        /// </summary>
        public enum elistXML : uint
        {
            MODEL_LIST = 0,
            ERROR_LIST,
            SUB_ERROR_LIST,
        }
        /// <summary>
        /// Plain int enum numbered from 0, so NONE is also the value of any field of this type that
        /// was never assigned.
        /// </summary>
        public enum ApplicationWindowState
        {
            NONE,
            MAXIMIZED_W_WINDOWS_TASKBAR, //Window is maximized, but Windows taskbar with start menu etc is still visible
            NORMAL, //See Window.WindowState
            DOCKED
        }
    }
}
