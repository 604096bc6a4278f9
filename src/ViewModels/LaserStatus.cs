/*
 * Holds the laser's current status for data binding. It keeps a set of boolean flags, each of
 * which raises PropertyChanged only when its value actually changes, and five observable lists of
 * status bits whose entries are switched on or off by their description text. A SetStatusBitList
 * method fills all five lists from the definitions in statusBitDefinitions. The UpdateItem methods
 * can find entries only after that, because every list starts empty. The Reset methods clear each
 * entry's IsActive flag in place, and the lower-case auto-properties hold flags and values that
 * change with no notification at all.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using TellaRio.Model;
using static TellaRio.Model.StatusBitViewerModel;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// Implements INotifyPropertyChanged so bound views refresh. Each notifying property passes its
    /// own name as a string literal, so renaming a property means changing its literal too, or
    /// bindings stop updating.
    /// </summary>
    public class LaserStatus : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the notifying flags below. All of them start false, which is the
        /// default value of bool. Writing a field directly, as the constructor does with isStandby,
        /// skips the change check and raises no notification.
        /// </summary>
        private  bool  isWarmingUp;

        private bool userInterlock;

        private bool fiberInterlock;

        private bool isBurstBusy;

        private bool isPulseEnergySettingActive;

        private bool isBooting;

        private bool isEmission;

        private bool isStandby;

        private bool isSW_Watchdog;

        private bool isHW_Watchdog;

        private bool regulatorUnstable;

        private bool isBit14Active;

        private bool isTHG_Shifting;

        private bool isBit15Active;

        private bool isSESAM_Shifting;

        private bool isSleepMode;

        private bool isAnalogMode;

        private bool isBurstMode;

        private bool isSyncOverBurst;

        private bool isEPulseMode;

        private bool isAutoON;

        private bool isExtDiodeControl;

        private bool isCW_Mode;

        private bool isFanInRegulatorMode;

        private bool isE_TrackMode;

        private bool isQSW_SynchDelayActive;

        private bool isSynchAfterTrigger;

        private bool isLocked;

        private bool isPWM_Mode;  

        private bool isRegulatorMode;

        private bool isRegulatorModeActive;

        /// <summary>
        /// These four back QSwitchSynchDelayActive, Bit15_Active, SynchAfterTrigger and PwmMode.
        /// Those properties have look-alikes (IsQSW_SynchDelayActive, IsBit15Active,
        /// IsSynchAfterTrigger, IsPWM_Mode) with their own fields, so setting one property of a
        /// pair leaves the other unchanged.
        /// </summary>
        private bool qSwitchSynchDelayActive;

        private bool bit15_Active;

        private bool synchAfterTrigger;

        private bool pwmMode;

        /// <summary>
        /// Raises PropertyChanged for a single property name. CallerMemberName would fill the name
        /// if a caller left it out, but every caller in this class passes a literal.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
        {
            // An empty or null name is dropped instead of being sent on. So this method never
            // produces the "all properties changed" signal that an empty name means to WPF
            // bindings.
            if (!String.IsNullOrEmpty(propertyname))
            {
                // With no subscriber attached, for example before a view has bound, nothing
                // happens and no exception is thrown.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Supplies the bit definitions for both laser variants. The SetStatusBitList methods
        /// assign its returned collections to the five lists below. It is a public field, so
        /// replacing it raises no notification.
        /// </summary>
        public StatusBitViewerModel statusBitDefinitions = new StatusBitViewerModel();

        /// <summary>
        /// Starts as an empty list, so SystemBitsUpdateItem and ResetSystemBits do nothing until a
        /// SetStatusBitList method has filled it.
        /// </summary>
        private ObservableCollection<StatusBitStatus> _SystemBitItems = new ObservableCollection<StatusBitStatus>();
        public ObservableCollection<StatusBitStatus> SystemBits
        {

            get { return _SystemBitItems; }
            // Unlike the bool properties, the collection setters notify on every assignment, even
            // when the same instance is assigned again. Bindings therefore always switch to the
            // current list. Flags set on a replaced instance stay with that old instance.
            set
            {
                _SystemBitItems = value;
                RaisePropertyChanged("SystemBits");
            }
        }

        /// <summary>
        /// Starts empty like SystemBits. EventBitsUpdateItem and ResetEventBits act on whatever
        /// instance is here at the time of the call.
        /// </summary>
        private ObservableCollection<StatusBitStatus> _EventBitItems = new ObservableCollection<StatusBitStatus>();
        public ObservableCollection<StatusBitStatus> EventBits
        {

            get { return _EventBitItems; }
            set
            {
                _EventBitItems = value;
                RaisePropertyChanged("EventBits");
            }
        }

        /// <summary>
        /// Starts empty; it is filled and replaced only through the SetStatusBitList methods.
        /// </summary>
        private ObservableCollection<StatusBitStatus> _OperationalBitItems = new ObservableCollection<StatusBitStatus>();
        public ObservableCollection<StatusBitStatus> OperationalBits
        {

            get { return _OperationalBitItems; }
            set
            {
                _OperationalBitItems = value;
                RaisePropertyChanged("OperationalBits");
            }
        }

        /// <summary>
        /// Starts empty; it is filled by the same SetStatusBitList calls as the other four lists.
        /// </summary>
        private ObservableCollection<StatusBitStatus> _AnalogPortBitItems = new ObservableCollection<StatusBitStatus>();
        public ObservableCollection<StatusBitStatus> AnalogPortBits
        {

            get { return _AnalogPortBitItems; }
            set
            {
                _AnalogPortBitItems = value;
                RaisePropertyChanged("AnalogPortBits");
            }
        }

        /// <summary>
        /// Named StatusByte, but it holds StatusBitStatus entries just like the other lists.
        /// ResetStatusBits and StatusByteBitsUpdateItem work on it.
        /// </summary>
        private ObservableCollection<StatusBitStatus> _StatusByteItems = new ObservableCollection<StatusBitStatus>();
        public ObservableCollection<StatusBitStatus> StatusByte
        {

            get { return _StatusByteItems; }
            set
            {
                _StatusByteItems = value;
                RaisePropertyChanged("StatusByte");
            }
        }

        // Cleare SystemBit - list
        public void ResetSystemBits()
        {
            // Clears the flags in place instead of replacing the list. Bound views keep the same
            // collection and no SystemBits change is raised. Whether each entry redraws depends on
            // StatusBitStatus itself.
            foreach (StatusBitStatus item in SystemBits)
            {
                item.IsActive = false;
            }
        }

        // Update one item in SystemBits
        public void SystemBitsUpdateItem(string itemName, bool newValue)
        {
            // Looks up the entry by exact, case-sensitive Description match. If two entries share
            // a name, only the first one is changed. An unknown name, or a call made before the
            // list is filled, changes nothing and throws nothing. Example: with entries "A" and
            // "B", SystemBitsUpdateItem("a", true) finds no match and returns.
            StatusBitStatus found = SystemBits.FirstOrDefault(item => item.Description == itemName);

            if (found != null)
                found.IsActive = newValue;
        }



        // Cleare EventBit - list
        public void ResetEventBits()
        {
            // Same in-place clearing as ResetSystemBits, applied to EventBits; an empty list is
            // simply skipped.
            foreach (StatusBitStatus item in EventBits)
            {
                item.IsActive = false;
            }
        }

        // update one item in EvevntBits
        public void EventBitsUpdateItem(string itemName, bool newValue)
        {
            // Same lookup as SystemBitsUpdateItem, on EventBits: the first exact Description match
            // wins and a missing name is ignored.
            StatusBitStatus found = EventBits.FirstOrDefault(item => item.Description == itemName);

            if (found != null)
                found.IsActive = newValue;
        }


        // Cleare OperationalBit - list
         public void ResetOperationalBits()
        {
            // Same in-place clearing, applied to OperationalBits.
            foreach (StatusBitStatus item in OperationalBits)
            {
                item.IsActive = false;
            }
        }

        // update one item in OperationalBits
        public void OperationalBitsUpdateItem(string itemName, bool newValue)
        {
            // The first OperationalBits entry whose Description equals itemName is updated; if
            // nothing matches, nothing is changed.
            StatusBitStatus found = OperationalBits.FirstOrDefault(item => item.Description == itemName);

            if (found != null)
                found.IsActive = newValue;
        }



        // Cleare AnalogPortBits - list
        public void ResetAnalogPortBits()
        {
            // Same in-place clearing, applied to AnalogPortBits.
            foreach (StatusBitStatus item in AnalogPortBits)
            {
                item.IsActive = false;
            }
        }

        // update one item in AnalogPortBits
        public void AnalogPortBitsUpdateItem(string itemName, bool newValue)
        {
            // Same first-match lookup on AnalogPortBits; a name spelled differently from the
            // definitions is silently ignored.
            StatusBitStatus found = AnalogPortBits.FirstOrDefault(item => item.Description == itemName);

            if (found != null)
                found.IsActive = newValue;
        }


        // Cleare StatusByte - list
        public void ResetStatusBits()
        {
            // Clears the StatusByte list. Despite the method name, it does not touch the other
            // four lists.
            foreach (StatusBitStatus item in StatusByte)
            {
                item.IsActive = false;
            }
        }

        // update one item in StatusByte
        public void StatusByteBitsUpdateItem(string itemName, bool newValue)
        {
            // Same first-match lookup on StatusByte; duplicate descriptions leave every entry
            // after the first unchanged.
            StatusBitStatus found = StatusByte.FirstOrDefault(item => item.Description == itemName);

            if (found != null)
                found.IsActive = newValue;
        }


        /// <summary>
        /// Set Explorer HP bit list
        /// </summary>
        public void  SetStatusBitListExplorerHP()
        {
            // Each of the five assignments goes through its setter, so five PropertyChanged events
            // are raised, in this order. No IsActive values are copied from the old lists, so
            // current states have to be applied again with the UpdateItem methods after switching.
            SystemBits = statusBitDefinitions.SetSystemBitsCollection_ExplorerHP();
            EventBits = statusBitDefinitions.SetEventBitsCollection_ExplorerHP();
            OperationalBits = statusBitDefinitions.SetOperationalBitsCollection_ExplorerHP();
            AnalogPortBits = statusBitDefinitions.SetAnalogPortBitsCollection_ExplorerHP();
            StatusByte = statusBitDefinitions.SetStatusByteCollection_ExplorerHP();
        }

        /// <summary>
         /// Set Explorer  ONE bit list
         /// </summary>
        public void SetStatusBitListEONE()
        {
            // Replaces the lists in the same way as SetStatusBitListExplorerHP, but from the EONE
            // definitions. Whichever of the two methods ran last decides which names the
            // UpdateItem methods can find.
            SystemBits = statusBitDefinitions.SetSystemBitsCollection_EONE();
            EventBits = statusBitDefinitions.SetEventBitsCollection_EONE();
            OperationalBits = statusBitDefinitions.SetOperationalBitsCollection_EONE();
            AnalogPortBits = statusBitDefinitions.SetAnalogPortBitsCollection_EONE();
            StatusByte = statusBitDefinitions.SetStatusByteCollection_EONE();
        }



        /// <summary>
        /// Warm up / wurde gestartet
        /// </summary>
        public bool IsWarmingUp
        {
            get { return isWarmingUp; }
            set {
                // The inequality check means writing the same value again raises nothing. Only a
                // real change, false to true or true to false, reaches the view.
                if (isWarmingUp != value)
                {
                    isWarmingUp = value;
                    RaisePropertyChanged("IsWarmingUp");
                }
            }
        }

        /// <summary>
        /// Userinterlock aktiv
        /// </summary>
        public bool UserInterlock
        {
            get { return userInterlock; }
            set
            {
                // Same change check as IsWarmingUp: an unchanged value causes no event.
                if (userInterlock != value)
                {
                    userInterlock = value;
                    RaisePropertyChanged("UserInterlock");
                }
            }
        }

        /// <summary>
        /// Fiberinterlock aktiv
        /// </summary>
        public bool FiberInterlock
        {
            get { return fiberInterlock; }
            set
            {
                if (fiberInterlock != value)
                {
                    fiberInterlock = value;
                    RaisePropertyChanged("FiberInterlock");
                }
            }
        }

        /// <summary>
        /// Laser arbeitet zur Zeit (Emission oder Boost aktiviert)
        /// ! Zur Zeit nicht unbedingt exakt aktueller Stand, enthält auch Bit 12 ( Timing Change)
        /// </summary>
        public bool IsBurstBusy
        {
            get { return isBurstBusy; }
            set 
            {
                // Notifies only on an actual change; reading the flag never triggers anything.
                if (isBurstBusy != value)
                {
                    isBurstBusy = value;
                    RaisePropertyChanged("IsBurstBusy");
                }
            }
        }

        /// <summary>
        /// reserviert
        /// </summary>
        public bool IsPulseEnergySettingActive
        {
            get { return isPulseEnergySettingActive; }
            set
            {
                if (isPulseEnergySettingActive != value)
                {
                    isPulseEnergySettingActive = value;
                    RaisePropertyChanged("IsPulseEnergySettingActive");
                }
            }
        }

        /// <summary>
        /// Das Login - Bit wir erst nach 15 Sekunden nach dem System-Start auf logisch 1 gesetzt.
        /// ( Laudzeit von IDN Status)
        /// Vorher ist System evtl nicht stabil!
        /// Kommandos zur Laserparametrierung sind im BOOT-Zustand nicht sichtbar!
        /// </summary>
        public bool IsBooting
        {
            get { return isBooting; }
            set
            {
                // Only a transition of the value raises IsBooting; repeated writes of the same
                // state are silent.
                if (isBooting != value)
                {
                    isBooting = value;
                    RaisePropertyChanged("IsBooting");
                }
            }
        }

        /// <summary>
        /// Emission bzw. Boost ist aktiv
        /// </summary>
        public bool IsEmission
        {
            get { return isEmission; }
            set 
            {
                // Raises IsEmission only on a change. The constructor's two false writes therefore
                // raise nothing, because the field already holds false.
                if (isEmission != value)
                {
                    isEmission = value;
                    RaisePropertyChanged("IsEmission");
                }
            }
        }

        /// <summary>
        /// Wird benötigt un die Auswertung einiger Bits im SSA,SSF, SSD umzuschalten ( IR - UV)
        /// </summary>
        public bool isUV { get; set; }


        /// <summary>
        /// Der Laser ist im Standby-Zustand
        /// ( getriggerte Emission)
        /// </summary>
        public bool IsStandby 
        {
            get { return isStandby; }
            set 
            {
                // Guarded by the same inequality check; the constructor writes the field isStandby
                // directly instead of going through this setter.
                if (isStandby != value)
                {
                    isStandby = value;
                    RaisePropertyChanged("IsStandby");
                }
            }
        }

        /// <summary>
        /// Software Watchdog-Timer hat angeschlagen ( System will intern ausgeschaltet werden)
        /// </summary>
        public bool IsSW_Watchdog
        {
            get { return isSW_Watchdog; }
            set
            {
                // Notifies only when the stored value differs from the new one.
                if (isSW_Watchdog != value)
                {
                    isSW_Watchdog = value;
                    RaisePropertyChanged("IsSW_Watchdog");
                }
            }
        }

        /// <summary>
        /// Der Hardware Watchdog zeig einen Fehler
        /// </summary>
        public bool IsHW_Watchdog
        {
            get { return isHW_Watchdog; }
            set
            {
                if (isHW_Watchdog != value)
                {
                    isHW_Watchdog = value;
                    RaisePropertyChanged("IsHW_Watchdog");
                }
            }
        }

        /// <summary>
        /// Warnung: Der Controller hat die Zieldiodenleistung nicht erreicht oder musste abregeln
        /// </summary>
        public bool RegulatorUnstable
        {
            get { return regulatorUnstable; }
            set
            {
                // Change-checked like the other flags; setting true twice raises a single event.
                if (regulatorUnstable != value)
                {
                    regulatorUnstable = value;
                    RaisePropertyChanged("RegulatorUnstable");
                }
            }
        }

        /// <summary>
        /// reserviert
        /// </summary>
        public bool IsBit14Active
        {
            get { return isBit14Active; }
            set
            {
                // IsBit14Active has its own field and notification name, separate from the other
                // reserved-bit properties.
                if (isBit14Active != value)
                {
                    isBit14Active = value;
                    RaisePropertyChanged("IsBit14Active");
                }
            }
        }


        /// <summary>
        ///Die THG wird im  moment gewechselt
        /// </summary>
        public bool IsTHG_Shifting
        {
            get { return isTHG_Shifting; }
            set
            {
                if (isTHG_Shifting != value)
                {
                    isTHG_Shifting = value;
                    RaisePropertyChanged("IsTHG_Shifting");
                }
            }
        }

        /// <summary>
        /// reserviert
        /// </summary>
        public bool IsBit15Active
        {
            get { return isBit15Active; }
            set
            {
                // Separate from Bit15_Active further down: each keeps its own field, so the two
                // can hold different values.
                if (isBit15Active != value)
                {
                    isBit15Active = value;
                    RaisePropertyChanged("IsBit15Active");
                }
            }
        }


        /// <summary>
        /// Die SESAM wird im  moment gewechselt   (OPTIONAL)
        /// </summary>
        public bool IsSESAM_Shifting
        {
            get { return isSESAM_Shifting; }
            set
            {
                // Notifies under the name IsSESAM_Shifting, which matches the property name
                // exactly.
                if (isSESAM_Shifting != value)
                {
                    isSESAM_Shifting = value;
                    RaisePropertyChanged("IsSESAM_Shifting");
                }
            }
        }



        /// <summary>
        /// Error - System-Status gesetzt
        /// Trigger auf   LaserStatusUpdate
        /// </summary>
        public bool isError { get; set; }

        /// <summary>
        /// Warning - System-Status gesetzt
        /// Trigger auf   WarningStatusUpdate
        /// </summary>
        public bool isWarning { get; set; }

        /// <summary>
        /// Operational - System-Status gesetzt
        /// Trigger auf   OperationalStatusUpdate
        /// </summary>
        public bool isOperational { get; set; }

        /// <summary>
        /// Event - System-Status gesetzt
        /// Trigger auf EventsStatusUpdate
        /// </summary>
        public bool isEvent { get; set; }

        /// <summary>
        /// CMD-Error - System-Status gesetzt
        /// </summary>
        public bool isCmdError { get; set; }

        // Flags für "user" und "service" Passwort - shared lost connection
        public bool isUser { get; set; }

        /// <summary>
        /// A private auto-property that serves as the store for IsService. Assigning it directly
        /// inside this class skips the change notification.
        /// </summary>
        private bool isService { get; set; }
        public bool IsService
        {
            get { return isService; }
            set
            {
                // Only a real change of the service flag raises IsService.
                if (isService != value)
                {
                    isService = value;
                    RaisePropertyChanged("IsService");
                }
            }
        }

        /// <summary>
        /// Factory - Password gesetzt
        /// </summary>
        public bool isFactory { get; set; }

        /// <summary>
        /// Wraps the public auto-property isFactory. Code that assigns isFactory directly, as the
        /// constructor does, changes the same value without any notification, so a bound view keeps
        /// showing the old state until IsFactory itself is set.
        /// </summary>
        public bool IsFactory
        {
            get { return isFactory; }
            set
            {
                if (isFactory != value)
                {
                    isFactory = value;
                    RaisePropertyChanged("IsFactory");
                }
            }
        }

        /// <summary>
        /// Hardware-Fehler im System aufgetreten
        /// </summary>
        public bool isHardware { get; set; }


        /// <summary>
        /// Das System ist in der Lage auf *IDN? zu antworten
        /// besser: IDNReady
        /// </summary>
        public bool isIdnReady { get; set; }


        /// <summary>
        /// Private store for IsIntStandby. The constructor writes this store directly, which raises
        /// nothing.
        /// </summary>
        private bool isIntStandby { get; set; }
        public bool IsIntStandby
        {
            get { return isIntStandby; }
            set
            {
                if (isIntStandby != value)
                {
                    isIntStandby = value;
                    RaisePropertyChanged("IsIntStandby");
                }
            }
        }


        /// <summary>
        /// Private store for IsExtTrigger; only writes through IsExtTrigger are announced.
        /// </summary>
        private bool isExtTrigger { get; set; }

        public bool IsExtTrigger
        {
            get { return isExtTrigger; }
            set
            {
                if (isExtTrigger != value)
                {
                    isExtTrigger = value;
                    RaisePropertyChanged("IsExtTrigger");
                }
            }
        }


        /// <summary>
        /// Private store for IsFirstPulseSuppressionON; it starts false because nothing assigns it
        /// earlier.
        /// </summary>
        private bool isFirstPulseSuppressionON { get; set; }

        public bool IsFirstPulseSuppressionON
        {
            get { return isFirstPulseSuppressionON; }
            set
            {
                if (isFirstPulseSuppressionON != value)
                {
                    isFirstPulseSuppressionON = value;
                    RaisePropertyChanged("IsFirstPulseSuppressionON");
                }
            }
        }


        // is set for explorer One and Explorer HP
        public bool IsSleepMode
        {
            get { return isSleepMode; }
            set
            {
                // Change-checked: the constructor's false write raises nothing, because the field
                // is already false.
                if (isSleepMode != value)
                {
                    isSleepMode = value;
                    RaisePropertyChanged("IsSleepMode");
                }
            }
        }

        // is set for explorer One and Explorer HP
        public bool IsAnalogMode
        {
            get { return isAnalogMode; }
            set
            {
                if (isAnalogMode != value)
                {
                    isAnalogMode = value;
                    RaisePropertyChanged("IsAnalogMode");
                }
            }
        }


        // is set for explorer One and Explorer HP
        public bool IsBurstMode
        {
            get { return isBurstMode; }
            set
            {
                // Notifies only when the burst mode flag actually flips.
                if (isBurstMode != value)
                {
                    isBurstMode = value;
                    RaisePropertyChanged("IsBurstMode");
                }
            }
        }


        // is set for explorer  HP
        public bool IsSyncOverBurst
        {
            get { return isSyncOverBurst; }
            set
            {
                // Same change check; only the value, not who sets it, decides whether an event
                // fires.
                if (isSyncOverBurst != value)
                {
                    isSyncOverBurst = value;
                    RaisePropertyChanged("IsSyncOverBurst");
                }
            }
        }

        // is set for explorer One and Explorer HP
        public bool IsEPulseMode
        {
            get { return isEPulseMode; }
            set
            {
                if (isEPulseMode != value)
                {
                    isEPulseMode = value;
                    RaisePropertyChanged("IsEPulseMode");
                }
            }
        }


        // is set for explorer One and Explorer HP
        public bool IsAutoON
        {
            get { return isAutoON; }
            set
            {
                // A repeated write of the same value is silent.
                if (isAutoON != value)
                {
                    isAutoON = value;
                    RaisePropertyChanged("IsAutoON");
                }
            }
        }

        // is set for explorer One and Explorer HP
        public bool IsExtDiodeControl
        {
            get { return isExtDiodeControl; }
            set
            {
                if (isExtDiodeControl != value)
                {
                    isExtDiodeControl = value;
                    RaisePropertyChanged("IsExtDiodeControl");
                }
            }
        }

        // is set for explorer One and Explorer HP
        public bool IsCW_Mode
        {
            get { return isCW_Mode; }
            set
            {
                // Notifies under IsCW_Mode, the exact property name, so bindings to IsCW_Mode
                // update.
                if (isCW_Mode != value)
                {
                    isCW_Mode = value;
                    RaisePropertyChanged("IsCW_Mode");
                }
            }
        }


        // is set for explorer One and Explorer HP
        public bool IsFanInRegulatorMode
        {
            get { return isFanInRegulatorMode; }
            set
            {
                if (isFanInRegulatorMode != value)
                {
                    isFanInRegulatorMode = value;
                    RaisePropertyChanged("IsFanInRegulatorMode");
                }
            }
        }

        // is set for explorer One and Explorer HP
        public bool IsETrackMode
        {
            // The field is named isE_TrackMode but the property is IsETrackMode. The literal
            // passed below must match the property name, or bindings would not see the change.
            get { return isE_TrackMode; }
            set
            {
                if (isE_TrackMode != value)
                {
                    isE_TrackMode = value;
                    RaisePropertyChanged("IsETrackMode");
                }
            }
        }


        // is set for explorer One and Explorer HP
        public bool IsQSW_SynchDelayActive
        {
            get { return isQSW_SynchDelayActive; }
            set
            {
                // Separate from QSwitchSynchDelayActive; each property has its own field and its
                // own notification name.
                if (isQSW_SynchDelayActive != value)
                {
                    isQSW_SynchDelayActive = value;
                    RaisePropertyChanged("IsQSW_SynchDelayActive");
                }
            }
        }


        // is set for explorer One and Explorer HP
        public bool IsSynchAfterTrigger
        {
            get { return isSynchAfterTrigger; }
            set
            {
                // Separate from SynchAfterTrigger: setting one does not change the other.
                if (isSynchAfterTrigger != value)
                {
                    isSynchAfterTrigger = value;
                    RaisePropertyChanged("IsSynchAfterTrigger");
                }
            }
        }


        // is set for explorer One and Explorer HP
        public bool IsLocked
        {
            get { return isLocked; }
            set
            {
                // Only a real change of the locked state is announced.
                if (isLocked != value)
                {
                    isLocked = value;
                    RaisePropertyChanged("IsLocked");
                }
            }
        }


        // is set for explorer One and Explorer HP
        public bool IsPWM_Mode
        {
            get { return isPWM_Mode; }
            set
            {
                // Separate from PwmMode, which keeps its own field.
                if (isPWM_Mode != value)
                {
                    isPWM_Mode = value;
                    RaisePropertyChanged("IsPWM_Mode");
                }
            }
        }

        // is set for explorer One and Explorer HP
        public bool IsRegulatorMode
        {
            get { return isRegulatorMode; }
            set
            {
                // Distinct from IsRegulatorModeActive; each flag is stored and notified
                // independently.
                if (isRegulatorMode != value)
                {
                    isRegulatorMode = value;
                    RaisePropertyChanged("IsRegulatorMode");
                }
            }
        }


        // is set for explorer One and Explorer HP
        public bool IsRegulatorModeActive
        {
            get { return isRegulatorModeActive; }
            set
            {
                if (isRegulatorModeActive != value)
                {
                    isRegulatorModeActive = value;
                    RaisePropertyChanged("IsRegulatorModeActive");
                }
            }
        }


        /// <summary>
        /// Plain unsigned values with no notification. They start at zero from the constructor, and
        /// bindings to them do not refresh when they change.
        /// </summary>
        public uint conditionStatus { get; set; }
        public uint conditionEvent { get; set; }

        // added delay to normal QSwitch sync
        //
        public bool QSwitchSynchDelayActive
        {
            get { return qSwitchSynchDelayActive; }
            set
            {
                // Notifies under QSwitchSynchDelayActive, not under the IsQSW_SynchDelayActive
                // name, so views bound to the other property are not affected.
                if (qSwitchSynchDelayActive != value)
                {
                    qSwitchSynchDelayActive = value;
                    RaisePropertyChanged("QSwitchSynchDelayActive");
                }
            }
        }

        //
        // reserved
        public bool Bit15_Active
        {
            get { return bit15_Active; }
            set
            {
                // Stored in bit15_Active, apart from isBit15Active, so IsBit15Active does not
                // mirror this property.
                if (bit15_Active != value)
                {
                    bit15_Active = value;
                    RaisePropertyChanged("Bit15_Active");
                }
            }
        }

        // syncronize repetition rate to external after Trigger pulse
        //
        public bool SynchAfterTrigger
        {
            get { return synchAfterTrigger; }
            set
            {
                // Stored in synchAfterTrigger, apart from isSynchAfterTrigger.
                if (synchAfterTrigger != value)
                {
                    synchAfterTrigger = value;
                    RaisePropertyChanged("SynchAfterTrigger");
                }
            }
        }

        // setr PWM-Mode
        //
        public bool PwmMode
        {
            get { return pwmMode; }
            set
            {
                // Stored in pwmMode, apart from isPWM_Mode. Code reading IsPWM_Mode sees nothing
                // written here.
                if (pwmMode != value)
                {
                    pwmMode = value;
                    RaisePropertyChanged("PwmMode");
                }
            }
        }

        /// <summary>
        /// Plain text set to a placeholder by the constructor; later changes are not announced.
        /// </summary>
        public string UserAccesmode { get; set; }


        /// <summary>
        /// Sets the starting values. Flags written through their properties already hold false, so
        /// the change checks raise no events during construction. isStandby and isIntStandby are
        /// written straight to their stores.
        /// </summary>
        public LaserStatus()
        {
            // since of .NET3.5 & WPF - inits at here
            this.IsEmission = false;
            // isUV, isWarning and the other lower-case auto-properties have no notification, so
            // these writes only fix their starting values.
            this.isUV = false;
            this.isStandby = false;
            this.IsEmission = false;
            this.isWarning = false;
            this.isOperational = false;
            this.isEvent = false;
            this.isCmdError = false;
            // isUser is the only flag this constructor sets to true. isFactory is written
            // directly, so no IsFactory change is raised.
            this.isUser = true;
            this.isFactory = false;
            this.isHardware = false;
            this.isIdnReady = false;
            this.IsSleepMode = false;
            this.isIntStandby = false;
            // This placeholder text stays until UserAccesmode is assigned.
            this.UserAccesmode = "not set yet";
            // Both values start at zero, meaning no bit is set in either.
            this.conditionStatus = 0x00;
            this.conditionEvent = 0x00;
        }

    }
}
