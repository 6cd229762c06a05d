/*
 * SearchVolatileType stores a volatile-type entry's ID here, with the ID its DW_AT_type line
 * names.
 */
namespace ElfMapConverter_Root.Generator.DataBase
{
    class DataBaseVolatileType
    {
        public uint gUi32ID;
        public uint gUi32AttributeID;

        public DataBaseVolatileType()
        {
            gUi32ID = 0;
            gUi32AttributeID = 0;
        }
    }
}
