/*
 * Holds the settings shared by the MDK search classes: regular-expression patterns for lines of a
 * DWARF text dump, plain substrings used as markers, number bases, a fixed pointer size of 4, and
 * the parser for type references. The patterns are passed to Regex.Match without anchors, so they
 * match anywhere in a line. The header pattern with no tag (hex digits, colon, a number, "=" and
 * "0x") matches every entry header, so a search that tests a FINISH or END constant built from it
 * ends its entry at the next header of any kind. Several constants share one text, such as the
 * DW_AT_type, DW_AT_name and DW_AT_byte_size ones and the "0  null" terminators, so which field a
 * line fills depends only on the class and branch that reads it. The blank, colon, parentheses,
 * "0x" and caption constants are used as plain text with IndexOf, LastIndexOf or StartsWith, not
 * as patterns. GetAttributeSearchID turns a type-reference line into the hex number that the
 * searches store as an attribute ID.
 */
using System;

namespace ElfMapConverter_Root.Generator.MDK
{
    /// <summary>
    /// MDKコンパイラ向け収集コンフィグクラス
    /// </summary>
    class SearchConfigMDK
    {

        /// <summary>
        /// 検索キーワード：MDKコンパイラであること。
        /// </summary>
        public const string D_KEYWORD_COMPILER_TYPE_MDK                         = @"DW_AT_producer\s.+ARM\s+Compiler";

        /// <summary>
        /// 検索キーワード：変数収集開始
        /// </summary>
        public const string D_KEYWORD_VARIABLE_START                            = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_variable";

        /// <summary>
        /// 検索キーワード：変数名称
        /// </summary>
        public const string D_KEYWORD_VARIABLE_NAME                             = @"DW_AT_name";

        /// <summary>
        /// 検索キーワード：変数型
        /// </summary>
        public const string D_KEYWORD_VARIABLE_TYPE                             = @"DW_AT_type";

        /// <summary>
        /// 検索キーワード：外部参照のある変数か
        /// </summary>
        public const string D_KEYWORD_VARIABLE_EXTERNAL                         = @"DW_AT_external";

        /// <summary>
        /// 検索キーワード：変数配置アドレス
        /// </summary>
        public const string D_KEYWORD_VARIABLE_LOCATION                         = @"DW_AT_location";

        /// <summary>
        /// 検索キーワード：変数アドレスの項目
        /// </summary>
        public const string D_KEYWORD_VARIABLE_ADDRESS                          = @"DW_OP_addr ";

        /// <summary>
        /// 検索キーワード：変数収集終了
        /// </summary>
        public const string D_KEYWORD_VARIABLE_FINISH                           = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x";

        /// <summary>
        /// 検索キーワード：構造体型収集開始
        /// </summary>
        public const string D_KEYWORD_STRUCTURE_TYPE_START                      = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_structure_type";

        /// <summary>
        /// 検索キーワード：構造体の型サイズ
        /// </summary>
        public const string D_KEYWORD_STRUCTURE_TYPE_BYTE_SIZE                  = @"DW_AT_byte_size";

        /// <summary>
        /// 検索キーワード：構造体型収集終了
        /// </summary>
        public const string D_KEYWORD_STRUCTURE_TYPE_FINISH                     = @"0  null";

        /// <summary>
        /// 検索キーワード：構造体メンバー収集開始
        /// </summary>
        public const string D_KEYWORD_MEMBER_START                              = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_member";

        /// <summary>
        /// 検索キーワード：メンバー型
        /// </summary>
        public const string D_KEYWORD_MEMBER_TYPE                               = @"DW_AT_type";

        /// <summary>
        /// 検索キーワード：メンバー名称
        /// </summary>
        public const string D_KEYWORD_MEMBER_NAME                               = @"DW_AT_name";

        /// <summary>
        /// 検索キーワード：メンバー配置アドレス
        /// </summary>
        public const string D_KEYWORD_MEMBER_LOCATION                           = @"DW_AT_data_member_location";

        /// <summary>
        /// 検索キーワード：メンバー配置キャプション
        /// </summary>
        public const string D_KEYWORD_MEMBER_LOCATION_CAPTION                   = @"DW_OP_plus_uconst ";

        /// <summary>
        /// 検索キーワード：メンバー配置終端記号
        /// </summary>
        public const string D_KEYWORD_MEMBER_LOCATION_END                       = @" }";

        /// <summary>
        /// 検索キーワード：構造体メンバー完了
        /// </summary>
        public const string D_KEYWORD_MEMBER_END                                = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x";

        /// <summary>
        /// 検索キーワード：構造体メンバー収集終了
        /// </summary>
        public const string D_KEYWORD_MEMBER_FINISH                             = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x";

