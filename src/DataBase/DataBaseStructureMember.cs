/*
 * One structure member as SearchStructureMember reads it: its name, DW_AT_type reference and
 * DW_AT_data_member_location value, all empty or zero at first.
 */
namespace ElfMapConverter_Root.Generator.DataBase
{
    class DataBaseStructureMember
    {
        public string gStrName;
        public uint gUi32AttributeID;
        public uint gUi32DataMemberLocation;

        public DataBaseStructureMember()
        {
            gStrName = "";
            gUi32AttributeID = 0;
            gUi32DataMemberLocation = 0;
        }
    }
}
