/*
 * Reports whether any dump line has a DW_AT_producer attribute mentioning GNU, stopping at the
 * first match; an empty input gives false.
 */
using System.Text.RegularExpressions;

namespace ElfMapConverter_Root.Generator.GCC
{
    class SearchCompilerType
    {
        public static bool IsCompilerTypeGCC(string[] strContents)
        {
            bool bRet = false;

            foreach (string str in strContents)
            {
                if (Regex.Match(str, SearchConfigGCC.D_KEYWORD_COMPILER_TYPE_GCC).Success)
                {
                    bRet = true;
                    break;

                }
            } 
            
            return bRet;
        }
    }
}