        /// <summary>
        /// 検索キーワード：ベース型収集開始
        /// </summary>
        public const string D_KEYWORD_BASE_TYPE_START                           = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_base_type";

        /// <summary>
        /// 検索キーワード：ベース型名称
        /// </summary>
        public const string D_KEYWORD_BASE_TYPE_NAME                            = @"DW_AT_name";

        /// <summary>
        /// 検索キーワード：ベース型名称キャプション
        /// </summary>
        public const string D_KEYWORD_BASE_TYPE_NAME_CAPTION                    = "DW_AT_name ";

        /// <summary>
        /// 検索キーワード：ベース型のサイズ
        /// </summary>
        public const string D_KEYWORD_BASE_TYPE_SIZE                            = @"DW_AT_byte_size";

        /// <summary>
        /// 検索キーワード：ベース型収集終了
        /// </summary>
        public const string D_KEYWORD_BASE_TYPE_FINISH                          = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x";


        /// <summary>
        /// 検索キーワード：配列型収集開始
        /// </summary>
        public const string D_KEYWORD_ARRAY_TYPE_START                          = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_array_type";

        /// <summary>
        /// 検索キーワード：配列型の型
        /// </summary>
        public const string D_KEYWORD_ARRAY_TYPE_TYPE                           = @"DW_AT_type";

        /// <summary>
        /// 検索キーワード：配列型の下位型
        /// </summary>
        public const string D_KEYWORD_ARRAY_TYPE_SUBRANGE_TYPE                  = @"DW_TAG_subrange_type";

        /// <summary>
        /// 検索キーワード：配列要素の添字の上限
        /// </summary>
        public const string D_KEYWORD_ARRAY_TYPE_UPPER_BOUND                    = @"DW_AT_upper_bound";

        /// <summary>
        /// 検索キーワード：配列下位型の終端記号
        /// </summary>
        public const string D_KEYWORD_ARRAY_TYPE_FINISH                         = @"0  null";

        /// <summary>
        /// 検索キーワード：配列型の終端記号
        /// </summary>
        public const string D_KEYWORD_ARRAY_TYPE_END                            = @"0  null";

        /// <summary>
        /// 検索キーワード：ポインタ型収集開始
        /// </summary>
        public const string D_KEYWORD_POINTER_TYPE_START                        = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_pointer_type";

        /// <summary>
        /// 検索キーワード：列挙体型収集開始
        /// </summary>
        public const string D_KEYWORD_ENUMERATION_TYPE_START                    = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_enumeration_type";

        /// <summary>
        /// 検索キーワード：列挙体のサイズ
        /// </summary>
        public const string D_KEYWORD_ENUMERATION_TYPE_BYTE_SIZE                = @"DW_AT_byte_size";

        /// <summary>
        /// 検索キーワード：列挙体型収集終了
        /// </summary>
        public const string D_KEYWORD_ENUMERATION_TYPE_FINISH                   = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x";

        /// <summary>
        /// 検索キーワード：volatile型収集開始
        /// </summary>
        public const string D_KEYWORD_VOLATILE_TYPE_START                       = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_volatile_type";

        /// <summary>
        /// 検索キーワード：volatile型の型
        /// </summary>
        public const string D_KEYWORD_VOLATILE_TYPE_TYPE                        = @"DW_AT_type";

        /// <summary>
        /// 検索キーワード：volatile型収集終了
        /// </summary>
        public const string D_KEYWORD_VOLATILE_TYPE_FINISH                      = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x";

        /// <summary>
        /// 検索キーワード：typedef型収集開始
        /// </summary>
        public const string D_KEYWORD_TYPEDEF_START                             = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_typedef";

        /// <summary>
        /// 検索キーワード：typedef型の型
        /// </summary>
        public const string D_KEYWORD_TYPEDEF_TYPE                              = @"DW_AT_type";

        /// <summary>
        /// 検索キーワード：typedef型収集終了
        /// </summary>
        public const string D_KEYWORD_TYPEDEF_FINISH                            = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x";

        /// <summary>
        /// 検索キーワード：const型収集開始
        /// </summary>
        public const string D_KEYWORD_CONST_TYPE_START                          = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_const_type";

        /// <summary>
        /// 検索キーワード：const型の型
        /// </summary>
        public const string D_KEYWORD_CONST_TYPE_TYPE                           = @"DW_AT_type";


        /// <summary>
        /// 検索キーワード：const型収集終了
        /// </summary>
        public const string D_KEYWORD_CONST_TYPE_FINISH                         = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x";

