using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.IAR
{
    /// <summary>
    /// Records every IAR pointer type as soon as its header is seen, with no wait for attribute
    /// lines.
    /// </summary>
    class SearchPointerType
    {
        /// <summary>Search Pointer Type.Item contents of elf map file is analyzed.</summary>
        /// <param name="strContents">Elf map file contents</param>
        /// <param name="dataBaseResult">Search result current Database Table(Pointer Type)</param>
        /// <returns>Search result.true is has also the item which search.false is not existing.</returns>
        public static bool SearchPointerTypeInformation(string[] strContents, out List<DataBasePointerType> dataBaseResult)
        {
            bool blRetAnswer = false;
            uint ui32_ID = 0;

            dataBaseResult = new List<DataBasePointerType>();

            for (uint ui = 0; ui < strContents.Length; ui++)
            {
                // The pointed-to type is not read, so a record carries only the ID and the size.
                if (Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:.+\|\s+pointer_type").Success)// 0x[0-9a-fA-F]+:.+\|\s+pointer_type
                {
                    int i = strContents[ui].IndexOf(":");
                    if (i != -1)
                    {
                        ui32_ID = Convert.ToUInt32(strContents[ui].Remove(i).Trim(), SearchConfigIAR.HEX_NUMBER);
                        blRetAnswer = true;

                        DataBasePointerType dataBaseRecord = new DataBasePointerType();
                        dataBaseRecord.gUi32ID = ui32_ID;
                        // The size is fixed at POINTER_SIZE (4 bytes) whatever the dump states, so
                        // 32-bit targets are assumed.
                        dataBaseRecord.gUi32Size = SearchConfigIAR.POINTER_SIZE;

                        dataBaseResult.Add(dataBaseRecord);
                    }
                }
            }
            return blRetAnswer;
        }
    }
}
