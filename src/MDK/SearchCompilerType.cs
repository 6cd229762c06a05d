/*
 * Reports whether any line matches the compiler-type pattern in SearchConfigMDK, stopping at the
 * first match; an empty array gives false.
 */
using System.Text.RegularExpressions;

namespace ElfMapConverter_Root.Generator.MDK
{
    /// <summary>
    /// コンパイラ種別指定クラス
    /// </summary>
    class SearchCompilerType
    {

        /// <summary>
        /// コンパイラ種別をチェックする。
        /// </summary>
        /// <param name="strContents"></param>
        /// <returns></returns>
        public static bool IsCompilerTypeMDK( string[] strContents )
        {
            bool boolResult = false;

            foreach ( var content in strContents )
            {
                if ( Regex.Match( content , SearchConfigMDK.D_KEYWORD_COMPILER_TYPE_MDK ).Success == true )
                {
                    boolResult = true;
                    // One match decides the result, so the remaining lines are not scanned.
                    break;
                }
            }

            return ( boolResult );
        }
    }
}
