/*
 * Collects typedef entries as pairs of the entry's own ID and the ID of the type it names. A
 * typedef header sets the start bit and gives its ID from the hex before the colon. A DW_AT_type
 * line parsed by SearchConfigMDK.GetAttributeSearchID sets the type bit. The next header of any
 * kind, or the end of the lines, adds the pair when both bits are set. The method returns true
 * once at least one pair is added.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.MDK
{
    /// <summary>
    /// typedef型検索処理
    /// </summary>
    internal class SearchTypedef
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
            /// Start | Type = 0b001 | 0b100 = 0b101; the 0b010 bit is unused here.
            /// </summary>
            Item_Finish                 = 0b00000101,
        }

        /// <summary>
        /// typedef型情報位置検索処理
        /// </summary>
        /// <param name="strContents"></param>
        /// <param name="dataBaseResult"></param>
        /// <returns></returns>
        public static bool SearchTypedefInformation(string[] strContents, out List<DataBaseTypedef> dataBaseResult)
        {
            bool boolResult = false;
            uint ui32ID = 0;
            uint ui32AttributeID = 0;
            int index;

            EnumSearchItem searchItem = EnumSearchItem.Item_Init;

            dataBaseResult = new List<DataBaseTypedef>();

            DataBaseTypedef dataDataBaseTypedef;

            for ( uint count = 0 ; count <= strContents.Length ; count++ )
            {
                // Any header closes the typedef, and the end of the contents closes the final
                // one.
                if ( count == strContents.Length || Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_TYPEDEF_FINISH ).Success == true )
                {
                    // typedef型情報検索終了
                    if ( searchItem == EnumSearchItem.Item_Finish )
                    {
                        // The exact value is required, so a type line outside a typedef (0b100
                        // alone) adds nothing.
                        boolResult = true;

                        // typedef型情報一時保管先確保
                        dataDataBaseTypedef = new DataBaseTypedef();

                        // typedef型のIDを一時保管先に保持
                        dataDataBaseTypedef.gUi32ID = ui32ID;

                        // typedef型の属性IDを一時保管先に保持
                        dataDataBaseTypedef.gUi32AttributeID = ui32AttributeID;

                        // typedef型一時保管先を追加
                        dataBaseResult.Add( dataDataBaseTypedef );
                    }

                    // The earlier ID and reference stay in the locals, but neither is stored again
                    // until both bits are set for a new entry.
                    searchItem = EnumSearchItem.Item_Init;

                    // typedef型収集開始データかチェックする。
                    if ( count < strContents.Length && Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_TYPEDEF_START ).Success == true )
                    {
                        // The ID is the hex text before the first colon; for example, " 9e:" gives
                        // 0x9E (158). A header with no colon leaves the entry unstarted.
                        index = strContents[ count ].IndexOf( SearchConfigMDK.D_KEYWORD_COLON );
                        
                        if ( index != -1 )
                        {
                            // typedef型のIDを取得する。
                            ui32ID = Convert.ToUInt32( strContents[ count ].Remove( index ).Trim() , SearchConfigMDK.HEX_NUMBER );

                            searchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_TYPEDEF_TYPE ).Success == true )
                {
                    // typedef型の型の属性検索IDにヒットしたか。
                    if ( SearchConfigMDK.GetAttributeSearchID( strContents[ count ] , out ui32AttributeID ) == true )
                    {
                        // This is reached only on a successful parse. A failed parse writes
                        // uint.MaxValue into ui32AttributeID through out and sets no bit.
                        searchItem |= EnumSearchItem.Item_Type;
                    }
                }
            }

            return ( boolResult );
        }
    }
}
