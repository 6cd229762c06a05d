/*
 * Collects base type entries from a DWARF text dump, each as ID, byte size and a C-style type
 * name. A depth-1 base type header sets Item_Start, and size and name lines add bits. The next
 * depth-1 line stores the entry if all three bits are present, then resets the state. Names pass
 * through convertAttributeName, which rewrites some spellings and rejects the long long forms, so
 * those entries never reach the result.
 */
using System;
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;
using System.Text.RegularExpressions;

namespace ElfMapConverter_Root.Generator.GCC
{
    class SearchAttribute
    {
        enum EnumSearchItem
        {
            Item_Init = 0,
            Item_Start = 0x01,
            Item_Size = 0x02,
            Item_Name = 0x04,
            Item_Finish = (Item_Start | Item_Size | Item_Name),
        }

        /// <summary>
        /// Returns true if any entry was stored; an entry at the end of the input with no later
        /// depth-1 line is not stored.
        /// </summary>
        public static bool SearchAttributeInformation(string[] strContents, out List<DataBaseAttribute> dataBaseResult)   // [out] dataBaseResult
        {
            bool bRet = false;

            uint ui32AttributeSize = 0;
            string strAttributeName = "";
            uint ui32AttributeID = 0;

            SearchAttribute.EnumSearchItem eSearchItem = EnumSearchItem.Item_Init;
            dataBaseResult = new List<DataBaseAttribute>();

            for (uint ui32Loop = 0; ui32Loop < strContents.Length; ui32Loop++)
            {
                // Search attribute type information.
                if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_BASE_TYPE_FINISH).Success)
                {
                    // Search information was succeed, enque to data base.
                    if (eSearchItem == EnumSearchItem.Item_Finish)
                    {
                        bRet = true;

                        // Enque
                        DataBaseAttribute data = new DataBaseAttribute();
                        data.gUi32AttributeID = ui32AttributeID;
                        data.gUi32AttributeSize = ui32AttributeSize;
                        data.gStrAttributeName = strAttributeName;
                        dataBaseResult.Add(data);
                    }

                    // Initialize search state.
                    eSearchItem = EnumSearchItem.Item_Init;

                    // Search start header.
                    if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_BASE_TYPE_START).Success)
                    {
                        // The ID is the hex text between "<1><" and the next '>', found by
                        // stepping 4 characters past the "<1>" position.
                        int iIndex = strContents[ui32Loop].IndexOf(SearchConfigGCC.D_KEYWORD_BASE_TYPE_FINISH);
                        int iStopIndex = strContents[ui32Loop].IndexOf(SearchConfigGCC.D_KEYWORD_STOP_ANGLE_BRACKETS, iIndex + SearchConfigGCC.D_KEYWORD_BASE_TYPE_FINISH.Length);

                        // Found.
                        if ((iIndex != -1) && (iStopIndex != -1))
                        {
                            // Add offset.
                            iIndex += SearchConfigGCC.D_KEYWORD_START_ID.Length;

                            // Convert from hex string to uint.
                            ui32AttributeID = Convert.ToUInt32(strContents[ui32Loop].Substring(iIndex, iStopIndex - iIndex), SearchConfigGCC.HEX_NUMBER);
                            eSearchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_BASE_TYPE_SIZE).Success)
                {
                    // Size is the text after the last colon, read as decimal as readelf prints it,
                    // e.g. "DW_AT_byte_size : 16" gives 16.
                    int iIndex = strContents[ui32Loop].LastIndexOf(SearchConfigGCC.D_KEYWORD_COLON);

                    // Found.
                    if (iIndex != -1)
                    {
                        // Add offset.
                        iIndex += SearchConfigGCC.D_KEYWORD_COLON.Length;

                        string strTemp = strContents[ui32Loop].Substring(iIndex).Trim();

                        // Convert from dec string to uint.
                        ui32AttributeSize = Convert.ToUInt32(strTemp, SearchConfigGCC.DEC_NUMBER);

                        // Byte size lines from other entries also set this bit, but their state
                        // lacks Item_Start and so never equals Item_Finish.
                        eSearchItem |= EnumSearchItem.Item_Size;
                    }
                }
                else if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_BASE_TYPE_NAME).Success)
                {
                    // Taking the text after the last colon skips any earlier colon, e.g.
                    // "DW_AT_name : (indirect string, offset: 0x5): short int" yields "short int".
                    // With no colon, -1 plus 1 gives 0 and the whole trimmed line is used.
                    int iIndex = strContents[ui32Loop].LastIndexOf(SearchConfigGCC.D_KEYWORD_COLON);

                    string strTemp = strContents[ui32Loop].Substring(iIndex + SearchConfigGCC.D_KEYWORD_COLON.Length).Trim();

                    // On rejection strAttributeName becomes empty and the name bit stays clear, so
                    // the entry cannot complete.
                    if (convertAttributeName(strTemp, out strAttributeName) == true)
                    {
                        eSearchItem |= EnumSearchItem.Item_Name;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Maps a type name to the spelling kept in the result and returns false for names that are
        /// to be dropped; any name not listed passes through unchanged with true.
        /// </summary>
        private static bool convertAttributeName(string strAttributeName, out string strConvertedAttributeName)
        {
            strConvertedAttributeName = "";
            bool bRet;

            switch (strAttributeName)
            {
                // Four spellings are shortened, e.g. "short unsigned int" becomes "unsigned
                // short".
                case "short int":
                    strConvertedAttributeName = "short";
                    bRet = true;
                    break;
                case "short unsigned int":
                    strConvertedAttributeName = "unsigned short";
                    bRet = true;
                    break;
                case "long int":
                    strConvertedAttributeName = "long";
                    bRet = true;
                    break;
                case "long unsigned int":
                    strConvertedAttributeName = "unsigned long";
                    bRet = true;
                    break;
                // All four long long spellings return false with an empty name, keeping these base
                // types out of the result.
                case "long long int":
                    bRet = false;
                    break;
                case "long long unsigned int":
                    bRet = false;
                    break;
                case "long long":
                    bRet = false;
                    break;
                case "unsigned long long":
                    bRet = false;
                    break;

                default:
                    strConvertedAttributeName = strAttributeName;
                    bRet = true;
                    break;
            }

            return bRet;
        }
    }
}
