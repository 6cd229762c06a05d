/*
 * SearchTypedef stores a typedef entry's ID here, with the ID its DW_AT_type line refers to.
 */
namespace ElfMapConverter_Root.Generator.DataBase
{
    class DataBaseTypedef
    {
        public uint gUi32ID;
        public uint gUi32AttributeID;

        public DataBaseTypedef()
        {
            gUi32ID = 0;
            gUi32AttributeID = 0;
        }
    }
}
