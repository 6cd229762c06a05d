using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.IAR
{
    /// <summary>
    /// Scans an IAR dump for const qualifiers and records each one's ID with the qualified type's
    /// ID.
    /// </summary>
    class SearchConstType
    {
        /// <summary>Search Const type(IAR edition).Item contents of elf map file is analyzed.</summary>
        /// <param name="strContents">Elf map file contents</param>
        /// <param name="dataBaseResult">Search result current Database Table(Const type)</param>
        /// <returns>Search result.true is has also the item which search.false is not existing.</returns>
        public static bool SearchConstTypeInformation(string[] strContents, out List<DataBaseConstType> dataBaseResult)
        {
            bool blRetAnswer = false;
            uint ui32_ID = 0;
            uint ui32_AttributeID = 0;
            EnumSearchItem eEnumSearchItem = EnumSearchItem.Item_Init;

            dataBaseResult = new List<DataBaseConstType>();

            for (uint ui = 0; ui <= strContents.Length; ui++)
            {
                // Each header closes the pending entry, and the end of the contents closes a
                // const_type entry on the last lines of the dump.
                if (ui == strContents.Length || Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:").Success)// 0x[0-9a-fA-F]+:
                {
                    if (eEnumSearchItem == EnumSearchItem.Item_Finish)
                    {
                        blRetAnswer = true;

                        DataBaseConstType dataBaseRecord = new DataBaseConstType();
                        dataBaseRecord.gUi32ID = ui32_ID;
                        dataBaseRecord.gUi32AttributeID = ui32_AttributeID;

                        dataBaseResult.Add(dataBaseRecord);
                    }
                    eEnumSearchItem = EnumSearchItem.Item_Init;

                    // Only const_type headers arm the state. A type line under any other tag only
                    // overwrites ui32_AttributeID.
                    if (ui < strContents.Length && Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:.+\|\s+const_type").Success)// 0x[0-9a-fA-F]+:.+\|\s+const_type
                    {
                        int i = strContents[ui].IndexOf(":");
                        if (i != -1)
                        {
                            ui32_ID = Convert.ToUInt32(strContents[ui].Remove(i).Trim(), SearchConfigIAR.HEX_NUMBER);
                            eEnumSearchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if (Regex.Match(strContents[ui], @"\|\s+type\s").Success)// \|\s+type\s
                {
                    int i = strContents[ui].LastIndexOf(" ");
                    if (i != -1)
                    {
                        i += " ".Length;
                        // The type reference after the last space is parsed as hex. Text that is
                        // not hex throws.
                        ui32_AttributeID = Convert.ToUInt32(strContents[ui].Substring(i), SearchConfigIAR.HEX_NUMBER);
                        eEnumSearchItem |= EnumSearchItem.Item_Type;
                    }
                }
            }
            return blRetAnswer;
        }

        #region Internal EnumSearchItem type

        /// <summary>
        /// These are bit flags. Item_Finish (0x05) requires both Item_Start and Item_Type.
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
