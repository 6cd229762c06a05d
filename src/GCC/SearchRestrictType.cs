/*
 * Collects restrict type entries from a DWARF text dump, each pairing the entry ID with the ID of
 * the type it qualifies. A depth-1 restrict_type header sets Item_Start and a DW_AT_type line adds
 * Item_Type. The next depth-1 line of any kind stores the pair if both bits are set, then resets
 * the state.
 */
using System;
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;
using System.Text.RegularExpressions;

namespace ElfMapConverter_Root.Generator.GCC
{
    class SearchRestrictType
    {
        enum EnumSearchItem
        {
            Item_Init = 0,
            Item_Start = 0x01,
            Item_Type = 0x04,
            Item_Finish = (Item_Start | Item_Type),
        }

        /// <summary>
        /// Returns true if any pair was stored; an entry with no later depth-1 line is not stored.
        /// </summary>
        public static bool SearchRestrictTypeInformation(string[] strContents, out List<DataBaseRestrictType> dataBaseResult)   // [out] dataBaseResult
        {
            bool bRet = false;

            uint ui32RestrictTypeAddress = 0;
            uint ui32Type = 0;

            SearchRestrictType.EnumSearchItem eSearchItem = EnumSearchItem.Item_Init;
            dataBaseResult = new List<DataBaseRestrictType>();

            for (uint ui32Loop = 0; ui32Loop < strContents.Length; ui32Loop++)
            {
                // Search restrict type information.
                if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_RESTRICT_TYPE_FINISH).Success)
                {
                    // Search information was succeed, enque to data base.
                    if (eSearchItem == EnumSearchItem.Item_Finish)
                    {
                        bRet = true;

                        // Enque
                        DataBaseRestrictType data = new DataBaseRestrictType();
                        data.gUi32ID = ui32RestrictTypeAddress;
                        data.gUi32AttributeID = ui32Type;
                        dataBaseResult.Add(data);
                    }

                    // Initialize search state.
                    eSearchItem = EnumSearchItem.Item_Init;

                    // Search start header.
                    if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_RESTRICT_TYPE_START).Success)
                    {
                        int iIndex = strContents[ui32Loop].IndexOf(SearchConfigGCC.D_KEYWORD_RESTRICT_TYPE_FINISH);
                        int iStopIndex = strContents[ui32Loop].IndexOf(SearchConfigGCC.D_KEYWORD_STOP_ANGLE_BRACKETS, iIndex + SearchConfigGCC.D_KEYWORD_RESTRICT_TYPE_FINISH.Length);

                        // Found.
                        if ((iIndex != -1) && (iStopIndex != -1))
                        {
                            // The ID is the hex text between "<1><" and the next '>', e.g.
                            // "<1><61>" gives 97.
                            iIndex += SearchConfigGCC.D_KEYWORD_START_ID.Length;

                            // Convert from hex string to uint.
                            ui32RestrictTypeAddress = Convert.ToUInt32(strContents[ui32Loop].Substring(iIndex, iStopIndex - iIndex), SearchConfigGCC.HEX_NUMBER);

                            eSearchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_RESTRICT_TYPE_TYPE).Success)
                {
                    int iIndex = strContents[ui32Loop].LastIndexOf(SearchConfigGCC.D_KEYWORD_START_ANGLE_BRACKETS);
                    int iStopIndex = strContents[ui32Loop].LastIndexOf(SearchConfigGCC.D_KEYWORD_STOP_ANGLE_BRACKETS);

                    // Found.
                    if ((iIndex != -1) && (iStopIndex != -1))
                    {
                        iIndex += SearchConfigGCC.D_KEYWORD_START_ANGLE_BRACKETS.Length;
                        // The type ID lies between the last '<' and last '>'; each type line
                        // overwrites the previous one, so the last before the next depth-1 line
                        // wins.
                        int iLength = iStopIndex - iIndex;

                        ui32Type = Convert.ToUInt32(strContents[ui32Loop].Substring(iIndex, iLength), SearchConfigGCC.HEX_NUMBER);

                        // Type lines in other entries also set this bit, but without Item_Start
                        // nothing is stored for them.
                        eSearchItem |= EnumSearchItem.Item_Type;
                    }
                }
            }

            return bRet;
        }
    }
}
