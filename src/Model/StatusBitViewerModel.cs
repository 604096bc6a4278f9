/*
 * Keeps observable lists of labelled status entries that a UI can bind to, grouped into system,
 * event, operational, status-byte and analog-port sets. Each Set method builds a fresh collection
 * for one device variant, stores it in the matching property and, in all but the last method,
 * returns that same instance. Entries keep a fixed order, and blank entries fill positions that
 * have no label. Replacing a collection raises no change notification from this class, so a
 * consumer that wants the new list must take the returned reference or read the property again
 * after the call. After a list is replaced, changes to the entries in the old list no longer reach
 * it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace TellaRio.Model
{
    /// <summary>
    /// Owns the five collections; individual entries report their own changes, while the
    /// collections themselves are only swapped by assignment.
    /// </summary>
    public class StatusBitViewerModel : INotifyPropertyChanged
    {
        #region INPC
        // The calling member's name will be used as the parameter.
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName makes the compiler pass the calling member's name when no argument is
        /// given, so a property setter can call this with no arguments. An empty name is filtered
        /// out here, so a listener never receives an event with an empty property name.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
        {
            if (!string.IsNullOrEmpty(propertyname))
            { 
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        #endregion

        /// <summary>
        /// One labelled entry in a status list; IsActive is the per-entry flag a consumer toggles
        /// to show the current state without rebuilding the list.
        /// </summary>
        public class StatusBitStatus : INotifyPropertyChanged
        {
            #region INPC

            // The calling member's name will be used as the parameter.
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// The properties below pass their names explicitly, so the CallerMemberName default is
            /// not used by them; a renamed property must have its string updated too.
            /// </summary>
            private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
            {
                if (!string.IsNullOrEmpty(propertyname))
                {
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
                }
            }
            #endregion

            private string _description;
            private bool _isActive;
            private string _code;

            public string Description
            {
                get { return _description; }
                set
                {
                    // String inequality compares contents, so assigning an equal text raises
                    // nothing; setting Description to "Fan" twice fires PropertyChanged once.
                    if (_description != value)
                    {
                        _description = value;
                        RaisePropertyChanged("Description");
                    }
                }
            }

            /// <summary>
            /// Toggling this on an item already in a bound collection updates that one row.
            /// Assigning the current value again is ignored, so repeated identical status reads
            /// cause no UI churn.
            /// </summary>
            public bool IsActive
            {
                get { return _isActive; }
                set
                {
                    if (_isActive != value)
                    {
                        _isActive = value;
                        RaisePropertyChanged("IsActive");
                    }
                }
            }
            /// <summary>
            /// Holds either an error-code label such as "EC19" or, in the analog-port list, a pin
            /// label such as "Pin 18"; an empty string means no code is shown.
            /// </summary>
            public string Code
            {
                get { return _code; }
                set
                {
                    if (_code != value)
                    {
                        _code = value;
                        RaisePropertyChanged("Code");
                    }
                }
            }
        }

        #region INCOMMING VARIABLES
        #region STATUS
        #region SYSTEM_STATUS_BIT_ITEMS

        /// <summary>
        /// Initialised to an empty collection so anything binding before a Set method runs sees
        /// zero items rather than null.
        /// </summary>
        ObservableCollection<StatusBitStatus> _SystemBitItems = new ObservableCollection<StatusBitStatus>();
        public ObservableCollection<StatusBitStatus> SystemBits
        {
            get
            {
                return _SystemBitItems;
            }
            // Plain assignment with no PropertyChanged, so a binding made to the previous
            // collection keeps showing the previous collection.
            set
            {
                _SystemBitItems = value;
            }

        }

        #endregion

        #region EVENT_STATUS_BIT_ITEMS
        ObservableCollection<StatusBitStatus> _EventBitItems = new ObservableCollection<StatusBitStatus>();
        public ObservableCollection<StatusBitStatus> EventBits
        {
            get
            {
                return _EventBitItems;
            }
            set
            {
                _EventBitItems = value;
            }

        }
        #endregion

        #region OPERATIONAL_STATUS_BIT_ITEMS
        ObservableCollection<StatusBitStatus> _OperationalBitItems = new ObservableCollection<StatusBitStatus>();
        public ObservableCollection<StatusBitStatus> OperationalBits
        {
            get
            {
                return _OperationalBitItems;
            }
            set
            {
                _OperationalBitItems = value;
            }

        }
        #endregion

        #region STATUS_BYTE_BIT_ITEMS
        ObservableCollection<StatusBitStatus> _StatusByteItems = new ObservableCollection<StatusBitStatus>();
        public ObservableCollection<StatusBitStatus> StatusByte
        {
            get
            {
                return _StatusByteItems;
            }
            set
            {
                _StatusByteItems = value;
            }

        }

        #endregion
        #endregion

        #region ANALOG_PORT_STATUS_BIT_ITEMS

        ObservableCollection<StatusBitStatus> _AnalogPortBitItems = new ObservableCollection<StatusBitStatus>();
        public ObservableCollection<StatusBitStatus> AnalogPortBits
        {
            get
            {
                return _AnalogPortBitItems;
            }
            set
            {
                _AnalogPortBitItems = value;
            }

        }

        #endregion
        #endregion

        #region SYSTEM_STATUS_BIT_ITEMS

        /// <summary>
        /// Builds six system entries, all inactive with empty codes, and is the shared body behind
        /// the ExplorerHP and EONE variants. Every call creates new items, so any IsActive state
        /// set on the earlier list is discarded.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetSystemBitsCollection_ExplorerONE_HP_and_EONE()
        {
            SystemBits = new ObservableCollection<StatusBitStatus>
            {
                new StatusBitStatus{Description = "Parameter Set", IsActive = false, Code = ""},
                new StatusBitStatus{Description = "Support Board", IsActive = false, Code = ""},
                new StatusBitStatus{Description = "Temperature controllers", IsActive = false, Code = ""},
                new StatusBitStatus{Description = "Analog Interface", IsActive = false, Code = ""},
                new StatusBitStatus{Description = "Controller Board", IsActive = false, Code = ""},
                new StatusBitStatus{Description = "Fan", IsActive = false, Code = ""}
            };

            return SystemBits; 
        }

        /// <summary>
        /// Delegates to the shared builder, so this variant's system list is identical to the one
        /// produced by SetSystemBitsCollection_EONE.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetSystemBitsCollection_ExplorerHP()
        {
            return SetSystemBitsCollection_ExplorerONE_HP_and_EONE();
        }

        /// <summary>
        /// Same delegation as the HP variant; both calls replace SystemBits with a new six-entry
        /// list.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetSystemBitsCollection_EONE()
        {
            return SetSystemBitsCollection_ExplorerONE_HP_and_EONE();
        }

        #endregion

        #region EVENT_STATUS_BIT_ITEMS
        /// <summary>
        /// Builds 16 event entries whose order matters: blank entries sit at positions 2, 4, 7, 9,
        /// 13 and 14 so that the labelled entries keep their slots. Only four entries carry an
        /// error code: Laser Warmup, User Interlock, Fiber Interlock and Software Watchdog.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetEventBitsCollection_ExplorerHP()
        {
            EventBits = new ObservableCollection<StatusBitStatus>
            {
                new StatusBitStatus{Description = "Laser Warmup", IsActive = false, Code="EC19"},
                new StatusBitStatus{Description = "User Interlock", IsActive = false, Code="EC12"},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Fiber Interlock", IsActive = false, Code = "EC14"},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Burst busy", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Pulse Energy Setting busy", IsActive = false, Code=""},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "System booted", IsActive = false, Code=""},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Software Watchdog", IsActive = false, Code="EC71"},
                new StatusBitStatus{Description = "Hardware  Watchdog", IsActive = false, Code=""},
                new StatusBitStatus{Description = "E-Track not stable", IsActive = false, Code=""},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "THG xtal shifting busy", IsActive = false, Code=""}
            };

            return EventBits;
        }

        /// <summary>
        /// Also builds 16 entries and matches the HP list except at three positions. Position 7 is
        /// "Missing Pulse detected" instead of blank, position 13 is "PLL Synch unlocked" instead
        /// of blank, and position 15 is blank instead of the THG entry.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetEventBitsCollection_EONE()
        {
            EventBits = new ObservableCollection<StatusBitStatus>
            {
                new StatusBitStatus{Description = "Laser Warmup", IsActive = false, Code="EC19"},
                new StatusBitStatus{Description = "User Interlock", IsActive = false, Code="EC12"},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Fiber Interlock", IsActive = false, Code = "EC14"},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Burst busy", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Pulse Energy Setting busy", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Missing Pulse detected", IsActive = false, Code=""},
                new StatusBitStatus{Description = "System booted", IsActive = false, Code=""},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Software Watchdog", IsActive = false, Code="EC71"},
                new StatusBitStatus{Description = "Hardware  Watchdog", IsActive = false, Code=""},
                new StatusBitStatus{Description = "E-Track not stable", IsActive = false, Code=""},
                new StatusBitStatus{Description = "PLL Synch unlocked", IsActive = false, Code=""},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "", IsActive = false, Code=""}
            };

            return EventBits;
        }

        #endregion

        #region OPERATIONAL_STATUS_BIT_ITEMS
        /// <summary>
        /// Builds 19 operational entries, written in groups of eight separated by blank source
        /// lines. Positions 12 and 13 are blank, and position 18 is PWM Mode. Only Sleep Mode
        /// carries a code.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetOperationalBitsCollection_ExplorerHP()
        {
            OperationalBits = new ObservableCollection<StatusBitStatus>
            {
                new StatusBitStatus{Description = "Standby Active", IsActive = false, Code=""},
                new StatusBitStatus{Description = "External Trigger Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "First Pulse Suppression", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Sleep Mode", IsActive = false, Code="EC18"},
                new StatusBitStatus{Description = "Analog Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Burst Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Synch Over Burst", IsActive = false, Code=""},
                new StatusBitStatus{Description = "E-Pulse Mode", IsActive = false, Code=""},

                new StatusBitStatus{Description = "Auto On", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Ext. Diode Current Control", IsActive = false, Code=""},
                new StatusBitStatus{Description = "CW Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Fan Regulation Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "E-Track Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Q-Switch Synch Delay active", IsActive = false, Code=""},

                new StatusBitStatus{Description = "Synch after Trigger", IsActive = false, Code=""},
                new StatusBitStatus{Description = "System locked", IsActive = false, Code=""},
                new StatusBitStatus{Description = "PWM Mode", IsActive = false, Code=""}
            };

            return OperationalBits;
        }

        /// <summary>
        /// Builds 18 entries, one fewer than the HP list because PWM Mode is absent. This variant
        /// labels positions 12 and 13 (PLL Synch Mode, Missing Pulse detection mode) and uses a
        /// longer label at position 14. Code that indexes this list by position must not assume the
        /// HP length of 19.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetOperationalBitsCollection_EONE()
        {
            OperationalBits = new ObservableCollection<StatusBitStatus>
            {
                new StatusBitStatus{Description = "Standby Active", IsActive = false, Code=""},
                new StatusBitStatus{Description = "External Trigger Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "First Pulse Suppression", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Sleep Mode", IsActive = false, Code="EC18"},
                new StatusBitStatus{Description = "Analog Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Burst Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Synch Over Burst", IsActive = false, Code=""},
                new StatusBitStatus{Description = "E-Pulse Mode", IsActive = false, Code=""},

                new StatusBitStatus{Description = "Auto On", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Ext. Diode Current Control", IsActive = false, Code=""},
                new StatusBitStatus{Description = "CW Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Fan Regulation Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "PLL Synch Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Missing Pulse detection mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "E-Track Mode - Pulse Energy Regulation Mode", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Q-Switch Synch Delay active", IsActive = false, Code=""},

                new StatusBitStatus{Description = "Synch after Trigger", IsActive = false, Code=""},
                new StatusBitStatus{Description = "System locked", IsActive = false, Code=""}
            };

            return OperationalBits;
        }

        #endregion

        #region ANALOG_PORT_STATUS_BIT_ITEMS
        /// <summary>
        /// Builds eight analog-port entries in which Code names a connector pin rather than an
        /// error code. Positions 1 and 7 are blank, and the CW entry has no pin. Both device
        /// variants share this list.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetAnalogPortBitsCollection_ExplorerHP_and_EONE()
        {
            AnalogPortBits = new ObservableCollection<StatusBitStatus>
            {
                new StatusBitStatus{Description = "Ext. Diode Current Source", IsActive = false, Code="Pin 18"},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Ext. Trigger", IsActive = false, Code="Pin 21"},
                new StatusBitStatus{Description = "Ext. Gate", IsActive = false, Code="Pin 17"},
                new StatusBitStatus{Description = "CW", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Ext. Standby", IsActive = false, Code="Pin 15"},
                new StatusBitStatus{Description = "Ext. Diode On", IsActive = false, Code="Pin 10"},
                new StatusBitStatus{Description = "", IsActive = false, Code=""}
            };

            return AnalogPortBits;
        }

        /// <summary>
        /// Returns a new eight-entry analog-port list from the shared builder; the HP and EONE
        /// results have the same content.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetAnalogPortBitsCollection_ExplorerHP()
        {
            return SetAnalogPortBitsCollection_ExplorerHP_and_EONE();
        }

        /// <summary>
        /// Same as the HP variant; each call replaces AnalogPortBits with new inactive items.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetAnalogPortBitsCollection_EONE()
        {
            return SetAnalogPortBitsCollection_ExplorerHP_and_EONE();
        }

        #endregion



        #region STATUS_BYTE_BIT_ITEMS

        /// <summary>
        /// Builds eight status-byte entries with blanks at positions 1 and 6, so Operational lands
        /// at position 7. All codes are empty and all entries start inactive.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetStatusByteCollection_ExplorerHP_and_EONE()
        {
            StatusByte = new ObservableCollection<StatusBitStatus>()
            {
                new StatusBitStatus{Description = "Laser Emission", IsActive = false, Code=""},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "CMD Error", IsActive = false, Code=""},
                new StatusBitStatus{Description = "System Error", IsActive = false, Code=""},
                new StatusBitStatus{Description = "System Warning", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Standard Event", IsActive = false, Code=""},
                new StatusBitStatus{Description = "", IsActive = false, Code=""},
                new StatusBitStatus{Description = "Operational", IsActive = false, Code=""}
            };

            return StatusByte;
        }

        /// <summary>
        /// Delegates to the shared status-byte builder, so HP and EONE get the same eight entries.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetStatusByteCollection_ExplorerHP()
        {
            return SetStatusByteCollection_ExplorerHP_and_EONE();
        }

        /// <summary>
        /// Same delegation; every call discards the previous StatusByte collection and its IsActive
        /// state.
        /// </summary>
        public ObservableCollection<StatusBitStatus> SetStatusByteCollection_EONE()
        {
            return SetStatusByteCollection_ExplorerHP_and_EONE();
        }


        #endregion










        /// <summary>
        /// Replaces only SystemBits, leaving the other four collections untouched. It returns
        /// nothing, so a caller must read SystemBits after the call. Unlike the other builders,
        /// this one starts most entries with IsActive true and gives codes to the first four
        /// entries. It produces seven entries rather than six, so a consumer that indexes
        /// SystemBits should not assume a fixed count across variants.
        /// </summary>
        public void SetStatusBitsCollection_VanguardOne()
        {
            SystemBits = new ObservableCollection<StatusBitStatus>
            {
                new StatusBitStatus{Description = "Parameter Set_Vanguard", IsActive = true, Code = "A1"},
                new StatusBitStatus{Description = "Laserhead", IsActive = false, Code = "B2"},
                new StatusBitStatus{Description = "Temperaturcontrollers", IsActive = true, Code = "C3"},
                new StatusBitStatus{Description = "Analog Interface", IsActive = true, Code = "C3"},
                new StatusBitStatus{Description = "Item 3", IsActive = true, Code = ""},
                new StatusBitStatus{Description = "Item 3", IsActive = true, Code = ""},
                new StatusBitStatus{Description = "Item 3", IsActive = true, Code = ""}
            };

        }











    }
}
