/*
 * Gathers a compiler type and one list per record kind from the DataBase namespace. Construction
 * sets the compiler type to COMPILER_TYPE_UNKNOWN and every list to null. The search methods
 * return new lists through out parameters, so a list here stays null until one is assigned, and
 * reading it before then throws NullReferenceException.
 */
using System.Collections.Generic;

namespace ElfMapConverter_Root.Generator.DataBase
{
    class MasterDataBase
    {
        public CompilerType gMasterDataBaseCompilerType;
        public List<DataBaseVariable> gMasterDataBaseVariable;
        public List<DataBaseAttribute> gMasterDataBaseAttribute;
        public List<DataBaseArrayType> gMasterDataBaseArrayType;
        public List<DataBaseStructure> gMasterDataBaseStructure;
        public List<DataBasePointerType> gMasterDataBasePointerType;
        public List<DataBaseEnumerationType> gMasterDataBaseEnumerationType;
        public List<DataBaseVolatileType> gMasterDataBaseVolatileType;
        public List<DataBaseTypedef> gMasterDataBaseTypedef;
        public List<DataBaseConstType> gMasterDataBaseConstType;
        public List<DataBaseRestrictType> gMasterDataBaseRestrictType;

        public MasterDataBase()
        {
            gMasterDataBaseCompilerType = CompilerType.COMPILER_TYPE_UNKNOWN;
            gMasterDataBaseVariable = null;
            gMasterDataBaseAttribute = null;
            gMasterDataBaseArrayType = null;
            gMasterDataBaseStructure = null;
            gMasterDataBasePointerType = null;
            gMasterDataBaseEnumerationType = null;
            gMasterDataBaseVolatileType = null;
            gMasterDataBaseTypedef = null;
            gMasterDataBaseConstType = null;
            gMasterDataBaseRestrictType = null;
        }
    }
}
