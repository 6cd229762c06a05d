/*
 * Collects volatile-qualified types from the dump as DataBaseVolatileType records, pairing each
 * entry's ID with the ID given on its type line. Each '0x…:' header emits the pending entry if it
 * has both flags, resets the state, and opens a new entry only for a '| volatile_type' header. A
 * following '| type' line supplies the qualified type ID. The loop runs one step past the last
 * line, so an entry on the final lines is also emitted.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.IAR
{
    class SearchVolatileType
    {
        /// <summary>Search Volatile Type(IAR edition).Item contents of elf map file is analyzed.</summary>
        /// <param name="strContents">Elf map file contents</param>
        /// <param name="dataBaseResult">Search result current Database Table(Volatile type)</param>
        /// <returns>Search result.true is has also the item which search.false is not existing.</returns>
        public static bool SearchVolatileTypeInformation(string[] strContents, out List<DataBaseVolatileType> dataBaseResult)
        {
            bool blRetAnswer = false;
            uint ui32_ID = 0;
            uint ui32_AttributeID = 0;
            // A type line under any other header only adds Item_Type to Item_Init, which never
            // equals Item_Finish.
            EnumSearchItem eEnumSearchItem = EnumSearchItem.Item_Init;

            dataBaseResult = new List<DataBaseVolatileType>();

            for (uint ui = 0; ui <= strContents.Length; ui++)
            {
                // Each header closes the pending entry, and the end of the contents closes a
                // volatile_type entry on the final lines.
                if (ui == strContents.Length || Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:").Success)// 0x[0-9a-fA-F]+:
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

                    if (ui < strContents.Length && Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:.+\|\s+volatile_type").Success)// 0x[0-9a-fA-F]+:.+\|\s+volatile_type
                    {
                        int i = strContents[ui].IndexOf(":");
                        if (i != -1)
                        {
                            // The ID is the text before the first colon, trimmed, e.g. '0x3F0'
                            // from '0x3F0:  |  volatile_type', converted with the HEX_NUMBER base.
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
                        // The ID is the last space-separated word of the type line. A later type
                        // line before the next header replaces it.
                        ui32_AttributeID = Convert.ToUInt32(strContents[ui].Substring(i), SearchConfigIAR.HEX_NUMBER);
                        eEnumSearchItem |= EnumSearchItem.Item_Type;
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
            Item_Type = 0x04,
            /// <summary>
            /// Item_Finish is 0x05, so both the header and a type line are required.
            /// </summary>
            Item_Finish = (Item_Start | Item_Type),
        }

        #endregion
    }
}
