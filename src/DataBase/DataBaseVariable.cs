/*
 * SearchVariable fills one per recorded variable with its name, type reference and DW_OP_addr
 * address; it sets gBoolExternal true and leaves gBoolEnable false.
 */
namespace ElfMapConverter_Root.Generator.DataBase
{
    class DataBaseVariable
    {
        public string gStrVariableName;
        public uint gUi32AttributeSearchID;
        public bool gBoolExternal;
        public uint gUi32Address;
        public bool gBoolEnable;

        public DataBaseVariable()
        {
            gStrVariableName = "";
            gUi32AttributeSearchID = 0;
            gBoolExternal = false;
            gUi32Address = 0;
            gBoolEnable = false;
        }
    }
}
