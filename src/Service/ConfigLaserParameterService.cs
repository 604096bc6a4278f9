/*
 * Builds the fixed lists that describe each group of laser settings and read-outs, and offers
 * name-keyed helpers that read and write values in any such list. Each factory method creates a
 * new ObservableCollection of ConfigLaserParameterDataItem, stores it in a private field and
 * returns it. Callers then pass the returned collection back to the UpdateCollection and
 * GetCollection helpers together with an item's Name. Those helpers find the first item whose Name
 * equals the given text and change or read one property; when nothing matches, they do nothing or
 * return zero. The Name strings written in the factories are therefore the keys every caller must
 * use exactly.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using TellaRio.Model;
using TellaRio.Model.Common;
using static TellaRio.Model.Common.DataStructures;
using TellaRio.ViewModels;

namespace TellaRio.Service
{
    /// <summary>
    /// The only state kept between calls is the last collection each factory built, held in the
    /// fields below; the update and read helpers work on whatever collection they are given.
    /// </summary>
    public class ConfigLaserParameterService
    {
        #region Polarity indices
        /// <summary>
        /// Signal indices that become item Names through ToString in both polarity lists, so the
        /// lookup key for the sync entry is the text "19" and for Ready the text "3".
        /// </summary>
        private const int POLARITYINDEXSYNC = 19;
        private const int POLARITYINDEXMONITOR = 14;
        private const int POLARITYINDEXTRIG = 21;
        private const int POLARITYINDEXGATE = 17;
        private const int POLARITYINDEXEXTCW = 16;
        private const int POLARITYINDEXEXTSTANDBY = 15;
        private const int POLARITYINDEXEXTPUMP = 10;
        private const int POLARITYINDEXPUMPSWITCH = 18;
        private const int POLARITYINDEXREADY = 3;
        /// <summary>
        /// Preset ActualValue for three entries of the signal status list only; the other six
        /// status entries keep the item type's default.
        /// </summary>
        private const int POLCONFIG_SYNC = 3;
        private const int POLCONFIG_MONITOR = 3;
        private const int POLCONFIG_READY = 3;
        #endregion

        #region Collections
        /// <summary>
        /// Each field is overwritten by its factory on every call, so it refers to the most
        /// recently built list, while collections returned earlier stay with their callers
        /// unchanged.
        /// </summary>
        private ObservableCollection<ConfigLaserParameterDataItem> ETrackParameterItems;
        private ObservableCollection<ConfigLaserParameterDataItem> EPulseParameterItems;
        private ObservableCollection<ConfigLaserParameterDataItem> BurstAndFirstPulseSuppressionParameterItems;
        private ObservableCollection<ConfigLaserParameterDataItem> QSWParameterItems;
        private ObservableCollection<ConfigLaserParameterDataItem> CurrentPRFParameterItems;
        private ObservableCollection<ConfigLaserParameterDataItem> FanParameterItems;
        /// <summary>
        /// Assigned by both GetPolarityConfigurationParameterItems and
        /// GetPolaritySignalStatusParameterItems, so it holds whichever of the two lists was built
        /// last.
        /// </summary>
        private ObservableCollection<ConfigLaserParameterDataItem> PolarityConfigurationParameterItems;
        private ObservableCollection<ConfigLaserParameterDataItem> SystemHourCounterParameterItems;
        private ObservableCollection<ConfigLaserParameterDataItem> SystemTemperatureCounterParameterItems;
        private ObservableCollection<ConfigLaserParameterDataItem> CalibrationParameterItems;
        #endregion
        /// <summary>
        /// Writes only ReadActualValue on the first item whose Name equals itemname under exact,
        /// case-sensitive string equality. A name that matches nothing leaves the collection
        /// untouched and raises no error, and with duplicate names only the earliest item changes.
        /// </summary>
        public void UpdateCollectionReadActualValue(ObservableCollection<ConfigLaserParameterDataItem> collection, string itemname, float newValue)
        {
            // FirstOrDefault throws ArgumentNullException when collection is null, so the list has
            // to come from a factory call first; the same holds for every helper below.
            var foundParameter = collection.FirstOrDefault(p => p.Name == itemname);
            if (foundParameter != null)
            {
                foundParameter.ReadActualValue = newValue;
            }

        }

        /// <summary>
        /// Copies newValue into both ActualValue and Value, so the two agree afterwards; this
        /// behaves like the four-argument overload called with setSetValue true.
        /// </summary>
        public void UpdateCollectionActualValue(ObservableCollection<ConfigLaserParameterDataItem> collection, string itemname, float newValue)
        {
            var foundParameter = collection.FirstOrDefault(p => p.Name == itemname);
            if (foundParameter != null)
            {
                foundParameter.ActualValue = newValue;
                foundParameter.Value = newValue;

            }

        }

        /// <summary>
        /// Always writes ActualValue, and writes Value only when setSetValue is true. Example: an
        /// item with Value 5 and ActualValue 5, updated with 7 and false, ends with Value 5 and
        /// ActualValue 7; with true, both become 7.
        /// </summary>
        public void UpdateCollectionActualValue(ObservableCollection<ConfigLaserParameterDataItem> collection, string itemname, float newValue, bool setSetValue)
        {
            var foundParameter = collection.FirstOrDefault(p => p.Name == itemname);
            if (foundParameter != null)
            {
                foundParameter.ActualValue = newValue;
                if (setSetValue == true)
                    foundParameter.Value = newValue;

            }

        }

        /// <summary>
        /// Writes only Value and leaves ActualValue and ReadActualValue as they were; unknown names
        /// are ignored.
        /// </summary>
        public void UpdateCollectionValue(ObservableCollection<ConfigLaserParameterDataItem> collection, string itemname, float newValue)
        {
            var foundParameter = collection.FirstOrDefault(p => p.Name == itemname);
            if (foundParameter != null)
            {
                foundParameter.Value = newValue;
            }
        }

        /// <summary>
        /// Replaces the lower bound. Nothing here compares it with MaxValue or the current Value,
        /// so keeping MinValue at or below MaxValue is up to the caller.
        /// </summary>
        public void UpdateCollectionMin(ObservableCollection<ConfigLaserParameterDataItem> collection, string itemname, double newValue)
        {
            var foundParameter = collection.FirstOrDefault(p => p.Name == itemname);
            if (foundParameter != null)
            {
                foundParameter.MinValue = newValue;
            }
        }

        /// <summary>
        /// Replaces the upper bound with the same lookup. As with the minimum, neither the existing
        /// MinValue nor the current Value is checked against it.
        /// </summary>
        public void UpdateCollectionMax(ObservableCollection<ConfigLaserParameterDataItem> collection, string itemname, double newValue)
        {
            var foundParameter = collection.FirstOrDefault(p => p.Name == itemname);
            if (foundParameter != null)
            {
                foundParameter.MaxValue = newValue;
            }
        }

        /// <summary>
        /// Replaces the Description text of the first matching item; a name that matches nothing
        /// changes nothing.
        /// </summary>
        public void UpdateCollectionDescription(ObservableCollection<ConfigLaserParameterDataItem> collection, string itemname, string newValue)
        {
            var foundParameter = collection.FirstOrDefault(p => p.Name == itemname);
            if (foundParameter != null)
            {
                foundParameter.Description = newValue;
            }
        }

        /// <summary>
        /// Returns ActualValue of the first matching item, or 0 when no item has that Name. A
        /// missing entry therefore cannot be told apart from one whose actual value is 0; for
        /// example, asking for "Pulse energy " with a trailing space returns 0.
        /// </summary>
        public double GetCollectionActualValue(ObservableCollection<ConfigLaserParameterDataItem> collection, string itemname)
        {
            double value = 0;
            var foundParameter = collection.FirstOrDefault(p => p.Name == itemname);
            if (foundParameter != null)
            {
                value = foundParameter.ActualValue;
            }
            return value;
        }

        /// <summary>
        /// Same lookup as above but returns Value instead, again defaulting to 0 when nothing
        /// matches.
        /// </summary>
        public double GetCollectionValue(ObservableCollection<ConfigLaserParameterDataItem> collection, string itemname)
        {
            double value = 0;
            var foundParameter = collection.FirstOrDefault(p => p.Name == itemname);
            if (foundParameter != null)
            {
                value = foundParameter.Value;
            }
            return value;
        }

        #region collection creation
        public ObservableCollection<ConfigLaserParameterDataItem> GetETrackParameterItems()
        {
            // Five regulator settings in list order. Pulse energy spans 0 to 200 in 0.1 steps with
            // one decimal, the characteristic is an integer from 0 to 4, and Pumptime Max steps by
            // 0.05, matching its two-place format. Reset Regulator has MinValue and MaxValue both
            // 0 with isOneButtonAction set, and Setpoint A-Port is an on/off item tagged bool, so
            // neither of the last two carries a usable numeric range.
            ETrackParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>
            {
                new ConfigLaserParameterDataItem{Name="Pulse energy", Description="set the pulse energy", MinValue=0, MaxValue=200, Increment=0.1, FormatString="F1", isOnOFF=false, isOneButtonAction=false, noDoubleUpDown=false, Unit="\U000003BC" + "J", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 1)},
                new ConfigLaserParameterDataItem{Name="E-Track Characteristic", Description="set " +
                    "characteristic of the Regulator (0 slow,low noise - 4 fast, noise )  ", MinValue=0, MaxValue=4, Increment=1, FormatString="F0", isOnOFF=false, isOneButtonAction=false, noDoubleUpDown=false, Unit="", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 0) },
                new ConfigLaserParameterDataItem{Name="Pumptime Max", Description="set the max pump duration for the regulator", MinValue=0, MaxValue= 3000, Increment=0.05,FormatString="F2", isOnOFF=false, Unit="\U000003BC"+"s", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 2) },
                new ConfigLaserParameterDataItem{Name="Reset Regulator", Description="resets the regulator", MinValue=0, MaxValue= 0, Increment=0,FormatString="F0", isOnOFF=false, noDoubleUpDown=true, isOneButtonAction=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 1)},
                new ConfigLaserParameterDataItem{Name="Setpoint A-Port", Description="set the input of the analogport as setpoint", MinValue=0, MaxValue=0, Increment=0,FormatString="F0", isOnOFF=true, noDoubleUpDown=true, isOneButtonAction=false, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("bool", 0)}
            };




            return ETrackParameterItems;
        }

        public ObservableCollection<ConfigLaserParameterDataItem> GetEPulseParameterItems()
        {
            // Four pulse settings. Q-Switch Power level 2 is an integer count from 0 to 1024,
            // where, per its description, the top value means CW. E-Pulse No Leak is an on/off
            // item without Min, Max or Increment, so those keep the item type's defaults.
            EPulseParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>
            {
                new ConfigLaserParameterDataItem{Name="E-Pulse Pumptime", Description="set the diode pump duration", MinValue=0, MaxValue= 4000, Increment=1,FormatString="F1", isOnOFF=false, isOneButtonAction=false, noDoubleUpDown=false, Unit="\U000003BC"+"s", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 0) },
                new ConfigLaserParameterDataItem{Name="Low diode current level", Description="E-Pulse 1: set low diode current level", MinValue=0, MaxValue= 10, Increment=0.1,FormatString="F1", isOnOFF=false, isOneButtonAction=false, noDoubleUpDown=false, Unit="A", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 1) },
                new ConfigLaserParameterDataItem{Name="Q-Switch Power level 2", Description="E-Pulse 2: set the Q-Switch Power for level 2 between pulses (1024cnts = CW)", MinValue=0, MaxValue= 1024, Increment=1,FormatString="F0", isOnOFF=false, isOneButtonAction=false, noDoubleUpDown=false, Unit="cnts", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 0) },
                new ConfigLaserParameterDataItem{Name="E-Pulse No Leak", Description="E-Pulse 2: set no leakage between gating", isOnOFF=true, noDoubleUpDown=true, isOneButtonAction=false, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("bool", 0) },
            };
            return EPulseParameterItems;
        }


        public ObservableCollection<ConfigLaserParameterDataItem> GetBurstAndFPSParameterItems()
        {
            // Burst Pulses allows whole numbers up to 1000000. Fast FPS and Synch over Burst are
            // bool toggles with no range set, while Crystal Relaxation Time keeps a 0 to 3000
            // range in 0.5 steps shown with one decimal.
            BurstAndFirstPulseSuppressionParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>
            {
                new ConfigLaserParameterDataItem{Name="Burst Pulses", Description="set the burst pulses", MinValue=0, MaxValue= 1000000, Increment=1,FormatString="F0", isOnOFF=false, isOneButtonAction=false, noDoubleUpDown=false, Unit="pulses", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 0) },
                new ConfigLaserParameterDataItem{Name="First Pulse delay time", Description="set first pulse delay", MinValue=0, MaxValue= 100, Increment=0.1,FormatString="F1", isOnOFF=false, isOneButtonAction=false, noDoubleUpDown=false, Unit="\U000003BC"+"s", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 2) },
                new ConfigLaserParameterDataItem{Name="Fast FPS", Description="Fast FPS reduces relaxation time to fixed 4.7µs", isOnOFF=true, noDoubleUpDown=true, isOneButtonAction=false, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("bool", 0) },
                new ConfigLaserParameterDataItem{Name="Crystal Relaxation Time", Description="(legacy) set the relaxation time", MinValue=0, MaxValue= 3000, Increment=0.5,FormatString="F1", isOnOFF=false, isOneButtonAction=false, noDoubleUpDown=false, Unit="\U000003BC"+"s", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 1) },
                new ConfigLaserParameterDataItem{Name="Synch over Burst", Description="Set the Synch signal on the Analogport to over Burst instead of after Trigger or Q-Switch", isOnOFF=true, noDoubleUpDown=true, isOneButtonAction=false, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("bool", 0) },
            };
            return BurstAndFirstPulseSuppressionParameterItems;
        }

        public ObservableCollection<ConfigLaserParameterDataItem> GetQSWParameterItems()
        {
            // Single-item list: the delay ranges from 0 to 2000 in steps of 1, yet it is formatted
            // and typed with one decimal place.
            QSWParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>
            {
                new ConfigLaserParameterDataItem{Name="Q-Switch timing delay", Description="set delay (in µs) of Sync pulse after trigger", MinValue=0, MaxValue= 2000, Unit="\U000003BC"+"s", Increment=1,FormatString="F1", isOnOFF=false, isOneButtonAction=false, noDoubleUpDown=false, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 1) },
            };
            return QSWParameterItems;
        }

        public ObservableCollection<ConfigLaserParameterDataItem> GetCurrentAndPRFParameterItems()
        {
            // Diode Current runs from 0 to 14 in 0.1 steps, and PRF runs from 0 to 60000 in whole
            // steps; these two Names are the keys callers use to update them.
            CurrentPRFParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>
            {
                new ConfigLaserParameterDataItem{Name="Diode Current", Description="set diode current", MinValue=0, MaxValue=14, Increment=0.1,FormatString="F1",Unit="A", isOnOFF=false, noDoubleUpDown=false, isOneButtonAction=false, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 1) },
                new ConfigLaserParameterDataItem{Name="PRF", Description="set the repetition rate for internal Trigger", MinValue=0, MaxValue= 60000, Increment=1,FormatString="F1", isOnOFF=false, isOneButtonAction=false, noDoubleUpDown=false, Unit="Hz", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 1) }
            };
            return CurrentPRFParameterItems;
        }

        public ObservableCollection<ConfigLaserParameterDataItem> GetFanParameterItems()
        {
            // Fan mode is the on/off switch, while Fan set temperature (0 to 45 in 0.1 steps) and
            // Fan voltage (0 to 100 percent, whole steps) carry editable ranges. Baseplate
            // temperature sets noDoubleUpDown and has no range, which sets it apart from the other
            // three.
            FanParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>
            {
                new ConfigLaserParameterDataItem{Name="Fan mode", Description="set fan to regulator mode", isOnOFF=true, noDoubleUpDown=true, isOneButtonAction=false, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 0)},
                new ConfigLaserParameterDataItem{Name="Fan set temperature", Description="set the setpoint temperature for regulator mode", MinValue=0, MaxValue= 45, Increment=0.1, FormatString="F1", isOnOFF=false, isOneButtonAction=false, noDoubleUpDown=false, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 1) },
                new ConfigLaserParameterDataItem{Name="Fan voltage", Description="set the voltage for the fan in drive mode", MinValue=0, MaxValue= 100, Unit="%", Increment=1, FormatString="F0", isOnOFF=false, isOneButtonAction=false, noDoubleUpDown=false, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 0) },
                new ConfigLaserParameterDataItem{Name="Baseplate temperature", Description="Baseplate temperature", noDoubleUpDown=true, Unit="\U000000B0" + "C", isOnOFF=false, isOneButtonAction=false, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 1) }
            };
            return FanParameterItems;
        }

        public ObservableCollection<ConfigLaserParameterDataItem> GetPolarityConfigurationParameterItems()
        {
            // Nine signal entries whose Name is the decimal text of an index constant, so updates
            // for them use keys such as "19" or "3" rather than the readable labels, which live in
            // Description. Sync out, Pulse monitor, External trigger and External diode On are
            // tagged polarityEdge; the other five are tagged polarity. Every entry is a one-button
            // action with noDoubleUpDown set.
            PolarityConfigurationParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>
            {
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXSYNC.ToString(), Description="Sync out", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("polarityEdge", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXMONITOR.ToString(), Description="Pulse monitor", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("polarityEdge", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXTRIG.ToString(), Description="External trigger", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("polarityEdge", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXGATE.ToString(), Description="External gate", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("polarity", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXEXTCW.ToString(), Description="External CW", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("polarity", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXEXTSTANDBY.ToString(), Description="External standby", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("polarity", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXEXTPUMP.ToString(), Description="External diode On", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("polarityEdge", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXPUMPSWITCH.ToString(), Description="External diode current source", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("polarity", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXREADY.ToString(), Description="Ready", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("polarity", 0)},
            };
            return PolarityConfigurationParameterItems;
        }

        public ObservableCollection<ConfigLaserParameterDataItem> GetPolaritySignalStatusParameterItems()
        {
            // Same nine indices in the same order as the configuration list, so one index key
            // finds the matching signal in either list, but every entry here is tagged active.
            // Only Sync out, Pulse monitor and Ready start with an ActualValue, taken from the
            // POLCONFIG constants; the rest keep the item type's default until updated. Calling
            // this replaces the list held in PolarityConfigurationParameterItems.
            PolarityConfigurationParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>
            {
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXSYNC.ToString(), Description="Sync out", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("active", 0), ActualValue=POLCONFIG_SYNC},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXMONITOR.ToString(), Description="Pulse monitor", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("active", 0), ActualValue=POLCONFIG_MONITOR},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXTRIG.ToString(), Description="External trigger", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("active", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXGATE.ToString(), Description="External gate", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("active", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXEXTCW.ToString(), Description="External CW", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("active", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXEXTSTANDBY.ToString(), Description="External standby", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("active", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXEXTPUMP.ToString(), Description="External diode On", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("active", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXPUMPSWITCH.ToString(), Description="External diode current source", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("active", 0)},
                new ConfigLaserParameterDataItem{Name=POLARITYINDEXREADY.ToString(), Description="Ready", isOnOFF=false, isOneButtonAction=true, noDoubleUpDown=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("active", 0), ActualValue=POLCONFIG_READY},
            };
            return PolarityConfigurationParameterItems;
        }






        /// <summary>
        /// Chooses the counter set by laser class. RANGER gets Diode hours, System hours and UV PD
        /// Gain, while HARRIER and CATAMARAN share one case and get Diode hours, System hours,
        /// Power supply on time and Pulse counter. Any other eLaserClass value throws
        /// ArgumentOutOfRangeException before the field is assigned, so the field keeps the list
        /// from the previous successful call.
        /// </summary>
        public ObservableCollection<ConfigLaserParameterDataItem> GetSystemHourCounterParameterItems(eLaserClass laserClass)
        {
            switch (laserClass)
            {
                case eLaserClass.RANGER:
                    SystemHourCounterParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>
                    {
                        new ConfigLaserParameterDataItem{Name="Diode hours", Description="", Unit="hrs", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 1)},
                        new ConfigLaserParameterDataItem{Name="System hours", Description="", Unit="hrs", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 0)},
                        new ConfigLaserParameterDataItem{Name="UV PD Gain", Description="", Unit="cnts", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 0)},
                    };
                    break;
                // Stacked case labels: both classes build the identical four-item list, so a
                // change here affects both.
                case eLaserClass.HARRIER:
                case eLaserClass.CATAMARAN:
                    SystemHourCounterParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>
                    {
                        new ConfigLaserParameterDataItem{Name="Diode hours", Description="", Unit="hrs", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 1)},
                        new ConfigLaserParameterDataItem{Name="System hours", Description="", Unit="hrs", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 0)},
                        new ConfigLaserParameterDataItem{Name="Power supply on time",isOnOFF=false, Description="", noDoubleUpDown=true, Unit="hrs", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 1)},
                        new ConfigLaserParameterDataItem{Name="Pulse counter", Description="", Unit="MCnts", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 2)},
                    };
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(laserClass), laserClass, "unknown laserclass: " + laserClass);

            }


            // Reached only from the two non-throwing cases, so the returned list is the one just
            // built for the given class.
            return SystemHourCounterParameterItems;
        }

        public ObservableCollection<ConfigLaserParameterDataItem> GetSystemTemperaturesParameterItems()
        {
            // Four read-outs with numeric ranges. SHG and THG are integer counts from 0 to 4000,
            // while Diode (0 to 37) and Housing (0 to 45) are shown with one decimal but step by
            // 1.
            SystemTemperatureCounterParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>
            { new ConfigLaserParameterDataItem{Name="SHG", Description="", Unit="cnts", noDoubleUpDown=false, MinValue=0, MaxValue= 4000, Increment=1,FormatString="F0", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 0)},
                        new ConfigLaserParameterDataItem{Name="THG", Description="", Unit="cnts", noDoubleUpDown=false, MinValue=0, MaxValue= 4000, Increment=1,FormatString="F0", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 0)},
                        new ConfigLaserParameterDataItem{Name="Diode", Description="", Unit="\U000000B0" + "C", noDoubleUpDown=false, MinValue=0, MaxValue= 37, Increment=1,FormatString="F1", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 1)},
                        new ConfigLaserParameterDataItem{Name="Housing", Description="", Unit="\U000000B0" + "C", noDoubleUpDown=false, MinValue=0, MaxValue= 45, Increment=1,FormatString="F1", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 1)}};

            return SystemTemperatureCounterParameterItems;
        }

        public ObservableCollection<ConfigLaserParameterDataItem> GetCalibrationParameterItems()
        {
            // External Measurement is the only entry here with hasActualValue false, with a range
            // (0 to 200 in 0.1 steps) and without noDoubleUpDown. Internal Measurement and Noise
            // are numeric actual-value read-outs. The last entry combines a one-button action with
            // a text field and carries additionalInformation "New Value"; its long Name,
            // parentheses included, must be matched character for character by any lookup.
            CalibrationParameterItems = new ObservableCollection<ConfigLaserParameterDataItem>{ new ConfigLaserParameterDataItem{Name="External Measurement", MaxValue=200, MinValue=0, Description="", Unit="\U000003BC"+"J", Increment=0.1, hasActualValue=false, actualValueIsNumeric=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 2)},
                        new ConfigLaserParameterDataItem{Name="Internal Measurement", Description="", Unit="\U000003BC" + "J", hasActualValue=true, noDoubleUpDown=true, actualValueIsNumeric=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 2)},
                        new ConfigLaserParameterDataItem{Name="Noise (1 Sigma)", Description="", Unit="%", hasActualValue=true, noDoubleUpDown=true, actualValueIsNumeric=true, ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("float", 2)},
                        new ConfigLaserParameterDataItem{Name="Set Calibration (set new ADC Reference Voltage)", hasActualValue=true, actualValueIsNumeric=true, noDoubleUpDown=true, hasValueWithTextfield=true, isOneButtonAction=true, Description="", Unit="cnts", ActualValueTypeAndDecimalPlaces=new System.Tuple<string, int>("int", 1), hasAdditionalInformation=true, additionalInformation="New Value"}};
            return CalibrationParameterItems;
        }
        #endregion
    }
}
