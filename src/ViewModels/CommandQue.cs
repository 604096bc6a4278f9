/*
 * Keeps an ordered list of command entries. Each entry pairs a display filter, a type and a target
 * object with the long and short forms of a command and an optional parameter, scale and unit.
 * Callers append entries with the Add overloads, read them by index, and remove them by position,
 * target object or filter. DeepCopy and removeDublicates assign a new list to CMD_List, so a
 * reference to the old list taken earlier keeps its old contents. Target objects are matched by
 * reference, because O is typed object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRio.ViewModels
{
    public class CmdTable
    {
        public ShowOn Filter;
        public CmdSourceViewModel Type;
        public object O; //Controlobject
        public string CmdU; //Kommando Unkürzt
        public string CMDParam;
        public string CmdF; //Kommando Gekürzt
        public float Scale;
        public string Unit;

        public CmdTable()
        {
            Filter = ShowOn.EVERYTIME;
            Type = CmdSourceViewModel.DO_NOTHING;
            O = null;
            CmdU = string.Empty;
            CmdF = string.Empty;
            Scale = 0;
            Unit = string.Empty;
        }

        /// <summary>
        /// This constructor leaves Unit null. The one below leaves CMDParam null, and so does the
        /// parameterless one.
        /// </summary>
        public CmdTable(ShowOn filter, CmdSourceViewModel type, object o, string cmdU, string cmdF, string cmdParam, float scale)
        {
            Filter = filter;
            Type = type;
            O = o;
            CmdU = cmdU;
            CmdF = cmdF;
            CMDParam = cmdParam;
            Scale = scale;
        }

        public CmdTable(ShowOn filter, CmdSourceViewModel type, object o, string cmdU, string cmdF, float scale, string unit)
        {
            Filter = filter;
            Type = type;
            O = o;
            CmdU = cmdU;
            CmdF = cmdF;
            Scale = scale;
            Unit = unit;
        }
    }


    public class CommandQue
    {
        public List<CmdTable> CMD_List = new List<CmdTable>();

        public CommandQue DeepCopy()
        {
            // Only the list is new. Both copies hold the same CmdTable objects, so setting an
            // entry's Type through one copy shows in the other.
            CommandQue other = (CommandQue)this.MemberwiseClone();
            other.CMD_List = new List<CmdTable>(CMD_List);
            return other;
        }

        public void Add(ShowOn f, CmdSourceViewModel t, object o, string cmdU)
        {
            // Every Add overload resolves to the constructor that takes a parameter, with Scale 0,
            // so entries added here have a null Unit.
            CMD_List.Add(new CmdTable(f, t, o, cmdU, string.Empty, string.Empty, 0));
        }

        public void Add(ShowOn f, CmdSourceViewModel t, object o, string cmdU, String cmdF)
        {
            CMD_List.Add(new CmdTable(f, t, o, cmdU, cmdF, string.Empty, 0));
        }

        public void Add(ShowOn f, CmdSourceViewModel t, object o, CMD_Result cmdStruct)
        {
            CMD_List.Add(new CmdTable(f, t, o, cmdStruct.LongCMD, cmdStruct.ShortCMD, string.Empty, 0));
        }
        public void Add(ShowOn f, CmdSourceViewModel t, object o, CMD_Result cmdStruct, string CmdParam)
        {
            CMD_List.Add(new CmdTable(f, t, o, cmdStruct.LongCMD, cmdStruct.ShortCMD, CmdParam, 0));
        }
        public void Add(ShowOn f, CmdSourceViewModel t, object o, string cmdU, string cmdF, string CmdParam)
        {
            CMD_List.Add(new CmdTable(f, t, o, cmdU, cmdF, CmdParam, 0));
        }
        
        public CmdTable ReadIndex(int index)
        {
            return CMD_List[index];
        }

        public int Count()
        {
            return CMD_List.Count;
        }

        public void RemoveFirst()
        {
            CMD_List.RemoveAt(0);
        }

        public void ClearAll()
        {
            CMD_List.Clear();
        }

        public void RemoveObjectFirstMatch(object o)
        {
            try
            {
                // First throws when no entry holds o, and the empty catch turns that into doing
                // nothing. Only the earliest match is removed.
                CMD_List.Remove(CMD_List.First(s => s.O == o));
            }
            catch { };
        }

        public void RemoveAllWithFilterObject(object o)
        {
            CMD_List.RemoveAll(x => x.O == (o));
        }

        public void RemoveAllWithFilterShowOn(ShowOn f)
        {
            CMD_List.RemoveAll(x => x.Filter == f);
        }

        public void SetNewType(CmdSourceViewModel t, object o)
        {
            // FindIndex returns -1 when no entry holds o, and the indexer then throws. Only the
            // first match gets the new type.
            int index = CMD_List.FindIndex(s => s.O == o);
            CMD_List[index].Type = t;
        }

        public Boolean ContainsCommand(string element)
        {
            if (CMD_List.Any(CmdTable => CmdTable.CmdU == element))
                return true;
            else
                return false;
        }

        public void removeDublicates()
        {
            // GroupBy yields keys in order of first appearance, so the earliest entry for each
            // CmdU and Type pair survives in its place. Entries with the same CmdU but a different
            // Type all stay.
            CMD_List = CMD_List.GroupBy(p => new { p.CmdU, p.Type }).Select(g => g.First()).ToList();
        }
    }

}
