/*
 * Scans a textual DWARF dump for depth-1 DW_TAG_typedef entries and records each entry's own ID
 * with the ID its DW_AT_type line refers to. A two-bit state tracks whether a typedef header and a
 * type reference have been seen. The pair is written out only when the next depth-1 line arrives,
 * and the method returns true once any pair was written.
 */
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;
using System;
using System.Text.RegularExpressions;

namespace ElfMapConverter_Root.Generator.GCC
{
    class SearchTypedef
    {
        /// <summary>
        /// Item_Finish is 1 | 4 = 5, and the emit test compares for equality, so only a typedef
        /// header together with a type line qualifies.
        /// </summary>
        private enum EnumSearchItem
        {
            Item_Init = 0,
            Item_Start = 1 << 0,
            Item_Type = 1 << 2,
            Item_Finish = Item_Start | Item_Type,
        }

        public static bool SearchTypedefInformation(string[] strContents, out List<DataBaseTypedef> dataBaseResult)
        {
            bool boolResult = false;
            int iStringStartCount, iStringEndCount;
            uint ui32AttributeID = 0, ui32TypeDefAttributeValue = 0;
            EnumSearchItem enumSearchItem = EnumSearchItem.Item_Init;
            DataBaseTypedef tmpDataBaseTypedef;

            dataBaseResult = new List<DataBaseTypedef>();

            for (uint i = 0; i < strContents.Length; i++)
            {
                if (Regex.Match(strContents[i], "<1>").Success)
                {
                    // A typedef with no DW_AT_type line stays at Item_Start and is skipped. A
                    // DW_AT_type in a non-typedef entry sets only Item_Type, which is not 5
                    // either.
                    if (enumSearchItem == EnumSearchItem.Item_Finish)
                    {
                        boolResult = true;
                        tmpDataBaseTypedef = new DataBaseTypedef();
                        tmpDataBaseTypedef.gUi32ID = ui32AttributeID;
                        tmpDataBaseTypedef.gUi32AttributeID = ui32TypeDefAttributeValue;
                        dataBaseResult.Add(tmpDataBaseTypedef);
                    }
                    enumSearchItem = EnumSearchItem.Item_Init;

                    if (Regex.Match(strContents[i], "<1>.+DW_TAG_typedef").Success)
                    {
                        iStringStartCount = strContents[i].IndexOf("<1>");
                        iStringEndCount = strContents[i].IndexOf(">", iStringStartCount + "<1>".Length);
                        if (iStringStartCount != -1 && iStringEndCount != -1)
                        {
                            iStringStartCount += "<1><".Length;

                            // ' <1><40>: ...' yields '40', converted with base
                            // SearchConfigGCC.HEX_NUMBER. The state is assigned Item_Start
                            // outright rather than ORed in.
                            ui32AttributeID = Convert.ToUInt32(strContents[i].Substring(iStringStartCount, iStringEndCount - iStringStartCount), SearchConfigGCC.HEX_NUMBER);
                            enumSearchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if (Regex.Match(strContents[i], "DW_AT_type").Success)
                {
                    // The text between the last '<' and the last '>' is the referenced ID; a later
                    // DW_AT_type line in the same entry overwrites it.
                    iStringStartCount = strContents[i].LastIndexOf("<");
                    iStringEndCount = strContents[i].LastIndexOf(">");
                    if (iStringStartCount != -1 && iStringEndCount != -1)
                    {
                        iStringStartCount += "<".Length;
                        int iStringLength = iStringEndCount - iStringStartCount;

                        ui32TypeDefAttributeValue = Convert.ToUInt32(strContents[i].Substring(iStringStartCount, iStringLength), SearchConfigGCC.HEX_NUMBER);
                        enumSearchItem |= EnumSearchItem.Item_Type;
                    }
                }
            }

            return boolResult;
        }
    }
}
