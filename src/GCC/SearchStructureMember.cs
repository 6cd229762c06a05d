/*
 * Scans the lines of a textual DWARF dump and builds a DataBaseStructure, with its members, for
 * each depth-1 DW_TAG_structure_type entry. One pass drives a bit-flag state: the structure header
 * sets Item_Start and its DW_AT_byte_size sets Item_Size, while each depth-2 DW_TAG_member
 * collects a name, a type ID and a member location. A member is committed at the next depth-2 line
 * and a structure at the next depth-1 line. Returns true once any structure was recorded.
 */
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;
using System;
using System.Text.RegularExpressions;

namespace ElfMapConverter_Root.Generator.GCC
{
    class SearchStructureMember
    {
        /// <summary>
        /// Item_Finish (1 | 2 = 3) marks a structure that can be emitted. Item_Next (4 | 16 | 32 |
        /// 64 = 116) marks a member that can be committed, so a member missing its name, type or
        /// location never matches and is dropped.
        /// </summary>
        private enum EnumSearchItem
        {
            Item_Init = 0,
            Item_Start = 1 << 0,
            Item_Size = 1 << 1,
            Item_Member = 1 << 2,
            Item_Name = 1 << 4,
            Item_Type = 1 << 5,
            Item_Member_Location = 1 << 6,
            Item_Member_Finish = 1 << 7,
            Item_Finish = Item_Start | Item_Size,
            Item_Next = Item_Member | Item_Name | Item_Type | Item_Member_Location,
        }

