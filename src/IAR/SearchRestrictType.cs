using System;
using System.Collections.Generic;

using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.IAR
{
    /// <summary>
    /// Always returns an empty table and true, so callers treat restrict types as searched and
    /// absent.
    /// </summary>
    class SearchRestrictType
    {
        /// <summary>Search Restrict Type.Item contents of elf map file is analyzed.</summary>
        /// <param name="strContents">Elf map file contents</param>
        /// <param name="dataBaseResult">Search result current Database Table(Restrict type)</param>
        /// <returns>Search result.true is has also the item which search.false is not existing.</returns>
        public static bool SearchRestrictTypeInformation(string[] strContents, out List<DataBaseRestrictType> dataBaseResult)
        {
            dataBaseResult = new List<DataBaseRestrictType>();

            // Search item does not exist. 
            return true;
        }
    }
}
