/*
 * Collects structure types and their members from the dump lines in one pass. A structure header
 * gives the structure's ID from the hex before its colon and starts a new member list. Its byte
 * size, its member entries and a closing "0  null" line follow. Each member's name, type reference
 * and decimal offset build up in shared locals and bits, and the member is stored once all four
 * member bits are set and a later header or null line closes it. The null line stores the
 * structure when Start and Size are set, but boolNonMemberEntryOpen lets a null line that ends
 * another entry pass without closing the structure.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.MDK
{
    /// <summary>
    /// 構造体メンバー検索処理
    /// </summary>
    internal class SearchStructureMember
    {

        /// <summary>
        /// 検索項目
        /// </summary>
        private enum EnumSearchItem : int
        {
            /// <summary>
            /// 　検索開始序
            /// </summary>
            Item_Init                       = 0b00000000,

            Item_Start                      = 0b00000001,

            Item_Size                       = 0b00000010,

            Item_Member                     = 0b00000100,

            Item_Name                       = 0b00010000,

            Item_Type                       = 0b00100000,

            Item_Member_Location            = 0b01000000,

            /// <summary>
            /// Start | Size = 0b11. It is tested with a mask, so other bits may be set as well.
            /// </summary>
            Item_Finish                     = 0b00000011,

            /// <summary>
            /// Member | Name | Type | Member_Location = 0b100 + 0b10000 + 0b100000 + 0b1000000. A
            /// member is complete only when all four are set.
            /// </summary>
            Item_Next                       = 0b01110100,
        }

        /// <summary>
        /// 構造体メンバー情報位置検索処理
        /// </summary>
        /// <param name="strContents"></param>
        /// <param name="dataBaseResult"></param>
        /// <returns></returns>
        public static bool SearchStructureMemberInformation(string[] strContents, out List<DataBaseStructure> dataBaseResult)
        {
            bool boolResult = false;

            string strName = "";
            uint ui32DataMemberLocation = 0;
            uint ui32AttributeID = 0;
            uint ui32StructureID = 0;
            uint ui32StructureSize = 0;
            int start, finish , number;

            // This is true while the most recent header line was not a member header. The next "0
            // null" line is then taken as that entry's terminator and skipped, so it does not
            // close the structure.
            bool boolNonMemberEntryOpen = false;

            EnumSearchItem searchItem = EnumSearchItem.Item_Init;

            DataBaseStructure dataDataBaseStructure;
            // This is the member list of the structure being read. It is replaced at each
            // structure header and handed to the stored structure, so each stored structure keeps
            // its own list.
            List<DataBaseStructureMember> dataStructureMember = null;
            DataBaseStructureMember dataDataBaseStructureMember = null;

            dataBaseResult = new List<DataBaseStructure>();

            for ( uint count = 0 ; count < strContents.Length ; count++ )
            {
                // A "0  null" line ends a list of child entries; when no non-member entry is open,
                // it ends the structure.
                if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_STRUCTURE_TYPE_FINISH ).Success == true )
                {
                    if ( boolNonMemberEntryOpen == true )
                    {
                        boolNonMemberEntryOpen = false;
                        continue;
                    }

                    // 構造体型メンバー情報収集中
                    if ( ( searchItem & EnumSearchItem.Item_Next ) == EnumSearchItem.Item_Next )
                    {
                        // All four member bits are set, so the pending member is stored before the
                        // structure closes. Item_Member is set only after the list exists, so the
                        // list is not null here.
                        dataDataBaseStructureMember = new DataBaseStructureMember();

                        // メンバー名称
                        dataDataBaseStructureMember.gStrName = strName;

                        // メンバー型の属性検索ID
                        dataDataBaseStructureMember.gUi32AttributeID = ui32AttributeID;

                        // メンバー配置アドレス
                        dataDataBaseStructureMember.gUi32DataMemberLocation = ui32DataMemberLocation;

                        // 構造体のメンバーとして追加
                        dataStructureMember.Add( dataDataBaseStructureMember );

                        // メンバー情報収集終了
                        searchItem = EnumSearchItem.Item_Finish;
                    }

                    // 構造体型収集終了
                    if ( ( searchItem & EnumSearchItem.Item_Finish ) == EnumSearchItem.Item_Finish )
                    {
                        // The structure is stored whenever Start and Size are both set, with
                        // whatever members were completed so far.
                        boolResult = true;

                        // 構造体型情報収集終了
                        dataDataBaseStructure = new DataBaseStructure();

                        // 構造体IDを格納
                        dataDataBaseStructure.gUi32StructureID = ui32StructureID;

                        // 構造体サイズを格納
                        dataDataBaseStructure.gUi32StructureByteSize = ui32StructureSize;

                        // 構造体のメンバー情報リストを格納
                        dataDataBaseStructure.gDataBaseStructureMember = dataStructureMember;

                        // 構造体型情報リストを格納
                        dataBaseResult.Add( dataDataBaseStructure );
                    }

                    // After this reset, size, name and member lines do not count toward a
                    // structure until the next structure header sets Start.
                    searchItem = EnumSearchItem.Item_Init;
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_STRUCTURE_TYPE_START ).Success == true )
                {
                    // The ID is the hex text before the first colon, as in the other searches; for
                    // example, " 4b:" gives 75.
                    start = strContents[ count ].IndexOf( SearchConfigMDK.D_KEYWORD_COLON );
                    if ( start != -1 )
                    {
                        // 構造体型のIDを取得
                        ui32StructureID = Convert.ToUInt32( strContents[ count ].Remove( start ).Trim() , SearchConfigMDK.HEX_NUMBER );

                        // Replacing searchItem drops any half-read member of an earlier structure.
                        searchItem = EnumSearchItem.Item_Start;

                        dataStructureMember = new List<DataBaseStructureMember>();
                    }
                }
                // A byte size read while a member is open is that member's own (a bit-field's),
                // not the structure's.
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_STRUCTURE_TYPE_BYTE_SIZE ).Success == true
                    && ( searchItem & EnumSearchItem.Item_Member ) != EnumSearchItem.Item_Member )
                {
                    // The size is the last blank-separated token, parsed as hex only when it
                    // starts with "0x".
                    start = strContents[ count ].LastIndexOf( SearchConfigMDK.D_KEYWORD_BLANK );
                    
                    if ( start != -1 )
                    {
                        start += SearchConfigMDK.D_KEYWORD_BLANK.Length;

                        if ( strContents[ count ].Substring( start ).StartsWith( SearchConfigMDK.D_KEYWORD_HEX_NUMBER_START ) == true )
                        {
                            // 構造体全体のサイズを取得する。
                            ui32StructureSize = Convert.ToUInt32( strContents[ count ].Substring( start ) , SearchConfigMDK.HEX_NUMBER );

                            searchItem |= EnumSearchItem.Item_Size;
                        }
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_MEMBER_END ).Success == true )
                {
                    // メンバー収集中
                    if ( ( searchItem & EnumSearchItem.Item_Next ) == EnumSearchItem.Item_Next )
                    {
                        // Any other header ends the member being read. It is stored only if its
                        // name, type and location were all seen.
                        dataDataBaseStructureMember = new DataBaseStructureMember();

                        // メンバー名称
                        dataDataBaseStructureMember.gStrName = strName;

                        // メンバー型の属性検索ID
                        dataDataBaseStructureMember.gUi32AttributeID = ui32AttributeID;

                        // メンバー配置アドレス
                        dataDataBaseStructureMember.gUi32DataMemberLocation = ui32DataMemberLocation;

                        // 構造体のメンバーとして追加
                        dataStructureMember.Add( dataDataBaseStructureMember );

                        // This clears the member bits and marks Start and Size, ready for the next
                        // member.
                        searchItem = EnumSearchItem.Item_Finish;
                    }

                    // The flag is reset here so that only the kind of this latest header decides
                    // whether the next null line is skipped.
                    boolNonMemberEntryOpen = false;

                    // 構造体型のメンバー情報収集を開始

                    // 次に情報収集
                    if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_MEMBER_START ).Success == true )
                    {
                        // Member headers outside a structure, with Start clear, are ignored.
                        if ( ( searchItem & EnumSearchItem.Item_Start ) == EnumSearchItem.Item_Start )
                        {
                            if ( dataStructureMember == null  )
                            {
                                dataStructureMember = new List<DataBaseStructureMember>();
                            }

                            // A member starts without a name, so the structure's own name is not
                            // taken for a member that has none.
                            searchItem = ( searchItem | EnumSearchItem.Item_Member ) & ~EnumSearchItem.Item_Name;
                        }
                    }
                    else
                    {
                        // A header that is not a member opens an entry whose "0  null" terminator
                        // must not end the structure.
                        boolNonMemberEntryOpen = true;
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_MEMBER_NAME ).Success == true )
                {
                    // The name is the last blank-separated token, so only the final word of the
                    // line is kept.
                    start = strContents[ count ].LastIndexOf( SearchConfigMDK.D_KEYWORD_BLANK );

                    if ( start != -1 )
                    {
                        start += SearchConfigMDK.D_KEYWORD_BLANK.Length;

                        // メンバー名称
                        strName = strContents[ count ].Substring( start );
                        
                        searchItem |= EnumSearchItem.Item_Name;
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_MEMBER_TYPE ).Success == true )
                {
                    // メンバー型の属性検索IDを取得する。
                    if ( SearchConfigMDK.GetAttributeSearchID( strContents[ count ] , out ui32AttributeID ) == true )
                    {
                        // This is reached only on success. A failed parse writes uint.MaxValue
                        // into ui32AttributeID through out and sets no bit.
                        searchItem |= EnumSearchItem.Item_Type;
                    }
                }
                else if ( Regex.Match( strContents[ count ] , SearchConfigMDK.D_KEYWORD_MEMBER_LOCATION ).Success == true )
                {
                    // The offset is the text between "DW_OP_plus_uconst " and the last " }". For
                    // "{DW_OP_plus_uconst 12 }" that text is "12".
                    start = strContents[ count ].LastIndexOf( SearchConfigMDK.D_KEYWORD_MEMBER_LOCATION_CAPTION );
                    finish = strContents[ count ].LastIndexOf( SearchConfigMDK.D_KEYWORD_MEMBER_LOCATION_END );
                    if ( start != -1 && finish != -1 )
                    {
                        start += SearchConfigMDK.D_KEYWORD_MEMBER_LOCATION_CAPTION.Length;
                        // Precondition: " }" must come after the caption; otherwise number is
                        // negative and Substring throws ArgumentOutOfRangeException.
                        number = finish - start;

                        // メンバーの配置アドレスを取得する。
                        ui32DataMemberLocation = Convert.ToUInt32( strContents[ count ].Substring( start , number ) , SearchConfigMDK.DEC_NUMBER );

                        // The offset was parsed in base 10, unlike the hex IDs and sizes, so "12"
                        // gives 12, not 18.
                        searchItem |= EnumSearchItem.Item_Member_Location;
                    }
                }
            }

            // True once at least one structure has been stored.
            return ( boolResult );
        }
    }
}
