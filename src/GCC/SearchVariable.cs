/*
 * Scans a textual DWARF dump and records each depth-1 DW_TAG_variable that has a name, a type
 * reference, DW_AT_external equal to 1 and a DW_OP_addr location. Attribute lines are read only
 * while such an entry is open, and a bit-flag state collects them until the next depth-1 line
 * decides whether to emit. For an entry marked DW_AT_declaration, a forward search finds the entry
 * whose DW_AT_specification points back to it and takes its address. Returns true once any
 * variable was recorded.
 */
using System;
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;
using System.Text.RegularExpressions;
using System.Globalization;

namespace ElfMapConverter_Root.Generator.GCC
{
    class SearchVariable
    {
        /// <summary>
        /// Item_Finish is 1 | 2 | 4 | 8 | 16 = 31, and the emit test is an equality, so all five
        /// facts must be present.
        /// </summary>
        private enum EnumSearchItem
        {
            Item_Init = 0,
            Item_Start = 1 << 0,
            Item_Name = 1 << 1,
            Item_Type = 1 << 2,
            Item_External = 1 << 3,
            Item_Location = 1 << 4,
            Item_Finish = Item_Start | Item_Name | Item_Type | Item_External | Item_Location,
        }

        public static bool SearchVariableInformation(string[] strContents, out List<DataBaseVariable> dataBaseResult)
        {
            bool boolResult = false;
            // boolExternal only marks that a depth-1 variable entry is open. boolDeclaration turns
            // true during a forward search once a matching specification is found.
            bool boolExternal = false, boolDeclaration = false;
            string strName = "";
            uint ui32Address = 0, ui32AttributeValue = 0, ui32VariableID = 0;
            EnumSearchItem enumSearchItem = EnumSearchItem.Item_Init;
            int iStringStartCount, iStringEndCount, iLength;
            DataBaseVariable tmpDataBaseVariable;

            dataBaseResult = new List<DataBaseVariable>();

            for (uint i = 0; i < strContents.Length; i++)
            {
                // The pattern's leading '.' matches any character, so any line with a character
                // before 'debug_abbrev' ends the whole scan.
                if (Regex.Match(strContents[i], ".debug_abbrev").Success)
                {
                    break;
                }
                if (Regex.Match(strContents[i], "<1>").Success)
                {
                    // Emits the closed entry only when all five bits are set, then resets its ID
                    // to 0.
                    if (enumSearchItem == EnumSearchItem.Item_Finish)
                    {
                        boolResult = true;
                        boolDeclaration = false;
                        ui32VariableID = 0;
                        tmpDataBaseVariable = new DataBaseVariable();
                        tmpDataBaseVariable.gStrVariableName = strName;
                        tmpDataBaseVariable.gUi32AttributeSearchID = ui32AttributeValue;
                        tmpDataBaseVariable.gBoolExternal = true;
                        tmpDataBaseVariable.gUi32Address = ui32Address;
                        dataBaseResult.Add(tmpDataBaseVariable);
                    }

                    // Every depth-1 line closes the open entry, so attribute lines of other
                    // entries and their children are ignored until the next variable header.
                    boolExternal = false;
                    enumSearchItem = EnumSearchItem.Item_Init;


                    if (Regex.Match(strContents[i], "<1>.+DW_TAG_variable").Success)
                    {
                        enumSearchItem |= EnumSearchItem.Item_Start;
                        boolExternal = true;
                        // The ID lies between the last '<1><' and the last '>:'. ' <1><40>: Abbrev
                        // Number: 7 (DW_TAG_variable)' gives start 5 and end 7, so '40', which is
                        // converted with base SearchConfigGCC.HEX_NUMBER.
                        iStringStartCount = strContents[i].LastIndexOf("<1><");
                        iStringEndCount = strContents[i].LastIndexOf(">:");
                        if ((iStringStartCount != -1) && (iStringEndCount != -1))
                        {
                            iStringStartCount += ("<1><").Length;
                            iLength = iStringEndCount - iStringStartCount;

                            ui32VariableID = Convert.ToUInt32(strContents[i].Substring(iStringStartCount, iLength), SearchConfigGCC.HEX_NUMBER);
                        }
                    }
                }
                if (boolExternal)
                {
                    if (Regex.Match(strContents[i], "DW_AT_name").Success)
                    {
                        // Text after the last ':' is the name, so an indirect form ending in '):
                        // count' yields 'count'.
                        iStringStartCount = strContents[i].LastIndexOf(":");
                        if (iStringStartCount != -1)
                        {
                            iStringStartCount += ":".Length;

                            strName = strContents[i].Substring(iStringStartCount).Trim();
                            enumSearchItem |= EnumSearchItem.Item_Name;
                        }
                    }
                    else if (Regex.Match(strContents[i], "DW_AT_type").Success)
                    {
                        iStringStartCount = strContents[i].LastIndexOf("<");
                        iStringEndCount = strContents[i].LastIndexOf(">");
                        if (iStringStartCount != -1 && iStringEndCount != -1)
                        {
                            iStringStartCount += "<".Length;
                            iLength = iStringEndCount - iStringStartCount;

                            ui32AttributeValue = Convert.ToUInt32(strContents[i].Substring(iStringStartCount, iLength), SearchConfigGCC.HEX_NUMBER);
                            enumSearchItem |= EnumSearchItem.Item_Type;
                        }
                    }
                    else if (Regex.Match(strContents[i], "DW_AT_external").Success)
                    {
                        // The value after the last ':' is parsed as decimal, and only 1 sets
                        // Item_External. A variable showing 0, or with no such line, is never
                        // emitted.
                        iStringStartCount = strContents[i].LastIndexOf(":");
                        if (iStringStartCount != -1)
                        {
                            iStringStartCount += ":".Length;

                            if (UInt32.Parse(strContents[i].Substring(iStringStartCount).Trim()) == 1)
                            {
                                enumSearchItem |= EnumSearchItem.Item_External;
                            }
                        }
                    }
                    else if (Regex.Match(strContents[i], "DW_AT_location").Success)
                    {
                        // The address is the text between 'DW_OP_addr:' and the last ')', cut at
                        // the last ';' if one follows. '(DW_OP_addr: 1000)' and '(DW_OP_addr:
                        // 1000; x)' both give hex 1000, which is 4096. A location without
                        // DW_OP_addr leaves Item_Location unset.
                        iStringStartCount = strContents[i].LastIndexOf("DW_OP_addr:");
                        iStringEndCount = strContents[i].LastIndexOf(")");

                        if (iStringStartCount != -1 && iStringEndCount != -1)
                        {
                            iStringStartCount += "DW_OP_addr:".Length;
                            iLength = iStringEndCount - iStringStartCount;


                            if (strContents[i].Substring(iStringStartCount, iLength).IndexOf(";") != -1)
                            {
                                iStringEndCount = strContents[i].LastIndexOf(";");
                                iLength = iStringEndCount - iStringStartCount;
                            }

                            ui32Address = UInt32.Parse(strContents[i].Substring(iStringStartCount, iLength).Trim(), NumberStyles.HexNumber);
                            enumSearchItem |= EnumSearchItem.Item_Location;
                        }
                    }
                    else if (Regex.Match(strContents[i], "DW_AT_declaration").Success)
                    {
                        // Searches forward from the declaration line through the rest of the
                        // current unit; a 'Compilation Unit' or .debug_abbrev line ends the
                        // search.
                        for (uint j = i; j < strContents.Length; j++)
                        {
                            if (Regex.Match(strContents[j], "Compilation Unit").Success || Regex.Match(strContents[j], ".debug_abbrev").Success)
                            {
                                boolDeclaration = false;
                                break;
                            }
                            else
                            {
                                if (Regex.Match(strContents[j], "DW_AT_specification").Success)
                                {
                                    iStringStartCount = strContents[j].LastIndexOf("<");
                                    iStringEndCount = strContents[j].LastIndexOf(">");

                                    if (iStringStartCount != -1 && iStringEndCount != -1)
                                    {
                                        iStringStartCount += "<".Length;
                                        iLength = iStringEndCount - iStringStartCount;

                                        uint ui32SpecificationID = Convert.ToUInt32(strContents[j].Substring(iStringStartCount, iLength), SearchConfigGCC.HEX_NUMBER);
                                        // A specification whose target equals this entry's
                                        // ui32VariableID marks the defining entry, and only that
                                        // entry's lines are examined from here on.
                                        if (ui32VariableID == ui32SpecificationID)
                                        {
                                            boolDeclaration = true;
                                        }
                                    }
                                }
                                else if (boolDeclaration)
                                {
                                    // The definition ends at the next top-level entry, so a later
                                    // location belongs to another variable.
                                    if (Regex.Match(strContents[j], "<1>").Success) break;

                                    if (Regex.Match(strContents[j], "DW_AT_location").Success)
                                    {
                                        iStringStartCount = strContents[j].LastIndexOf("DW_OP_addr:");
                                        iStringEndCount = strContents[j].LastIndexOf(")");

                                        if (iStringStartCount == -1 || iStringEndCount == -1) break;

                                        iStringStartCount += "DW_OP_addr:".Length;
                                        iLength = iStringEndCount - iStringStartCount;

                                        if (strContents[j].Substring(iStringStartCount, iLength).IndexOf(";") != -1)
                                        {
                                            iStringEndCount = strContents[j].LastIndexOf(";");
                                            iLength = iStringEndCount - iStringStartCount;
                                        }

                                        // The address is cut out as in the main DW_AT_location
                                        // branch, but it is credited to the declaring entry. That
                                        // entry is emitted at the outer loop's next depth-1 line,
                                        // with its own name, type and external flag.
                                        ui32Address = UInt32.Parse(strContents[j].Substring(iStringStartCount, iLength).Trim(), NumberStyles.HexNumber);
                                        enumSearchItem |= EnumSearchItem.Item_Location;

                                        break;
                                    }
                                }
                            }
                        }
                        // Reset for the next declaration. The outer loop resumes after the
                        // declaration line and later reads the defining entry as an entry of its
                        // own.
                        boolDeclaration = false;
                    }
                }
            }
            return boolResult;
        }
    }
}
