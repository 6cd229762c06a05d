/*
 * Pairs an attribute ID with a size and a name; construction leaves zeros and an empty name rather
 * than null.
 */
namespace ElfMapConverter_Root.Generator.DataBase
{
    class DataBaseAttribute
    {
        public uint gUi32AttributeID;
        public uint gUi32AttributeSize;
        public string gStrAttributeName;

        public DataBaseAttribute()
        {
            gUi32AttributeID = 0;
            gUi32AttributeSize = 0;
            gStrAttributeName = "";
        }
    }
}
