/*
 * Builds a list of base types from the lines of a DWARF text dump, pairing each base type's entry
 * ID with its byte size and its name. One pass walks the lines as a small state machine. A
 * base-type header starts an entry and gives its ID, later size and name lines set bits in
 * searchItem, and the next header of any kind, or the end of the lines, closes the entry. An entry
 * is kept only when the start, name and size bits are all set. convertAttributeName decides which
 * names count: it rewrites two short spellings and rejects the long long ones.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.MDK
{
    /// <summary>
    /// 属性変数検索処理
    /// </summary>
    internal class SearchAttribute
    {

        /// <summary>
        /// 検索項目
        /// </summary>
        private enum EnumSearchItem : int
        {
            Item_Init                   = 0b00000000,

            Item_Start                  = 0b00000001,

            Item_Name                   = 0b00000010,

            Item_Size                   = 0b00000100,

            /// <summary>
            /// Start, Name and Size together: 0b001 | 0b010 | 0b100 = 0b111. The bits are OR-ed in
            /// while one entry is read and compared as a whole when it closes.
            /// </summary>
            Item_Finish                 = 0b00000111,
        }

        /// <summary>
        /// 変数情報検索処理
        /// </summary>
        /// <param name="strContents"></param>
        /// <param name="dataBaseResult"></param>
        /// <returns></returns>
        public static bool SearchAttributeInformation(string[] strContents, out List<DataBaseAttribute> dataBaseResult)
        {
            // True exactly when at least one entry is added, so false always comes with an empty
            // list. An empty array makes one pass with count == Length and returns false.
            bool boolResult = false;
            // The values of the entry being read stay from one entry to the next. A stale value
            // never reaches a record, because the bits are reset at every header and must all be
            // set again.
            uint ui32ByteSize = 0;
            string strAttribute = "";
            uint ui32AttributeID = 0;
            int index;

            dataBaseResult = new List<DataBaseAttribute>();

            DataBaseAttribute dataDataBaseAttribute;

            EnumSearchItem searchItem = EnumSearchItem.Item_Init;

            // Each header line closes the entry before it, and the end of the contents closes the
            // last one.
            for ( uint count = 0 ; count <= strContents.Length ; count++ )
            {
                // Because of the short-circuit ||, the extra pass with count == Length never reads
                // strContents[Length]. The header test runs before the size and name tests, so a
                // header line is never read as a size or a name.
                if ( count == strContents.Length || Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_BASE_TYPE_FINISH ).Success == true )
                {
                    // 変数情報検索終了
                    if ( searchItem == EnumSearchItem.Item_Finish )
                    {
                        // This tests for the exact value, not just some bits. A size or name line
                        // seen outside a base type (Start missing, for example 0b110) never
                        // produces an entry.
                        boolResult = true;

                        // 検索IDに該当する属性変数情報一時保管先確保
                        dataDataBaseAttribute = new DataBaseAttribute();

                        // 属性変数の属性のIDを一時保管先に保持
                        dataDataBaseAttribute.gUi32AttributeID = ui32AttributeID;

                        // 属性変数のサイズを一時保管先に保持
                        dataDataBaseAttribute.gUi32AttributeSize = ui32ByteSize;

                        // 属性変数の属性を一時保管先に保持
                        dataDataBaseAttribute.gStrAttributeName = strAttribute;

                        // 属性変数一時保管先を追加
                        dataBaseResult.Add( dataDataBaseAttribute );
                    }

                    // The reset comes before the start check, so every header, whether a base type
                    // or not, ends the current entry.
                    searchItem = EnumSearchItem.Item_Init;

                    // ベース属性変数名称検索開始データかチェックする。
                    if ( count < strContents.Length && Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_BASE_TYPE_START ).Success == true )
                    {
                        // The ID is the hex text before the first colon. For example, a header
                        // beginning "  1a2:" gives "1a2" after Trim, which is 0x1A2 (418). A
                        // prefix that is not hex makes Convert.ToUInt32 throw.
                        index = strContents[ count ].IndexOf( SearchConfigMDK.D_KEYWORD_COLON );
                        // A header without a colon leaves searchItem at Item_Init, so that base
                        // type is skipped.
                        if ( index != -1 )
                        {
                            // 属性変数のIDを取得する。
                            ui32AttributeID = Convert.ToUInt32( strContents[ count ].Remove( index ).Trim() , SearchConfigMDK.HEX_NUMBER );

                            searchItem = EnumSearchItem.Item_Start;
                        }
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_BASE_TYPE_SIZE ).Success == true )
                {
                    // The size is the last blank-separated token of the line.
                    index = strContents[ count ].LastIndexOf( SearchConfigMDK.D_KEYWORD_BLANK );

                    if ( index != -1 )
                    {
                        index += SearchConfigMDK.D_KEYWORD_BLANK.Length;
                        
                        // Only a token starting with "0x" is parsed. Base 16 parsing accepts that
                        // prefix, so a line ending " 0x4" gives a size of 4.
                        if ( strContents[ count ].Substring( index ).StartsWith( SearchConfigMDK.D_KEYWORD_HEX_NUMBER_START ) == true )
                        {
                            // 属性変数のサイズをbytにて取得する。

                            ui32ByteSize = Convert.ToUInt32( strContents[ count ].Substring( index ) , SearchConfigMDK.HEX_NUMBER );

                            // A later size line in the same entry overwrites ui32ByteSize; the bit
                            // simply stays set.
                            searchItem |= EnumSearchItem.Item_Size;
                        }
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_BASE_TYPE_NAME ).Success == true )
                {
                    // This uses the caption with its trailing blank, so the name is everything
                    // after it and may contain spaces, such as "short unsigned int". Sizes use the
                    // last blank instead.
                    index = strContents[ count ].LastIndexOf( SearchConfigMDK.D_KEYWORD_BASE_TYPE_NAME_CAPTION );

                    if ( index != -1 )
                    {
                        index += SearchConfigMDK.D_KEYWORD_BASE_TYPE_NAME_CAPTION.Length;
                        
                        // strAttribute is the out argument, so it receives the converted name, or
                        // an empty string when the name is rejected. Only an accepted name sets
                        // the Name bit.
                        if ( convertAttributeName( strContents[ count ].Substring( index ) , out strAttribute ) == true )
                        {
                            searchItem |= EnumSearchItem.Item_Name;
                        }
                    }
                }
            }

            return ( boolResult );
        }

        /// <summary>
        /// コンパイラ種別に応じた属性名を出力する。
        /// </summary>
        /// <param name="strAttributeName"></param>
        /// <param name="strConvertedAttributeName"></param>
        /// <returns></returns>
        private static bool convertAttributeName( string strAttributeName , out string strConvertedAttributeName )
        {
            bool boolResult = false;

            strConvertedAttributeName = "";

            // The match is exact and case-sensitive on the whole string. For example, "short
            // unsigned int" becomes "unsigned short", while "unsigned int" falls through to
            // default and is kept unchanged.
            switch ( strAttributeName )
            {
                case "short int":

                    strConvertedAttributeName = "short";

                    boolResult = true;

                    break;
                case "short unsigned int":

                    strConvertedAttributeName = "unsigned short";

                    boolResult = true;

                    break;
                // The four long long spellings return false, so the caller sets no Name bit for
                // such a base type and records no entry for it.
                case "long long int":
                    boolResult = false;
                    break;
                case "long long unsigned int":
                    boolResult = false;
                    break;
                case "long long":
                    boolResult = false;
                    break;
                case "unsigned long long":
                    boolResult = false;
                    break;
                default:

                    strConvertedAttributeName = strAttributeName;

                    boolResult = true;

                    break;
            }

            return ( boolResult );
        }
    }
}
