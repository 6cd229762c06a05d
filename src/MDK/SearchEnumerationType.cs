/*
 * Collects enumeration types as pairs of entry ID and byte size. An enumeration header sets the
 * start bit and gives the ID from the hex before its colon. A DW_AT_byte_size line whose last
 * token starts with "0x" sets the size bit. The next header of any kind adds the pair when both
 * bits are set. The method returns true once at least one enumeration is added.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.MDK
{
    /// <summary>
    /// 列挙体型検索処理
    /// </summary>
    internal class SearchEnumerationType
    {

        /// <summary>
        /// 検索項目
        /// </summary>
        private enum EnumSearchItem : int
        {
            /// <summary>
            /// 　検索開始序
            /// </summary>
            Item_Init                   = 0b00000000,

            Item_Start                  = 0b00000001,

            Item_Size                   = 0b00000010,

            /// <summary>
            /// Start | Size = 0b01 | 0b10 = 0b11.
            /// </summary>
            Item_Finish                 = 0b00000011,
        }

        /// <summary>
        /// 列挙体型情報位置検索処理
        /// </summary>
        /// <param name="strContents"></param>
        /// <param name="dataBaseResult"></param>
        /// <returns></returns>
        public static bool SearchEnumerationTypeInformation(string[] strContents, out List<DataBaseEnumerationType> dataBaseResult)
        {
            bool boolResult = false;
            uint ui32ID = 0;
            uint ui32Size = 0;
            int index;

            EnumSearchItem searchItem = EnumSearchItem.Item_Init;

            dataBaseResult = new List<DataBaseEnumerationType>();

            DataBaseEnumerationType dataDataBaseEnumerationType;

            // The loop stops at the last line and has no end-of-contents pass, so an enumeration
            // is added only when another header line follows it.
            for ( uint count = 0 ; count < strContents.Length ; count++ )
            {
                // This pattern carries no tag, so any entry header closes the current enumeration.
                if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_ENUMERATION_TYPE_FINISH ).Success == true )
                {
                    // 列挙体型情報検索終了
                    if ( searchItem == EnumSearchItem.Item_Finish )
                    {
                        // The exact value is required, so a size line outside an enumeration (0b10
                        // alone) adds nothing.
                        boolResult = true;

                        // 列挙体型情報一時保管先確保
                        dataDataBaseEnumerationType = new DataBaseEnumerationType();

                        // 列挙体型のIDを一時保管先に保持
                        dataDataBaseEnumerationType.gUi32ID = ui32ID;

                        // 列挙体型のサイズを一時保管先に保持
                        dataDataBaseEnumerationType.gUi32Size = ui32Size;

                        // 列挙体型一時保管先を追加
                        dataBaseResult.Add( dataDataBaseEnumerationType );
                    }

                    // The earlier ID and size remain in the locals but are not used until both
                    // bits are set again.
                    searchItem = EnumSearchItem.Item_Init;

                    // 列挙体型収集開始データかチェックする。
                    if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_ENUMERATION_TYPE_START ).Success == true )
                    {
                        // For example, a header beginning " 5d:" gives 0x5D (93). A header with no
                        // colon is skipped.
                        index = strContents[ count ].IndexOf( SearchConfigMDK.D_KEYWORD_COLON );
                        
                        if ( index != -1 )
                        {
                            // 列挙体型のIDを取得する。
                            ui32ID = Convert.ToUInt32( strContents[ count ].Remove( index ).Trim() , SearchConfigMDK.HEX_NUMBER );

                            searchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_ENUMERATION_TYPE_BYTE_SIZE ).Success == true )
                {
                    // The size is the last blank-separated token; a line ending " 0x1" gives a
                    // size of 1.
                    index = strContents[ count ].LastIndexOf( SearchConfigMDK.D_KEYWORD_BLANK );

                    if ( index != -1 )
                    {
                        index += SearchConfigMDK.D_KEYWORD_BLANK.Length;
                        
                        if ( strContents[ count ].Substring( index ).StartsWith( SearchConfigMDK.D_KEYWORD_HEX_NUMBER_START ) == true )
                        {
                            // 列挙体型のサイズをbytにて取得する。

                            ui32Size = Convert.ToUInt32( strContents[ count ].Substring( index ) , SearchConfigMDK.HEX_NUMBER );

                            // A later size line in the same entry overwrites ui32Size; the bit
                            // stays set.
                            searchItem |= EnumSearchItem.Item_Size;
                        }
                    }
                }
            }

            return ( boolResult );
        }
    }
}
