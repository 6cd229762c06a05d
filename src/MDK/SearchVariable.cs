/*
 * Collects global variables, each with a name, a type reference and a fixed address. A variable
 * header starts an entry without reading its ID, and the name, type, external and location lines
 * each set one bit. The next header of any kind, or the end of the lines, adds the variable only
 * when all five bits are set. Only variables marked external with value 1 and having a DW_OP_addr
 * location are kept, which is why gBoolExternal is always stored as true.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.MDK
{
    /// <summary>
    /// 変数検索処理
    /// </summary>
    internal class SearchVariable
    {

        /// <summary>
        /// 検索項目
        /// </summary>
        private enum EnumSearchItem : int
        {
            Item_Init                   = 0b00000000,

            Item_Start                  = 0b00000001,

            Item_Name                   = 0b00000010,

            Item_Type                   = 0b00000100,

            Item_External               = 0b00001000,

            Item_Location               = 0b00010000,

            /// <summary>
            /// Start | Name | Type | External | Location = 0b00001 + 0b00010 + 0b00100 + 0b01000 +
            /// 0b10000 = 0b11111.
            /// </summary>
            Item_Finish                 = 0b00011111,
        }

        /// <summary>
        /// 変数情報検索処理
        /// </summary>
        /// <param name="strContents"></param>
        /// <param name="dataBaseResult"></param>
        /// <returns></returns>
        public static bool SearchVariableInformation( string[] strContents , out List<DataBaseVariable> dataBaseResult )
        {
            bool boolResult = false;
            string strVariableName = "";
            uint ui32VariableAddress = 0;
            uint ui32AttributeSearchID = 0;
            int index , start , finish , number;

            EnumSearchItem searchItem = EnumSearchItem.Item_Init;
            DataBaseVariable data;

            dataBaseResult = new List<DataBaseVariable>();

            for ( uint count = 0 ; count <= strContents.Length ; count++ )
            {
                // 検索終端かチェック
                // The end of the contents closes the last entry as a header line does.
                if ( count == strContents.Length || Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_VARIABLE_FINISH ).Success == true )
                {
                    // 変数情報検索終了
                    if ( searchItem == EnumSearchItem.Item_Finish )
                    {
                        // All five bits must match exactly, so a variable lacking any one of them,
                        // such as one without an external value of 1, is dropped.
                        boolResult = true;

                        // 変数情報一時保管先確保
                        data = new DataBaseVariable();

                        // 変数名称を一時保管先に保持
                        data.gStrVariableName = strVariableName;

                        // 変数型の属性検索IDを一時保管先に保持
                        data.gUi32AttributeSearchID = ui32AttributeSearchID;

                        // 変数情報の外部参照ありのためTrue固定の決めうちを一時保管先に保持
                        data.gBoolExternal = true;

                        // 変数の配置アドレスを一時保管起先に保持
                        data.gUi32Address = ui32VariableAddress;

                        // 一時保管先を追加
                        dataBaseResult.Add( data );
                    }

                    searchItem = EnumSearchItem.Item_Init;

                    // 変数収集開始データかチェックする。
                    if ( count < strContents.Length && Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_VARIABLE_START ).Success == true )
                    {
                        // Unlike the type searches, no ID is taken from the variable header.
                        searchItem = EnumSearchItem.Item_Start;
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_VARIABLE_NAME ).Success == true )
                {
                    // The name is the last blank-separated token; a line ending " counter" gives
                    // "counter".
                    index = strContents[ count ].LastIndexOf( SearchConfigMDK.D_KEYWORD_BLANK );
                    if ( index != -1 )
                    {
                        index += SearchConfigMDK.D_KEYWORD_BLANK.Length;
                        
                        strVariableName = strContents[ count ].Substring( index );

                        searchItem |= EnumSearchItem.Item_Name;
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_VARIABLE_TYPE ).Success == true )
                {
                    // 変数型の属性検索IDを取得する。
                    if ( SearchConfigMDK.GetAttributeSearchID( strContents[ count ] , out ui32AttributeSearchID ) == true )
                    {
                        // This is reached only on success. A failed parse writes uint.MaxValue
                        // into ui32AttributeSearchID through out and sets no bit.
                        searchItem |= EnumSearchItem.Item_Type;
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_VARIABLE_EXTERNAL ).Success == true )
                {
                    index = strContents[ count ].LastIndexOf( SearchConfigMDK.D_KEYWORD_BLANK );
                    if ( index != -1 )
                    {
                        index += SearchConfigMDK.D_KEYWORD_BLANK.Length;
                        // Only a hex token whose value is 1 sets the bit; "0x1" passes and "0x0"
                        // does not. A token that starts with "0x" but is not valid hex makes
                        // Convert.ToUInt32 throw.
                        if ( strContents[ count ].Substring( index ).StartsWith( SearchConfigMDK.D_KEYWORD_HEX_NUMBER_START) == true )
                        {
                            if ( Convert.ToUInt32( strContents[ count ].Substring( index ) , SearchConfigMDK.HEX_NUMBER ) == 1 )
                            {
                                searchItem |= EnumSearchItem.Item_External;
                            }
                        }
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_VARIABLE_LOCATION ).Success == true )
                {
                    // The address is the text between "DW_OP_addr " and the last blank of the
                    // line; for "{DW_OP_addr 0x100 }" that text is "0x100", parsed as 256.
                    start = strContents[ count ].IndexOf( SearchConfigMDK.D_KEYWORD_VARIABLE_ADDRESS );
                    finish = strContents[ count ].LastIndexOf( SearchConfigMDK.D_KEYWORD_BLANK );
                    if ( start != -1 && finish != -1 )
                    {
                        start += SearchConfigMDK.D_KEYWORD_VARIABLE_ADDRESS.Length;
                        // Precondition: a blank must follow the address. If the address ends the
                        // line, the last blank is the one inside "DW_OP_addr ", number becomes -1
                        // and Substring throws.
                        number = finish - start;

                        // 変数の配置アドレスを取得する。
                        ui32VariableAddress = Convert.ToUInt32( strContents[ count ].Substring( start , number ) , SearchConfigMDK.HEX_NUMBER );

                        // A line with a location but no "DW_OP_addr " leaves this bit clear, so
                        // that variable is not added.
                        searchItem |= EnumSearchItem.Item_Location;
                    }
                }
            }

            return ( boolResult );
        }
    }
}
