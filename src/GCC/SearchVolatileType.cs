/*
 * Collects depth-1 DW_TAG_volatile_type entries from a textual DWARF dump as pairs of the entry's
 * own ID and the ID named by its DW_AT_type line. Each pair waits in locals and is written out
 * only when the next depth-1 line shows the entry had both a header and a type reference. The
 * method returns true if any pair was written.
 */
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;
using System;
using System.Text.RegularExpressions;

namespace ElfMapConverter_Root.Generator.GCC
{
    class SearchVolatileType
    {
        /// <summary>
        /// There are only two bits; Item_Finish equals 1 | 4 = 5 and is tested for equality.
        /// </summary>
        private enum EnumSearchItem
        {
            Item_Init = 0,
            Item_Start = 1 << 0,
            Item_Type = 1 << 2,
            Item_Finish = Item_Start | Item_Type,
        }

        public static bool SearchVolatileTypeInformation(string[] strContents, out List<DataBaseVolatileType> dataBaseResult)
        {
            bool boolResult = false;
            int iStringStartCount, iStringEndCount;
            uint ui32AttributeID = 0, ui32TypeAttributeValue = 0;
            EnumSearchItem enumSearchItem = EnumSearchItem.Item_Init;
            DataBaseVolatileType tmpDataBaseVolatileType;

            dataBaseResult = new List<DataBaseVolatileType>();

            for (uint i = 0; i < strContents.Length; i++)
            {
                if (Regex.Match(strContents[i], "<1>").Success)
                {
                    // Every depth-1 line closes the previous entry. A volatile header without
                    // DW_AT_type, or a DW_AT_type outside such an entry, never reaches 5, so
                    // nothing is added.
                    if (enumSearchItem == EnumSearchItem.Item_Finish)
                    {
                        boolResult = true;
                        tmpDataBaseVolatileType = new DataBaseVolatileType();
                        tmpDataBaseVolatileType.gUi32ID = ui32AttributeID;
                        tmpDataBaseVolatileType.gUi32AttributeID = ui32TypeAttributeValue;
                        dataBaseResult.Add(tmpDataBaseVolatileType);
                    }
                    enumSearchItem = EnumSearchItem.Item_Init;

                    if (Regex.Match(strContents[i], "<1>.+DW_TAG_volatile_type").Success)
                    {
                        iStringStartCount = strContents[i].IndexOf("<1>");
                        iStringEndCount = strContents[i].IndexOf(">", iStringStartCount + "<1>".Length);
                        if (iStringStartCount != -1 && iStringEndCount != -1)
                        {
                            iStringStartCount += "<1><".Length;

                            // For ' <1><40>: ...' the characters between '<1><' and the following
                            // '>' are '40', converted with base SearchConfigGCC.HEX_NUMBER. The
                            // state is assigned Item_Start rather than ORed in.
                            ui32AttributeID = Convert.ToUInt32(strContents[i].Substring(iStringStartCount, iStringEndCount - iStringStartCount), SearchConfigGCC.HEX_NUMBER);
                            enumSearchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if (Regex.Match(strContents[i], "DW_AT_type").Success)
                {
                    // Only the last '<'…'>' pair on the line is used, and with several DW_AT_type
                    // lines in one entry the last one wins.
                    iStringStartCount = strContents[i].LastIndexOf("<");
                    iStringEndCount = strContents[i].LastIndexOf(">");
                    if (iStringStartCount != -1 && iStringEndCount != -1)
                    {
                        iStringStartCount += "<".Length;
                        int iStringLength = iStringEndCount - iStringStartCount;

                        ui32TypeAttributeValue = Convert.ToUInt32(strContents[i].Substring(iStringStartCount, iStringLength), SearchConfigGCC.HEX_NUMBER);
                        enumSearchItem |= EnumSearchItem.Item_Type;
                    }
                }
            }

            return boolResult;
        }
    }
}
