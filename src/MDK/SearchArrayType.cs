/*
 * Builds the array type table for the MDK format by scanning the dump line by line. A
 * DW_TAG_array_type line starts a record and takes its ID from the hex number before the colon.
 * Later lines add the element type ID, mark a subrange and collect one upper bound per dimension,
 * each step setting a bit in EnumSearchItem. A line containing 0  null closes the record, which is
 * kept only when all four bits are set and dropped otherwise.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.MDK
{
    /// <summary>
    /// Search array type
    /// </summary>
    class SearchArrayType
    {
        /// <summary>
        /// Flags are combined with OR. Item_Finish means all four are set, and Item_Init clears
        /// them all.
        /// </summary>
        private enum EnumSearchItem
        {
            Item_Init           = 0x0,
            Item_Start          = 0x1,
            Item_Type           = 0x2,
            Item_Subrange       = 0x4,
            Item_Upper_Bound    = 0x8,
            Item_Finish         = Item_Start | Item_Type | Item_Subrange | Item_Upper_Bound
        };

        /// <summary>
        /// Property array type database
        /// </summary>
        /// <param name="strContents">Input contents</param>
        /// <param name="dataBaseResult">Array type database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        public static bool SearchArrayTypeInformation(string[] strContents, out List<DataBaseArrayType> dataBaseResult)
        {
            // Becomes true once at least one complete array has been stored.
            bool boolResult = false;

            uint ui32AttributeID = 0, ui32AttributeSearchID = 0;
            List<uint> ui32ArrayElements = null;
            int iIndex;

            SearchArrayType.EnumSearchItem enumSearchItem = SearchArrayType.EnumSearchItem.Item_Init;

            dataBaseResult = new List<DataBaseArrayType>();
            for (uint ui32Count = 0; ui32Count < strContents.Length; ui32Count++)
            {
                // The end marker is checked first, so a line that matches it is never read as a
                // tag or an attribute.
                if (Regex.Match(strContents[ui32Count], "0  null").Success)
                {
                    if (enumSearchItem == SearchArrayType.EnumSearchItem.Item_Finish)
                    {
                        boolResult = true;
                        DataBaseArrayType dataBaseArrayType = new DataBaseArrayType();
                        dataBaseArrayType.gUi32ID = ui32AttributeID;
                        dataBaseArrayType.gUi32AttributeID = ui32AttributeSearchID;
                        dataBaseArrayType.gUi32ArrayElements = ui32ArrayElements;
                        dataBaseResult.Add(dataBaseArrayType);
                    }
                    // Reset after every end marker, complete or not, so attributes that follow
                    // cannot join the previous array.
                    enumSearchItem = SearchArrayType.EnumSearchItem.Item_Init;
                }
                else if (Regex.Match(strContents[ui32Count], @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_array_type").Success)
                {
                    iIndex = strContents[ui32Count].IndexOf(":");
                    if (iIndex != -1)
                    {
                        // The text before the first colon is parsed in the base given by
                        // SearchConfigMDK.HEX_NUMBER. Nothing here catches a value that Convert
                        // rejects, so such a value throws out of this method.
                        ui32AttributeID = Convert.ToUInt32(strContents[ui32Count].Remove(iIndex).Trim(), SearchConfigMDK.HEX_NUMBER);
                        // Assigned rather than ORed, so flags set by lines before this tag are
                        // cleared, along with the old bounds and type ID.
                        enumSearchItem = SearchArrayType.EnumSearchItem.Item_Start;
                        ui32ArrayElements = null;
                        ui32AttributeSearchID = 0;
                    }
                }else if (Regex.Match(strContents[ui32Count], "DW_AT_type").Success
                    && (enumSearchItem & SearchArrayType.EnumSearchItem.Item_Subrange) == 0)
                {
                    // Only a type line before the subrange tag is the element type; the
                    // subrange's own type line is its index type.
                    if (SearchConfigMDK.GetAttributeSearchID(strContents[ui32Count], out ui32AttributeSearchID))
                    {
                        // The type bit is set only when GetAttributeSearchID succeeds; otherwise
                        // the record cannot finish.
                        enumSearchItem |= SearchArrayType.EnumSearchItem.Item_Type;
                    }
                }else if (Regex.Match(strContents[ui32Count], "DW_TAG_subrange_type").Success)
                {
                    enumSearchItem |= SearchArrayType.EnumSearchItem.Item_Subrange;
                }else if (Regex.Match(strContents[ui32Count], "DW_AT_upper_bound").Success)
                {
                    // The bound is the last space-separated token, and only a 0x-prefixed token
                    // counts. For example, a token of 0x9 stores 9, which Linkage turns into 10
                    // elements; a bound written in another form leaves the bit unset, so the
                    // record is dropped.
                    iIndex = strContents[ui32Count].LastIndexOf(" ");
                    if (iIndex != -1)
                    {
                        iIndex += " ".Length;
                        if (strContents[ui32Count].Substring(iIndex).StartsWith("0x"))
                        {
                            if (ui32ArrayElements == null)
                            {
                                // Created on the first bound; each further subrange in the same
                                // array adds one dimension in order.
                                ui32ArrayElements = new List<uint>();
                            }
                            ui32ArrayElements.Add(Convert.ToUInt32(strContents[ui32Count].Substring(iIndex), SearchConfigMDK.HEX_NUMBER));
                            enumSearchItem |= SearchArrayType.EnumSearchItem.Item_Upper_Bound;
                        }
                    }
                }
            }
            return boolResult;
        }
    }
}
