/*
 * Groups shared data types for the GUI. One type records a sent command with its response, status
 * and timestamp as strings. Another is a bindable parameter item that compares a setpoint with the
 * bound actual value and flags when the two match. The rest are static classes of label strings
 * for parameters, status bits and trigger modes, plus interface pin numbers. The bindable item
 * raises PropertyChanged only on a real change, and both the Value and ActualValue setters rerun
 * the match check, so IsConfirmed follows whichever side changed last.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace TellaRio.Model.Common
{
    /// <summary>
    /// Acts only as a container for the nested types; its constructor does nothing, and every
    /// nested class can be used without an instance.
    /// </summary>
    public class DataStructures
    {
        

        public DataStructures()
        {

        }

        /// <summary>
        /// Holds one command exchange as four plain strings with no change notification, so a bound
        /// view does not see later edits to an existing instance.
        /// </summary>
        public class SendedCommand
        {            
            public string SCommand { get; set; }
            public string SResponse { get; set; }
            public string SStatus { get; set; }
            public string STimestamp { get; set; }

            /// <summary>
            /// The empty constructor leaves all four strings null until they are set.
            /// </summary>
            public SendedCommand ()
            {
                
            }
        }


        /// <summary>
        /// Describes one bindable parameter row. Value is the setpoint shown in the GUI and
        /// ActualValue is the bound actual value. IsConfirmed is true while the two agree after the
        /// setpoint is narrowed to float. ReadActualValue is kept separate and takes no part in
        /// that check.
        /// </summary>
        public class ConfigLaserParameterDataItem : INotifyPropertyChanged
        {
            /// <summary>
            /// Rows start visible; they are hidden by setting IsVisible.
            /// </summary>
            private bool isVisible = true;
            /// <summary>
            /// Defaults to one decimal place, so 2.36 is shown as 2.4 until FormatString is
            /// changed.
            /// </summary>
            private string _formatString = "F1";
            private string _description;
            /// <summary>
            /// Backs ActualValue, one of the two sides compared in UpdateIsConfirmed.
            /// </summary>
            private float _actualValue;
            private float _readActualValue;
            private bool _isConfirmed;
            /// <summary>
            /// The setpoint is kept as a double while ActualValue is a float; the cast in
            /// UpdateIsConfirmed bridges the two types.
            /// </summary>
            private double _value;
            public ConfigLaserParameterDataItem()
            {
                // Created here so callers and bindings can add items without a null check; the
                // public setter can still replace the collection.
                ComboboxItems = new ObservableCollection<string>();
            }

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// CallerMemberName would fill in the calling property's name, but each setter here
            /// passes nameof explicitly.
            /// </summary>
            protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }


            /// <summary>
            /// Plain auto-property: changing Name after binding raises no notification, unlike
            /// Description.
            /// </summary>
            public string Name { get; set; }

            public string Description
            {
                get => _description;
                set
                {
                    // Strings compare by value, so assigning the same text again raises no event.
                    if (_description != value)
                    {
                        _description = value;
                        OnPropertyChanged(nameof(Description));
                    }
                }
            }


            /// <summary>
            /// Two plain flags with no notification; nothing in this class reads them.
            /// </summary>
            public bool hasActualValue { get; set; }
            public bool actualValueIsNumeric { get; set; }

            // Bind on the GUI
            public float ActualValue
            {
                get => _actualValue;
                set
                {
                    if (_actualValue != value)
                    {
                        _actualValue = value;
                        OnPropertyChanged(nameof(ActualValue));
                        // Runs after the ActualValue notification, so listeners see the new value
                        // before IsConfirmed may flip.
                        UpdateIsConfirmed();
                    }
                }
            }

            // Read from Laser - not affected by touchscreen
            public float ReadActualValue
            {
                get => _readActualValue;
                set
                {
                    // A change here never touches IsConfirmed, so a new read-back value alone does
                    // not confirm the setpoint.
                    if (_readActualValue != value)
                    {
                        _readActualValue = value;
                        OnPropertyChanged(nameof(ReadActualValue));
                    }
                }
            }
            /// <summary>
            /// Neither this tuple nor ActualValueDecimalplaces is read by this class, and neither
            /// raises a change notification.
            /// </summary>
            public Tuple<string, int> ActualValueTypeAndDecimalPlaces { get; set; }
            public string ActualValueDecimalplaces { get; set; }

            // Min/Max Values
            public double MinValue { get; set; }
            /// <summary>
            /// The limits are only stored; this class never clamps Value or ActualValue to MinValue
            /// and MaxValue.
            /// </summary>
            public double MaxValue { get; set; }

            /// <summary>
            /// The public setter lets callers force the flag, but the next change to Value or
            /// ActualValue recomputes it and overrides what was set.
            /// </summary>
            public bool IsConfirmed
            {
                get => _isConfirmed;
                set
                {
                    if (_isConfirmed != value)
                    {
                        _isConfirmed = value;
                        OnPropertyChanged(nameof(IsConfirmed));
                    }
                }
            }

            /// <summary>
            /// Compares the float read back with the setpoint narrowed to a float, so a setpoint like
            /// 0.1 matches the float 0.1 the laser reports.
            /// </summary>
            private void UpdateIsConfirmed()
            {
                // Example: Value 2.5 and ActualValue 2.5f give true, while ActualValue 2.49f gives
                // false, since no tolerance is applied.
                bool newConfirmed = _actualValue == (float)_value;
                // Writes the field directly rather than through IsConfirmed and notifies only on a
                // real flip, so an unchanged result raises nothing.
                if (_isConfirmed != newConfirmed)
                {
                    _isConfirmed = newConfirmed;
                    OnPropertyChanged(nameof(IsConfirmed));
                }
            }


            // Untouched value in the GUI. WHen equal actual value the textbox is coloured green to indicate that the actual value has been accepted.
            public double Value
            {
                get => _value;
                set
                {
                    // Only a different setpoint reruns the check; assigning the same number again
                    // leaves IsConfirmed as it is.
                    if (_value != value)
                    {
                        _value = value;
                        OnPropertyChanged(nameof(Value));
                        UpdateIsConfirmed();
                    }
                }
            }



            /// <summary>
            /// Unit and Increment are only stored and raise no change notification.
            /// </summary>
            public string Unit { get; set; }
            public double Increment { get; set; }



            public string FormatString
            {
                get => _formatString;
                set
                {
                    // Accepts any string; an invalid format specifier is not rejected here and
                    // only shows up when the value is later formatted with it.
                    if (_formatString != value)
                    {
                        _formatString = value;
                        OnPropertyChanged(nameof(FormatString));
                    }
                }
            }

            /// <summary>
            /// These flags and text fields are plain auto-properties; changing them after binding
            /// raises no PropertyChanged, so a bound view will not update.
            /// </summary>
            public bool noDoubleUpDown { get; set; }
            public bool isOnOFF { get; set; }
            public bool isOneButtonAction { get; set; }

            /// <summary>
            /// Replacing the whole collection raises no notification, while adding or removing
            /// items does, through the collection's own events.
            /// </summary>
            public ObservableCollection<string> ComboboxItems { get; set; }


            public bool additionalNumericField { get; set; }

            public bool hasAdditionalInformation { get; set; }
            public string additionalInformation { get; set; }

            public bool hasValueWithTextfield { get; set; }

            /// <summary>
            /// Notifies on change, so a bound view can hide or show the row while it runs.
            /// </summary>
            public bool IsVisible
            {
                get => isVisible;
                set
                {
                    if (isVisible != value)
                    {
                        isVisible = value;
                        OnPropertyChanged(nameof(IsVisible));
                    }
                }
            }
        }

      


        /// <summary>
        /// These static classes hold only string constants; any code that matches on them depends
        /// on the exact text, including spacing and case.
        /// </summary>
        public static class BurstAndFPSParameter
        {
            public const string BurstPulses = "Burst Pulses";
            public const string FirstPulseDelay = "First Pulse delay time";
            public const string CrystalRelaxationtime = "Crystal Relaxation Time";
            public const string F_FPS = "Fast FPS";
            public const string FPSCrystalRelaxationtime = "FPS Crystal Relaxation Time";
            public const string SynchOverBurst = "Synch over Burst";
        }

        /// <summary>
        /// The constant names are shorter than their strings; for example, NoLeak holds "E-Pulse No
        /// Leak".
        /// </summary>
        public static class EPulseParameter
        {
            public const string Pumptime = "E-Pulse Pumptime";
            public const string LowDiodeCurrentLv = "Low diode current level";
            public const string QSWPowerLv = "Q-Switch Power level 2";
            public const string CWasRF_Lv = "CW as RF Level";
            public const string NoLeak = "E-Pulse No Leak";
        }
        public static class ETrackParameter
        {
            public const string PulseEnergy = "Pulse energy";
            public const string Charac = "E-Track Characteristic";
            public const string Pumptime_Max = "Pumptime Max";
            public const string Reset_Regulator = "Reset Regulator";
            public const string Setpoint_APort = "Setpoint A-Port";
        }

        public static class QSW_Parameter
        {
            public const string QSWTimingDelay = "Q-Switch timing delay";
        }


        public static class FanParameter
        {
            public const string FanMode = "Fan mode";
            public const string FanSetTemperature = "Fan set temperature";
            public const string FanSetVoltage = "Fan voltage";
            public const string FanSpeed = "Fan speed";
            public const string BaseplateTemperature = "Baseplate temperature";
        }

        public static class CalibrationParameter
        {


            public const string ExternalMeasurement = "External Measurement";
            public const string InternalMeasurement = "Internal Measurement";
            public const string Noise1Sigma = "Noise (1 Sigma)";
            public const string Mode = "Mode";
            /// <summary>
            /// The text includes its own explanation in parentheses, so a match has to use the full
            /// string.
            /// </summary>
            public const string SetCalibrationReferenceVoltage = "Set Calibration (set new ADC Reference Voltage)";

        }

        public static class CurrentPRFParameter
        {
            public const string DiodeCurrent = "Diode Current";
            public const string PRF = "PRF";
        }


        public static class SystemCharParameter
        {
            public const string UVPDGain = "UV PD Gain";
        }

        public static class SystemHourParameter
        {
            public const string DiodeHours = "Diode hours";
            public const string SystemHours = "System hours";
            public const string PulseCounter = "Pulse counter";
            public const string PowerSupplyOnTime = "Power supply on time";
        }
        public static class SystemTemperatureParameter
        {
            public const string SHG = "SHG";
            public const string THG = "THG";
            public const string Diode = "Diode";
            public const string Housing = "Housing";
        }


        public static class AutoOnParameter
        {
            public const string AutoOnFeature = "Auto On";
        }

        /// <summary>
        /// Label sets are split per product family, and the same meaning can have different text in
        /// each set, such as the two temperature-controller labels.
        /// </summary>
        public static class StatusBitViewerStrings
        {

            public static class SystemBits_ExplorerONE_HP_and_EONE
            {
                public const string Fan = "Fan";
                public const string ControllerBoard = "Controller Board";
                public const string AnalogInterface = "Analog Interface";
                public const string TemperatureControllers = "Temperature controllers";
                public const string SupportBoard = "Support Board";
                public const string ParameterSet = "Parameter Set";
            }

            public static class SystemBits_VanguardOne
            {
                public const string Laserhead = "Laserhead";
                public const string ParameterSetVanguard = "Parameter Set_Vanguard";
                /// <summary>
                /// Spelled differently from TemperatureControllers in the other system-bit set, so
                /// the two strings do not compare equal.
                /// </summary>
                public const string TemperatureControllers = "Temperaturcontrollers";
                public const string AnalogInterface = "Analog Interface";
                public const string Item3 = "Item 3";
            }

            public static class EventBits_ExplorerONE_HP_and_EONE
            {
                public const string UserInterlock = "User Interlock";
                public const string LaserWarmup = "Laser Warmup";
                public const string FiberInterlock = "Fiber Interlock";
                public const string PulseEnergySettingBusy = "Pulse Energy Setting busy";
                public const string BurstBusy = "Burst busy";
                public const string MissingPulseDetected = "Missing Pulse detected";
                public const string SystemBooted = "System booted";
                public const string SoftwareWatchdog = "Software Watchdog";
                /// <summary>
                /// Contains two spaces between the words; an exact string match has to keep them.
                /// </summary>
                public const string HardwareWatchdog = "Hardware  Watchdog";
                public const string ETrackNotStable = "E-Track not stable";
                public const string PLLSynchUnlocked = "PLL Synch unlocked";
                public const string THGXtalShiftingBusy = "THG xtal shifting busy";
            }

            public static class EventBits_Ranger
            {
                public const string LaserWarming = "Laser Warming";
                public const string WarmingUp = "Warming up";
                public const string UserInterlockOpen = "User Interlock open";
                public const string FiberInterlock = "Fiber Interlock";
                /// <summary>
                /// Differs from the other family's "System booted", so a lookup against one set
                /// does not match the other set's text.
                /// </summary>
                public const string SystemBooted = "System was Booted";
                public const string SoftwareWatchdog = "SW Watchdog";
                public const string HardwareWatchdog = "HW Watchdog";
                public const string RegulatorUnstable = "Power regulator unstable";
                public const string THGShifting = "THG Shifter shifting";
                public const string SESAMShifting = "Sesam Shifter shifting";
            }

            public static class OperationalBits_Ranger
            {
                public const string Standby = "Standby";
                public const string SleepMode = "Sleep Mode";
                public const string AnalogMode = "Analog Mode";
                public const string AutoOn = "Auto ON";
                public const string SystemLocked = "System Locked";
                public const string PowerMode = "Power mode";
                public const string PowerRegulatorActive = "Power regulator active";
            }

            /// <summary>
            /// Several entries come in pairs with related text, such as StandbyActive and Standby
            /// or ETrackMode and ETrackActive; each is a separate constant with its own string.
            /// </summary>
            public static class OperationalBits_ExplorerONE_HP_and_EONE
            {
                public const string StandbyActive = "Standby Active";
                public const string Standby = "Standby";
                public const string ExternalTriggerMode = "External Trigger Mode";
                public const string ExtTrigger = "Ext. Trigger";
                public const string FirstPulseSuppression = "First Pulse Suppression";
                public const string SleepMode = "Sleep Mode";
                public const string AnalogMode = "Analog Mode";
                public const string BurstMode = "Burst Mode";
                public const string SynchOverBurst = "Synch Over Burst";
                public const string EPulseMode = "E-Pulse Mode";
                public const string EPulseActive = "E-Pulse active";
                public const string AutoOn = "Auto On";
                public const string ExtDiodeCurrentControl = "Ext. Diode Current Control";
                public const string ExtDiodeControl = "Ext. Diode control";
                public const string CWMode = "CW Mode";
                public const string FanRegulationMode = "Fan Regulation Mode";
                public const string FanRegulationActive = "Fan Regulation active";
                public const string PLLSynchMode = "PLL Synch Mode";
                public const string MissingPulseDetectionMode = "Missing Pulse detection mode";
                public const string ETrackModePulseEnergyRegulation = "E-Track Mode - Pulse Energy Regulation Mode";
                public const string ETrackMode = "E-Track Mode";
                public const string ETrackActive = "E-Track active";
                public const string QSwitchSynchDelayActive = "Q-Switch Synch Delay active";
                public const string SynchAfterTrigger = "Synch after Trigger";
                public const string SystemLocked = "System locked";
                public const string PWMMode = "PWM Mode";
            }

            public static class AnalogPortBits_ExplorerONE_HP_and_EONE
            {
                public const string ExtDiodeCurrentSource = "Ext. Diode Current Source";
                public const string ExtTrigger = "Ext. Trigger";
                public const string ExtGate = "Ext. Gate";
                public const string CW = "CW";
                public const string ExtStandby = "Ext. Standby";
                public const string ExtDiodeOn = "Ext. Diode On";
            }

            public static class StatusByte_ExplorerONE_HP_and_EONE
            {
                public const string LaserEmission = "Laser Emission";
                public const string CMDError = "CMD Error";
                public const string SystemError = "System Error";
                public const string SystemWarning = "System Warning";
                public const string StandardEvent = "Standard Event";
                public const string Operational = "Operational";
            }


        }

        /// <summary>
        /// CW and CWRF2 here hold the same strings as the matching entries in TriggerOptionLabel,
        /// so the string alone does not tell which class it came from.
        /// </summary>
        public static class TriggerModeLabel
        {
            public const string CW = "CW";
            public const string CWRF2 = "CW as RF Level 2";
            public const string ETrack2WithInfoEP2Required = "E-Track 2 - E-Pulse 2 required";
            public const string ETrack2 = "E-Track 2";
            public const string ETrack1 = "E-Track 1";
            public const string PWM = "PWM";
            public const string EPulse2 = "E-Pulse 2";
            public const string EPulse1 = "E-Pulse 1";
            public const string BurstEPulse2 = "Burst + E-Pulse 2";
            public const string Burst = "Burst";


        }

        public static class TriggerOptionLabel
        {
            public const string FPS = "First Pulse Suppression";
            public const string FastFPS = "Fast FPS";
            public const string ExtCurrenControl = "Ext. Current Control";
            public const string QSW_TimingDelay = "QSW Timing Delay";
            public const string SyncAfterQSwitch = "Synch after Q-Switch";
            public const string SyncOverBurst = "Synch over Burst";
            public const string CW = "CW";
            public const string CWRF2 = "CW as RF Level 2";
        }

        /// <summary>
        /// Each label has a matching pin constant below; they are paired by name only, since
        /// nothing in the code links a string to its number.
        /// </summary>
        public static class PolarityParameter
        {
            // MSC 9 Parameter Strings
            public const string SynchOut = "Sync out";
            public const string PulseMonitor = "Pulse monitor";
            public const string ExternalTrigger = "External trigger";
            public const string ExternalGate = "External gate";
            public const string ExternalCW = "External CW";
            public const string ExternalStandby = "External standby";
            public const string ExternalDiodeON = "External diode On";
            public const string ExternalDiodeCurrentSource = "External diode current source";
            public const string Ready = "Ready";


            // MSC 9 pin numbers
            public const int SynchOutPin = 19;
            public const int PulseMonitorPin = 14;
            public const int ExternalTriggerPin = 21;
            public const int ExternalGatePin = 17;
            public const int ExternalCWPin = 16;
            public const int ExternalStandbyPin = 15;
            public const int ExternalDiodeONPin = 10;
            public const int ExternalDiodeCurrentSourcePin = 18;
            /// <summary>
            /// The nine pins are 3, 10, 14 to 19 and 21, each used once, so no two labels share a
            /// pin.
            /// </summary>
            public const int ReadyPin = 3;
        }







    }
}
