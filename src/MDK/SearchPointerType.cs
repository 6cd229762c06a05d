/*
 * Records each pointer type header as an entry with its ID and a fixed size of
 * SearchConfigMDK.POINTER_SIZE (4), without reading any other line of the entry. Each matching
 * line is handled on its own, so no state carries from line to line. The method returns true when
 * at least one pointer type is recorded.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.MDK
{
    /// <summary>
    /// ポインタ型検索処理
    /// </summary>
    internal class SearchPointerType
    {

        /// <summary>
        /// ポインタ型情報位置検索処理
        /// </summary>
        /// <param name="strContents"></param>
        /// <param name="dataBaseResult"></param>
        /// <returns></returns>
        public static bool SearchPointerTypeInformation(string[] strContents, out List<DataBasePointerType> dataBaseResult)
        {
            bool boolResult = false;
            uint ui32ID = 0;
            int index;

            dataBaseResult = new List<DataBasePointerType>();

            DataBasePointerType dataDataBasePointerType;

            for ( uint count = 0 ; count < strContents.Length ; count++ )
            {
                // ポインタ型収集開始データかチェックする。
                if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_POINTER_TYPE_START ).Success == true )
                {
                    // The ID is the hex text before the first colon; for example, " 3c:" gives 60.
                    // A header with no colon is skipped.
                    index = strContents[ count ].IndexOf( SearchConfigMDK.D_KEYWORD_COLON );
                    if ( index != -1 )
                    {
                        // ポインタ型のIDを取得する。
                        ui32ID = Convert.ToUInt32( strContents[ count ].Remove( index ).Trim() , SearchConfigMDK.HEX_NUMBER );

                        // The parse above throws on text that is not hex, so reaching this line
                        // means the ID was read.
                        boolResult = true;

                        // ポインタ型情報一時保管先確保
                        dataDataBasePointerType = new DataBasePointerType();

                        // ポインタ型のIDを一時保管先に保持
                        dataDataBasePointerType.gUi32ID = ui32ID;

                        // ポインタ型のサイズを一時保管先に保持
                        dataDataBasePointerType.gUi32Size = SearchConfigMDK.POINTER_SIZE;

                        // ポインタ型一時保管先を追加
                        dataBaseResult.Add( dataDataBasePointerType );
                    }
                }
            }

            return ( boolResult );
        }
    }
}