        /// <summary>
        /// dataBaseResult is always a new list, even when nothing matches. The locals keep their
        /// values across entries, so a state bit, not the stored value, shows whether the current
        /// entry supplied it.
        /// </summary>
        public static bool SearchStructureMemberInformation(string[] strContents, out List<DataBaseStructure> dataBaseResult)
        {
            bool boolResult = false;
            string strName = "";
            uint ui32Location = 0, ui32AttributeID = 0, ui32StructSize = 0, ui32TypeAttributeValue = 0;
            int iStringStartCount, iStringEndCount;
            EnumSearchItem enumSearchItem = EnumSearchItem.Item_Init;
            DataBaseStructure tmpDataBaseStructure;
            List<DataBaseStructureMember> tmpDataBaseStructureMember = null;
            DataBaseStructureMember tmpDataBaseStructureMemberSub = null;

            dataBaseResult = new List<DataBaseStructure>();

            for (uint i = 0; i < strContents.Length; i++)
            {
                // Any depth-1 line closes the previous entry: a structure with both Item_Start and
                // Item_Size is emitted with its member list, and the state then resets. A
                // structure that had no DW_AT_byte_size line is never emitted.
                if (Regex.Match(strContents[i], "<1>").Success)
                {
                    if ((enumSearchItem & EnumSearchItem.Item_Finish) == EnumSearchItem.Item_Finish)
                    {
                        boolResult = true;
                        tmpDataBaseStructure = new DataBaseStructure();
                        tmpDataBaseStructure.gUi32StructureID = ui32AttributeID;
                        tmpDataBaseStructure.gUi32StructureByteSize = ui32StructSize;
                        tmpDataBaseStructure.gDataBaseStructureMember = tmpDataBaseStructureMember;
                        dataBaseResult.Add(tmpDataBaseStructure);
                    }
                    enumSearchItem = EnumSearchItem.Item_Init;

                    if (Regex.Match(strContents[i], "<1>.+DW_TAG_structure_type").Success)
                    {
                        // The ID is the text between '<1><' and the next '>'. For ' <1><40>: ...'
                        // the '>' is found at 7 and the start becomes 5, giving '40', which is
                        // converted with base SearchConfigGCC.HEX_NUMBER.
                        iStringStartCount = strContents[i].IndexOf("<1>");
                        iStringEndCount = strContents[i].IndexOf(">", iStringStartCount + "<1>".Length);
                        iStringStartCount += "<1><".Length;
                        if (iStringStartCount != -1 && iStringEndCount != -1)
                        {
                            ui32AttributeID = Convert.ToUInt32(strContents[i].Substring(iStringStartCount, iStringEndCount - iStringStartCount), SearchConfigGCC.HEX_NUMBER);
                            enumSearchItem |= EnumSearchItem.Item_Start;
                            // Each structure gets its own fresh list, so members never spill into
                            // the structure emitted before it.
                            tmpDataBaseStructureMember = new List<DataBaseStructureMember>();
                        }
                    }
                }
                // A byte size read while a member is open is that member's own (a bit-field's),
                // not the structure's.
                else if (Regex.Match(strContents[i], "DW_AT_byte_size").Success && (enumSearchItem & EnumSearchItem.Item_Member) == 0)
                {
                    // Takes the decimal text after the last ':'; 'DW_AT_byte_size : 12' gives 12.
                    // Outside a structure header this sets only Item_Size, which cannot lead to an
                    // emit.
                    iStringStartCount = strContents[i].LastIndexOf(":");
                    if (iStringStartCount != -1)
                    {
                        iStringStartCount += ":".Length;
                        ui32StructSize = Convert.ToUInt32(strContents[i].Substring(iStringStartCount).Trim());
                    }
                    enumSearchItem |= EnumSearchItem.Item_Size;
                }
                else if (Regex.Match(strContents[i], "<2>").Success)
                {
                    // A depth-2 line commits the pending member only when all four member bits are
                    // set. The state then resets to Item_Start | Item_Size for the next member.
                    // The line closing the child list also contains '<2>', so the last member is
                    // committed there.
                    if ((enumSearchItem & EnumSearchItem.Item_Next) == EnumSearchItem.Item_Next)
                    {
                        tmpDataBaseStructureMemberSub = new DataBaseStructureMember();
                        tmpDataBaseStructureMemberSub.gStrName = strName;
                        tmpDataBaseStructureMemberSub.gUi32AttributeID = ui32TypeAttributeValue;
                        tmpDataBaseStructureMemberSub.gUi32DataMemberLocation = ui32Location;

                        tmpDataBaseStructureMember.Add(tmpDataBaseStructureMemberSub);

                        enumSearchItem = EnumSearchItem.Item_Finish;
                    }

                    if (Regex.Match(strContents[i], "<2>.+DW_TAG_member").Success)
                    {
                        // Members count only inside a structure header; depth-2 members under any
                        // other depth-1 entry leave the state alone.
                        if ((enumSearchItem & EnumSearchItem.Item_Start) == EnumSearchItem.Item_Start)
                        {
                            if (tmpDataBaseStructureMember == null)
                            {
                                tmpDataBaseStructureMember = new List<DataBaseStructureMember>();
                            }
                            // A member starts without a name, so the structure's own name is not
                            // taken for a member that has none.
                            enumSearchItem = (enumSearchItem | EnumSearchItem.Item_Member) & ~EnumSearchItem.Item_Name;
                        }
                    }
                }
                else if (Regex.Match(strContents[i], "DW_AT_name").Success)
                {
                    // The name is whatever follows the last ':', so 'DW_AT_name : (indirect
                    // string, offset: 0x10): count' still yields 'count'.
                    strName = strContents[i].Substring(strContents[i].LastIndexOf(":") + ":".Length).Trim();
                    enumSearchItem |= EnumSearchItem.Item_Name;
                }
                else if (Regex.Match(strContents[i], "DW_AT_type").Success)
                {
                    // The referenced type ID is the text between the last '<' and the last '>'; it
                    // is kept for whichever member is committed next.
                    iStringStartCount = strContents[i].LastIndexOf("<");
                    iStringEndCount = strContents[i].LastIndexOf(">");
                    if (iStringStartCount != -1 && iStringEndCount != -1)
                    {
                        iStringStartCount += "<".Length;

                        ui32TypeAttributeValue = Convert.ToUInt32(strContents[i].Substring(iStringStartCount, iStringEndCount - iStringStartCount), SearchConfigGCC.HEX_NUMBER);
                        enumSearchItem |= EnumSearchItem.Item_Type;
                    }
                }
                else if (Regex.Match(strContents[i], "DW_AT_data_member_location").Success)
                {
                    iStringStartCount = strContents[i].LastIndexOf(":");
                    if (iStringStartCount != -1)
                    {
                        iStringStartCount += ":".Length;

                        // Only a plain decimal after the last ':' is accepted here; ': 8' gives 8,
                        // stored as gUi32DataMemberLocation.
                        ui32Location = UInt32.Parse(strContents[i].Substring(iStringStartCount).Trim());
                        enumSearchItem |= EnumSearchItem.Item_Member_Location;
                    }
                }
                else if (Regex.Match(strContents[i], "<2><.+>: Abbrev Number: 0").Success)
                {
                    if ((enumSearchItem & EnumSearchItem.Item_Member) == EnumSearchItem.Item_Member)
                    {
                        enumSearchItem |= EnumSearchItem.Item_Member_Finish;
                    }
                }
            }

            return boolResult;
        }
    }
}
