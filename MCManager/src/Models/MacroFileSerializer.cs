/*
 * Converts macros between in-memory EmclMacro lists and a line-based text format. The loader turns
 * each line starting with "0x00" into a MacroInstruction and splits its packed command word into
 * index and subindex. The two MLM writers pack index and subindex back into that word beneath a
 * fixed header line. On loading, a new macro begins only when an instruction with index 0x2C05 and
 * subindex 0x01 appears, while the writers end each macro with a "//" line. SaveTxt writes a
 * separate tab-separated dump with no header, and every method wraps failures in a new Exception
 * carrying its own message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;

namespace MCManager.Models
{
    /// <summary>
    /// Macro File serializer. Reads and writes macros from/into MLM files
    /// </summary>
    public class MacroFileSerializer
    {

        /// <summary>
        /// Holds no state, so one instance can serve any number of load and save calls.
        /// </summary>
        public MacroFileSerializer() 
        {        
        }

        /// <summary>
        /// Reads the macros from an MLM file
        /// </summary>
        /// <param name="sPath"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public List<EmclMacro> LoadMacrosFromMlmFile(string sPath, string sFileName)
        {
            // A macro is appended here only once it is complete: at each 0x2C05/0x01 boundary, and
            // once more after the last line.
            List<EmclMacro> result = new List<EmclMacro>();

            try
            {
                int iMacroIndex = 1;                // Macro index for setting "set subind" parameter index in each macro
                EmclMacro newMacro = null;          // Automatically initialized on first read line

                // macro EEPROM instruction: Index, Subindex, Value, Comment
                String sMacroIndex = "";            // IndexInMotorControllerMap
                String sMacroSubindex = "";         // SubIndexInMotorControllerMap
                String sMacroValue = "";            // Value accepted by the controller
                String sMacroComment = "";          // Optional: Commentary

                // Path and file name are joined by plain concatenation, so sPath must already end
                // with a directory separator; the whole file is read into memory before parsing.
                string[] content = File.ReadAllLines(sPath + sFileName);
                foreach (string sLine in content)
                {
                    // Only lines starting with "0x00" carry instructions; the header line and the
                    // "//" terminators fall to the else branch.
                    if (sLine.StartsWith("0x00"))
                    {
                        // Pre-reset instructions
                        sMacroIndex = "";
                        sMacroSubindex = "";
                        sMacroValue = "";
                        sMacroComment = "";

                        // Get executable part of the command
                        string[] commentSplit = sLine.Split((char)'/');
                        if (commentSplit.Length >= 1)
                        {
                            // Decompose MACROCODE into subindex and index 
                            string[] spaceSplit = commentSplit[0].Split((char)' ');

                            // The tokens are "0x00", "W", the command word and the value; a line
                            // with fewer tokens leaves index and value empty and can contribute
                            // only a comment.
                            if (spaceSplit.Length >= 4)
                            {
                                // store decomposed strings
                                sMacroIndex = spaceSplit[2];
                                if (!sMacroIndex.StartsWith("0x") || sMacroIndex.Length != 8)
                                    break;

                                // The eight-character word is "0x", then two subindex digits, then
                                // four index digits: "0x051234" gives index "0x1234" and subindex
                                // "0x05".
                                char[] sSplitIndex = sMacroIndex.ToCharArray();
                                sMacroIndex = "0x" + sSplitIndex[4] + sSplitIndex[5] + sSplitIndex[6] + sSplitIndex[7];
                                sMacroSubindex = "0x" + sSplitIndex[2] + sSplitIndex[3];

                                // store value
                                sMacroValue = spaceSplit[3];
                            }

                            // Append comments
                            if (commentSplit.Length > 2)
                            {
                                sMacroComment = commentSplit[2].Trim();
                            }

                            // End of macro ?
                            if (newMacro == null)
                            {
                                // The first instruction line only creates the macro, so a file
                                // that opens with the 0x2C05/0x01 instruction does not produce an
                                // empty leading macro.
                                newMacro = new EmclMacro();
                            }
                            else if (newMacro != null && sMacroIndex == "0x2C05" && sMacroSubindex == "0x01")
                            {
                                // reaching index 2 --> Conclude actual macro and start new one
                                result.Add(newMacro);
                                iMacroIndex++;
                                // The boundary instruction itself falls through to the code below
                                // and becomes the first instruction of the new macro.
                                newMacro = new EmclMacro();
                            }

                            // Append instruction to macro
                            if (sMacroComment != "")
                            {
                                // A line with a comment but no parsable command word is still
                                // kept, as an instruction whose index is empty.
                                newMacro.Instructions.Add(new MacroInstruction(sMacroIndex, sMacroSubindex, sMacroValue, sMacroComment));
                            }
                            else if(sMacroIndex != "")
                            {
                                newMacro.Instructions.Add(new MacroInstruction(sMacroIndex, sMacroSubindex, sMacroValue));
                            }
                        }
                    }
                    else
                    {
                        sMacroIndex = "";
                        sMacroSubindex = "";
                        sMacroValue = "";
                        sMacroComment = "";
                    }
                }

                // Conclude last macro (the "//" line closing it has already cleared the index)
                if (newMacro != null && newMacro.Instructions.Count > 0)
                {
                    // An empty or header-only file never creates a macro, so the method returns an
                    // empty list.
                    result.Add(newMacro);
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Error reading macro file: " + sPath + sFileName);
            }


            
            return result;
        }

        /// <summary>
        /// Saves only one macro into a mlm file
        /// </summary>
        /// <param name="sPath"></param>
        /// <param name="sFileName"></param>
        /// <param name="macro"></param>
        public void SaveSingleMacroToMlmFile(string sPath, string sFileName, EmclMacro macro)
        {
            try
            {
                sFileName = sPath + sFileName;
                // A StreamWriter built from a path alone creates the file or overwrites an
                // existing one.
                using (StreamWriter outputFile = new StreamWriter(sFileName))
                {
                    // The loader skips this header because it does not start with "0x00".
                    outputFile.WriteLine("[Composer;1.2.4.0R]");

                    String sLine = "";
                    // bFirst only records whether any instruction was written, which decides
                    // whether the closing "//" line follows.
                    Boolean bFirst = true;
                    foreach (MacroInstruction instr in macro.Instructions)
                    {
                        if (bFirst)
                        {
                            bFirst = false;
                        }

                        // Command: '0x00 W' + Index + Subindex + Value
                        sLine = "";

                        // Generate instruction word 
                        if (instr.Index != "")
                        {
                            UInt32 uiIndex = DataConverter.getNumericValueU32(instr.Index);
                            Byte ucSubI = DataConverter.getNumericValueU8(instr.Subindex);
                            // Packs the word in the layout the loader expects: index "0x1234" with
                            // subindex "0x05" becomes "0x051234", giving the line "0x00 W 0x051234
                            // " followed by the value.
                            String sCommandWord = "0x" + ucSubI.ToString("X2") + uiIndex.ToString("X4");
                            sLine = "0x00 W " + sCommandWord + " " + instr.Value;
                        }

                        // Attach comment (optional)
                        if (instr.Comment != null)
                        {
                            // An instruction with an empty index is written as a line holding only
                            // " // " and its comment.
                            sLine = sLine + " // " + instr.Comment;
                        }

                        // Write text line
                        outputFile.WriteLine(sLine);
                    }

                    if (!bFirst)
                    {
                        // A macro with no instructions writes nothing, not even the terminator, so
                        // the file holds only the header.
                        outputFile.WriteLine("//");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in SaveMacrosToMlmFile: " + ex.Message);
            }
        }

        /// <summary>
        /// Saves the macros in a MLM file
        /// </summary>
        /// <param name="sPath"></param>
        /// <param name="sFileName"></param>
        public void SaveMacrosToMlmFile(string sPath, string sFileName, ObservableCollection<EmclMacro> macros)
        {
            try
            {
                sFileName = sPath + sFileName;
                using (StreamWriter outputFile = new StreamWriter(sFileName))
                {
                    outputFile.WriteLine("[Composer;1.2.4.0R]");

                    // Macros are written in collection order, each followed by its own "//" line;
                    // on reload they are split again only at the 0x2C05/0x01 instruction, not at
                    // these terminators.
                    foreach (EmclMacro template in macros)
                    {
                        String sLine = "";
                        Boolean bFirst = true;
                        foreach (MacroInstruction instr in template.Instructions)
                        {
                            if (bFirst)
                            {
                                bFirst = false;
                            }

                            // Command: '0x00 W' + Index + Subindex + Value
                            sLine = "";

                            // Generate instruction word 
                            if (instr.Index != "")
                            {
                                UInt32 uiIndex = DataConverter.getNumericValueU32(instr.Index);
                                Byte ucSubI = DataConverter.getNumericValueU8(instr.Subindex);
                                String sCommandWord = "0x" + ucSubI.ToString("X2") + uiIndex.ToString("X4");
                                sLine = "0x00 W " + sCommandWord + " " + instr.Value;
                            }

                            // Attach comment (optional)
                            if (instr.Comment != null)
                            {
                                sLine = sLine + " // " + instr.Comment;
                            }

                            // Write text line
                            outputFile.WriteLine(sLine);
                        }

                        if (!bFirst)
                        {
                            outputFile.WriteLine("//");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in SaveMacrosToMlmFile: " + ex.Message);
            }
        }

        /// <summary>
        /// Saves the macros into a txt file
        /// </summary>
        /// <param name="macro"></param>
        /// <param name="sFilename"></param>
        public void SaveTxt(EmclMacro macro, string sFilename)
        {
            try
            {
                // Unlike the MLM writers, sFilename here is the full path and is not joined with a
                // directory.
                using (StreamWriter outputFile = new StreamWriter(sFilename))
                {
                    foreach (MacroInstruction instr in macro.Instructions)
                    {
                        // Writes one tab-separated line per instruction, with index, subindex and
                        // value as stored rather than packed into a command word.
                        outputFile.WriteLine(instr.Index + "\t" + instr.Subindex + "\t" + instr.Value + "\t" + instr.Comment);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Error in MotionControllerFileSerializer->saveTXT: " + ex.Message);
            }
        }
    }
}
