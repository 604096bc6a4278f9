using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Serialization;
using static TellaRio.Enums.Enums;
using static TellaRio.Model.StatusBitViewerModel;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// Shared state of the connected laser: its class (from the *idn? reply), the decoded status
    /// words, the access level, the connection state and the active faults. It names no WPF type.
    /// </summary>
    public class SystemStatus : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        /// <summary>
        /// One row of the main window's EventDataGrid: a mode that the laser reports and that the
        /// row's toggle switches off.
        /// </summary>
        public class CompoundStatusInfo : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public string CompoundStatusDiscription { get; set; }

            private bool isActive;
            public bool IsActive
            {
                get { return isActive; }
                set
                {
                    if (isActive != value)
                    {
                        isActive = value;
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsActive"));
                    }
                }
            }
        }

        /// <summary>
        /// A main fault with the sub faults the laser reported for it (READ:FAULT:SUB?).
        /// </summary>
        public class FaultTreeItem
        {
            public Error Fault { get; set; }
            public List<SubError> SubFaults { get; set; } = new List<SubError>();
        }

        public eLaserClass laserClass;
        public eLaserClass LaserClass { get { return laserClass; } }

        public LaserStatus lStatus = new LaserStatus();
        public LaserStatus LStatus { get { return lStatus; } }

        public string UserStatus { get; set; }

        private bool laserIsConnected;
        /// <summary>
        /// The command list is empty until a laser answers, so the views enable their send buttons
        /// from this.
        /// </summary>
        public bool LaserIsConnected
        {
            get { return laserIsConnected; }
            set { laserIsConnected = value; RaisePropertyChanged("LaserIsConnected"); }
        }

        public event EventHandler<bool> ConnectionStateChangendEvent;

        /// <summary>
        /// Set by the main window while the READ:FAULT:SUB? replies of one fault list are pending.
        /// </summary>
        public bool actSubErrors_locked;

        /// <summary>
        /// The factory level has no entry in CMD_List; it is asked for like the other levels
        /// ("USER USER", "USER HARDWARE"), and the laser decides whether it is granted.
        /// </summary>
        public CMD_Result factoryCmd = new CMD_Result("USER FACTORY", "USER FACTORY");

        // Rows in the order Analog Mode, Standby, Sleep Mode.
        public List<CompoundStatusInfo> CompoundStatusInfos { get; } = new List<CompoundStatusInfo>
        {
            new CompoundStatusInfo { CompoundStatusDiscription = "Analog Mode" },
            new CompoundStatusInfo { CompoundStatusDiscription = "Standby" },
            new CompoundStatusInfo { CompoundStatusDiscription = "Sleep Mode" }
        };

        private List<FaultTreeItem> faultTree = new List<FaultTreeItem>();
        /// <summary>
        /// The active faults with their sub faults; replaced as a whole once all sub faults of a
        /// fault list have arrived.
        /// </summary>
        public List<FaultTreeItem> FaultTree
        {
            get { return faultTree; }
            private set { faultTree = value; RaisePropertyChanged("FaultTree"); }
        }

        private List<Error> faultHistory = new List<Error>();
        public List<Error> FaultHistory
        {
            get { return faultHistory; }
            private set { faultHistory = value; RaisePropertyChanged("FaultHistory"); }
        }

        private List<FaultTreeItem> faultModel = new List<FaultTreeItem>();
        private List<SubError> actSubErrors = new List<SubError>();
        private List<ErrorList> errorList = new List<ErrorList>();
        private List<SubErrorList> subErrorList = new List<SubErrorList>();

        /// <summary>
        /// Fault description files per laser class; classes without an entry have no descriptions.
        /// </summary>
        private static readonly Dictionary<eLaserClass, (eFilenameXML errors, eFilenameXML subErrors)> errorFiles =
            new Dictionary<eLaserClass, (eFilenameXML, eFilenameXML)>
            {
                { eLaserClass.RANGER, (eFilenameXML.ErrorListRanger, eFilenameXML.SubErrorListRanger) },
                { eLaserClass.EONE, (eFilenameXML.ErrorListONE, eFilenameXML.SubErrorListONE) },
                { eLaserClass.HP, (eFilenameXML.ErrorListHP, eFilenameXML.SubErrorListHP) }
            };

        public eLaserClass GetLaserClass()
        {
            return laserClass;
        }

        /// <summary>
        /// A new class picks its status-bit lists and its fault descriptions.
        /// </summary>
        public void SetLaserClass(eLaserClass newClass)
        {
            if (laserClass == newClass)
                return;
            laserClass = newClass;
            RaisePropertyChanged("LaserClass");
            if (newClass == eLaserClass.EONE)
                lStatus.SetStatusBitListEONE();
            else if (newClass == eLaserClass.HP)
                lStatus.SetStatusBitListExplorerHP();
            if (errorFiles.TryGetValue(newClass, out var files))
            {
                errorList = ReadXmlList<ErrorList>(files.errors);
                subErrorList = ReadXmlList<SubErrorList>(files.subErrors);
            }
            else
            {
                errorList = new List<ErrorList>();
                subErrorList = new List<SubErrorList>();
            }
        }

        private static List<T> ReadXmlList<T>(eFilenameXML file)
        {
            using (FileStream stream = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Data", file + ".xml")))
            {
                return (List<T>)new XmlSerializer(typeof(List<T>)).Deserialize(stream);
            }
        }

        /// <summary>
        /// The class is the first '-'-separated token of the model field (the second comma field),
        /// e.g. "EONE" from "EONE-HP-355-4W". A reply without a known class, such as "firmware is
        /// loading...", gives UNKNOW, so the caller asks again.
        /// </summary>
        public Task SetSystemIdnAsync(string idn)
        {
            string[] fields = idn.Split(',');
            string token = fields.Length > 1 ? fields[1].Split('-')[0].Trim() : string.Empty;
            SetLaserClass(Enum.GetValues<eLaserClass>()
                .FirstOrDefault(c => string.Equals(c.ToString(), token, StringComparison.OrdinalIgnoreCase)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each list holds one entry per bit, so entry i shows bit i.
        /// </summary>
        private static void SetBits(ObservableCollection<StatusBitStatus> bits, uint value)
        {
            for (int i = 0; i < bits.Count; i++)
                bits[i].IsActive = (value & (1u << i)) != 0;
        }

        /// <summary>
        /// *STB? reply. A reply that is not a number leaves the status as it was, as in the other
        /// Set methods.
        /// </summary>
        public void SetSytemStatus(string reply)
        {
            if (!uint.TryParse(reply, out uint bits))
                return;
            SetBits(lStatus.StatusByte, bits);
            lStatus.IsEmission = (bits & (uint)eSystemStatusEONE_and_HP.LASER_EMISSION) != 0;
            lStatus.isCmdError = (bits & (uint)eSystemStatusEONE_and_HP.CMD_ERROR) != 0;
            lStatus.isError = (bits & (uint)eSystemStatusEONE_and_HP.SYSTEM_ERROR) != 0;
            lStatus.isWarning = (bits & (uint)eSystemStatusEONE_and_HP.SYSTEM_WARNING) != 0;
            lStatus.isEvent = (bits & (uint)eSystemStatusEONE_and_HP.STANDARD_EVENT) != 0;
            lStatus.isOperational = (bits & (uint)eSystemStatusEONE_and_HP.OPERATIONAL) != 0;
        }

        // STAT:COND:EVEN? reply
        public void SetCondEventBits(uint bits)
        {
            lStatus.conditionEvent = bits;
            SetBits(lStatus.EventBits, bits);
            lStatus.IsBurstBusy = (bits & (uint)econdEventEONE.BURSTBUSY) != 0;
        }

        /// <summary>
        /// STAT:COND:OPER? reply. Standby, sleep and analog mode sit on the same bits in every
        /// family's operational enum.
        /// </summary>
        public void SetCondOperational(string reply)
        {
            if (!uint.TryParse(reply, out uint bits))
                return;
            lStatus.conditionStatus = bits;
            SetBits(lStatus.OperationalBits, bits);
            lStatus.IsAnalogMode = (bits & (uint)econdOperationalEONE.ANALOG_MODE) != 0;
            lStatus.IsStandby = (bits & (uint)econdOperationalEONE.STANDBY_ACTIVE) != 0;
            lStatus.IsSleepMode = (bits & (uint)econdOperationalEONE.SLEEP_MODE) != 0;
            CompoundStatusInfos[0].IsActive = lStatus.IsAnalogMode;
            CompoundStatusInfos[1].IsActive = lStatus.IsStandby;
            CompoundStatusInfos[2].IsActive = lStatus.IsSleepMode;
        }

        // STAT:COND:SYST? reply
        public void SetCondSystemBits(string reply)
        {
            if (uint.TryParse(reply, out uint bits))
                SetBits(lStatus.SystemBits, bits);
        }

        // STAT:APORT:SIGNAL? reply
        public void SetAportSignalBits(string reply)
        {
            if (uint.TryParse(reply, out uint bits))
                SetBits(lStatus.AnalogPortBits, bits);
        }

        /// <summary>
        /// After a disconnect nothing of the last laser's status stays set.
        /// </summary>
        public void ResetStatus()
        {
            SetSytemStatus("0");
            SetCondEventBits(0);
            SetCondOperational("0");
            SetCondSystemBits("0");
            SetAportSignalBits("0");
        }

        /// <summary>
        /// USER? reply: the access level the laser granted.
        /// </summary>
        public void SetUserStatus(string level)
        {
            UserStatus = level;
            lStatus.UserAccesmode = level;
            lStatus.isUser = level == "USER";
            lStatus.IsService = level == "SERVICE";
            lStatus.IsFactory = level == "FACTORY";
        }

        public void OnConnectionStateChanged(object sender, bool connected)
        {
            ConnectionStateChangendEvent?.Invoke(sender, connected);
        }

        /// <summary>
        /// Fault numbers of a reply; "0" means no fault.
        /// </summary>
        private static List<string> FaultCodes(string reply)
        {
            return Regex.Matches(reply, @"\d+").Select(m => m.Value).Where(c => c != "0").ToList();
        }

        private Error GetError(string code)
        {
            ErrorList entry = errorList.FirstOrDefault(e => e.Code == code);
            return new Error { Code = code, Description = entry?.Description ?? "not found", Type = entry?.Type ?? default };
        }

        /// <summary>
        /// READ:FAULT:LIST? reply: starts a new fault model. With no fault the tree is emptied at
        /// once, since no sub faults are asked for.
        /// </summary>
        public void SetSystemFaultList(string reply)
        {
            faultModel = FaultCodes(reply).Select(c => new FaultTreeItem { Fault = GetError(c) }).ToList();
            if (faultModel.Count == 0)
                AddCompleteFaultModelAndCreateTreeView();
        }

        /// <summary>
        /// The main faults whose sub faults are to be asked for: every fault of the list.
        /// </summary>
        public string GetMainFaultsWithSubFaults()
        {
            return string.Join(",", faultModel.Select(f => f.Fault.Code));
        }

        // READ:FAULT:SUB? reply for main fault mainNo
        public void SetSystemSubFaultList(string mainNo, string reply)
        {
            actSubErrors = FaultCodes(reply).Select(s => new SubError
            {
                Code = mainNo,
                SubCode = s,
                Description = subErrorList.FirstOrDefault(e => e.Code == mainNo && e.SubCode == s)?.Description ?? "not found"
            }).ToList();
        }

        public void AddActiveSubFaultToModel()
        {
            foreach (SubError sub in actSubErrors)
                faultModel.FirstOrDefault(f => f.Fault.Code == sub.Code)?.SubFaults.Add(sub);
        }

        public void AddCompleteFaultModelAndCreateTreeView()
        {
            FaultTree = faultModel;
        }

        // READ:FAULT:HIST? reply
        public void SetSystemFaultHist(string reply)
        {
            FaultHistory = FaultCodes(reply).Select(GetError).ToList();
        }

        /// <summary>
        /// READ:FAULT? reply: the fault's description followed by those of its sub faults, or
        /// "not found" when no description is shipped for the code.
        /// </summary>
        public string GetFaultWithSubAndDiscriptionFromCode(string code)
        {
            ErrorList entry = errorList.FirstOrDefault(e => e.Code == code);
            if (entry == null)
                return "not found";
            FaultTreeItem item = FaultTree.FirstOrDefault(f => f.Fault.Code == code);
            return string.Join("\n", new[] { entry.Description }.Concat(item?.SubFaults.Select(s => s.Description) ?? Enumerable.Empty<string>()));
        }
    }
}
