/*
 * Describes one variable by name, address and size, with four member lists for when
 * gBoolIsStructure is set. All four lists start null, so each must be created before anything is
 * added to it.
 */
using System.Collections.Generic;

namespace ElfMapConverter_Root.Generator.DataBase
{
    class DataBaseMapFileItem
    {
        public string gStrVariableName;
        public uint gUi32Address;
        public uint gUi32AttributeSize;
        public bool gBoolIsStructure;
        public List<string> gStrStructureMemberVariableName;
        public List<string> gStrStructureMemberAttribute;
        public List<uint> gUi32StructureMemberAttributeSize;
        public List<uint> gUi32StructureMemberAddress;

        /// <summary>
        /// Counts only the member-name list and gives 0 while that list is null; the other three
        /// lists are not checked against it.
        /// </summary>
        public int iStructureMemberCount
        {
            get
            {
                int iResult = 0;
                if (gStrStructureMemberVariableName != null)
                {
                    iResult = gStrStructureMemberVariableName.Count;
                }
                return iResult;
            }
        }

        public DataBaseMapFileItem()
        {
            gStrVariableName = "";
            gUi32Address = 0;
            gUi32AttributeSize = 0;
            gBoolIsStructure = false;
            gStrStructureMemberVariableName = null;
            gStrStructureMemberAttribute = null;
            gUi32StructureMemberAttributeSize = null;
            gUi32StructureMemberAddress = null;
        }
    }
}
