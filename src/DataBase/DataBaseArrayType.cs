/*
 * Holds an ID, an attribute ID and a list of element values; a new instance has zeros and an empty
 * list, not null.
 */
using System.Collections.Generic;

namespace ElfMapConverter_Root.Generator.DataBase
{
    class DataBaseArrayType
    {
        public uint gUi32ID;
        public uint gUi32AttributeID;
        public List<uint> gUi32ArrayElements;

        public DataBaseArrayType()
        {
            gUi32ID = 0;
            gUi32AttributeID = 0;
            gUi32ArrayElements = new List<uint>();
        }
    }
}
