/*
 * Joins each variable found in the input with its type so the map file can show a size, a type
 * name and, for structures, every member. LinkageVariable walks the variable list and asks
 * linkageAttribute to resolve each variable's type ID. linkageAttribute follows that ID through
 * the MasterDataBase tables, stepping over array, volatile, typedef, const and restrict entries
 * until it reaches a base type, pointer, enumeration or structure. Structures are expanded by
 * calling linkageAttribute again for each member and flattening nested members into parallel
 * lists. Variables whose chain does not resolve are left out.
 */
using System;
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator
{
    /// <summary>
    /// Linkage result
    /// </summary>
    class Linkage
    {
        /// <summary>
        /// Search state
        /// </summary>
        private enum SearchAttributeState
        {
            /// <summary>
            /// Success and Failure both end the resolution loop. Next means the current ID was a
            /// redirect, so the new target ID must be looked up on the next pass.
            /// </summary>
            SearchStateSuccess,
            SearchStateNext,
            SearchStateFailure
        }

        /// <summary>
        /// Linkage variable database
        /// </summary>
        /// <param name="masterDataBase">Master database</param>
        /// <param name="dataBaseMapFileItem">Map file database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        public static bool LinkageVariable(MasterDataBase masterDataBase, out List<DataBaseMapFileItem> dataBaseMapFileItem)
        {
            // Becomes true once any variable resolves. If none resolves, the result is false even
            // though the out list exists and is empty.
            bool boolResult = false;

            DataBaseMapFileItem dataMapFileItem;
            uint ui32AttributeSize;
            string strAttributeName;
            bool boolIsStructure;
            List<string> strStructureMemberVariableName;
            List<string> strStructureMemberAttribute;
            List<uint> ui32StructureMemberAttributeSize;
            List<uint> ui32StructureMemberAddress;

            List<DataBaseVariable> dataBaseVariable = masterDataBase.gMasterDataBaseVariable;
            // Top-level lookups pass false, so const entries are not followed for a variable
            // itself. A variable whose type ID is found only in the const table ends in the
            // failure branch and is left out.
            bool boolIsStructureMember = false;
            dataBaseMapFileItem = new List<DataBaseMapFileItem>();
            for (int iLoop = 0; iLoop < dataBaseVariable.Count; iLoop++)
            {
                if (linkageAttribute(dataBaseVariable[iLoop].gUi32AttributeSearchID,
                    dataBaseVariable[iLoop].gUi32Address, masterDataBase, boolIsStructureMember,
                    out ui32AttributeSize, out strAttributeName, out boolIsStructure, 
                    out strStructureMemberVariableName, out strStructureMemberAttribute, 
                    out ui32StructureMemberAttributeSize, out ui32StructureMemberAddress))
                {
                    // Only resolved variables become items, and they keep the order of the
                    // variable list.
                    boolResult = true;
                    dataMapFileItem = new DataBaseMapFileItem();
                    dataMapFileItem.gStrVariableName = dataBaseVariable[iLoop].gStrVariableName;
                    dataMapFileItem.gUi32Address = dataBaseVariable[iLoop].gUi32Address;
                    dataMapFileItem.gUi32AttributeSize = ui32AttributeSize;
                    dataMapFileItem.gBoolIsStructure = boolIsStructure;
                    dataMapFileItem.gStrStructureMemberVariableName = strStructureMemberVariableName;
                    dataMapFileItem.gStrStructureMemberAttribute = strStructureMemberAttribute;
                    dataMapFileItem.gUi32StructureMemberAttributeSize = ui32StructureMemberAttributeSize;
                    dataMapFileItem.gUi32StructureMemberAddress = ui32StructureMemberAddress;
                    dataBaseMapFileItem.Add(dataMapFileItem);
                }
            }

            return boolResult;
        }

        /// <summary>
        /// Linkage attribute
        /// </summary>
        /// <param name="ui32SearchAttributeID">Search Attribute ID</param>
        /// <param name="ui32VariableAddress">Attribute address</param>
        /// <param name="masterDataBase">Master database</param>
        /// <param name="boolIsStructureMember">Structure member or variable</param>
        /// <param name="ui32AttributeSize">Attribute size</param>
        /// <param name="strAttributeName">Attribute name</param>
        /// <param name="boolIsStructure">Structure: true / Variable: false</param>
        /// <param name="strStructureMemberVariableName">Structure member variable name</param>
        /// <param name="strStructureMemberAttribute">Structure member attribute</param>
        /// <param name="ui32StructureMemberSize">Structure member attribute size</param>
        /// <param name="ui32StructureMemberAddress">Structure member attribute address</param>
        /// <returns>true: Attribute found / false: No attribute</returns>
        private static bool linkageAttribute(uint ui32SearchAttributeID, uint ui32VariableAddress, MasterDataBase masterDataBase, bool boolIsStructureMember,
            out uint ui32AttributeSize, out string strAttributeName, out bool boolIsStructure,
            out List<string> strStructureMemberVariableName, out List<string> strStructureMemberAttribute,
            out List<uint> ui32StructureMemberSize, out List<uint> ui32StructureMemberAddress)
        {
            bool boolResult = false;
            SearchAttributeState searchAttributeState;
            int iIndex;
            // Starts at 1 and is multiplied at every array level passed on the way down. The final
            // size is therefore the base size times all element counts.
            uint ui32ElementCount = 1;
            ui32AttributeSize = 0;
            strAttributeName = "";
            boolIsStructure = false;
            strStructureMemberVariableName = null;
            strStructureMemberAttribute = null;
            ui32StructureMemberSize = null;
            ui32StructureMemberAddress = null;

            // Next makes the loop run once more for each redirecting entry it passes through.
            searchAttributeState = SearchAttributeState.SearchStateNext;
            uint ui32TargetID = ui32SearchAttributeID;
            do
            {
                // Tables are tried in a fixed order. An ID found in an earlier table is never
                // looked up in a later one.
                if ((iIndex =
                    masterDataBase.gMasterDataBaseAttribute.FindIndex(delegate(DataBaseAttribute x)
                    { return x.gUi32AttributeID == ui32TargetID; })) != -1)
                {
                    boolResult = true;
                    searchAttributeState = SearchAttributeState.SearchStateSuccess;
                    // Example: an attribute of size 4 reached through an array with element count
                    // 12 gives a size of 48.
                    ui32AttributeSize = masterDataBase.gMasterDataBaseAttribute[iIndex].gUi32AttributeSize * ui32ElementCount;
                    strAttributeName = masterDataBase.gMasterDataBaseAttribute[iIndex].gStrAttributeName;
                }
                else if ((iIndex =
                    masterDataBase.gMasterDataBaseArrayType.FindIndex(delegate(DataBaseArrayType x)
                    { return x.gUi32ID == ui32TargetID; })) != -1)
                {
                    // Continue the search from the element type; the array itself adds only its
                    // element count.
                    ui32TargetID = masterDataBase.gMasterDataBaseArrayType[iIndex].gUi32AttributeID;
                    for (int iLoop = 0; iLoop < masterDataBase.gMasterDataBaseArrayType[iIndex].gUi32ArrayElements.Count; iLoop++)
                    {
                        // Each bound is the last valid index, so one is added per dimension.
                        // Bounds 2 and 3 give 3 × 4 = 12 elements, and nested arrays keep
                        // multiplying into the same count.
                        ui32ElementCount *= (masterDataBase.gMasterDataBaseArrayType[iIndex].gUi32ArrayElements[iLoop] + 1);
                    }
                }
                else if ((iIndex =
                    masterDataBase.gMasterDataBaseStructure.FindIndex(delegate(DataBaseStructure x)
                    { return x.gUi32StructureID == ui32TargetID; })) != -1)
                {
                    // A structure's size comes from its recorded byte size times the array count.
                    // Its members are then resolved one by one by recursing into this method; a
                    // structure with no member that resolves ends the loop with nothing found.
                    searchAttributeState = SearchAttributeState.SearchStateFailure;
                    ui32AttributeSize = masterDataBase.gMasterDataBaseStructure[iIndex].gUi32StructureByteSize * ui32ElementCount;
                    strStructureMemberVariableName = new List<string>();
                    strStructureMemberAttribute = new List<string>();
                    ui32StructureMemberSize = new List<uint>();
                    ui32StructureMemberAddress = new List<uint>();
                    List<DataBaseStructureMember> dataBaseStructureMember = masterDataBase.gMasterDataBaseStructure[iIndex].gDataBaseStructureMember;
                    for (int iLoop = 0; iLoop < dataBaseStructureMember.Count; iLoop++)
                    {
                        // Switched on so that const entries are followed for members. The flag is
                        // passed into each recursive call.
                        boolIsStructureMember = true;
                        uint ui32AttributeSize2;
                        bool boolIsStructure2;
                        List<string> strStructureMemberVariableName2, strStructureMemberAttribute2;
                        List<uint> ui32StructureMemberSize2, ui32StructureMemberAddress2;
                        // Each member is resolved from scratch with the parent variable's address,
                        // so addresses returned for nested members already include it.
                        // strAttributeName is an out argument here, so each call overwrites it
                        // with that member's type name.
                        if (linkageAttribute(dataBaseStructureMember[iLoop].gUi32AttributeID, ui32VariableAddress, masterDataBase, boolIsStructureMember,
                            out ui32AttributeSize2, out strAttributeName, out boolIsStructure2,
                            out strStructureMemberVariableName2, out strStructureMemberAttribute2, out ui32StructureMemberSize2, out ui32StructureMemberAddress2))
                        {
                            boolResult = true;
                            searchAttributeState = SearchAttributeState.SearchStateSuccess;
                            boolIsStructure = true;
                            strStructureMemberVariableName.Add(dataBaseStructureMember[iLoop].gStrName);
                            // A member that is itself a structure gets an empty attribute, which
                            // GenerateMapFile prints without any type text.
                            if (boolIsStructure2)
                            {
                                strStructureMemberAttribute.Add("");
                            }
                            else 
                            {
                                strStructureMemberAttribute.Add(strAttributeName);
                            }
                            ui32StructureMemberSize.Add(ui32AttributeSize2);
                            // Example: a variable at 0x1000 with a member at offset 8 gives
                            // 0x1008. For an array of structures, members are listed once at the
                            // first element's offsets, while the size covers all elements.
                            ui32StructureMemberAddress.Add(ui32VariableAddress + dataBaseStructureMember[iLoop].gUi32DataMemberLocation);
                            if (boolIsStructure2)
                            {
                                // Nested members are flattened into this structure's lists with
                                // the member name as a prefix, so inner and a become inner.a.
                                for (int iLoop2 = 0; iLoop2 < strStructureMemberVariableName2.Count; iLoop2++)
                                {
                                    if (iLoop2 == 0)
                                    {
                                        // This prefix on the first nested entry tells
                                        // GenerateMapFile to write an opening brace line before
                                        // it.
                                        strStructureMemberVariableName.Add("struct  {\r\n" + dataBaseStructureMember[iLoop].gStrName + "." + strStructureMemberVariableName2[iLoop2]);
                                    }
                                    else 
                                    {
                                        strStructureMemberVariableName.Add(dataBaseStructureMember[iLoop].gStrName + "." + strStructureMemberVariableName2[iLoop2]);
                                    }
                                    if (iLoop2 + 1 == strStructureMemberVariableName2.Count)
                                    {
                                        // The closing brace rides on the last nested entry's
                                        // attribute text.
                                        strStructureMemberAttribute.Add(strStructureMemberAttribute2[iLoop2] + "\r\n}");
                                    }
                                    else 
                                    {
                                        strStructureMemberAttribute.Add(strStructureMemberAttribute2[iLoop2]);
                                    }
                                    ui32StructureMemberSize.Add(ui32StructureMemberSize2[iLoop2]);
                                    // Address = variable address + inner offset (from the
                                    // recursion) + this member's offset. With a variable at
                                    // 0x1000, inner at offset 8 and a at offset 4, this gives
                                    // 0x100C.
                                    ui32StructureMemberAddress.Add(ui32StructureMemberAddress2[iLoop2] + dataBaseStructureMember[iLoop].gUi32DataMemberLocation);
                                }
                            }
                        }
                        else 
                        {
                            // A failing member is skipped. The state only records whether the last
                            // member failed, and either final state stops the loop.
                            searchAttributeState = SearchAttributeState.SearchStateFailure;
                        }
                    }
                }
                else if ((iIndex =
                    masterDataBase.gMasterDataBasePointerType.FindIndex(delegate(DataBasePointerType x)
                    { return x.gUi32ID == ui32TargetID; })) != -1)
                {
                    boolResult = true;
                    searchAttributeState = SearchAttributeState.SearchStateSuccess;
                    ui32AttributeSize = masterDataBase.gMasterDataBasePointerType[iIndex].gUi32Size * ui32ElementCount;
                    // Every pointer gets this fixed name instead of the name of the type it points
                    // to.
                    strAttributeName = "[pointer]";
                }
                else if ((iIndex =
                    masterDataBase.gMasterDataBaseEnumerationType.FindIndex(delegate(DataBaseEnumerationType x)
                    { return x.gUi32ID == ui32TargetID; })) != -1)
                {
                    boolResult = true;
                    searchAttributeState = SearchAttributeState.SearchStateSuccess;
                    ui32AttributeSize = masterDataBase.gMasterDataBaseEnumerationType[iIndex].gUi32Size * ui32ElementCount;
                    // Every enumeration gets this fixed name; only its size comes from the table.
                    strAttributeName = "enum";
                }
                else if ((iIndex =
                    masterDataBase.gMasterDataBaseVolatileType.FindIndex(delegate(DataBaseVolatileType x)
                    { return x.gUi32ID == ui32TargetID; })) != -1)
                {
                    // Volatile, typedef and restrict entries keep the loop going with their target
                    // type ID and change nothing else.
                    ui32TargetID = masterDataBase.gMasterDataBaseVolatileType[iIndex].gUi32AttributeID;
                }
                else if ((iIndex =
                    masterDataBase.gMasterDataBaseTypedef.FindIndex(delegate(DataBaseTypedef x)
                    { return x.gUi32ID == ui32TargetID; })) != -1)
                {
                    ui32TargetID = masterDataBase.gMasterDataBaseTypedef[iIndex].gUi32AttributeID;
                }
                else if (boolIsStructureMember && (iIndex =
                    masterDataBase.gMasterDataBaseConstType.FindIndex(delegate(DataBaseConstType x)
                    { return x.gUi32ID == ui32TargetID; })) != -1)
                {
                    ui32TargetID = masterDataBase.gMasterDataBaseConstType[iIndex].gUi32AttributeID;
                }
                else if ((iIndex =
                    masterDataBase.gMasterDataBaseRestrictType.FindIndex(delegate(DataBaseRestrictType x)
                    { return x.gUi32ID == ui32TargetID; })) != -1)
                {
                    ui32TargetID = masterDataBase.gMasterDataBaseRestrictType[iIndex].gUi32AttributeID;
                }
                else 
                {
                    // An ID that appears in no table ends the search with false, and any element
                    // count gathered from array levels is discarded.
                    searchAttributeState = SearchAttributeState.SearchStateFailure;
                }
            } while (searchAttributeState == SearchAttributeState.SearchStateNext);

            return boolResult;
        }
    }
}