        /// <summary>
        /// 検索キーワード：restrict型収集開始
        /// </summary>
        public const string D_KEYWORD_RESTRICT_TYPE_START                       = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x.+DW_TAG_restrict_type";

        /// <summary>
        /// 検索キーワード：restrict型の型
        /// </summary>
        public const string D_KEYWORD_RESTRICT_TYPE_TYPE                        = @"DW_AT_type";

        /// <summary>
        /// 検索キーワード：restrict型収集終了
        /// </summary>
        public const string D_KEYWORD_RESTRICT_TYPE_FINISH                      = @"[0-9a-fA-F]+:\s+\d+\s+=\s+0x";

        /// <summary>
        /// 検索キーワード：空白
        /// </summary>
        public const string D_KEYWORD_BLANK                                     = @" ";

        /// <summary>
        /// 検索キーワード：コロン
        /// </summary>
        public const string D_KEYWORD_COLON                                     = @":";

        /// <summary>
        /// 検索キーワード：括弧開始
        /// </summary>
        public const string D_KEYWORD_START_PARENTHESES                         = @"(";

        /// <summary>
        /// 検索キーワード：括弧終了
        /// </summary>
        public const string D_KEYWORD_STOP_PARENTHESES                          = @")";

        /// <summary>
        /// 検索キーワード：16進数
        /// </summary>
        public const string D_KEYWORD_HEX_NUMBER_START                          = @"0x";

        /// <summary>
        /// 16進数定義
        /// </summary>
        public const int HEX_NUMBER = 16;

        /// <summary>
        /// 10進数定義
        /// </summary>
        public const int DEC_NUMBER = 10;

        /// <summary>
        /// ポインタサイズ
        /// </summary>
        public const uint POINTER_SIZE = 4;

        /// <summary>
        /// 属性IDを取得する。
        /// </summary>
        /// <param name="strContent"></param>
        /// <param name="ui32ID"></param>
        /// <returns></returns>
        public static bool GetAttributeSearchID(string strContent, out uint ui32ID)
        {
            // Stays false until one of the two forms below yields a number.
            bool boolResult = false;

            // uint.MaxValue is what ui32ID holds whenever false is returned. Callers receive it
            // through out even on failure, but they set their type bit only on true.
            ui32ID = uint.MaxValue;

            // Both searches take the last occurrence, so on a line with several parentheses only
            // the final pair is read.
            int start = strContent.LastIndexOf( SearchConfigMDK.D_KEYWORD_START_PARENTHESES );

            int finish = strContent.LastIndexOf( SearchConfigMDK.D_KEYWORD_STOP_PARENTHESES );

            // Precondition: the last ")" must come after the last "(". Otherwise the length below
            // is negative and Substring throws ArgumentOutOfRangeException.
            if ( start != -1 && finish != -1 )
            {
                // Steps past "(". For example, "... (0x1a2)" gives "0x1a2", which is 0x1A2.
                start += SearchConfigMDK.D_KEYWORD_START_PARENTHESES.Length;

                // This is the length of the text between the parentheses, with both excluded. For
                // "(0x1a2)" with "(" at 10 and ")" at 16, start becomes 11 and number is 16 - 11 =
                // 5.
                int number = finish - start;

                // Base 16 parsing accepts the "0x" prefix. Text that is not hex throws
                // FormatException here rather than falling back to the blank form, and a value
                // above uint.MaxValue throws OverflowException.
                ui32ID = Convert.ToUInt32( strContent.Substring( start , number ) , SearchConfigMDK.HEX_NUMBER );

                boolResult = true;
            }

            // Lines without a parenthesized reference fall back to reading the last
            // blank-separated token.
            if ( boolResult == false )
            {
                start = strContent.LastIndexOf( SearchConfigMDK.D_KEYWORD_BLANK );

                if ( start != -1 )
                {
                    // This steps past the blank. For example, "DW_AT_type 0x3c" gives "0x3c",
                    // which is 0x3C (60).
                    start += SearchConfigMDK.D_KEYWORD_BLANK.Length;

                    // A token that does not start with lowercase "0x" is rejected, so the method
                    // returns false with uint.MaxValue.
                    if ( strContent.Substring( start ).StartsWith( SearchConfigMDK.D_KEYWORD_HEX_NUMBER_START ) == true )
                    {
                        ui32ID = Convert.ToUInt32( strContent.Substring( start ) , SearchConfigMDK.HEX_NUMBER );

                        boolResult = true;
                    }
                }
            }

            // True means ui32ID holds a parsed reference. The const, restrict, typedef, structure
            // member and variable searches set their Type bit only on true.
            return ( boolResult );
        }
    }
}
