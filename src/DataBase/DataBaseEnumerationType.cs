/*
 * Pairs an ID with a size; both are zero after construction.
 */
namespace ElfMapConverter_Root.Generator.DataBase
{
    class DataBaseEnumerationType
    {
        public uint gUi32ID;
        public uint gUi32Size;

        public DataBaseEnumerationType()
        {
            gUi32ID = 0;
            gUi32Size = 0;
        }
    }
}
