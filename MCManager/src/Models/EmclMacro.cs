/*
 * Models a macro as an ordered list of instructions. Each instruction holds an index, a subindex
 * and a value, all kept as strings, plus an optional comment. EmclMacro owns the list and
 * MacroInstruction is its element type.
 */
using System;
using System.Collections.Generic;

namespace MCManager.Models
{
    public class EmclMacro
    {
        private List<MacroInstruction> _instructions;

        public EmclMacro()
        {
            _instructions = new List<MacroInstruction>();
        }

        public List<MacroInstruction> Instructions
        {
            get { return _instructions; }
            // Only code in the same assembly can swap in a new list, but any caller can still add
            // or remove entries through the getter.
            internal set { _instructions = value; }
        }

    }

    public class MacroInstruction
    {
        private string _index;
        private string _subindex;
        private string _value;
        private string _comment;

        public MacroInstruction(string index, string sub_index, string value)
        {
            _index = index;
            _subindex = sub_index;
            _value = value;
            // The three-argument form leaves Comment null.
            _comment = null;
        }

        public MacroInstruction(string index, string sub_index, string value, string comment)
        {
            _index = index;
            _subindex = sub_index;
            _value = value;
            _comment = comment;
        }

        public string Index   { get { return _index; }   set { _index = value;   } }
        public string Subindex { get { return _subindex; } set { _subindex = value; } }
        public string Value   { get { return _value; }   set { _value = value;   } }
        public string Comment { get { return _comment; } set { _comment = value; } }
    }
}
