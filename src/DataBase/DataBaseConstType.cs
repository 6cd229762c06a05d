/*
 * Pairs an ID with an attribute ID; both start at zero.
 */
namespace ElfMapConverter_Root.Generator.DataBase
{
    class DataBaseConstType
    {
        public uint gUi32ID;
        public uint gUi32AttributeID;

        public DataBaseConstType()
        {
            gUi32ID = 0;
            gUi32AttributeID = 0;
        }
    }
}
