/*
 * Collects const type entries from a DWARF text dump, each pairing the entry ID with the ID of the
 * type it qualifies. A depth-1 const_type header sets Item_Start and a DW_AT_type line adds
 * Item_Type. The next depth-1 line of any kind stores the pair if both bits are set, then resets
 * the state.
 */
using System;
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;
using System.Text.RegularExpressions;

namespace ElfMapConverter_Root.Generator.GCC
{
    class SearchConstType
    {
        enum EnumSearchItem
        {
            Item_Init = 0,
            Item_Start = 0x01,
            Item_Type = 0x04,
            /// <summary>
            /// The bit values need only be distinct; the state must equal 0x05 exactly for a store.
            /// </summary>
            Item_Finish = (Item_Start | Item_Type),
        }

        /// <summary>
        /// Returns true if any pair was stored; an entry with no depth-1 line after it is left out.
        /// </summary>
        public static bool SearchConstTypeInformation(string[] strContents, out List<DataBaseConstType> dataBaseResult)   // [out] dataBaseResult
        {
            bool bRet = false;

            uint ui32ConstTypeAddress = 0;
            uint ui32Type = 0;

            SearchConstType.EnumSearchItem eSearchItem = EnumSearchItem.Item_Init;
            dataBaseResult = new List<DataBaseConstType>();

            for (uint ui32Loop = 0; ui32Loop < strContents.Length; ui32Loop++)
            {
                // Search const type information.
                if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_CONST_TYPE_FINISH).Success)
                {
                    // Search information was succeed, enque to data base.
                    if (eSearchItem == EnumSearchItem.Item_Finish)
                    {
                        bRet = true;

                        // Enque
                        DataBaseConstType data = new DataBaseConstType();
                        data.gUi32ID = ui32ConstTypeAddress;
                        data.gUi32AttributeID = ui32Type;
                        dataBaseResult.Add(data);
                    }

                    // Initialize search state.
                    eSearchItem = EnumSearchItem.Item_Init;

                    // Search start header.
                    if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_CONST_TYPE_START).Success)
                    {
                        int iIndex = strContents[ui32Loop].IndexOf(SearchConfigGCC.D_KEYWORD_CONST_TYPE_FINISH);
                        int iStopIndex = strContents[ui32Loop].IndexOf(SearchConfigGCC.D_KEYWORD_STOP_ANGLE_BRACKETS, iIndex + SearchConfigGCC.D_KEYWORD_CONST_TYPE_FINISH.Length);

                        // Found.
                        if ((iIndex != -1) && (iStopIndex != -1))
                        {
                            iIndex += SearchConfigGCC.D_KEYWORD_START_ID.Length;

                            // Convert from hex string to uint.
                            ui32ConstTypeAddress = Convert.ToUInt32(strContents[ui32Loop].Substring(iIndex, iStopIndex - iIndex), SearchConfigGCC.HEX_NUMBER);

                            eSearchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_CONST_TYPE_TYPE).Success)
                {
                    // The type ID is the hex text between the last '<' and last '>', e.g. "<0x3a>"
                    // gives 58. Each type line overwrites the previous value, so the last one
                    // before the next depth-1 line is stored.
                    int iIndex = strContents[ui32Loop].LastIndexOf(SearchConfigGCC.D_KEYWORD_START_ANGLE_BRACKETS);
                    int iStopIndex = strContents[ui32Loop].LastIndexOf(SearchConfigGCC.D_KEYWORD_STOP_ANGLE_BRACKETS);

                    if ((iIndex != -1) && (iStopIndex != -1))
                    {
                        iIndex += SearchConfigGCC.D_KEYWORD_START_ANGLE_BRACKETS.Length;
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
