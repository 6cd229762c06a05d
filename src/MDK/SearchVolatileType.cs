using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.MDK
{
    /// <summary>
    /// Scans an MDK dump for volatile type entries and records each one's ID with the ID of the
    /// type it qualifies.
    /// </summary>
    class SearchVolatileType
    {
        /// <summary>Search Volatile Type(MDK edition).Item contents of elf map file is analyzed.</summary>
        /// <param name="strContents">Elf map file contents</param>
        /// <param name="dataBaseResult">Search result current Database Table(Volatile type)</param>
        /// <returns>Search result.true is has also the item which search.false is not existing.</returns>
        public static bool SearchVolatileTypeInformation(string[] strContents, out List<DataBaseVolatileType> dataBaseResult)
        {
            bool blRetAnswer = false;
            uint ui32_ID = 0;
            uint ui32_AttributeID = 0;
            EnumSearchItem eEnumSearchItem = EnumSearchItem.Item_Init;

            dataBaseResult = new List<DataBaseVolatileType>();

            for (uint ui = 0; ui <= strContents.Length; ui++)
            {
                // An entry header has a hex offset, a colon, a decimal number, "=" and a 0x value.
                // Every header closes the previous entry, and the end of the contents closes the
                // last one.
                if (ui == strContents.Length || Regex.Match(strContents[ui], @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x").Success)
                {
                    if (eEnumSearchItem == EnumSearchItem.Item_Finish)
                    {
                        blRetAnswer = true;

                        DataBaseVolatileType dataBaseRecord = new DataBaseVolatileType();
                        dataBaseRecord.gUi32ID = ui32_ID;
                        dataBaseRecord.gUi32AttributeID = ui32_AttributeID;

                        dataBaseResult.Add(dataBaseRecord);
                    }
                    eEnumSearchItem = EnumSearchItem.Item_Init;

                    // The state is reset before this test, so a header of any other tag leaves
                    // later attribute lines without effect.
                    if (ui < strContents.Length && Regex.Match(strContents[ui], @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_volatile_type").Success)
                    {
                        int i = strContents[ui].IndexOf(":");
                        if (i != -1)
                        { 
                            // The text before the first colon is read as hex. For example, "
                            // 1a2:" gives 0x1A2 = 418.
                            ui32_ID = Convert.ToUInt32(strContents[ui].Remove(i).Trim(), SearchConfigMDK.HEX_NUMBER);
                            eEnumSearchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if (Regex.Match(strContents[ui], @"DW_AT_type").Success)
                {
                    // The attribute ID comes from a shared MDK helper. A DW_AT_type line that it
                    // rejects leaves the entry incomplete.
                    if (SearchConfigMDK.GetAttributeSearchID(strContents[ui], out ui32_AttributeID))
                    {
                        eEnumSearchItem |= EnumSearchItem.Item_Type;
                    }
                }
            }
            return blRetAnswer;
        }

        #region Internal EnumSearchItem type

        /// <summary>
        /// The values are bit flags. Item_Finish (0x05) is Item_Start | Item_Type, so both must
        /// have been seen.
        /// </summary>
        private enum EnumSearchItem
        {
            Item_Init = 0x00,
            Item_Start = 0x01,
            Item_Type = 0x04,
            Item_Finish = (Item_Start | Item_Type),
        }

        #endregion
    }
}
