/*
 * Scans the dump lines once for array_type entries and builds one DataBaseArrayType per entry with
 * its ID, element type ID and list of upper bounds. A header line containing '+ array_type' opens
 * an entry. Later type, subrange_type and upper_bound lines add flag bits to eEnumSearchItem, and
 * a line containing '+-- 0' closes the entry. An entry is recorded only when its flags add up to
 * Item_Finish, and the flags return to Item_Init either way.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.IAR
{
    class SearchArrayType
    {
        /// <summary>Search Array Type.Item contents of elf map file is analyzed.</summary>
        /// <param name="strContents">Elf map file contents</param>
        /// <param name="dataBaseResult">Search result current Database Table(Array type)</param>
        /// <returns>Search result.true is has also the item which search.false is not existing.</returns>
        public static bool SearchArrayTypeInformation(string[] strContents, out List<DataBaseArrayType> dataBaseResult)
        {
            bool blRetAnswer = false;
            uint ui32_ID = 0;
            uint ui32_AttributeID = 0;
            List<uint> ui32List_Elements = null;
            // Bit flags for the parts of the current entry. Lines read before an array header only
            // OR bits into Item_Init, and without Item_Start the state can never equal
            // Item_Finish.
            EnumSearchItem eEnumSearchItem = EnumSearchItem.Item_Init;

            dataBaseResult = new List<DataBaseArrayType>();

            for (uint ui = 0; ui < strContents.Length; ui++)
            {
                if (Regex.Match(strContents[ui], @"\+-- 0").Success)// \+-- 0
                {
                    // Records only when all four bits are set: header, type, subrange and at least
                    // one upper bound. An array with no upper_bound line is dropped.
                    if (eEnumSearchItem == EnumSearchItem.Item_Finish)
                    {
                        blRetAnswer = true;

                        DataBaseArrayType dataBaseRecord = new DataBaseArrayType();
                        dataBaseRecord.gUi32ID = ui32_ID;
                        dataBaseRecord.gUi32AttributeID = ui32_AttributeID;
                        // The list is stored as is. The next array header sets the local to null,
                        // so a new list is created instead of the recorded one being extended.
                        dataBaseRecord.gUi32ArrayElements = ui32List_Elements;

                        dataBaseResult.Add(dataBaseRecord);
                    }
                    eEnumSearchItem = EnumSearchItem.Item_Init;
                }
                else if (Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:.+\+\s+array_type").Success)// 0x[0-9a-fA-F]+:.+\+\s+array_type
                {
                    int i = strContents[ui].IndexOf(":");
                    if (i != -1)
                    {
                        // The ID is the text before the first colon, trimmed, e.g. '0x1A4' from
                        // '0x1A4:  +  array_type', converted with the HEX_NUMBER base.
                        ui32_ID = Convert.ToUInt32(strContents[ui].Remove(i).Trim(), SearchConfigIAR.HEX_NUMBER);
                        eEnumSearchItem = EnumSearchItem.Item_Start;

                        // Clearing the bounds and element type keeps values from the previous
                        // array out of this one.
                        ui32List_Elements = null;
                        ui32_AttributeID = 0;
                    }
                }
                // A type line after the subrange tag is the subrange's index type, not the
                // element type.
                else if (Regex.Match(strContents[ui], @"\|\s+type\s").Success
                    && (eEnumSearchItem & EnumSearchItem.Item_Subrange) == 0)// \|\s+type\s
                {
                    int i = strContents[ui].LastIndexOf(" ");
                    if (i != -1)
                    {
                        i += " ".Length;
                        // The element type ID is the last space-separated word of the line.
                        ui32_AttributeID = Convert.ToUInt32(strContents[ui].Substring(i), SearchConfigIAR.HEX_NUMBER);
                        eEnumSearchItem |= EnumSearchItem.Item_Type;
                    }
                }
                else if (Regex.Match(strContents[ui], @"\|\s+subrange_type").Success)// \|\s+subrange_type
                {
                    eEnumSearchItem |= EnumSearchItem.Item_Subrange;
                }
                else if (Regex.Match(strContents[ui], @"\|\s+upper_bound").Success)// \|\s+upper_bound
                {
                    int i = strContents[ui].LastIndexOf(" ");
                    if (i != -1)
                    {
                        i += " ".Length;
                        if (ui32List_Elements == null) 
                        { 
                            ui32List_Elements = new List<uint>(); 
                        }
                        // Each upper_bound line appends one bound, so a two-dimensional array
                        // yields two entries in the order they appear.
                        ui32List_Elements.Add(Convert.ToUInt32(strContents[ui].Substring(i), SearchConfigIAR.HEX_NUMBER));
                        eEnumSearchItem |= EnumSearchItem.Item_Upper_Bound;
                    }
                }
            }
            return blRetAnswer;
        }

        #region Internal EnumSearchItem type

        private enum EnumSearchItem
        {
            Item_Init = 0x00,
            Item_Start = 0x01,
            Item_Type = 0x02,
            Item_Subrange = 0x04,
            Item_Upper_Bound = 0x08,            
            /// <summary>
            /// Item_Finish is 0x0F, so all four part flags must be set.
            /// </summary>
            Item_Finish = (Item_Start | Item_Type | Item_Subrange | Item_Upper_Bound),
        }

        #endregion
    }
}
