/*
 * Scans a text dump of DWARF debug information line by line and collects every array type entry as
 * its ID, element type ID and list of upper bounds. A depth-1 header carrying DW_TAG_array_type
 * opens a record. Attribute lines and depth-2 subrange children then set bits in a flag state. The
 * next depth-1 header of any kind stores the record if all five bits are set. All state lives in
 * locals, so each call starts fresh and the lines must come in dump order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.GCC
{
    class SearchArrayType
    {
        /// <summary>
        /// Item_Abbrev_Number is set when the depth-2 terminator follows a subrange or an upper
        /// bound, so an array is stored only after its child list is closed.
        /// </summary>
        enum EnumSearchItem
        {
            Item_Init = 0,
            Item_Start = 0x01,
            Item_Type = 0x02,
            Item_Subrange = 0x04,
            Item_Upper_Bound = 0x08,
            Item_Abbrev_Number = 0x10,
            Item_Finish = (Item_Start | Item_Type | Item_Subrange | Item_Upper_Bound | Item_Abbrev_Number),
        }

        /// <summary>
        /// Returns true once at least one array has been stored; dataBaseResult is always a new
        /// list, empty when nothing matched. A record is stored only when a later depth-1 line
        /// arrives, so an array entry with no depth-1 line after it is not added.
        /// </summary>
        public static bool SearchArrayTypeInformation(string[] strContents, out List<DataBaseArrayType> dataBaseResult)   // [out] dataBaseResult
        {
            bool bRet = false;

            uint ui32ArrayTypeAddress = 0;
            List<uint> ui32ArrayElements = null;
            uint ui32Type = 0;
            SearchArrayType.EnumSearchItem eSearchItem = EnumSearchItem.Item_Init;
            dataBaseResult = new List<DataBaseArrayType>();

            for (uint ui32Loop = 0; ui32Loop < strContents.Length; ui32Loop++)
            {
                // Depth 1.
                // Search array type information.
                if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_ARRAY_TYPE_FINISH).Success)
                {
                    // Search information was succeed, enque to data base.
                    if (eSearchItem == EnumSearchItem.Item_Finish)
                    {
                        // The same depth-1 line closes the previous entry and may open the next,
                        // so the store must come before the reset and the reset before the header
                        // test. A header for any other tag leaves Item_Start unset, so its lines
                        // never produce a record.
                        bRet = true;

                        // Enque
                        DataBaseArrayType data = new DataBaseArrayType();
                        data.gUi32ID = ui32ArrayTypeAddress;
                        data.gUi32AttributeID = ui32Type;
                        // The list object itself is stored, which is why a new array start sets
                        // the variable to null instead of clearing it: clearing would empty the
                        // record already added.
                        data.gUi32ArrayElements = ui32ArrayElements;
                        dataBaseResult.Add(data);
                    }

                    // Initialize search state.
                    eSearchItem = EnumSearchItem.Item_Init;

                    // Search start header.
                    if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_ARRAY_TYPE_START).Success)
                    {
                        // From 0 to '<1>'
                        int iIndex = strContents[ui32Loop].IndexOf(SearchConfigGCC.D_KEYWORD_ARRAY_TYPE_FINISH);
                        // From ( '<1>' + offset ) to '>'
                        int iStopIndex = strContents[ui32Loop].IndexOf(SearchConfigGCC.D_KEYWORD_STOP_ANGLE_BRACKETS, iIndex + SearchConfigGCC.D_KEYWORD_ARRAY_TYPE_FINISH.Length);

                        // Found.
                        if ((iIndex != -1) && (iStopIndex != -1))
                        {
                            // Add offset save from '<1><'
                            iIndex +=  SearchConfigGCC.D_KEYWORD_START_ID.Length;

                            // For a header such as " <1><2d>: Abbrev Number: 5
                            // (DW_TAG_array_type)", "<1>" is found at 1 and the closing '>' at 7.
                            // The start moves 4 past "<1>" to 5, giving length 2 and the hex text
                            // 2d, which is 45.
                            int iLength = iStopIndex - iIndex;
                            // Convert from hex string to uint.
                            ui32ArrayTypeAddress = Convert.ToUInt32(strContents[ui32Loop].Substring(iIndex, iLength), SearchConfigGCC.HEX_NUMBER);
                            eSearchItem = EnumSearchItem.Item_Start;
                            // Initialize.
                            ui32ArrayElements = null;

                            // Set ui32Type.
                            ui32Type = 0;
                        }
                    }
                }
                // Search Type.
                else if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_ARRAY_TYPE_TYPE).Success)
                {
                    // From last '<'
                    int iIndex = strContents[ui32Loop].LastIndexOf(SearchConfigGCC.D_KEYWORD_START_ANGLE_BRACKETS);
                    // Line last '>'
                    int iStopIndex = strContents[ui32Loop].LastIndexOf(SearchConfigGCC.D_KEYWORD_STOP_ANGLE_BRACKETS);

                    // Found.
                    if ((iIndex != -1) && (iStopIndex != -1))
                    {
                        // Already Set ID. Select first element.
                        if (ui32Type == 0)
                        {
                            // Add offset save from '<'
                            iIndex += SearchConfigGCC.D_KEYWORD_START_ANGLE_BRACKETS.Length;

                            // The text between the last '<' and last '>' is read as hex, e.g.
                            // "<0x3a>" gives 58; base 16 conversion accepts the 0x prefix. Only
                            // the first type line after the header is used, so a subrange child's
                            // own DW_AT_type line, which also reaches this branch, leaves the
                            // element type unchanged.
                            int iLength = iStopIndex - iIndex;
                            // Convert from hex string to uint.
                            ui32Type =  Convert.ToUInt32(strContents[ui32Loop].Substring(iIndex, iLength), SearchConfigGCC.HEX_NUMBER);

                            eSearchItem |= EnumSearchItem.Item_Type;
                        }
                    }
                }

                // Depth 2.
                else if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_ARRAY_TYPE_SUBRANGE_TYPE).Success)
                {
                    // '<2>.+DW_TAG_subrange_type' was found.
                    eSearchItem |= EnumSearchItem.Item_Subrange;
                }
                else if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_ARRAY_TYPE_UPPER_BOUND).Success)
                {
                    // Search last ':'.
                    int iIndex = strContents[ui32Loop].LastIndexOf(SearchConfigGCC.D_KEYWORD_COLON);

                    // Found.
                    if (iIndex != -1)
                    {
                        // Add offset save from first element.
                        iIndex += SearchConfigGCC.D_KEYWORD_COLON.Length;

                        // Get first element.
                        string strTemp = strContents[ui32Loop].Substring(iIndex).Trim();

                        // Create new instance.
                        if (ui32ArrayElements == null)
                        {
                            // A list is created on the first bound of an entry and each further
                            // subrange appends to it, so a two-dimensional array yields two bounds
                            // in order.
                            ui32ArrayElements = new List<uint>();
                        }

                        // The bound is stored as printed, e.g. "DW_AT_upper_bound : 9" adds 9;
                        // uint.Parse throws if the text is not an unsigned decimal, such as a
                        // negative value.
                        ui32ArrayElements.Add(uint.Parse(strTemp));

                        eSearchItem |= EnumSearchItem.Item_Upper_Bound;
                    }
                }
                else if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_ARRAY_TYPE_END).Success)
                {
                    // The depth-2 terminator counts only after a subrange or bound; in an entry
                    // without either, the bit stays clear and the entry is not stored.
                    if ((eSearchItem & (EnumSearchItem.Item_Subrange | EnumSearchItem.Item_Upper_Bound)) != 0)
                    {
                        eSearchItem |= EnumSearchItem.Item_Abbrev_Number;
                    }
                }
            }

            return bRet;
        }
    }
}
