/*
 * SearchStructureMember fills one per structure: the entry's ID, its DW_AT_byte_size value and its
 * members; the member list starts null until one is assigned.
 */
using System.Collections.Generic;

namespace ElfMapConverter_Root.Generator.DataBase
{
    class DataBaseStructure
    {
        public uint gUi32StructureID;
        public uint gUi32StructureByteSize;
        public List<DataBaseStructureMember> gDataBaseStructureMember;

        public DataBaseStructure()
        {
            gUi32StructureID = 0;
            gUi32StructureByteSize = 0;
            gDataBaseStructureMember = null;
        }
    }
}
