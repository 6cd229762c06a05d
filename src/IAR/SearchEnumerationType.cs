/*
 * Collects enumeration types from the dump as DataBaseEnumerationType records holding the type ID
 * and byte size. Each '0x…:' header line emits the pending entry when both its flags are set,
 * resets the state, and opens a new entry only when the header contains '+ enumeration_type'. A
 * byte_size line then sets the size. The loop stops at the last line, so an entry is emitted only
 * when a later header line is reached.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.IAR
{
    class SearchEnumerationType
    {
        /// <summary>Search Enumeration type.Item contents of elf map file is analyzed.</summary>
        /// <param name="strContents">Elf map file contents</param>
        /// <param name="dataBaseResult">Search result current Database Table(Enumeration type)</param>
        /// <returns>Search result.true is has also the item which search.false is not existing.</returns>
        public static bool SearchEnumerationTypeInformation(string[] strContents, out List<DataBaseEnumerationType> dataBaseResult)
        {
            bool blRetAnswer = false;
            uint ui32_ID = 0;
            uint ui32_Size = 0;
            // Flag bits for the current entry. A byte_size line outside an enumeration ORs
            // Item_Size into Item_Init and cannot reach Item_Finish.
            EnumSearchItem eEnumSearchItem = EnumSearchItem.Item_Init;

            dataBaseResult = new List<DataBaseEnumerationType>();

            for (uint ui = 0; ui < strContents.Length; ui++)
            {
                if (Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:").Success)// 0x[0-9a-fA-F]+:
                {
                    if (eEnumSearchItem == EnumSearchItem.Item_Finish)
                    {
                        blRetAnswer = true;

                        DataBaseEnumerationType dataBaseRecord = new DataBaseEnumerationType();
                        dataBaseRecord.gUi32ID = ui32_ID;
                        dataBaseRecord.gUi32Size = ui32_Size;

                        dataBaseResult.Add(dataBaseRecord);
                    }
                    eEnumSearchItem = EnumSearchItem.Item_Init;

                    // The header must show the tag after '+', the same form the array and
                    // structure searches match.
                    if (Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:.+\+\s+enumeration_type").Success)// 0x[0-9a-fA-F]+:.+\+\s+enumeration_type
                    {
                        // Get an ID.
                        int i = strContents[ui].IndexOf(":");
                        if (i != -1)
                        {
                            // The ID is the text before the first colon, trimmed, e.g. '0x2C0'
                            // from '0x2C0:  +  enumeration_type', converted with the HEX_NUMBER
                            // base.
                            ui32_ID = Convert.ToUInt32(strContents[ui].Remove(i).Trim(), SearchConfigIAR.HEX_NUMBER);
                            eEnumSearchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if (Regex.Match(strContents[ui], @"\|\s+byte_size").Success)// \|\s+byte_size
                {
                    int i = strContents[ui].LastIndexOf(" ");
                    if (i != -1)
                    {
                        i += " ".Length;// Next word head (Delete mark)
                        // The size is the last space-separated word of the line. A second
                        // byte_size line before the next header replaces the first.
                        ui32_Size = Convert.ToUInt32(strContents[ui].Substring(i), SearchConfigIAR.HEX_NUMBER);
                        eEnumSearchItem |= EnumSearchItem.Item_Size;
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
            Item_Size = 0x02,
            Item_Finish = (Item_Start | Item_Size),            
        }

        #endregion
    }
}
