/*
 * Builds DataBaseStructure records, each holding an ID, a byte size and a member list, from the
 * dump lines. A '+ structure_type' header opens a structure with a fresh member list. Each
 * following '| member' header opens a member whose name, type and data_member_location lines fill
 * shared locals. A member is appended once all four member flags are set and the next '0x…:'
 * header or '+-- 0' line is reached. The '+-- 0' line then emits the structure if Item_Start and
 * Item_Size are set and returns the state to Item_Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.IAR
{
    class SearchStructureMember
    {
        /// <summary>Search Structure Member.Item contents of elf map file is analyzed.</summary>
        /// <param name="strContents">Elf map file contents</param>
        /// <param name="dataBaseResult">Search result current Database Table(Structure member)</param>
        /// <returns>Search result.true is has also the item which search.false is not existing.</returns>
        public static bool SearchStructureMemberInformation(string[] strContents, out List<DataBaseStructure> dataBaseResult)
        {
            bool blRetAnswer = false;

            string str_MemberName = "";
            uint ui32_DataMemberLocation = 0;
            uint ui32_StructureID = 0;
            uint ui32_StructureByteSize = 0;
            uint ui32_AttributeID = 0;
            int i = 0;
            int j = 0;
            int k = 0;
            // Structure flags use the low bits and member flags the higher ones, so one value
            // tracks both levels. Flushing a member overwrites it with Item_Finish, which drops
            // every member bit.
            EnumSearchItem eEnumSearchItem = EnumSearchItem.Item_Init;
            DataBaseStructure dataBaseRecordTemp;
            // Replaced at each structure header, so every recorded structure owns its own list.
            List<DataBaseStructureMember> dataBaseStructureMemberList = null;
            DataBaseStructureMember dataBaseStructureMember = null;

            dataBaseResult = new List<DataBaseStructure>();

            for (uint ui = 0; ui < strContents.Length; ui++)
            {
                if (Regex.Match(strContents[ui], @"\+-- 0").Success)// \+-- 0
                {
                    // Create the member record.
                    if ((eEnumSearchItem & EnumSearchItem.Item_Next) == EnumSearchItem.Item_Next)
                    {
                        dataBaseStructureMember = new DataBaseStructureMember();
                        dataBaseStructureMember.gStrName = str_MemberName;
                        dataBaseStructureMember.gUi32AttributeID = ui32_AttributeID;
                        dataBaseStructureMember.gUi32DataMemberLocation = ui32_DataMemberLocation;

                        dataBaseStructureMemberList.Add(dataBaseStructureMember);

                        // After a member is stored the state becomes Item_Finish. A structure with
                        // at least one stored member is therefore emitted at its closing line even
                        // if no byte_size line set Item_Size.
                        eEnumSearchItem = EnumSearchItem.Item_Finish;
                    }

                    // Example: header, byte_size, then two complete members. The state is 0x03
                    // after each flush, so the structure is recorded with that size and both
                    // members.
                    if ((eEnumSearchItem & EnumSearchItem.Item_Finish) == EnumSearchItem.Item_Finish)
                    {
                        blRetAnswer = true;

                        // Record creation.
                        dataBaseRecordTemp = new DataBaseStructure();
                        dataBaseRecordTemp.gUi32StructureID = ui32_StructureID;
                        dataBaseRecordTemp.gUi32StructureByteSize = ui32_StructureByteSize;
                        dataBaseRecordTemp.gDataBaseStructureMember = dataBaseStructureMemberList;

                        // Record addition.
                        dataBaseResult.Add(dataBaseRecordTemp);
                    }
                    eEnumSearchItem = EnumSearchItem.Item_Init;
                }
                else if (Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:.+\+\s+structure_type").Success)// 0x[0-9a-fA-F]+:.+\+\s+structure_type
                {
                    // Get an ID.
                    int i_Temp = strContents[ui].IndexOf(":");
                    if (i_Temp != -1)
                    {
                        // The ID is the text before the first colon, trimmed, converted with the
                        // HEX_NUMBER base.
                        ui32_StructureID = Convert.ToUInt32(strContents[ui].Remove(i_Temp).Trim(), SearchConfigIAR.HEX_NUMBER);
                        eEnumSearchItem = EnumSearchItem.Item_Start;
                        dataBaseStructureMemberList = new List<DataBaseStructureMember>();
                    }
                }
                // A byte size read while a member is open is that member's own (a bit-field's),
                // not the structure's.
                else if (Regex.Match(strContents[ui], @"\|\s+byte_size").Success
                    && (eEnumSearchItem & EnumSearchItem.Item_Member) == 0)// \|\s+byte_size
                {
                    // Get  size.
                    int i_Temp = strContents[ui].LastIndexOf(" ");
                    if (i_Temp != -1)
                    {
                        i_Temp += " ".Length;// Next word head (Delete mark)
                        // The structure size is the last space-separated word. This branch is
                        // skipped while a member is open, because the Item_Member guard above
                        // excludes it.
                        ui32_StructureByteSize = Convert.ToUInt32(strContents[ui].Substring(i_Temp), SearchConfigIAR.HEX_NUMBER);
                        eEnumSearchItem |= EnumSearchItem.Item_Size;
                    }
                }
                else if (Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:").Success)// 0x[0-9a-fA-F]+:
                {
                    // Create the member record.
                    if ((eEnumSearchItem & EnumSearchItem.Item_Next) == EnumSearchItem.Item_Next)
                    {
                        // Any other header closes the current member. When name, type and location
                        // were all read, the member is appended whatever kind of entry the new
                        // header starts.
                        dataBaseStructureMember = new DataBaseStructureMember();
                        dataBaseStructureMember.gStrName = str_MemberName;
                        dataBaseStructureMember.gUi32AttributeID = ui32_AttributeID;
                        dataBaseStructureMember.gUi32DataMemberLocation = ui32_DataMemberLocation;

                        dataBaseStructureMemberList.Add(dataBaseStructureMember);

                        eEnumSearchItem = EnumSearchItem.Item_Finish;
                    }

                    // A member header counts only inside a structure, where Item_Start is set.
                    // Member headers that follow an Item_Init state are ignored.
                    if (Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:.+\|\s+member").Success
                        && ((eEnumSearchItem & EnumSearchItem.Item_Start) == EnumSearchItem.Item_Start))// 0x[0-9a-fA-F]+:.+\|\s+member
                    {
                        if (dataBaseStructureMemberList == null)
                        {
                            dataBaseStructureMemberList = new List<DataBaseStructureMember>();
                        }
                        // A member starts without a name, so the structure's own name is not
                        // taken for a member that has none.
                        eEnumSearchItem = (eEnumSearchItem | EnumSearchItem.Item_Member) & ~EnumSearchItem.Item_Name;
                    }
                }
                else if (Regex.Match(strContents[ui], @"\|\s+name").Success)// \|\s+name
                {
                    // The name is the last space-separated word. Before the first member this is
                    // the structure's own name, and the member header clears Item_Name so that
                    // name is not reused.
                    i = strContents[ui].LastIndexOf(" ");
                    if (i != -1)
                    {
                        i += " ".Length;// Next word head (Delete mark)
                        str_MemberName = strContents[ui].Substring(i);
                        eEnumSearchItem |= EnumSearchItem.Item_Name;
                    }
                }
                else if (Regex.Match(strContents[ui], @"\|\s+type\s").Success)// \|\s+type\s
                {
                    i = strContents[ui].LastIndexOf(" ");
                    if (i != -1)
                    {
                        i += " ".Length;// Next word head (Delete mark)
                        // The member's type ID is the last space-separated word, converted with
                        // the HEX_NUMBER base.
                        ui32_AttributeID = Convert.ToUInt32(strContents[ui].Substring(i), SearchConfigIAR.HEX_NUMBER);
                        eEnumSearchItem |= EnumSearchItem.Item_Type;
                    }
                }
                else if (Regex.Match(strContents[ui], @"\|\s+data_member_location").Success)// \|\s+data_member_location
                {
                    i = strContents[ui].LastIndexOf(" ");
                    j = strContents[ui].LastIndexOf("]");
                    if (i != -1 && j != -1)
                    {
                        i += " ".Length;// Next word head (Delete mark)
                        // k is the length of the offset text, from after the last space to the
                        // last ']'; e.g. a line ending ' 4]' gives '4'.
                        k = j - i;// Character number cut out from data_member_location
                        // Unlike the IDs, the offset is parsed with the DEC_NUMBER base.
                        ui32_DataMemberLocation = Convert.ToUInt32(strContents[ui].Substring(i, k), SearchConfigIAR.DEC_NUMBER);
                        eEnumSearchItem |= EnumSearchItem.Item_Member_Location;
                    }
                }
            }
            return blRetAnswer;
        }

        #region Internal EnumSearchItem type

        private enum EnumSearchItem
        {
            Item_Init = 0x00,
            Item_Start = 0x01,
            Item_Size = 0x02,
            Item_Member = 0x04,
            Item_Name = 0x10,
            Item_Type = 0x20,
            Item_Member_Location = 0x40,
            /// <summary>
            /// Item_Finish (0x03) marks a structure ready to emit. Item_Next (0x74) marks a member
            /// with every part read.
            /// </summary>
            Item_Finish = (Item_Start|Item_Size),
            Item_Next = (Item_Member|Item_Name|Item_Type|Item_Member_Location),
        }

        #endregion
    }
}
