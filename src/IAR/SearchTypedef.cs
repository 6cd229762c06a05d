using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.IAR
{
    /// <summary>
    /// Scans an IAR dump for typedefs and records each alias's ID with the ID of the type it names.
    /// </summary>
    class SearchTypedef
    {
        /// <summary>Search Typedef.Item contents of elf map file is analyzed.</summary>
        /// <param name="strContents">Elf map file contents</param>
        /// <param name="dataBaseResult">Search result current Database Table(Typedef)</param>
        /// <returns>Search result.true is has also the item which search.false is not existing.</returns>
        public static bool SearchTypedefInformation(string[] strContents, out List<DataBaseTypedef> dataBaseResult)
        {
            bool blRetAnswer = false;
            uint ui32_ID = 0;
            uint ui32_AttributeID = 0;
            EnumSearchItem eEnumSearchItem = EnumSearchItem.Item_Init;

            dataBaseResult = new List<DataBaseTypedef>();

            for (uint ui = 0; ui <= strContents.Length; ui++)
            {
                // Each header emits the pending typedef, and so does the end of the contents for a
                // typedef that ends the dump.
                if (ui == strContents.Length || Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:").Success)// 0x[0-9a-fA-F]+:
                {
                    if (eEnumSearchItem == EnumSearchItem.Item_Finish)
                    {
                        blRetAnswer = true;

                        DataBaseTypedef dataBaseRecord = new DataBaseTypedef();
                        dataBaseRecord.gUi32ID = ui32_ID;
                        dataBaseRecord.gUi32AttributeID = ui32_AttributeID;

                        dataBaseResult.Add(dataBaseRecord);
                    }
                    eEnumSearchItem = EnumSearchItem.Item_Init;

                    // Only typedef headers arm the state. The name lines of typedefs are not read.
                    if (ui < strContents.Length && Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:.+\|\s+typedef").Success)// 0x[0-9a-fA-F]+:.+\|\s+typedef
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
                    // Get an ID.
                    int i = strContents[ui].LastIndexOf(" ");
                    if (i != -1)
                    {
                        i += " ".Length;
                        // The referenced type ID is the hex text after the last space.
                        ui32_AttributeID = Convert.ToUInt32(strContents[ui].Substring(i), SearchConfigIAR.HEX_NUMBER);
                        eEnumSearchItem |= EnumSearchItem.Item_Type;
                    }
                }
            }
            return blRetAnswer;
        }

        #region Internal EnumSearchItem type

        /// <summary>
        /// These are bit flags. Item_Finish (0x05) needs both Item_Start and Item_Type.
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
