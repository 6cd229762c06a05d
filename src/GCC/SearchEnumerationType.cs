/*
 * Collects enumeration type entries from a DWARF text dump as an ID and a byte size; enumerator
 * values are not read. The depth-1 header sets Item_Start and a DW_AT_byte_size line adds
 * Item_Size. The next depth-1 line stores the entry if both are present, then resets the state.
 */
using System;
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;
using System.Text.RegularExpressions;

namespace ElfMapConverter_Root.Generator.GCC
{
    class SearchEnumerationType
    {
        enum EnumSearchItem
        {
            Item_Init = 0,
            Item_Start = 0x01,
            Item_Size = 0x02,
            Item_Finish = (Item_Start | Item_Size),
        }

        /// <summary>
        /// Returns true if any entry was stored; an entry at the end with no later depth-1 line is
        /// not added.
        /// </summary>
        public static bool SearchEnumerationTypeInformation(string[] strContents, out List<DataBaseEnumerationType> dataBaseResult)   // [out] dataBaseResult
        {
            bool bRet = false;

            uint ui32EnumerationTypeID = 0;
            uint ui32EnumerationTypeSize = 0;

            SearchEnumerationType.EnumSearchItem eSearchItem = EnumSearchItem.Item_Init;
            dataBaseResult = new List<DataBaseEnumerationType>();

            for (uint ui32Loop = 0; ui32Loop < strContents.Length; ui32Loop++)
            {
                // Search enumeration type information.
                if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_ENUMERATION_TYPE_FINISH).Success)
                {
                    // Search information was succeed, enque to data base.
                    if (eSearchItem == EnumSearchItem.Item_Finish)
                    {
                        bRet = true;

                        // Enque
                        DataBaseEnumerationType data = new DataBaseEnumerationType();
                        data.gUi32ID = ui32EnumerationTypeID;
                        data.gUi32Size = ui32EnumerationTypeSize;
                        dataBaseResult.Add(data);
                    }

                    // Initialize search state.
                    eSearchItem = EnumSearchItem.Item_Init;

                    // Search start header.
                    if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_ENUMERATION_TYPE_START).Success)
                    {
                        int iIndex = strContents[ui32Loop].IndexOf(SearchConfigGCC.D_KEYWORD_ENUMERATION_TYPE_FINISH);
                        int iStopIndex = strContents[ui32Loop].IndexOf(SearchConfigGCC.D_KEYWORD_STOP_ANGLE_BRACKETS, iIndex + SearchConfigGCC.D_KEYWORD_ENUMERATION_TYPE_FINISH.Length);

                        // The ID lies between "<1><" and the next '>', so the start moves 4
                        // characters past the "<1>" position.
                        iIndex += SearchConfigGCC.D_KEYWORD_START_ID.Length;

                        // Found.
                        if ((iIndex != -1) && (iStopIndex != -1))
                        {
                            // Convert from hex string to uint.
                            ui32EnumerationTypeID = Convert.ToUInt32(strContents[ui32Loop].Substring(iIndex, iStopIndex - iIndex), SearchConfigGCC.HEX_NUMBER);

                            eSearchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_ENUMERATION_TYPE_BYTE_SIZE).Success)
                {
                    // The size is the text after the last colon, e.g. "DW_AT_byte_size : 4" gives
                    // 4. Convert.ToUInt32 without a base reads decimal and throws on text that is
                    // not a number.
                    int iIndex = strContents[ui32Loop].LastIndexOf(SearchConfigGCC.D_KEYWORD_COLON);
                    // Found.
                    if (iIndex != -1)
                    {
                        iIndex += SearchConfigGCC.D_KEYWORD_COLON.Length;
                        // Convert dec number.
                        string strTemp = strContents[ui32Loop].Substring(iIndex).Trim();

                        // Convert from dec string to uint.
                        ui32EnumerationTypeSize = Convert.ToUInt32(strTemp);

                        // Byte size lines of other entries, such as structures, also reach here,
                        // but without Item_Start the state never matches Item_Finish.
                        eSearchItem |= EnumSearchItem.Item_Size;
                    }
                }
            }

            return bRet;
        }
    }
}
