/*
 * Collects const type entries, each a pair of the entry's own ID and the ID of the type it refers
 * to. A const-type header sets the start bit and gives its ID from the hex before the colon. A
 * DW_AT_type line read through SearchConfigMDK.GetAttributeSearchID sets the type bit. The next
 * header of any kind, or the end of the lines, adds the pair when both bits are set, and the
 * method returns true once at least one pair is added.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.MDK
{
    /// <summary>
    /// const型検索処理
    /// </summary>
    internal class SearchConstType
    {

        /// <summary>
        /// 検索項目
        /// </summary>
        private enum EnumSearchItem : int
        {
            Item_Init                   = 0b00000000,

            Item_Start                  = 0b00000001,

            Item_Type                   = 0b00000100,

            /// <summary>
            /// Start | Type = 0b001 | 0b100 = 0b101; the 0b010 bit is not used in this search.
            /// </summary>
            Item_Finish                 = 0b00000101,
        }

        /// <summary>
        /// const型情報位置検索処理
        /// </summary>
        /// <param name="strContents"></param>
        /// <param name="dataBaseResult"></param>
        /// <returns></returns>
        public static bool SearchConstTypeInformation(string[] strContents, out List<DataBaseConstType> dataBaseResult)
        {
            bool boolResult = false;
            uint ui32ID = 0;
            uint ui32AttributeID = 0;
            int index;

            EnumSearchItem searchItem = EnumSearchItem.Item_Init;

            dataBaseResult = new List<DataBaseConstType>();

            DataBaseConstType dataDataBaseConstType;

            // The loop runs one step past the last line so that the final entry is closed as well.
            for ( uint count = 0 ; count <= strContents.Length ; count++ )
            {
                // Any entry header closes the current const entry, and the end of the contents
                // closes the last one.
                if ( count == strContents.Length || Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_CONST_TYPE_FINISH ).Success == true )
                {
                    // const型情報検索終了
                    if ( searchItem == EnumSearchItem.Item_Finish )
                    {
                        // The exact value is required, so a type line outside a const entry (0b100
                        // alone) adds nothing.
                        boolResult = true;

                        // const型情報一時保管先確保
                        dataDataBaseConstType = new DataBaseConstType();

                        // const型のIDを一時保管先に保持
                        dataDataBaseConstType.gUi32ID = ui32ID;

                        // const型の属性IDを一時保管先に保持
                        dataDataBaseConstType.gUi32AttributeID = ui32AttributeID;

                        // const型一時保管先を追加
                        dataBaseResult.Add( dataDataBaseConstType );
                    }

                    // ui32ID and ui32AttributeID keep the previous entry's values, but these
                    // cannot reach a record, because both bits must be set again.
                    searchItem = EnumSearchItem.Item_Init;

                    // const型収集開始データかチェックする。
                    if ( count < strContents.Length && Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_CONST_TYPE_START ).Success == true )
                    {
                        // The ID is the hex text before the first colon; for example, a header
                        // beginning " 2f:" gives 0x2F (47). A header with no colon leaves the
                        // entry unstarted.
                        index = strContents[ count ].IndexOf( SearchConfigMDK.D_KEYWORD_COLON );
                        
                        if ( index != -1 )
                        {
                            // const型のIDを取得する。
                            ui32ID = Convert.ToUInt32( strContents[ count ].Remove( index ).Trim() , SearchConfigMDK.HEX_NUMBER );

                            searchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_CONST_TYPE_TYPE ).Success == true )
                {
                    // const型の型の属性検索IDにヒットしたか。
                    if ( SearchConfigMDK.GetAttributeSearchID( strContents[ count ] , out ui32AttributeID ) == true )
                    {
                        // This is reached only on a successful parse. A failed parse still writes
                        // uint.MaxValue into ui32AttributeID through out but sets no bit.
                        searchItem |= EnumSearchItem.Item_Type;
                    }
                }
            }

            return ( boolResult );
        }
    }
}
