/*
 * Collects pointer type entries from a DWARF text dump, storing each as soon as its depth-1 header
 * is read with no state kept between lines. Every record gets the fixed POINTER_SIZE and no target
 * type, so a pointer entry at the end of the input is stored too.
 */
using System;
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;
using System.Text.RegularExpressions;

namespace ElfMapConverter_Root.Generator.GCC
{
    class SearchPointerType
    {
        /// <summary>
        /// Returns true if at least one pointer header was parsed.
        /// </summary>
        public static bool SearchPointerTypeInformation(string[] strContents, out List<DataBasePointerType> dataBaseResult)  // [out] dataBaseResult
        {
            bool bRet = false;

            uint ui32PointerTypeID = 0;

            dataBaseResult = new List<DataBasePointerType>();

            for (uint ui32Loop = 0; ui32Loop < strContents.Length; ui32Loop++)
            {
                // Search pointer type information.
                if (Regex.Match(strContents[ui32Loop], SearchConfigGCC.D_KEYWORD_POINTER_TYPE_START).Success)
                {
                    int iIndex = strContents[ui32Loop].IndexOf(SearchConfigGCC.D_KEYWORD_POINTER_TYPE_FINISH);
                    int iStopIndex = strContents[ui32Loop].IndexOf(SearchConfigGCC.D_KEYWORD_STOP_ANGLE_BRACKETS, iIndex + SearchConfigGCC.D_KEYWORD_POINTER_TYPE_FINISH.Length);

                    // Moving 4 characters past "<1>" lands on the first hex digit, e.g. "<1><4f>"
                    // gives ID 0x4f (79).
                    iIndex += SearchConfigGCC.D_KEYWORD_START_ID.Length;
                    // Found.
                    if ((iIndex != -1) && (iStopIndex != -1))
                    {
                        // Convert from hex string to uint.
                        ui32PointerTypeID = Convert.ToUInt32(strContents[ui32Loop].Substring(iIndex, iStopIndex - iIndex), SearchConfigGCC.HEX_NUMBER);

                       bRet =  true;

                       // Enque data base.
                       DataBasePointerType data = new DataBasePointerType();
                       data.gUi32ID = ui32PointerTypeID;
                       data.gUi32Size = SearchConfigGCC.POINTER_SIZE;
                       dataBaseResult.Add(data);
                    }
                }
            }

            return bRet;
        }
    }
}
