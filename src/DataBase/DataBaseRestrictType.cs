/*
 * Public record pairing an ID with an attribute ID, both zero at construction.
 */
namespace ElfMapConverter_Root.Generator.DataBase
{
    public class DataBaseRestrictType
    {
        public uint gUi32ID;
        public uint gUi32AttributeID;

        public DataBaseRestrictType()
        {
            gUi32ID = 0;
            gUi32AttributeID = 0;
        }
    }
}
