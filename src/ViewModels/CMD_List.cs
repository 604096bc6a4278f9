/*
 * Builds and serves the command table for a laser controller's text command set. FillList clears
 * cmdDict and refills it for one laser class, keyed by the integer value of each eCMD, with a
 * CMD_Raw holding a long name, a short name, an access level and a parameter marker. The
 * constructor runs FillList once with the class reported by the shared SystemStatus. GetCmd,
 * GetCmdPar and SetCmdPar look an eCMD up and return a CMD_Result with both spellings, appending
 * up to two parameters. GetAutoCompletionList turns an access-mode string into a cumulative list
 * of names by filtering the table on access level.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using OxyPlot;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// Holds one command table at a time, for the laser class last passed to FillList. Calling
    /// FillList again replaces the whole table, so later lookups see only the new class's entries.
    /// Every eCMD lookup goes through the dictionary indexer, so asking for an eCMD that the loaded
    /// class did not register throws KeyNotFoundException instead of returning an empty command.
    /// </summary>
    public class CMD_List
    {

        #region Properties
        /// <summary>
        /// Fetched from the singleton on every access, not stored. The constructor reads it to
        /// learn which laser class to load, so the singleton has to answer GetLaserClass before the
        /// first CMD_List is built.
        /// </summary>
        public SystemStatus SystemStatus => SingletonSystemStatus.GetSystemStatusInstance();
        /// <summary>
        /// The value comes from the singleton accessor, not from this. Code that goes through Cmdl
        /// works on that shared object, which is this instance only if the singleton handed out
        /// this one.
        /// </summary>
        public CMD_List Cmdl => SingletonCmdList.GetCmdListInstance();
        /// <summary>
        /// Keyed by the int value of an eCMD, so each eCMD maps to at most one entry per fill.
        /// Different eCMD members may hold identical names; only the key must be unique. Written
        /// only by FillList through AddCommand.
        /// </summary>
        private Dictionary<int, CMD_Raw> cmdDict;

        /// <summary>
        /// Holds the list most recently returned by GetAutoCompletionList; as an auto-property of a
        /// reference type it is null until that method has run once.
        /// </summary>
        private List<string> autoCompletionList { get; set; }
        #endregion Properties

        /// <summary>
        /// The order inside the constructor matters: the dictionary must exist before FillList
        /// runs, because FillList starts by calling Clear on it and then adds to it.
        /// </summary>
        public CMD_List()
        {
            cmdDict = new Dictionary<int, CMD_Raw>();
            // The table reflects the laser class at construction time. If the class reported by
            // SystemStatus changes later, FillList has to be called again with the new value, or
            // lookups keep answering from the old table.
            FillList(this.SystemStatus.GetLaserClass());
        }

        /// <summary>
        /// Joins a stored command with up to two parameters into both spellings. Parameters are
        /// appended directly, so any separator must already be part of the stored names: entries
        /// built with a parameter marker end in a space (long) and a colon (short). Example:
        /// DIOD1:CURR is stored as "DIOD1:CURR " and "C1:"; with par1 "2.5" the result is
        /// "DIOD1:CURR 2.5" and "C1:2.5". For HEAD:FANCONT:CPAR with par1 "1" and par2 "3" it gives
        /// "HEAD:FANCONT:CPAR 1,3" and "HDFCPAR:1,3".
        /// </summary>
        private CMD_Result GetFullCommad(CMD_Raw raw, string par1 = "", string par2 = "")
        {
            // Starts from the stored names, which already carry any space or colon added by the
            // CMD_Raw constructor.
            string fullCmd = raw.LongCMD;
            string fullCmdShort = raw.ShortCMD;
            // par2 is only looked at inside this branch, so a second parameter without a first is
            // dropped: par1 "" with par2 "5" leaves both strings as stored. A null par1 passes
            // this test, and concatenating null to a string adds nothing.
            if (par1 != string.Empty)
            {
                fullCmdShort += par1;
                fullCmd += par1;
                // The comma is added only together with a non-empty par2, so the result never ends
                // in a bare comma.
                if (par2 != string.Empty)
                {
                    fullCmdShort += "," + par2;
                    fullCmd += "," + par2;
                }
            }
            // When both stored names are equal, as with "ON"/"ON" or "USER?"/"USER?", the short
            // form is replaced by the long form so both carry the same parameter text. The
            // comparison uses the stored strings after the constructor's suffixes, so "USER
            // SERVICE" built with PAR1 is held as "USER SERVICE " and "USER SERVICE:" and does not
            // take this path.
            if (raw.LongCMD == raw.ShortCMD)
                fullCmdShort = fullCmd;
            return new CMD_Result(fullCmd, fullCmdShort);
        }

        public string GetLongCmdName(eCMD cmd)
        {
            // Throws KeyNotFoundException when the loaded laser class did not register cmd. For
            // entries built with a parameter marker the name includes the trailing space added by
            // the CMD_Raw constructor.
            return cmdDict[(int)cmd].LongCMD;
        }

        /// <summary>
        /// Gets and concatenates base command without any parameters
        /// </summary>
        /// <param name="cmd">The eCMD object look for</param>
        /// <returns>The concatenated communication text</returns>
        public CMD_Result GetCmd(eCMD cmd)
        {
            // The stored strings are returned as they are, so an entry created with a parameter
            // marker still ends in a space and a colon, e.g. "DIOD1:CURR " and "C1:". Throws
            // KeyNotFoundException when cmd is not in the loaded table.
            CMD_Raw raw = (cmdDict[(int)cmd]);
            return new CMD_Result( raw.LongCMD, raw.ShortCMD);
        }

        /// <summary>
        /// Delegates to GetFullCommad exactly as SetCmdPar does; whether the text is a query is
        /// decided by the stored long name, not by which of the two methods is called. With no
        /// parameters the result equals GetCmd's.
        /// </summary>
        public CMD_Result GetCmdPar(eCMD cmd, string par1 = "", string par2 = "")
        {
            return GetFullCommad(cmdDict[(int)cmd], par1, par2);
        }

        /// <summary>
        /// Same body as GetCmdPar. Callers can use either name; the strings produced depend only on
        /// the stored entry and the parameters passed.
        /// </summary>
        public CMD_Result SetCmdPar(eCMD cmd, string par1 = "", string par2 = "")
        {
            return GetFullCommad(cmdDict[(int)cmd], par1, par2);
        }


        /// <summary>
        /// Dictionary.Add throws ArgumentException if the key is already present, so each eCMD may
        /// be added only once per fill. FillList clears the table first, which keeps a second fill
        /// from tripping this.
        /// </summary>
        private void AddCommand(eCMD cmd, CMD_Raw param)
        {
            cmdDict.Add((int)cmd, param);
        }

        /// <summary>
        /// Returns the entries whose Type equals access, sorted by long name. Selection uses the
        /// access level alone; which laser's entries are present depends on the last FillList call.
        /// </summary>
        private List<CMD_Raw> CommandList(eAccess access, eLaserClass laserClass)
        {
            var list = new List<CMD_Raw>();
            var sort = new SortByName();
            // A deferred LINQ query over cmdDict; nothing is filtered until ToDictionary
            // enumerates it on the next line.
            var sortedDict =
            from entry in cmdDict where entry.Value.Type == access select entry;
            // Keys come straight from cmdDict and are already unique, so ToDictionary cannot hit a
            // duplicate key here.
            var accessDict = sortedDict.ToDictionary(pair => pair.Key, pair => pair.Value);
            list = accessDict.Values.ToList();
            // Sort without a comparer uses CMD_Raw.CompareTo, which orders by LongCMD through
            // string.CompareTo, a culture-sensitive comparison. List.Sort is not stable, so
            // entries with equal long names may come out in either order.
            list.Sort();
            return list;  
        }


        /// <summary>
        /// Access level of a command. USER is the zero value, so any CMD_Raw built without an
        /// explicit level, through the constructor that takes only a laser class, is treated as
        /// USER.
        /// </summary>
        private enum eAccess : short
        {
            USER,
            SERVICE,
            FACTORY,
            HARDWARE
        }

        /// <summary>
        /// Bit flags for choosing auto-completion groups. The values are distinct powers of two so
        /// they can be combined; SelectCollection tests each tier against a mask that includes
        /// every higher level, which makes the tiers cumulative.
        /// </summary>
        [Flags]
        private enum eCollection
        {
            NONE = 0,
            USER = 1,
            SERVICE = 2,
            FACTORY = 4,
            HARDWARE = 8
        }

        /// <summary>
        /// One command-table entry. Its three constructors fill different fields, and C# overload
        /// resolution picks one by the type of the third argument: an ePar selects the first, an
        /// eAccess the second, an eLaserClass alone the third. Fields the chosen constructor leaves
        /// alone keep their initial values.
        /// </summary>
        private class CMD_Raw : IComparable<CMD_Raw>
        {
            /// <summary>
            /// Left at USER, the enum's zero value, when the chosen constructor does not set it.
            /// </summary>
            public eAccess Type;
            /// <summary>
            /// Set only by the first constructor; with the other two it stays NONE, the zero value.
            /// Whether it is NONE decides the stored separators; the count it names is not checked
            /// when parameters are added.
            /// </summary>
            public ePar Par;

            /// <summary>
            /// Orders entries by LongCMD with string.CompareTo; CommandList relies on this for its
            /// List.Sort call. A null obj throws NullReferenceException.
            /// </summary>
            public int CompareTo(CMD_Raw obj)
            {
                return LongCMD.CompareTo(obj.LongCMD);
            }
            /// <summary>
            /// Both names start as empty strings, and all three constructors overwrite them.
            /// </summary>
            public string LongCMD = string.Empty;
            public string ShortCMD = string.Empty;
            /// <summary>
            /// Starts as ALL_LASER; only the second and third constructors overwrite it.
            /// </summary>
            public eLaserClass LaserClass = eLaserClass.ALL_LASER;

            /// <summary>
            /// Used whenever a call passes an ePar, including an explicit ePar.NONE. This
            /// constructor does not assign laserClass, so LaserClass stays ALL_LASER whatever value
            /// is passed.
            /// </summary>
            public CMD_Raw(string longCMD, string shortCMD, ePar par = ePar.NONE, eAccess type = eAccess.USER, eLaserClass laserClass = eLaserClass.ALL_LASER)
            {
                Type = type;
                Par = par;
           
                // With NONE the names are kept exactly as given, so entries like "BURST" or "ON"
                // built with an explicit ePar.NONE look the same as those built through the
                // eAccess overload.
                if (par == ePar.NONE)
                {
                    LongCMD = longCMD;
                    ShortCMD = shortCMD;
                }
                else
                {
                    // Appends the separators that GetFullCommad relies on: a space after the long
                    // name and a colon after the short name. "DIOD1:CURR"/"C1" becomes "DIOD1:CURR
                    // "/"C1:", and an empty short name becomes ":". These suffixes also show up in
                    // GetCmd results and in auto-completion lists.
                    LongCMD = longCMD + " ";
                    ShortCMD = shortCMD + ":";
                }
            }

            /// <summary>
            /// Chosen when the third argument is an eAccess. No separators are added and Par stays
            /// NONE, so if a parameter is passed for such an entry it is appended straight after
            /// the name: "READ:POW?" with par1 "1" gives "READ:POW?1".
            /// </summary>
            public CMD_Raw(string longCMD, string shortCMD, eAccess type = eAccess.USER, eLaserClass laserClass = eLaserClass.ALL_LASER)
            {
                LongCMD = longCMD;
                ShortCMD = shortCMD;
                Type = type;
                LaserClass = laserClass;
            }
            /// <summary>
            /// Chosen when only a laser class follows the names. Type stays USER and Par stays
            /// NONE, so entries such as GET_ADJUSTED_DIODE1_STANDBY_CURRENT or
            /// GET_EVENT_CONDITION_STATUS land in the USER auto-completion tier.
            /// </summary>
            public CMD_Raw(string longCMD, string shortCMD, eLaserClass laserClass = eLaserClass.ALL_LASER)
            {
                LongCMD = longCMD;
                ShortCMD = shortCMD;
                LaserClass = laserClass;
            }
        }
        /// <summary>
        /// Comparer form of the LongCMD ordering used by CMD_Raw.CompareTo, for sort calls that
        /// take an IComparer. A null x or y throws NullReferenceException when its LongCMD is read.
        /// </summary>
        private class SortByName : IComparer<CMD_Raw>
        {
            public int Compare(CMD_Raw x, CMD_Raw y)
            {
                return x.LongCMD.CompareTo(y.LongCMD);
            }
        
        }
        /// <summary>
        /// Maps an access-mode string to a collection flag, builds the list through
        /// SelectCollection and keeps it in autoCompletionList. The entries come from the table
        /// loaded by the last FillList call, whatever laserClass is passed here.
        /// </summary>
        public List<string> GetAutoCompletionList(string accessMode, eLaserClass laserClass)
        {
            eCollection collection = eCollection.NONE;
            // A switch on a string compares with exact, case-sensitive equality; a null accessMode
            // matches no case and goes to default.
            switch (accessMode)
            {
                case "USER": collection = eCollection.USER; break;
                case "SERVICE": collection = eCollection.SERVICE; break;
                case "FACTORY": collection = eCollection.FACTORY; break;
                // The "HARDWARE" string selects the FACTORY flag, so its result is the same list
                // as for "FACTORY", and the HARDWARE block in SelectCollection is not entered from
                // this call.
                case "HARDWARE": collection = eCollection.FACTORY; break;
                // Any unrecognised value, such as "user", "Service" or null, yields the USER set
                // instead of an empty list.
                default: collection = eCollection.USER; break;
            }
            // Assigns and returns the same list object, so a caller that changes the returned list
            // also changes the stored one.
            return autoCompletionList = SelectCollection(collection, laserClass);
        }

       /// <summary>
       /// Builds the list in tiers, each flag also running the blocks of every lower level. Within
       /// a block the names keep CommandList's order by long name, but the joined list as a whole
       /// is neither sorted nor de-duplicated. Example for FACTORY: USER long names, SERVICE long
       /// names, SERVICE short names, FACTORY long names, USER short names, then FACTORY short
       /// names.
       /// </summary>
       private List<string> SelectCollection(eCollection collection, eLaserClass laserClass)
       {
            List<string> cmdList = new List<string>();
            // True for every flag except NONE, so each level gets the USER long names and NONE
            // gives an empty list. Only long spellings are added at this tier.
            if ((collection & (eCollection.USER | eCollection.SERVICE | eCollection.FACTORY | eCollection.HARDWARE)) != 0)
            {
                List<CMD_Raw> raw = this.CommandList(eAccess.USER, laserClass);
                cmdList.AddRange(raw.Select(o => o.LongCMD).ToArray());
            }
            // SERVICE and above add the service entries in both spellings; user short names are
            // not added here but in the FACTORY block.
            if ((collection & (eCollection.SERVICE | eCollection.FACTORY | eCollection.HARDWARE)) != 0)
            {
                List<CMD_Raw> raw = this.CommandList(eAccess.SERVICE, laserClass);
                cmdList.AddRange(raw.Select(o => o.LongCMD).ToArray());
                cmdList.AddRange(raw.Select(o => o.ShortCMD).ToArray());
            }
            // FACTORY and above add factory long names, then user short names, then factory short
            // names. Entries whose two spellings are equal, such as "ON", appear twice, and user
            // entries with an empty short name, such as READ:PCUR?, add empty strings.
            if ((collection & (eCollection.FACTORY | eCollection.HARDWARE)) != 0)
            {
                List<CMD_Raw> raw = this.CommandList(eAccess.FACTORY, laserClass);
                cmdList.AddRange(raw.Select(o => o.LongCMD).ToArray());
                // CommandList is called again for USER because the list built in the first block
                // is local to that block.
                cmdList.AddRange(this.CommandList(eAccess.USER, laserClass).Select(o => o.ShortCMD).ToArray());
                cmdList.AddRange(raw.Select(o => o.ShortCMD).ToArray());
            }
            // Adds HARDWARE-level entries in both spellings only when the HARDWARE bit is set in
            // collection.
            if ((collection & eCollection.HARDWARE) != 0)
            {
                List<CMD_Raw> raw = this.CommandList(eAccess.HARDWARE, laserClass);
                cmdList.AddRange(raw.Select(o => o.LongCMD).ToArray());
                cmdList.AddRange(raw.Select(o => o.ShortCMD).ToArray());
            }
            return cmdList;
        }

        /// <summary>
        /// Parameter marker for a command. Only NONE versus anything else matters to the code here:
        /// the CMD_Raw constructor adds the same separators for PAR1, PAR2 and DICT.
        /// </summary>
        private enum ePar : short
        {
            NONE,
            PAR1,
            PAR2,
            DICT
        }

        /// <summary>
        /// Rebuilds the table for one laser class. RANGER has its own block that returns early;
        /// EONE, MASTERMIND and HP share one block with extra entries guarded for EONE and HP; any
        /// other class leaves the table empty, after which every eCMD lookup throws. The same eCMD
        /// can map to different names, access levels or separators depending on the class loaded.
        /// </summary>
        public void FillList(eLaserClass actualLasertype)
        {
            // Clearing first lets FillList run again on the same instance; without it AddCommand
            // would throw on the first eCMD already present.
            cmdDict.Clear();

            // RANGER is handled before the switch and returns at the end of its block, so none of
            // the shared EONE/MASTERMIND/HP entries are added for it.
            if (actualLasertype == eLaserClass.RANGER)
            {
                // Uses the eAccess overload, so there are no separators and the RANGER tag is
                // kept. The long and short names differ, so GetFullCommad keeps them apart.
                this.AddCommand(eCMD.GET_IDN, new CMD_Raw("*idn?", "*idnc?", eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_IDNC, new CMD_Raw("*idnc?", "*idnc?", eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_COMM_BAUDRATE, new CMD_Raw("SYST:COMM:SER:BAUD?", "BDR", eAccess.USER, eLaserClass.RANGER));
                // Passing ePar.PAR1 picks the first constructor: the names become
                // "SYST:COMM:SER:BAUD " and "BDR:", so a value 9600 gives "SYST:COMM:SER:BAUD
                // 9600" and "BDR:9600". The RANGER argument is not stored by that constructor.
                this.AddCommand(eCMD.SET_COMM_BAUDRATE, new CMD_Raw("SYST:COMM:SER:BAUD", "BDR", ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.SET_REMOTE_MODE, new CMD_Raw("MODE:RMT", "RMT", ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_REMOTE_MODE, new CMD_Raw("MODE:RMT?", "?RMT", eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.SET_DIODE1_CURRENT_AMPS, new CMD_Raw("DIOD1:CURR", "C1", ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_LAST_COMMANDED_DIODE1_CURRENT, new CMD_Raw("DIOD1:CURR?", "?CS1", eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_ACTUAL_DIODE_CURRENT, new CMD_Raw("READ:DIOD1:CURR?", "?C1", eAccess.USER, eLaserClass.RANGER));
                // Setter and query are both FACTORY here, so neither appears in USER or SERVICE
                // auto-completion; the HP block registers the same pair at USER level.
                this.AddCommand(eCMD.SET_DIODE1_CURRENT_PERCENT, new CMD_Raw("PCUR", "C1%", ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_DIODE1_CURRENT_PERCENT, new CMD_Raw("PCUR?", "?C1%", eAccess.FACTORY, eLaserClass.RANGER));
                this.AddCommand(eCMD.SET_ADJUSTED_DIODE1_CURRENT_LIMIT, new CMD_Raw("DIOD1:MAXC", "DCL1", ePar.PAR1, eAccess.SERVICE, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_ADJUSTED_DIODE1_CURRENT_LIMIT, new CMD_Raw("DIOD1:MAXC?", "?DCL1", eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.SET_ADJUSTED_DIODE1_STANDBY_CURRENT, new CMD_Raw("DIOD1:STANDBYC", "STB", ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                // Only a laser class follows the names, so this entry takes the third constructor
                // and is stored at USER level with no separators.
                this.AddCommand(eCMD.GET_ADJUSTED_DIODE1_STANDBY_CURRENT, new CMD_Raw("DIOD1:STANDBYC?", "?STB", eLaserClass.ALL_LASER));
                this.AddCommand(eCMD.SET_LOW_CURRENT_MONITOR_ON_OFF, new CMD_Raw("MODE:LOWC:MON", "IMON", ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_LOW_CURRENT_MONITOR_ON_OFF, new CMD_Raw("MODE:LOWC:MON?", "?LMON", eAccess.FACTORY, eLaserClass.RANGER));
                this.AddCommand(eCMD.SET_LOW_CURRENT_MONITOR_THRESHOLD, new CMD_Raw("LOWC:MON:MIN", "IMONMIN", ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                // A query built with a parameter marker: stored as "LOWC:MON:MIN? " and
                // "?IMONMIN:", so a parameter is appended after the question mark and the
                // separator.
                this.AddCommand(eCMD.GET_LOW_CURRENT_MONITOR_THRESHOLD, new CMD_Raw("LOWC:MON:MIN?", "?IMONMIN", ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_USER_MIN_CURRENT, new CMD_Raw("DIOD1:USER:CURR:MIN?", "?C1UMIN", eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.SET_LOW_CURRENT_MONITOR_MARGIN, new CMD_Raw("DIOD1:CMD:CURR:MAGN", "C1CMAGN", ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_LOW_CURRENT_MONITOR_MARGIN, new CMD_Raw("DIOD1:CMD:CURR:MAGN?", "?C1CMAGN", eAccess.FACTORY, eLaserClass.RANGER));
                this.AddCommand(eCMD.SET_DIOD1_TEMP_CELSIUS, new CMD_Raw("DIOD1:TEMP", "T1", ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_LAST_COMMANDED_DIODE1_TEMP, new CMD_Raw("DIOD1:TEMP?", "?TS1", eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_ACTUAL_DIODE1_TEMP_CELSIUS, new CMD_Raw("READ:DIOD1:TEMP?", "?T1", eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.SET_SHG_TEMP_COUNTS, new CMD_Raw("CONT:SHG:TEMP", "SHG", ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_LAST_COMMANDED_SHG_COUNTS, new CMD_Raw("CONT:SHG:TEMP?", "?SHG", eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_ACTUAL_SHG_TEMP_COUNTS, new CMD_Raw("READ:SHG:TEMP?", "?SHGT", eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.SET_DRIFT_SHG_COUNTS, new CMD_Raw("CONT:SHG:TEMP:DRIF", "SHGDRFT", ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_DRIFT_SHG_COUNTS, new CMD_Raw("CONT:SHG:TEMP:DRIF?", "?SHGDRFT", eAccess.FACTORY, eLaserClass.RANGER));
                this.AddCommand(eCMD.SET_TEMP_THG_COUNTS, new CMD_Raw("CONT:THG:TEMP", "THG", ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_LAST_COMMANDED_THG_COUNTS, new CMD_Raw("CONT:THG:TEMP?", "?THG", eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_ACTUAL_THG_TEMP_COUNTS, new CMD_Raw("READ:THG:TEMP?", "?THGT", eAccess.USER, eLaserClass.RANGER));
                this.AddCommand(eCMD.SET_DRIFT_THG_COUNTS, new CMD_Raw("CONT:THG:TEMP:DRIF", "THGDRFT", ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                this.AddCommand(eCMD.GET_DRIFT_THG_COUNTS, new CMD_Raw("CONT:THG:TEMP:DRIF?", "?THGDRFT", eAccess.FACTORY, eLaserClass.RANGER));
                // From here on AddCommand is called without this; the effect is the same.
                AddCommand(eCMD.SET_TEMP_BASE_MAX           , new CMD_Raw("HEAD:BAS:TEMP:MAX", "HDBPTL",         ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));  
                AddCommand(eCMD.GET_TEMP_BASE_MAX           , new CMD_Raw("HEAD:BAS:TEMP:MAX?", "?HDBPTL", eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_TEMP_BASE_MIN           , new CMD_Raw("HEAD:BAS:TEMP:MIN", "HDBPTM",         ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                // Setter and query can sit at different levels: this query appears from the
                // SERVICE tier up, while its setter only appears from FACTORY up.
                AddCommand(eCMD.GET_TEMP_BASE_MIN           , new CMD_Raw("HEAD:BAS:TEMP:MIN?", "?HDBPTM",       eAccess.SERVICE, eLaserClass.RANGER));
                AddCommand(eCMD.GET_TEMP_BASR_OR_HOUSING    , new CMD_Raw("READ:HEAD:BAS:TEMP?", "?THDBP",       eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_TEMP_MAIN_PCB_LIMIT     , new CMD_Raw("PSUPPLY:PCB:TEMP:MAX", "PSPCBTL",     ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_TEMP_MAIN_PCB_LIMIT     , new CMD_Raw("PSUPPLY:PCB:TEMP:MAX?", "?PSPCBTL",   eAccess.SERVICE, eLaserClass.RANGER));
                AddCommand(eCMD.GET_TEMP_SUPPLY_PCB_PAR1    , new CMD_Raw("READ:PSUPPLY:PCB:TEMP?", "?TPSPCB",   eAccess.SERVICE, eLaserClass.RANGER));
                // PAR2 gets the same separators as PAR1; the second value is appended by
                // GetFullCommad after a comma, e.g. "HEAD:FANCONT:CPAR 1,3" and "HDFCPAR:1,3".
                AddCommand(eCMD.SET_FAN_CNTRL_PAR           , new CMD_Raw("HEAD:FANCONT:CPAR", "HDFCPAR",        ePar.PAR2, eAccess.FACTORY, eLaserClass.RANGER)); 
                AddCommand(eCMD.GET_FAN_CNTRL_PAR           , new CMD_Raw("HEAD:FANCONT:CPAR?", "?HDFCPAR",      eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_FAN_SPEED_MIN           , new CMD_Raw("HEAD:FANCONT:SPEED:MIN", "HDFCMNSPD", ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_FAN_SPEED_MIN           , new CMD_Raw("HEAD:FANCONT:SPEED:MIN?", "?HDFCMNSPD", eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_FAN_SPEED_MAX           , new CMD_Raw("HEAD:FANCONT:SPEED:MAX?", "?HDFCMXSPD", eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_FAN_TEMP_SETPOINT       , new CMD_Raw("HEAD:FANCONT:TEMP", "HDFCT",          ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_FAN_TEMP_SETPOINT       , new CMD_Raw("HEAD:FANCONT:TEMP?", "?HDFCT",        eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_FAN_SPEED_PERCENT       , new CMD_Raw("READ:HEAD:FANCONT:SPEED?", "?HDFCSPD",eAccess.USER, eLaserClass.RANGER));
                // HARDWARE-level entries such as this one are added to auto-completion only when
                // SelectCollection receives the HARDWARE flag.
                AddCommand(eCMD.SET_FAN_OPERATION_MODE      , new CMD_Raw("MODE:HEAD:FANCONT", "HDFC",           ePar.PAR1, eAccess.HARDWARE, eLaserClass.RANGER));
                AddCommand(eCMD.GET_FAN_OPERATION_MODE      , new CMD_Raw("MODE:HEAD:FANCONT?", "?HDFC",         eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_FAN_OPERATION_VOLTAGE   , new CMD_Raw("HEAD:FANCONT:PVOLT", "HDFCPV",       ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_FAN_OPERATION_VOLTAGE   , new CMD_Raw("HEAD:FANCONT:PVOLT?", "?HDFCPV",     eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_FAN_DRIVE_STATE         , new CMD_Raw("MODE:FAN", "FAN",                     ePar.PAR1, eAccess.HARDWARE, eLaserClass.RANGER));
                AddCommand(eCMD.GET_FAN_DRIVE_STATE         , new CMD_Raw("MODE:FAN?", "?FAN",                   eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_FAN_VELOCITY_CNTS       , new CMD_Raw("FAN:CNTS", "FCNTS",                   ePar.PAR1, eAccess.HARDWARE, eLaserClass.RANGER));
                AddCommand(eCMD.GET_FAN_VELOCITY_CNTS       , new CMD_Raw("FAN:CNTS?", "?FCNTS",                 eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_GAIN_UV                 , new CMD_Raw("POW:REFVOLT:CNTS", "POREFV",          ePar.PAR1, eAccess.USER, eLaserClass.RANGER));   
                AddCommand(eCMD.GET_GAIN_UV                 , new CMD_Raw("POW:REFVOLT:CNTS?", "?POREFV",        eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_GAIN_IR                 , new CMD_Raw("POW:REFVOLT:CNTS:IR", "POREFVIR",     ePar.PAR1, eAccess.FACTORY, eLaserClass.ALL_LASER));
                AddCommand(eCMD.GET_GAIN_IR                 , new CMD_Raw("POW:REFVOLT:CNTS:IR?", "?POREFVIR",   eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_ACTUAL_POWER            , new CMD_Raw("READ:POW?", "?PWR",                   eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_ACTUAL_POWER_IR         , new CMD_Raw("READ:POW:IR?", "?PWRIR",              eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_UV_NOISE_SOURCE         , new CMD_Raw("POW:NOISE:UV:SRC", "PWUNOISSRC",      ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_UV_NOISE_SOURCE         , new CMD_Raw("POW:NOISE:UV:SRC?", "?PWUNOISSRC",    eAccess.FACTORY, eLaserClass.RANGER));
                // Shares the short name "PWUNOISSRC" with SET_UV_NOISE_SOURCE. The table is keyed
                // by eCMD, so both entries coexist, and the short name appears twice in
                // FACTORY-level auto-completion.
                AddCommand(eCMD.SET_NOISE_SOURCE            , new CMD_Raw("POW:NOISE:SRC", "PWUNOISSRC",         ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_NOISE_SOURCE            , new CMD_Raw("POW:NOISE:SRC?", "?PWUNOISSRC",       eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_POWER_NOISE_IR          , new CMD_Raw("READ:POW:IR:NOISE?", "?PWINOIS",      eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_POWER_NOISE_UV          , new CMD_Raw("READ:POW:UV:NOISE?", "?PWUNOIS",      eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_POWER_CALIBRATION_UV    ,new CMD_Raw("POW:CALF", "CALP",                     ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_POWER_CALIBRATION_UV    ,new CMD_Raw("POW:CALF?", "?CALP",                   eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_POWER_CALIBRATION_IR    ,new CMD_Raw("POW:CALF:IR", "CALPIR",                ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_POWER_CALIBRATION_IR    ,new CMD_Raw("POW:CALF:IR?", "?CALPIR",              eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_POWER_MONITORING        , new CMD_Raw("MODE:POW:MON", "PWRMON",              ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_POWER_MONITORING        , new CMD_Raw("MODE:POW:MON?", "?PWRMON",            eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_POWER_MONITORING_MAX    , new CMD_Raw("POW:MON:MAX", "PWRLIM",               ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_POWER_MONITORING_MAX    , new CMD_Raw("POW:MON:MAX?", "?PWRLIM",             eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_ACTUAL_ERROR_CODE       , new CMD_Raw("READ:FAULT?", "?S",                   eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_FAULT_SUB               , new CMD_Raw("READ:FAULT:SUB?", "?SSUB",            ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_ERROR_CODE_HISTORY      , new CMD_Raw("READ:FAULT:HIST?", "?SH",             eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_ACTUAL_ERROR_LIST       , new CMD_Raw("READ:FAULT:LIST?", "?SL",             eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_STATUS_BYTE             , new CMD_Raw("*STB?", "?STS",                       eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SERIAL_COMMAND_STATUS   , new CMD_Raw("STAT:COND:CMD?", "?SCMDCON",         eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SYSTEM_STATUS           , new CMD_Raw("STAT:COND:SYST?", "?SSYSCON",         eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_EVENT_CONDITION_STATUS  , new CMD_Raw("STAT:COND:EVEN?", "?SEVTCON",         eLaserClass.RANGER));
                AddCommand(eCMD.GET_CONDITION_INTERNAL      , new CMD_Raw("STAT:COND:INTERNAL?", "?INTRNL",      eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_OPERATION_CONDITION_STATUS, new CMD_Raw("STAT:COND:OPER?", "?SOPCON",       eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_CONDITION_VOLTAGE_START  , new CMD_Raw("STAT:COND:VOLT:STAR?", "?SVLTPUP", eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_CONDITION_VOLTAGE_FAIL   , new CMD_Raw("STAT:COND:VOLT:FAIL?", "?VLTPUPF", eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SUPPLY_ON_HOURS         , new CMD_Raw("READ:PSUPPLY:HOUR?", "?PSHRS",        eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SYST_HOUR               , new CMD_Raw("READ:SYST:HOUR?", "?SYSHRS",          eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_DIODE1_ON_HOURS         , new CMD_Raw("READ:DIOD1:HOUR?", "?DH1",            eLaserClass.RANGER));
                AddCommand(eCMD.GET_OPERATION_HOURS         , new CMD_Raw("READ:OPER:HOUR?", "?OPHRS", ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_AUTO_ON                 , new CMD_Raw("MODE:AUTOON", "AON",                  ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_AUTO_ON                 , new CMD_Raw("MODE:AUTOON?", "?AON",                eAccess.USER, eLaserClass.RANGER));
                // Identical names and no parameter marker, so GetFullCommad sends the long form in
                // both spellings.
                AddCommand(eCMD.SWITCH_USER_USER            , new CMD_Raw("USER USER","USER USER", eAccess.FACTORY, eLaserClass.RANGER));
                // With PAR1 the identical names diverge into "USER SERVICE " and "USER SERVICE:",
                // so the equality test in GetFullCommad no longer applies and a parameter follows
                // the colon in the short form.
                AddCommand(eCMD.SWITCH_USER_SERVICE         , new CMD_Raw("USER SERVICE","USER SERVICE", ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SWITCH_USER_HARDWARE        , new CMD_Raw("USER HARDWARE","USER HARDWARE",      eAccess.FACTORY, eLaserClass.RANGER));
                // Third constructor again: stored at USER level, and the identical names mean both
                // spellings carry the same text.
                AddCommand(eCMD.GET_USER                    , new CMD_Raw("USER?", "USER?",                      eLaserClass.ALL_LASER));
                AddCommand(eCMD.SET_BOOT_SET                , new CMD_Raw("CONFIG:PARSET:BOOT", "BPS",           ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_BOOT_SET                , new CMD_Raw("CONFIG:PARSET:BOOT?", "?BPS",         eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_STORE_DATA              , new CMD_Raw("CONFIG:PARSET:STOR", "CFGST",         ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_LOAD_DATA               , new CMD_Raw("CONFIG:PARSET:LOAD", "CFGLD",         ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_ACT_USER_PARSET         , new CMD_Raw("CONFIG:PARSET:ACT?", "?PS",           eAccess.USER, eLaserClass.RANGER));
                // "ON" and "OFF" have identical names and no parameter marker, so GetCmd and
                // GetCmdPar return the same string twice.
                AddCommand(eCMD.SET_LASER_ON                , new CMD_Raw("ON", "ON", eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_LASER_OFF               , new CMD_Raw("OFF", "OFF", eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_SYSTEM_STANDBY          , new CMD_Raw("MODE:STBY", "STBY",                   ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SYSTEM_STANDBY          , new CMD_Raw("MODE:STBY?", "?STBY",                 eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_APORT_POLARITY_CONFIG   , new CMD_Raw("CONFIG:APORT:POLAR", "APRTPCFG",      ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_APORT_POLARITY_CONFIG   , new CMD_Raw("CONFIG:APORT:POLAR?", "?APRTPCFG",    eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_APORT_POLARITY_PIN      , new CMD_Raw("CONFIG:APORT:POLAR:PIN", "APRTPCFG2", ePar.PAR2, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_APORT_POLARITY_PIN      , new CMD_Raw("CONFIG:APORT:POLAR:PIN?", "?APRTPCFG2", ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_APORT_PIN_STATUS_BYTE   , new CMD_Raw("STAT:APORT:SIGNAL?", "?APRTSSTS",     eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_WDOG                    , new CMD_Raw("WDOG", "SWWDT",                       ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_WDOG                    , new CMD_Raw("WDOG?", "?SWWDT",                     eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_DIODE1_TEC_DRIVER_ON_OFF, new CMD_Raw("DIOD1:TEC:DRV", "TECD1DRV",          ePar.PAR1, eAccess.HARDWARE, eLaserClass.RANGER));
                AddCommand(eCMD.GET_DIODE1_TEC_DRIVER_STATUS, new CMD_Raw("DIOD1:TEC:DRV?", "?TECD1DRV",        eAccess.FACTORY, eLaserClass.ALL_LASER));
                AddCommand(eCMD.SET_DIODE1_TEC_REGULATOR_ON_OFF, new CMD_Raw("HEAD:TEC:DIOD1", "TECD1",          ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                AddCommand(eCMD.GET_DIODE1_REGULATOR_STATUS , new CMD_Raw("HEAD:TEC:DIOD1?", "?TECD1",           eLaserClass.ALL_LASER));
                AddCommand(eCMD.SET_SHG_TEC_DRIVER_ON_OFF   , new CMD_Raw("SHG:TEC:DRV", "TECSHGDRV",            ePar.PAR1, eAccess.HARDWARE, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SHG_TEC_DRIVER_PWM_COUNTS,new CMD_Raw("SHG:TEC:PWM:CNTS?", "?CTECSHG",       eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_SHG_TEC_REGULATOR_ON_OFF, new CMD_Raw("HEAD:TEC:SHG", "TECSHG",              ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SHG_REGULATOR_STATUS    , new CMD_Raw("HEAD:TEC:SHG?", "?TECSHG",            eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_THG_TEC_DRIVER_ON_OFF   , new CMD_Raw("THG:TEC:DRV", "TECTHGDRV",            ePar.PAR1, eAccess.HARDWARE, eLaserClass.RANGER));
                AddCommand(eCMD.GET_THG_TEC_DRIVER_STATUS   , new CMD_Raw("THG:TEC:DRV?", "?TECTHGDRV",          ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_THG_TEC_DRIVER_PWM_COUNTS,new CMD_Raw("THG:TEC:PWM:CNTS?", "?CTECTHG",       ePar.PAR1, eAccess.HARDWARE, eLaserClass.RANGER));
                AddCommand(eCMD.SET_THG_TEC_REGULATOR_ON_OFF, new CMD_Raw("HEAD:TEC:THG", "TECTHG",              ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_THG_REGULATOR_STATUS    , new CMD_Raw("HEAD:TEC:THG?", "?TECTHG",            eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_SLEEP_MODE              , new CMD_Raw("MODE:SLEEP", "SLP",                   ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SLEEP_MODE              , new CMD_Raw("MODE:SLEEP?", "?SLP",                 ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_EXTERNAL_SUPPLY_VOLTAGE, new CMD_Raw("READ:PSUPPLY:VOLT:EXT?", "?VSEXT",    eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_ADC_VALUE_SI_UNIT       , new CMD_Raw("READ:ADC:UNIT?", "?ADCU",             ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_CURRENT_DAC_MODE        , new CMD_Raw("MODE:DAC:CURR:FAST", "MDACFST",      ePar.PAR1, eAccess.HARDWARE, eLaserClass.RANGER));
                AddCommand(eCMD.GET_CURRENT_DAC_MODE        , new CMD_Raw("MODE:DAC:CURR:FAST?", "?MDACFST",    eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_CPU_PIN_STATUS          , new CMD_Raw("PIN:CPU?", "?PINC",                   ePar.PAR1, eAccess.HARDWARE, eLaserClass.RANGER));
                AddCommand(eCMD.SET_LASER_OPERATION_MODE    , new CMD_Raw("MODE:PWREG", "PWREG",                 ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_LASER_OPERATION_MODE    , new CMD_Raw("MODE:PWREG?", "?PWREG",               eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_PWREG_POWER             , new CMD_Raw("CONFIG:PWREG:POW", "PWSP",            ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_PWREG_SET_POWER         , new CMD_Raw("CONFIG:PWREG:POW?", "?PWSP",          eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_PWREG_APORT             , new CMD_Raw("CONFIG:PWREG:APORT", "PWREAPRT",      ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_PWREG_APORT             , new CMD_Raw("CONFIG:PWREG:APORT?", "?PWREAPRT",    eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_PWREG_ACTUAL_OUTPUT     , new CMD_Raw("READ:PWREG:OUTPUT?", "?PWREGO",       eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_PWREG_MAX_POWER         , new CMD_Raw("CONFIG:PWREG:POW:MAX", "CFGPWRRKL",   ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_PWREG_MAX_POWER         , new CMD_Raw("CONFIG:PWREG:POW:MAX?", "?CFGPWRRKL", eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_PWREG_MIN_POWER         , new CMD_Raw("CONFIG:PWREG:POW:MIN?", "?CFGPWRMIN", eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_BOOT_SYSTEM             , new CMD_Raw("SYST:BLDR", "BOOTLDR",                ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_REM_POFF                , new CMD_Raw("POFF", "POFF",                        eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_EMISSION_DELAY          , new CMD_Raw("SYST:EMIS:DELAY", "LEDLY",            ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_EMISSION_DELAY          , new CMD_Raw("SYST:EMIS:DELAY?", "?LEDLY",          eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_PASSWORD_KEY            , new CMD_Raw("KEY:SET", "KEYSET",                   ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_PASSWORD_KEY            , new CMD_Raw("KEY:SET?", "?KEYSET",                 eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_PASSWORD_LOCK           , new CMD_Raw("KEY:LOCK", "KEYLCK",                  ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_PASSWORD_LOCK           , new CMD_Raw("KEY:LOCK?", "?KEYLCK",                eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_PASSWORD_UNLOCK         , new CMD_Raw("KEY:UNLOCK", "KEYUNLCK",              ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_THG_SHIFTER_MODE        , new CMD_Raw("MODE:THG:SHIF", "MTHGSHF",            ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_THG_SHIFTER_MODE        , new CMD_Raw("MODE:THG:SHIF?", "?MTHGSHF",          eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_THG_SHIFTER_TYPE        , new CMD_Raw("THG:SHIF:TYPE?", "?THGSHFT",          eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_THG_SHIFTER_SHIFTING    , new CMD_Raw("THG:SHIF", "THGSHF",                  ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_THG_SHIFTER_SHIFTED     , new CMD_Raw("THG:SHIF?", "?THGSHF",                eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_THG_SHIFTER_MIN_HOURS   , new CMD_Raw("THG:SHIF:HOUR:MIN?", "?THGSHFHRS",    eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_THG_SHIFTER_SPOT_HOURS  , new CMD_Raw("THG:SHIF:SPOT:HOUR?", "?SHFSPOTH",    ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_SESAM_SHIFTER_TYPE      , new CMD_Raw("SESAM:SHIF:TYPE", "SESSHFT",          ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SESAM_SHIFTER_TYPE      , new CMD_Raw("SESAM:SHIF:TYPE?", "?SESSHFT",        eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_SESAM_SHIFTER_MODE      , new CMD_Raw("MODE:SESAM:SHIF", "MSESSHF",          ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SESAM_SHIFTER_MODE      , new CMD_Raw("MODE:SESAM:SHIF?", "?MSESSHF",        eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_SESAM_SPOT              , new CMD_Raw("SESAM:SHIF:SPOT", "SHFSPOT",          ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SESAM_ACTUAL_SPOT       , new CMD_Raw("SESAM:SHIF:SPOT?", "?SHFSPOT",        eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SESAM_MAXSPOT           , new CMD_Raw("SESAM:SHIF:SPOT:MAX?", "?SHFSPOTMAX", eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SESAM_SPOTHOURS         , new CMD_Raw("SESAM:SHIF:SPOT:HOUR?", "?SHFSPOTH",  ePar.PAR1, eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_SESAM_HOME              , new CMD_Raw("SESAM:SHIF:HOME", "SHFHOME",          eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_IR_SHUTTER_ON_OFF       , new CMD_Raw("INTRACAVSHUTTER", "INCAVSHT",         ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_IR_SHUTTER_ON_OFF       , new CMD_Raw("INTRACAVSHUTTER?", "?INCAVSHT",       eAccess.USER, eLaserClass.RANGER));
                AddCommand(eCMD.SET_SHUTTER_DELAY           , new CMD_Raw("CONFIG:INTRACAVSHUTTER:DELAY", "INCAVSHTDE",   ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_SHUTTER_DELAY           , new CMD_Raw("CONFIG:INTRACAVSHUTTER:DELAY?", "?INCAVSHTDE", eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.SET_PWREG_DELAY             , new CMD_Raw("CONFIG:PWREG:DELAY", "CFGPWREGDE",    ePar.PAR1, eAccess.FACTORY, eLaserClass.RANGER));
                AddCommand(eCMD.GET_PWREG_DELAY             , new CMD_Raw("CONFIG:PWREG:DELAY?", "?CFGPWREGDE",  eAccess.FACTORY, eLaserClass.RANGER));
                // Leaves FillList so the switch below, which holds the other classes' tables, is
                // never reached for RANGER.
                return;
            }

            // EONE, MASTERMIND and HP share one list; the checks inside add entries only for EONE
            // or only for HP, so MASTERMIND gets just the shared part.
            switch (actualLasertype)
            {
                case eLaserClass.EONE:
                case eLaserClass.MASTERMIND:
                case eLaserClass.HP:

                    // Entries in this block are tagged HP even when EONE or MASTERMIND is loaded;
                    // the switch case decides what is loaded, not the tag.
                    this.AddCommand(eCMD.GET_IDN, new CMD_Raw("*idn?", "*idnc?", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_IDNC, new CMD_Raw("*idnc?", "*idnc?", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_COMM_BAUDRATE, new CMD_Raw("SYST:COMM:SER:BAUD?", "BDR", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.SET_COMM_BAUDRATE, new CMD_Raw("SYST:COMM:SER:BAUD", "BDR", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.SET_REMOTE_MODE, new CMD_Raw("MODE:RMT", "RMT", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_REMOTE_MODE, new CMD_Raw("MODE:RMT?", "?RMT", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.SET_DIODE1_CURRENT_AMPS, new CMD_Raw("DIOD1:CURR", "C1", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_LAST_COMMANDED_DIODE1_CURRENT, new CMD_Raw("DIOD1:CURR?", "?CS1", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_ACTUAL_DIODE_CURRENT, new CMD_Raw("READ:DIOD1:CURR?", "?C1", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.SET_DIODE1_CURRENT_PERCENT, new CMD_Raw("PCUR", "C1%", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_DIODE1_CURRENT_PERCENT, new CMD_Raw("PCUR?", "?C1%", eAccess.USER, eLaserClass.HP));
                    // An empty short name through the eAccess overload stays "". The long and
                    // short names differ, so a parameter passed to GetFullCommad becomes the whole
                    // short form, e.g. par1 "1" gives short "1".
                    this.AddCommand(eCMD.GET_READ_PCUR, new CMD_Raw("READ:PCUR?", "", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.SET_ADJUSTED_DIODE1_CURRENT_LIMIT, new CMD_Raw("DIOD1:MAXC", "DCL1", ePar.PAR1, eAccess.SERVICE, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_ADJUSTED_DIODE1_CURRENT_LIMIT, new CMD_Raw("DIOD1:MAXC?", "?DCL1", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.SET_ADJUSTED_DIODE1_STANDBY_CURRENT, new CMD_Raw("DIOD1:STANDBYC", "STB", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_ADJUSTED_DIODE1_STANDBY_CURRENT, new CMD_Raw("DIOD1:STANDBYC?", "?STB", eLaserClass.HP));
                    // An empty short name with PAR1 is stored as ":", so a value 1 gives the short
                    // form ":1" while the long form is "MODE:CURR:APORT 1".
                    this.AddCommand(eCMD.SET_MODE_CURRENT_APORT, new CMD_Raw("MODE:CURR:APORT", "", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_MODE_CURRENT_APORT, new CMD_Raw("MODE:CURR:APORT?", "", eAccess.USER, eLaserClass.HP));
                    // read/command Prf, SHG,THG Temp
                    this.AddCommand(eCMD.SET_QSW_PRF, new CMD_Raw("QSW:PRF", "", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));    //PRF command
                    this.AddCommand(eCMD.GET_QSW_PRF, new CMD_Raw("QSW:PRF?", "", eAccess.USER, eLaserClass.ALL_LASER));

                    this.AddCommand(eCMD.GET_ACTUAL_PRF, new CMD_Raw("READ:QSW:PRF?", "", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.SET_EXTERNAL_TRIGGER, new CMD_Raw("MODE:QSW:EXT", "", ePar.PAR1, eAccess.FACTORY, eLaserClass.ALL_LASER));
                    this.AddCommand(eCMD.GET_EXTERNAL_TRIGGER, new CMD_Raw("MODE:QSW:EXT?", "", eAccess.FACTORY, eLaserClass.ALL_LASER));
                    this.AddCommand(eCMD.GET_QSW_PRF_MIN, new CMD_Raw("QSW:PRF:MIN?", "", eAccess.USER, eLaserClass.ALL_LASER));
                    this.AddCommand(eCMD.GET_QSW_PRF_MAX, new CMD_Raw("QSW:PRF:MAX?", "", eAccess.USER, eLaserClass.ALL_LASER));
                    this.AddCommand(eCMD.GET_READ_QSW_PRF_MAX, new CMD_Raw("READ:QSW:PRF:MAX?", "", eAccess.USER, eLaserClass.ALL_LASER));
                    this.AddCommand(eCMD.SET_TRIGGER_CW_MODE, new CMD_Raw("MODE:QSW:CW", "", ePar.PAR1, eAccess.FACTORY, eLaserClass.ALL_LASER));
                    this.AddCommand(eCMD.GET_TRIGGER_CW_MODE, new CMD_Raw("MODE:QSW:CW?", "", eAccess.FACTORY, eLaserClass.ALL_LASER));
                    this.AddCommand(eCMD.SET_QSW_TIMING_DELAY, new CMD_Raw("QSW:TIMG:DELAY", "", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    this.AddCommand(eCMD.GET_QSW_TIMING_DELAY, new CMD_Raw("QSW:TIMG:DELAY?", "", eAccess.USER, eLaserClass.ALL_LASER));
                    this.AddCommand(eCMD.SET_DIOD1_TEMP_CELSIUS, new CMD_Raw("DIOD1:TEMP", "T1", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_LAST_COMMANDED_DIODE1_TEMP, new CMD_Raw("DIOD1:TEMP?", "?TS1", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_ACTUAL_DIODE1_TEMP_CELSIUS, new CMD_Raw("READ:DIOD1:TEMP?", "?T1", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.SET_SHG_TEMP_COUNTS, new CMD_Raw("CONT:SHG:TEMP", "SHG", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_LAST_COMMANDED_SHG_COUNTS, new CMD_Raw("CONT:SHG:TEMP?", "?SHG", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_ACTUAL_SHG_TEMP_COUNTS, new CMD_Raw("READ:SHG:TEMP?", "?SHGT", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.SET_DRIFT_SHG_COUNTS, new CMD_Raw("CONT:SHG:TEMP:DRIF", "SHGDRFT", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_DRIFT_SHG_COUNTS, new CMD_Raw("CONT:SHG:TEMP:DRIF?", "?SHGDRFT", eAccess.FACTORY, eLaserClass.HP));
                    this.AddCommand(eCMD.SET_TEMP_THG_COUNTS, new CMD_Raw("CONT:THG:TEMP", "THG", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_LAST_COMMANDED_THG_COUNTS, new CMD_Raw("CONT:THG:TEMP?", "?THG", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_ACTUAL_THG_TEMP_COUNTS, new CMD_Raw("READ:THG:TEMP?", "?THGT", eAccess.USER, eLaserClass.HP));
                    this.AddCommand(eCMD.SET_DRIFT_THG_COUNTS, new CMD_Raw("CONT:THG:TEMP:DRIF", "THGDRFT", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    this.AddCommand(eCMD.GET_DRIFT_THG_COUNTS, new CMD_Raw("CONT:THG:TEMP:DRIF?", "?THGDRFT", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.SET_TEMP_BASE_MAX, new CMD_Raw("HEAD:BAS:TEMP:MAX", "HDBPTL", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_TEMP_BASE_MAX, new CMD_Raw("HEAD:BAS:TEMP:MAX?", "?HDBPTL", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.SET_TEMP_BASE_MIN, new CMD_Raw("HEAD:BAS:TEMP:MIN", "HDBPTM", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_TEMP_BASE_MIN, new CMD_Raw("HEAD:BAS:TEMP:MIN?", "?HDBPTM", eAccess.SERVICE, eLaserClass.HP));
                    AddCommand(eCMD.GET_TEMP_BASR_OR_HOUSING, new CMD_Raw("READ:HEAD:BAS:TEMP?", "?THDBP", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_TEMP_MAIN_PCB_LIMIT, new CMD_Raw("PSUPPLY:PCB:TEMP:MAX", "PSPCBTL", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_TEMP_MAIN_PCB_LIMIT, new CMD_Raw("PSUPPLY:PCB:TEMP:MAX?", "?PSPCBTL", eAccess.SERVICE, eLaserClass.HP));
                    AddCommand(eCMD.GET_TEMP_SUPPLY_PCB_PAR1, new CMD_Raw("READ:PSUPPLY:PCB:TEMP?", "?TPSPCB", eAccess.SERVICE, eLaserClass.HP));
                    AddCommand(eCMD.SET_FAN_CNTRL_PAR, new CMD_Raw("HEAD:FANCONT:CPAR", "HDFCPAR", ePar.PAR2, eAccess.FACTORY, eLaserClass.HP));
                    // In this block the fan control query is USER level while its setter is
                    // FACTORY; the RANGER table keeps both at FACTORY.
                    AddCommand(eCMD.GET_FAN_CNTRL_PAR, new CMD_Raw("HEAD:FANCONT:CPAR?", "?HDFCPAR", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_FAN_SPEED_MIN, new CMD_Raw("HEAD:FANCONT:SPEED:MIN", "HDFCMNSPD", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_FAN_SPEED_MIN, new CMD_Raw("HEAD:FANCONT:SPEED:MIN?", "?HDFCMNSPD", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_FAN_SPEED_MAX, new CMD_Raw("HEAD:FANCONT:SPEED:MAX?", "?HDFCMXSPD", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_FAN_TEMP_SETPOINT, new CMD_Raw("HEAD:FANCONT:TEMP", "HDFCT", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_FAN_TEMP_SETPOINT, new CMD_Raw("HEAD:FANCONT:TEMP?", "?HDFCT", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_FAN_SPEED_PERCENT, new CMD_Raw("READ:HEAD:FANCONT:SPEED?", "?HDFCSPD", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_FAN_OPERATION_MODE, new CMD_Raw("MODE:HEAD:FANCONT", "HDFC", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_FAN_OPERATION_MODE, new CMD_Raw("MODE:HEAD:FANCONT?", "?HDFC", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_FAN_OPERATION_VOLTAGE, new CMD_Raw("HEAD:FANCONT:PVOLT", "HDFCPV", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_FAN_OPERATION_VOLTAGE, new CMD_Raw("HEAD:FANCONT:PVOLT?", "?HDFCPV", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_FAN_DRIVE_STATE, new CMD_Raw("MODE:FAN", "FAN", ePar.PAR1, eAccess.HARDWARE, eLaserClass.HP));
                    AddCommand(eCMD.GET_FAN_DRIVE_STATE, new CMD_Raw("MODE:FAN?", "?FAN", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.SET_FAN_VELOCITY_CNTS, new CMD_Raw("FAN:CNTS", "FCNTS", ePar.PAR1, eAccess.HARDWARE, eLaserClass.HP));
                    AddCommand(eCMD.GET_FAN_VELOCITY_CNTS, new CMD_Raw("FAN:CNTS?", "?FCNTS", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_ACTUAL_PULSEENERGY, new CMD_Raw("READ:PENER?", "?PE", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_PECALIBRATIONFACTOR, new CMD_Raw("PENER:CALF", "PECALF", ePar.PAR1, eAccess.FACTORY, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_PECALIBRATIONFACTOR, new CMD_Raw("PENER:CALF?", "?PECALF", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_PE_HISTORY, new CMD_Raw("READ:PENER:HIST?", "?PEHST", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_PENER_HIST_RESET, new CMD_Raw("PENER:HIST:RESET", "PEHISTRESET", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_PENER_REFVOLT_CNTS, new CMD_Raw("PENER:REFVOLT:CNTS", "PEREFVOLT", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_PENER_REFVOLT_CNTS, new CMD_Raw("PENER:REFVOLT:CNTS?", "?PEREFVOLT", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_ACTUAL_POWER, new CMD_Raw("READ:POW?", "?PWR", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_POWER_CALIBRATION_UV, new CMD_Raw("POW:CALF", "CALP", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_POWER_CALIBRATION_UV, new CMD_Raw("POW:CALF?", "?CALP", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_POW_AVRG_RES, new CMD_Raw("POW:AVRG:RES", "POWAVRGRES", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_POW_AVRG_RES, new CMD_Raw("POW:AVRG:RES?", "?POWAVRGRES", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_POWER_MONITORING, new CMD_Raw("MODE:POW:MON", "PWRMON", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_POWER_MONITORING, new CMD_Raw("MODE:POW:MON?", "?PWRMON", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.SET_POWER_MONITORING_MAX, new CMD_Raw("POW:MON:MAX", "PWRLIM", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_POWER_MONITORING_MAX, new CMD_Raw("POW:MON:MAX?", "?PWRLIM", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_ACTUAL_ERROR_CODE, new CMD_Raw("READ:FAULT?", "?S", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_FAULT_SUB, new CMD_Raw("READ:FAULT:SUB?", "?SSUB", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_ERROR_CODE_HISTORY, new CMD_Raw("READ:FAULT:HIST?", "?SH", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_ACTUAL_ERROR_LIST, new CMD_Raw("READ:FAULT:LIST?", "?SL", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_STATUS_BYTE, new CMD_Raw("*STB?", "?STS", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_SERIAL_COMMAND_STATUS, new CMD_Raw("STAT:COND:CMD?", "?SCMDCON", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_SYSTEM_STATUS, new CMD_Raw("STAT:COND:SYST?", "?SSYSCON", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_EVENT_CONDITION_STATUS, new CMD_Raw("STAT:COND:EVEN?", "?SEVTCON", eLaserClass.HP));
                    AddCommand(eCMD.GET_CONDITION_INTERNAL, new CMD_Raw("STAT:COND:INTERNAL?", "?INTRNL", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_OPERATION_CONDITION_STATUS, new CMD_Raw("STAT:COND:OPER?", "?SOPCON", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_STAT_COND_SYST_PARSET, new CMD_Raw("STAT:COND:SYST:PARSET?", "?SYSTPARSET", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_STAT_COND_SYST_PSUPPLY, new CMD_Raw("STAT:COND:SYST:PSUPPLY?", "?SYSTPSUPPLY", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_STAT_COND_SYST_HEAD, new CMD_Raw("STAT:COND:SYST:HEAD?", "?SYSTHEAD", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_STAT_COND_SYST_TCONT, new CMD_Raw("STAT:COND:SYST:TCONT?", "?SYSTTCONT", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_STAT_COND_SYST_APORT, new CMD_Raw("STAT:COND:SYST:APORT?", "?SYSTAPORT", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_STAT_COND_SYST_COMPAT, new CMD_Raw("STAT:COND:SYST:COMPAT?", "?SYSTCOMPAT", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_STAT_COND_SYST_FAN, new CMD_Raw("STAT:COND:SYST:FAN?", "?SYSTFAN", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_CONDITION_VOLTAGE_START, new CMD_Raw("STAT:COND:VOLT:STAR?", "?SVLTPUP", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_CONDITION_VOLTAGE_FAIL, new CMD_Raw("STAT:COND:VOLT:FAIL?", "?VLTPUPF", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_SUPPLY_ON_HOURS, new CMD_Raw("READ:PSUPPLY:HOUR?", "?PSHRS", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_SYST_HOUR, new CMD_Raw("READ:SYST:HOUR?", "?SYSHRS", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_READ_QSW_CNTS, new CMD_Raw("READ:QSW:CNTS?", "?QSWCNTS", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_DIODE1_ON_HOURS, new CMD_Raw("READ:DIOD1:HOUR?", "?DH1", eLaserClass.HP));
                    // An explicit ePar.NONE picks the first constructor: the names stay as given,
                    // but LaserClass stays ALL_LASER rather than the HP passed in.
                    AddCommand(eCMD.GET_CUSTOM_KEY, new CMD_Raw("CUST:KEY?", "", ePar.NONE, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.SET_AUTO_ON, new CMD_Raw("MODE:AUTOON", "AON", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_AUTO_ON, new CMD_Raw("MODE:AUTOON?", "?AON", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SWITCH_USER_USER, new CMD_Raw("USER USER", "USER USER", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.SWITCH_USER_SERVICE, new CMD_Raw("USER SERVICE", "USER SERVICE", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SWITCH_USER_HARDWARE, new CMD_Raw("USER HARDWARE", "USER HARDWARE", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_USER, new CMD_Raw("USER?", "USER?", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_BOOT_SET, new CMD_Raw("CONFIG:PARSET:BOOT", "BPS", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_BOOT_SET, new CMD_Raw("CONFIG:PARSET:BOOT?", "?BPS", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_STORE_DATA, new CMD_Raw("CONFIG:PARSET:STOR", "CFGST", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_LOAD_DATA, new CMD_Raw("CONFIG:PARSET:LOAD", "CFGLD", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_ACT_USER_PARSET, new CMD_Raw("CONFIG:PARSET:ACT?", "?PS", eAccess.USER, eLaserClass.HP));
                    // The explicit ePar.NONE routes this through the first constructor, unlike the
                    // RANGER entry; the names are identical, so GetFullCommad uses "ON" for both
                    // spellings.
                    AddCommand(eCMD.SET_LASER_ON, new CMD_Raw("ON", "ON", ePar.NONE, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_LASER_OFF, new CMD_Raw("OFF", "OFF", ePar.NONE, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_SYSTEM_STANDBY, new CMD_Raw("MODE:STBY", "STBY", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_SYSTEM_STANDBY, new CMD_Raw("MODE:STBY?", "?STBY", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_FPS_DELAY, new CMD_Raw("FPS:DELAY", "FPSDELAY", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_FPS_DELAY, new CMD_Raw("FPS:DELAY?", "?FPSDELAY", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_RELAXATIONTIME_FPS, new CMD_Raw("FPS:DIOD1:RTIME", "FPSRTIME", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_RELAXATIONTIME_FPS, new CMD_Raw("FPS:DIOD1:RTIME?", "?FPSRTIME", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_FAST_FPS, new CMD_Raw("MODE:FPS:FAST", "FPSFAST", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_FAST_FPS, new CMD_Raw("MODE:FPS:FAST?", "?FPSFAST", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_RELAXATIONTIME_FAST_FPS, new CMD_Raw("FPS:FAST:DIOD1:RTIME", "FPSFASTRTIME", ePar.PAR1, eAccess.FACTORY, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_RELAXATIONTIME_FAST_FPS, new CMD_Raw("FPS:FAST:DIOD1:RTIME?", "?FPSFASTRTIME", eAccess.FACTORY, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_EPULSE_MODE, new CMD_Raw("MODE:EPULSE", "EPULSE", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_EPULSE_MODE, new CMD_Raw("MODE:EPULSE?", "?EPULSE", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_EPULSE_PUMPTIME, new CMD_Raw("CONFIG:EPULSE:PTIME", "EPULSEPTIME", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_EPULSE_PUMPTIME, new CMD_Raw("CONFIG:EPULSE:PTIME?", "?EPULSEPTIME", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_EPULSE_SET_LOW_DIODE_CURR, new CMD_Raw("CONFIG:EPULSE:LOWC", "EPULSELOWC", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_EPULSE_SET_LOW_DIODE_CURR, new CMD_Raw("CONFIG:EPULSE:LOWC?", "?EPULSELOWC", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_EPULSE2_RF_level2, new CMD_Raw("CONFIG:EPULSE:QSW:LOW", "EPULSEQSWLOW", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_EPULSE2_RF_level2, new CMD_Raw("CONFIG:EPULSE:QSW:LOW?", "?EPULSEQSWLOW", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_EPULSE2_NO_LEAK, new CMD_Raw("CONFIG:EPULSE:NOLEAK", "EPULSENOLEAK", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_EPULSE2_NO_LEAK, new CMD_Raw("CONFIG:EPULSE:NOLEAK?", "?EPULSENOLEAK", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_CONFIG_PTIME_MAX, new CMD_Raw("CONFIG:PTIME:MAX?", "?PTIMEMAX", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_CONFIG_PTIME_MIN, new CMD_Raw("CONFIG:PTIME:MIN?", "?PTIMEMIN", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_READ_EPULSE_PTIME_MAX, new CMD_Raw("READ:EPULSE:PTIME:MAX?", "?EPTIMEMAX", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_MODE_PWM, new CMD_Raw("MODE:PWM?", "?MODEPWM", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_MODE_PWM, new CMD_Raw("MODE:PWM", "MODEPWM", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_BURST_CNTS, new CMD_Raw("BURST:CNTS", "BURSTCNTS", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_BURST_CNTS, new CMD_Raw("BURST:CNTS?", "?BURSTCNTS", eAccess.USER, eLaserClass.ALL_LASER));
                    // No parameter marker, so "BURST" is sent as is; a parameter passed for it
                    // would follow the name with no separator.
                    AddCommand(eCMD.SET_BURST_PERFORM, new CMD_Raw("BURST", "BURST", ePar.NONE, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_BURST_SYNCH, new CMD_Raw("BURST:SYNC", "BURSTSYNC", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_BURST_SYNCH, new CMD_Raw("BURST:SYNC?", "?BURSTSYNC", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_APORT_POLARITY_CONFIG, new CMD_Raw("CONFIG:APORT:POLAR", "APRTPCFG", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_APORT_POLARITY_CONFIG, new CMD_Raw("CONFIG:APORT:POLAR?", "?APRTPCFG", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_APORT_POLARITY_PIN, new CMD_Raw("CONFIG:APORT:POLAR:PIN", "APRTPCFG2", ePar.PAR2, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_APORT_POLARITY_PIN, new CMD_Raw("CONFIG:APORT:POLAR:PIN?", "?APRTPCFG2", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_APORT_PIN_STATUS_BYTE, new CMD_Raw("STAT:APORT:SIGNAL?", "?APRTSSTS", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_MODE_PENER_APORT, new CMD_Raw("MODE:PENER:APORT", "MODEPENERAPORT", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_MODE_PENER_APORT, new CMD_Raw("MODE:PENER:APORT?", "?MODEPENERAPORT", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_MODE_APORT_SYNCH, new CMD_Raw("MODE:APORT:SYNC", "MODEAPORTSYNC", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_MODE_APORT_SYNCH, new CMD_Raw("MODE:APORT:SYNC?", "?MODEAPORTSYNC", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_WDOG, new CMD_Raw("WDOG", "SWWDT", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_WDOG, new CMD_Raw("WDOG?", "?SWWDT", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_DIODE1_TEC_DRIVER_ON_OFF, new CMD_Raw("DIOD1:TEC:DRV", "TECD1DRV", ePar.PAR1, eAccess.HARDWARE, eLaserClass.HP));
                    AddCommand(eCMD.GET_DIODE1_TEC_DRIVER_STATUS, new CMD_Raw("DIOD1:TEC:DRV?", "?TECD1DRV", eAccess.FACTORY, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_DIODE1_TEC_REGULATOR_ON_OFF, new CMD_Raw("HEAD:TEC:DIOD1", "TECD1", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_DIODE1_REGULATOR_STATUS, new CMD_Raw("HEAD:TEC:DIOD1?", "?TECD1", eAccess.FACTORY, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_SHG_TEC_DRIVER_ON_OFF, new CMD_Raw("SHG:TEC:DRV", "TECSHGDRV", ePar.PAR1, eAccess.HARDWARE, eLaserClass.HP));
                    AddCommand(eCMD.GET_SHG_TEC_DRIVER_PWM_COUNTS, new CMD_Raw("SHG:TEC:PWM:CNTS?", "?CTECSHG", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.SET_SHG_TEC_REGULATOR_ON_OFF, new CMD_Raw("HEAD:TEC:SHG", "TECSHG", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_SHG_REGULATOR_STATUS, new CMD_Raw("HEAD:TEC:SHG?", "?TECSHG", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.SET_THG_TEC_DRIVER_ON_OFF, new CMD_Raw("THG:TEC:DRV", "TECTHGDRV", ePar.PAR1, eAccess.HARDWARE, eLaserClass.HP));
                    AddCommand(eCMD.GET_THG_TEC_DRIVER_STATUS, new CMD_Raw("THG:TEC:DRV?", "?TECTHGDRV", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_THG_TEC_DRIVER_PWM_COUNTS, new CMD_Raw("THG:TEC:PWM:CNTS?", "?CTECTHG", ePar.PAR1, eAccess.HARDWARE, eLaserClass.HP));
                    AddCommand(eCMD.SET_THG_TEC_REGULATOR_ON_OFF, new CMD_Raw("HEAD:TEC:THG", "TECTHG", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_THG_REGULATOR_STATUS, new CMD_Raw("HEAD:TEC:THG?", "?TECTHG", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.SET_SLEEP_MODE, new CMD_Raw("MODE:SLEEP", "SLP", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_SLEEP_MODE, new CMD_Raw("MODE:SLEEP?", "?SLP", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_EXTERNAL_SUPPLY_VOLTAGE, new CMD_Raw("READ:PSUPPLY:VOLT:EXT?", "?VSEXT", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_CONT_PENER, new CMD_Raw("CONT:PENER", "", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_CONT_PENER, new CMD_Raw("CONT:PENER?", "", eAccess.USER, eLaserClass.HP));
                    // Only EONE loads this pulse-energy pair; on MASTERMIND and HP these keys are
                    // absent and looking them up throws KeyNotFoundException.
                    if (actualLasertype == eLaserClass.EONE)
                    {
                        AddCommand(eCMD.SET_CONT_PENER_EPULSE, new CMD_Raw("CONT:PENER:EPULSE", "", ePar.PAR1, eAccess.USER, eLaserClass.EONE));
                        AddCommand(eCMD.GET_CONT_PENER_EPULSE, new CMD_Raw("CONT:PENER:EPULSE?", "", eAccess.USER, eLaserClass.EONE));
                    }
                    AddCommand(eCMD.SET_CONT_POW, new CMD_Raw("CONT:POW", "", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_CONT_POW, new CMD_Raw("CONT:POW?", "", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_MODE_ETRACK, new CMD_Raw("MODE:ETRACK", "", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_MODE_ETRACK, new CMD_Raw("MODE:ETRACK?", "", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_CONFIG_ETRACK_PENER, new CMD_Raw("CONFIG:ETRACK:PENER", "", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_CONFIG_ETRACK_PENER, new CMD_Raw("CONFIG:ETRACK:PENER?", "", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_ETRACK_RESET, new CMD_Raw("ETRACK:RESET", "", ePar.NONE, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_CONFIG_ETRACK_CHAR, new CMD_Raw("CONFIG:ETRACK:CHAR", "", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_CONFIG_ETRACK_CHAR, new CMD_Raw("CONFIG:ETRACK:CHAR?", "", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_CONFIG_ETRACK_APORT, new CMD_Raw("CONFIG:ETRACK:APORT?", "", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_CONFIG_ETRACK_APORT, new CMD_Raw("CONFIG:ETRACK:APORT", "", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_CONFIG_ETRACK_PTIME_MAX, new CMD_Raw("CONFIG:ETRACK:PTIME:MAX", "", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_CONFIG_ETRACK_PTIME_MAX, new CMD_Raw("CONFIG:ETRACK:PTIME:MAX?", "", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_READ_ETRACK_OUTPUT, new CMD_Raw("READ:ETRACK:OUTPUT?", "", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.GET_CONFIG_ETRACK_PENER_MAX, new CMD_Raw("CONFIG:ETRACK:PENER:MAX?", "", eAccess.USER, eLaserClass.ALL_LASER));
                    AddCommand(eCMD.SET_BOOT_SYSTEM, new CMD_Raw("SYST:BLDR", "BOOTLDR", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.SET_REM_POFF, new CMD_Raw("POFF", "POFF", ePar.NONE, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_EMISSION_DELAY, new CMD_Raw("SYST:EMIS:DELAY", "LEDLY", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_EMISSION_DELAY, new CMD_Raw("SYST:EMIS:DELAY?", "?LEDLY", eAccess.USER, eLaserClass.HP));
                    // The compatibility-mode pair exists only in the EONE table.
                    if (actualLasertype == eLaserClass.EONE)
                    {
                        AddCommand(eCMD.SET_MODE_SYST_COMPAT, new CMD_Raw("MODE:SYST:COMPAT", "", ePar.PAR1, eAccess.USER, eLaserClass.EONE));
                        AddCommand(eCMD.GET_MODE_SYST_COMPAT, new CMD_Raw("MODE:SYST:COMPAT?", "", eAccess.USER, eLaserClass.EONE));
                    }
                    AddCommand(eCMD.GET_OPERATION_HOURS, new CMD_Raw("READ:OPER:HOUR?", "?OPHRS", ePar.PAR1, eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.SET_PASSWORD_KEY, new CMD_Raw("KEY:SET", "KEYSET", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_PASSWORD_KEY, new CMD_Raw("KEY:SET?", "?KEYSET", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.SET_PASSWORD_LOCK, new CMD_Raw("KEY:LOCK", "KEYLCK", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.GET_PASSWORD_LOCK, new CMD_Raw("KEY:LOCK?", "?KEYLCK", eAccess.USER, eLaserClass.HP));
                    AddCommand(eCMD.SET_PASSWORD_UNLOCK, new CMD_Raw("KEY:UNLOCK", "KEYUNLCK", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                    // THG shifter commands are registered only for HP; EONE and MASTERMIND have no
                    // entries for these keys.
                    if (actualLasertype == eLaserClass.HP)
                    {
                        //thg shifter                                                                                                                                               
                        AddCommand(eCMD.SET_THG_SHIFTER_MODE, new CMD_Raw("MODE:THG:SHIF", "MTHGSHF", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                        AddCommand(eCMD.GET_THG_SHIFTER_MODE, new CMD_Raw("MODE:THG:SHIF?", "?MTHGSHF", eAccess.USER, eLaserClass.HP));
                        AddCommand(eCMD.SET_THG_SHIFTER_SHIFTING, new CMD_Raw("THG:SHIF", "THGSHF", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                        AddCommand(eCMD.GET_THG_SHIFTER_SHIFTED, new CMD_Raw("THG:SHIF?", "?THGSHF", eAccess.USER, eLaserClass.HP));
                        AddCommand(eCMD.GET_THG_SHIFTER_MIN_HOURS, new CMD_Raw("THG:SHIF:HOUR:MIN?", "?THGSHFHRS", eAccess.USER, eLaserClass.HP));
                        AddCommand(eCMD.GET_THG_SHIFTER_TYPE, new CMD_Raw("THG:SHIF:TYPE?", "?THGSHFT", eAccess.USER, eLaserClass.HP));
                        // Empty short name with PAR1, so the short form is ":" followed by the
                        // parameter; the long form gets the space separator.
                        AddCommand(eCMD.SET_THG_SHIF_SPOT, new CMD_Raw("THG:SHIF:SPOT", "", ePar.PAR1, eAccess.USER, eLaserClass.ALL_LASER));
                        AddCommand(eCMD.GET_THG_ACTUAL_SPOT, new CMD_Raw("THG:SHIF:SPOT?", "", eAccess.USER, eLaserClass.HP));
                        AddCommand(eCMD.GET_THG_MAXSPOT, new CMD_Raw("THG:SHIF:SPOT:MAX?", "", eAccess.USER, eLaserClass.HP));
                        AddCommand(eCMD.GET_THG_SHIFTER_SPOT_HOURS, new CMD_Raw("THG:SHIF:SPOT:HOUR?", "?SHFSPOTH", ePar.PAR1, eAccess.USER, eLaserClass.HP));
                        AddCommand(eCMD.SET_THG_SHIF_HOME, new CMD_Raw("THG:SHIF:HOME", "", ePar.NONE, eAccess.USER, eLaserClass.ALL_LASER));
                    }

                    // Inside this block the ADC reading is registered only for EONE; RANGER adds
                    // its own copy in the block above.
                    if (actualLasertype == eLaserClass.EONE)
                    {
                        AddCommand(eCMD.GET_ADC_VALUE_SI_UNIT, new CMD_Raw("READ:ADC:UNIT?", "?ADCU", ePar.PAR1, eAccess.FACTORY, eLaserClass.EONE));
                    }
                    AddCommand(eCMD.SET_CURRENT_DAC_MODE, new CMD_Raw("MODE:DAC:CURR:FAST", "MDACFST", ePar.PAR1, eAccess.HARDWARE, eLaserClass.HP));
                    AddCommand(eCMD.GET_CURRENT_DAC_MODE, new CMD_Raw("MODE:DAC:CURR:FAST?", "?MDACFST", eAccess.FACTORY, eLaserClass.HP));
                    AddCommand(eCMD.GET_CPU_PIN_STATUS, new CMD_Raw("PIN:CPU?", "?PINC", ePar.PAR1, eAccess.HARDWARE, eLaserClass.HP));
                    // Ends the shared block; each entry above it was added for EONE, MASTERMIND
                    // and HP alike unless a class check guards it.
                    break;

                // Any other laser class, including ALL_LASER if passed, leaves the table empty
                // after the Clear above, so every later eCMD lookup throws.
                default: break;

            }
        }
    }
}
