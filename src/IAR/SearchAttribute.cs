/*
 * Collects base types from the dump as DataBaseAttribute records holding the type ID, byte size
 * and a normalised type name. Every '0x…:' header line first emits the pending base type if its
 * flags equal Item_Finish and resets them. It then opens a new entry only if the header is a
 * base_type one, and the byte_size and name lines that follow set the size and name flags.
 * convertAttributeName decides which names are kept, so a base type whose name it rejects never
 * reaches Item_Finish and is left out.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.IAR
{
    class SearchAttribute
    {
        /// <summary>Search Attribute.Item contents of elf map file is analyzed.</summary>
        /// <param name="strContents">Elf map file contents</param>
        /// <param name="dataBaseResult">Search result current Database Table(Attribute)</param>
        /// <returns>Search result.true is has also the item which search.false is not existing.</returns>
        public static bool SearchAttributeInformation(string[] strContents, out List<DataBaseAttribute> dataBaseResult)
        {
            bool blRetAnswer = false;

            // Local attribute
            uint ui32_AttributeSize = 0;
            string str_AttributeName = "";
            uint ui32_AttributeID = 0;
            EnumSearchItem eEnumSearchItem = EnumSearchItem.Item_Init;

            dataBaseResult = new List<DataBaseAttribute>();

            // The loop runs one step past the last line. That extra pass takes the header branch
            // without reading strContents, so a base type on the final lines is still emitted.
            for (uint ui = 0; ui <= strContents.Length; ui++)
            {
                // Any "0x…:" line starts a new entry, and the end of the contents closes the last
                // one, so the pending base type is emitted first and the state is then reset.
                if (ui == strContents.Length || Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:").Success)// 0x[0-9a-fA-F]+:
                {
                    if (eEnumSearchItem == EnumSearchItem.Item_Finish)
                    {
                        blRetAnswer = true;

                        // Record creation
                        DataBaseAttribute dataBaseRecord = new DataBaseAttribute();
                        dataBaseRecord.gUi32AttributeID = ui32_AttributeID;
                        dataBaseRecord.gUi32AttributeSize = ui32_AttributeSize;
                        dataBaseRecord.gStrAttributeName = str_AttributeName;

                        // Record addition
                        dataBaseResult.Add(dataBaseRecord);                        
                    }
                    eEnumSearchItem = EnumSearchItem.Item_Init;

                    // Headers that are not base_type leave the state at Item_Init. byte_size and
                    // name lines of other entries then set bits that can never complete a record.
                    if (ui < strContents.Length && Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:.+\|\s+base_type").Success)// 0x[0-9a-fA-F]+:.+\|\s+base_type
                    {
                        // Get Attribute ID.
                        int i = strContents[ui].IndexOf(":");
                        if (i != -1)
                        {
                            // The ID is the text before the first colon, trimmed, converted with
                            // the HEX_NUMBER base.
                            ui32_AttributeID = Convert.ToUInt32(strContents[ui].Remove(i).Trim(), SearchConfigIAR.HEX_NUMBER);
                            eEnumSearchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if (Regex.Match(strContents[ui], @"\|\s+byte_size").Success)// \|\s+byte_size
                {
                    // Get Attribute Size
                    int i = strContents[ui].LastIndexOf(" ");
                    if (i != -1)
                    {
                        i += " ".Length;// Next word head (Delete mark)
                        // The size is the last space-separated word. A word that is not a valid
                        // number in that base makes Convert.ToUInt32 throw.
                        ui32_AttributeSize = Convert.ToUInt32(strContents[ui].Substring(i), SearchConfigIAR.HEX_NUMBER);
                        eEnumSearchItem |= EnumSearchItem.Item_Size;
                    }
                }
                else if (Regex.Match(strContents[ui], @"\|\s+name").Success)// \|\s+name
                {
                    // Get Attribute Name
                    int i = strContents[ui].LastIndexOf("name ");
                    if (i != -1)
                    {
                        i += "name ".Length;// Next word head (Delete mark)
                        // When the name is rejected, the Name flag stays clear and the entry is
                        // not recorded; str_AttributeName is set to empty either way.
                        if (convertAttributeName(strContents[ui].Substring(i), out str_AttributeName))
                        {
                            eEnumSearchItem |= EnumSearchItem.Item_Name;
                        }                        
                    }
                }
            }
            return blRetAnswer;
        }

        /// <summary>
        /// Maps a dump type name to the name stored in the record and returns whether the type is
        /// kept. Two short forms are rewritten, the four long long spellings return false with an
        /// empty name, and any other name passes through unchanged.
        /// </summary>
        private static bool convertAttributeName(string strAttributeName, out string strConvertedAttributeName)
        {
            bool blRetAnswer;
            strConvertedAttributeName = "";

            switch (strAttributeName)
            {
                case "short int":
                    strConvertedAttributeName = "short";
                    blRetAnswer = true;
                    break;
                // For example, 'short unsigned int' is stored as 'unsigned short'.
                case "short unsigned int":
                    strConvertedAttributeName = "unsigned short";
                    blRetAnswer = true;
                    break;
                case "long long int":
                    blRetAnswer = false;
                    break;
                case "long long unsigned int":
                    blRetAnswer = false;
                    break;
                case "long long":
                    blRetAnswer = false;
                    break;
                case "unsigned long long":
                    blRetAnswer = false;
                    break;

                default:
                    strConvertedAttributeName = strAttributeName;
                    blRetAnswer = true;
                    break;
            }

            return blRetAnswer;
        }


        #region Internal EnumSearchItem type

        private enum EnumSearchItem
        {
            Item_Init = 0x00,
            Item_Start = 0x01,
            Item_Name = 0x02,
            Item_Size = 0x04,
            /// <summary>
            /// Item_Finish is 0x07, so header, name and size must all have been seen.
            /// </summary>
            Item_Finish = (Item_Start | Item_Name | Item_Size),
        }

        #endregion
    }
}
