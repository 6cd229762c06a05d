/*
 * Drives one conversion from a text dump of a compiled program to a map file. A caller loads the
 * dump with OpenInputFile, asks GetCompilerType which of three compiler formats it matches, passes
 * that type to StartAnalyze, and frees the lines with CloseInputFile. StartAnalyze stores the type
 * in sCompilerTypeResult and runs ten format-specific searches, each filling one list of a
 * MasterDataBase. It then hands that database to Linkage.LinkageVariable to join variables with
 * their types and writes the joined items through GenerateMapFile. Every status or error text goes
 * out through the OutputMessage delegate given to the constructor.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;
using ElfMapConverter_Root.Generator.MDK;
using ElfMapConverter_Root.Generator.IAR;
using ElfMapConverter_Root.Generator.GCC;
using ElfMapConverter_Root.Properties;

namespace ElfMapConverter_Root.Generator
{
    /// <summary>
    /// Generate image file manager
    /// </summary>
    class GenerateManager
    {
        /// <summary>
        /// Input file path
        /// </summary>
        private string sStrInputFilePath;
        
        /// <summary>
        /// Output file path
        /// </summary>
        private string sStrOutputFilePath;

        /// <summary>
        /// Compiler used to create input file
        /// </summary>
        private CompilerType sCompilerTypeResult;

        /// <summary>
        /// Input file contents
        /// </summary>
        string[] sStrInputFileContents;

        /// <summary>
        /// Methodology of output message
        /// </summary>
        /// <param name="strMessage">Message to be output</param>
        public delegate void OutputMessage(string strMessage);

        /// <summary>
        /// Receives every status and error text produced by this class. It is invoked without a
        /// null check, so the constructor must be given a non-null delegate.
        /// </summary>
        GenerateManager.OutputMessage outputMessage;

        /// <summary>
        /// Constructor of Generate Manager class
        /// <param name="outputMsg">Methodology of output message</param>
        /// </summary>
        public GenerateManager(GenerateManager.OutputMessage outputMsg)
        {
            // The target is set once here; GetCompilerType and StartAnalyze both report through it
            // for the life of the object.
            outputMessage = outputMsg;
        }

        /// <summary>
        /// Open input file
        /// </summary>
        /// <param name="strInputFile">Input file path</param>
        /// <param name="strOutputFile">Output file path</param>
        /// <returns>Succeed: true / Failure: false</returns>
        public bool OpenInputFile(string strInputFile, string strOutputFile)
        {
            // Both paths are stored before the read is attempted. StartAnalyze later writes to the
            // output path without taking it again, so the output path must be chosen at load time.
            try
            {
                sStrInputFilePath = strInputFile;
                sStrOutputFilePath = strOutputFile;
                // The whole file is read at once into an array of lines. Every search later scans
                // this same array from its first line, so none of them depends on a read position.
                sStrInputFileContents = File.ReadAllLines(sStrInputFilePath);
                return true;
            }
            catch (Exception)
            {
                // Any exception from the read, such as a missing file, a bad path or no access,
                // becomes a plain false. No message is sent from here, so the caller must report
                // the failure itself.
                return false;
            }
        }

        /// <summary>
        /// Close input file
        /// </summary>
        /// <returns>Succeed: true / Failure: false</returns>
        public bool CloseInputFile()
        {
            // Dropping the lines makes GetCompilerType return unknown and makes StartAnalyze skip
            // all of its work until OpenInputFile runs again. Nothing here can fail, so the result
            // is always true.
            sStrInputFileContents = null;
            return true;
        }

        /// <summary>
        /// Search compiler type
        /// </summary>
        /// <returns>Compiler type</returns>
        public CompilerType GetCompilerType()
        {
            // Starts as unknown so that an unloaded file, or a dump that no detector accepts,
            // falls through to the message in the switch below.
            CompilerType compilerType = CompilerType.COMPILER_TYPE_UNKNOWN;
            if (sStrInputFileContents != null)
            {
                // Detectors run in a fixed order: GCC, then IAR, then MDK. The first that accepts
                // the lines wins, so a dump that several detectors would accept is classed by the
                // earliest one.
                if (GCC.SearchCompilerType.IsCompilerTypeGCC(sStrInputFileContents))
                {
                    compilerType = CompilerType.COMPILER_TYPE_GCC;
                }else if (IAR.SearchCompilerType.IsCompilerTypeIAR(sStrInputFileContents))
                {
                    compilerType = CompilerType.COMPILER_TYPE_IAR;
                }else if (MDK.SearchCompilerType.IsCompilerTypeMDK(sStrInputFileContents))
                {
                    compilerType = CompilerType.COMPILER_TYPE_MDK;
                }
            }
 
            // Only the unknown case sends a message. A recognized type is returned silently, and
            // the caller is expected to pass it on to StartAnalyze.
            switch (compilerType)
            {
                case CompilerType.COMPILER_TYPE_GCC:
                case CompilerType.COMPILER_TYPE_IAR:
                case CompilerType.COMPILER_TYPE_MDK:
                    break;
                default:
                    outputMessage(Resources.MSG_UNKNOWN_COMPILER);
                    break;
            }

            return compilerType;
        }

        /// <summary>
        /// Execute analysis of input file
        /// </summary>
        /// <param name="compilerType">Compiler type</param>
        /// <returns>Succeed: true / Failure: false</returns>
        public bool StartAnalyze(CompilerType compilerType)
        {
            // Starts true and is cleared only when linking or writing fails. The missing-variable
            // case leaves the method early instead.
            bool boolResult = true;

            if (sStrInputFileContents != null)
            {
                // Must be stored before any search helper runs. Every helper chooses its GCC, IAR
                // or MDK search from this field and not from its arguments.
                sCompilerTypeResult = compilerType;

                // Each search writes straight into a member of this database through an out
                // argument. This compiles only because those members are fields; out cannot bind a
                // property.
                MasterDataBase masterDataBase = new MasterDataBase();
                // The compiler type travels with the database, so later stages can tell which
                // format the tables came from.
                masterDataBase.gMasterDataBaseCompilerType = compilerType;
                // Variables are the one required list. A false result here, including the false
                // that an unknown compiler type produces in the default branch, stops the analysis
                // before any other search runs and before an output file is created.
                if (!searchVariable(sStrInputFileContents, out masterDataBase.gMasterDataBaseVariable))
                {
                    outputMessage(Resources.MSG_NO_VALID_VARIABLE);
                    return false;
                }
                // The nine results from here on are not checked. Each list holds whatever its
                // format-specific search returned through the out argument, and Linkage reads all
                // of them as lookup tables. None of these searches reads another's output, so
                // their order does not change the result.
                searchStructureMember(sStrInputFileContents, out masterDataBase.gMasterDataBaseStructure);
                searchAttribute(sStrInputFileContents, out masterDataBase.gMasterDataBaseAttribute);
                // Array entries link an array ID to its element type and its per-dimension bounds;
                // Linkage multiplies the element size by the element count taken from these
                // bounds.
                searchArrayType(sStrInputFileContents, out masterDataBase.gMasterDataBaseArrayType);
                searchPointerType(sStrInputFileContents, out masterDataBase.gMasterDataBasePointerType);
                searchEnumerationType(sStrInputFileContents,out masterDataBase.gMasterDataBaseEnumerationType);
                searchVolatileType(sStrInputFileContents, out masterDataBase.gMasterDataBaseVolatileType);
                // Typedef, volatile, const and restrict entries only redirect one type ID to
                // another. Linkage follows them until it reaches a sized type.
                searchTypedef(sStrInputFileContents, out masterDataBase.gMasterDataBaseTypedef);
                searchConstType(sStrInputFileContents, out masterDataBase.gMasterDataBaseConstType);
                searchRestrictType(sStrInputFileContents, out masterDataBase.gMasterDataBaseRestrictType);

                List<DataBaseMapFileItem> dataBaseMapFileItem;
                // LinkageVariable returns false when no variable's type chain resolves. In that
                // case no file is written and the input is reported as incorrect.
                if (!Linkage.LinkageVariable(masterDataBase, out dataBaseMapFileItem))
                {
                    boolResult = false;
                    outputMessage(Resources.MSG_INPUT_FILE_INCORRECT);
                }
                else 
                {
                    // A new writer is made for each run. GenerateFile opens, fills and closes the
                    // output file on its own.
                    GenerateMapFile mapFile = new GenerateMapFile();
                    if (mapFile.GenerateFile(sStrOutputFilePath, dataBaseMapFileItem))
                    {
                        // The success text is followed by a single space and the output path
                        // stored by OpenInputFile.
                        outputMessage(Resources.MSG_GENERATE_MAPFILE_SUCCESS + " " + sStrOutputFilePath);
                    }
                    else 
                    {
                        boolResult = false;
                        outputMessage(Resources.MSG_OUTPUT_ERROR);
                    }
                }
            }
            // False here means linking or writing failed, and the matching message has already
            // been sent.
            return boolResult;
        }

        /// <summary>
        /// Search variable
        /// </summary>
        /// <param name="strContents">Input contents</param>
        /// <param name="dataBaseVariable">Variable database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        private bool searchVariable(string[] strContents, out List<DataBaseVariable> dataBaseVariable)
        {
            // Pre-set to null so the out parameter is assigned even when the switch takes its
            // default branch.
            dataBaseVariable = null;
            bool result;
            // Dispatches on sCompilerTypeResult, so this helper gives a meaningful result only
            // after StartAnalyze has stored the type.
            switch (sCompilerTypeResult)
            {
                case CompilerType.COMPILER_TYPE_GCC:
                    result = GCC.SearchVariable.SearchVariableInformation(sStrInputFileContents, out dataBaseVariable);
                    break;
                case CompilerType.COMPILER_TYPE_IAR:
                    result = IAR.SearchVariable.SearchVariableInformation(sStrInputFileContents, out dataBaseVariable);
                    break;
                case CompilerType.COMPILER_TYPE_MDK:
                    result = MDK.SearchVariable.SearchVariableInformation(sStrInputFileContents, out dataBaseVariable);
                    break;
                // Any value other than the three known types gives false and a null list.
                // StartAnalyze reports that as no valid variable.
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Search structure member
        /// </summary>
        /// <param name="strContents">Input contents</param>
        /// <param name="dataBaseStructure">Structure database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        private bool searchStructureMember(string[] strContents, out List<DataBaseStructure> dataBaseStructure)
        {
            // Pre-set to null so the out parameter is assigned on every path, including the
            // default branch.
            dataBaseStructure = null;
            bool result;
            switch (sCompilerTypeResult)
            {
                case CompilerType.COMPILER_TYPE_GCC:
                    // Structure entries give each structure's byte size and, for each member, its
                    // name, type ID and offset. Linkage uses these to expand structure variables
                    // into member lines.
                    result = GCC.SearchStructureMember.SearchStructureMemberInformation(sStrInputFileContents, out dataBaseStructure);
                    break;
                case CompilerType.COMPILER_TYPE_IAR:
                    result = IAR.SearchStructureMember.SearchStructureMemberInformation(sStrInputFileContents, out dataBaseStructure);
                    break;
                case CompilerType.COMPILER_TYPE_MDK:
                    result = MDK.SearchStructureMember.SearchStructureMemberInformation(sStrInputFileContents, out dataBaseStructure);
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Search Attribute
        /// </summary>
        /// <param name="strContents">Input contents</param>
        /// <param name="dataBaseAttribute">Attribute database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        private bool searchAttribute(string[] strContents, out List<DataBaseAttribute> dataBaseAttribute)
        {
            // Null until a format-specific search assigns it; the default branch leaves it null.
            dataBaseAttribute = null;
            bool result;
            switch (sCompilerTypeResult)
            {
                case CompilerType.COMPILER_TYPE_GCC:
                    // Attribute entries end most type chains in Linkage. Each one maps an ID to a
                    // base type name and a byte size.
                    result = GCC.SearchAttribute.SearchAttributeInformation(sStrInputFileContents, out dataBaseAttribute);
                    break;
                case CompilerType.COMPILER_TYPE_IAR:
                    result = IAR.SearchAttribute.SearchAttributeInformation(sStrInputFileContents, out dataBaseAttribute);
                    break;
                case CompilerType.COMPILER_TYPE_MDK:
                    result = MDK.SearchAttribute.SearchAttributeInformation(sStrInputFileContents, out dataBaseAttribute);
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Search Array type
        /// </summary>
        /// <param name="strContents">Input contents</param>
        /// <param name="dataBaseArrayType">Array type database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        private bool searchArrayType(string[] strContents, out List<DataBaseArrayType> dataBaseArrayType)
        {
            // Pre-set to null so the out parameter is assigned even for an unknown compiler type.
            dataBaseArrayType = null;
            bool result;
            switch (sCompilerTypeResult)
            {
                case CompilerType.COMPILER_TYPE_GCC:
                    // Array entries map an array ID to its element type ID and a list of upper
                    // bounds, one per dimension.
                    result = GCC.SearchArrayType.SearchArrayTypeInformation(sStrInputFileContents, out dataBaseArrayType);
                    break;
                case CompilerType.COMPILER_TYPE_IAR:
                    result = IAR.SearchArrayType.SearchArrayTypeInformation(sStrInputFileContents, out dataBaseArrayType);
                    break;
                case CompilerType.COMPILER_TYPE_MDK:
                    result = MDK.SearchArrayType.SearchArrayTypeInformation(sStrInputFileContents, out dataBaseArrayType);
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Search Pointer type
        /// </summary>
        /// <param name="strContents">Input contents</param>
        /// <param name="dataBasePointerType">Pointer type database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        private bool searchPointerType(string[] strContents, out List<DataBasePointerType> dataBasePointerType)
        {
            // Pre-set to null so the out parameter is assigned on every path.
            dataBasePointerType = null;
            bool result;
            switch (sCompilerTypeResult)
            {
                case CompilerType.COMPILER_TYPE_GCC:
                    // Pointer entries only need an ID and a size, because Linkage labels every
                    // pointer with the same fixed name.
                    result = GCC.SearchPointerType.SearchPointerTypeInformation(sStrInputFileContents, out dataBasePointerType);
                    break;
                case CompilerType.COMPILER_TYPE_IAR:
                    result = IAR.SearchPointerType.SearchPointerTypeInformation(sStrInputFileContents, out dataBasePointerType);
                    break;
                case CompilerType.COMPILER_TYPE_MDK:
                    result = MDK.SearchPointerType.SearchPointerTypeInformation(sStrInputFileContents, out dataBasePointerType);
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Search Enumeration type
        /// </summary>
        /// <param name="strContents">Input contents</param>
        /// <param name="dataBaseEnumerationType">Enumeration type database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        private bool searchEnumerationType(string[] strContents, out List<DataBaseEnumerationType> dataBaseEnumerationType)
        {
            // Pre-set to null so the out parameter is assigned on every path.
            dataBaseEnumerationType = null;
            bool result;
            switch (sCompilerTypeResult)
            {
                case CompilerType.COMPILER_TYPE_GCC:
                    // Enumeration entries, like pointers, end a chain with a size and a fixed
                    // name.
                    result = GCC.SearchEnumerationType.SearchEnumerationTypeInformation(sStrInputFileContents, out dataBaseEnumerationType);
                    break;
                case CompilerType.COMPILER_TYPE_IAR:
                    result = IAR.SearchEnumerationType.SearchEnumerationTypeInformation(sStrInputFileContents, out dataBaseEnumerationType);
                    break;
                case CompilerType.COMPILER_TYPE_MDK:
                    result = MDK.SearchEnumerationType.SearchEnumerationTypeInformation(sStrInputFileContents, out dataBaseEnumerationType);
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Search Volatile type
        /// </summary>
        /// <param name="strContents">Input contents</param>
        /// <param name="dataBaseVolatileType">Volatile type database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        private bool searchVolatileType(string[] strContents, out List<DataBaseVolatileType> dataBaseVolatileType)
        {
            // Pre-set to null so the out parameter is assigned on every path.
            dataBaseVolatileType = null;
            bool result;
            switch (sCompilerTypeResult)
            {
                case CompilerType.COMPILER_TYPE_GCC:
                    // Volatile entries redirect to the type they qualify and carry no size of
                    // their own.
                    result = GCC.SearchVolatileType.SearchVolatileTypeInformation(sStrInputFileContents, out dataBaseVolatileType);
                    break;
                case CompilerType.COMPILER_TYPE_IAR:
                    result = IAR.SearchVolatileType.SearchVolatileTypeInformation(sStrInputFileContents, out dataBaseVolatileType);
                    break;
                case CompilerType.COMPILER_TYPE_MDK:
                    result = MDK.SearchVolatileType.SearchVolatileTypeInformation(sStrInputFileContents, out dataBaseVolatileType);
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Search Typedef
        /// </summary>
        /// <param name="strContents">Input contents</param>
        /// <param name="dataBaseTypedef">Typedef database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        private bool searchTypedef(string[] strContents, out List<DataBaseTypedef> dataBaseTypedef)
        {
            dataBaseTypedef = null;
            bool result;
            switch (sCompilerTypeResult)
            {
                case CompilerType.COMPILER_TYPE_GCC:
                    // Typedef entries redirect a named alias to its underlying type ID.
                    result = GCC.SearchTypedef.SearchTypedefInformation(sStrInputFileContents, out dataBaseTypedef);
                    break;
                case CompilerType.COMPILER_TYPE_IAR:
                    result = IAR.SearchTypedef.SearchTypedefInformation(sStrInputFileContents, out dataBaseTypedef);
                    break;
                case CompilerType.COMPILER_TYPE_MDK:
                    result = MDK.SearchTypedef.SearchTypedefInformation(sStrInputFileContents, out dataBaseTypedef);
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Search Const type
        /// </summary>
        /// <param name="strContents">Input contents</param>
        /// <param name="dataBaseConstType">Const type database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        private bool searchConstType(string[] strContents, out List<DataBaseConstType> dataBaseConstType)
        {
            // Pre-set to null so the out parameter is assigned on every path.
            dataBaseConstType = null;
            bool result;
            switch (sCompilerTypeResult)
            {
                case CompilerType.COMPILER_TYPE_GCC:
                    // Linkage follows const entries only while resolving a structure member, never
                    // for a top-level variable.
                    result = GCC.SearchConstType.SearchConstTypeInformation(sStrInputFileContents, out dataBaseConstType);
                    break;
                case CompilerType.COMPILER_TYPE_IAR:
                    result = IAR.SearchConstType.SearchConstTypeInformation(sStrInputFileContents, out dataBaseConstType);
                    break;
                case CompilerType.COMPILER_TYPE_MDK:
                    result = MDK.SearchConstType.SearchConstTypeInformation(sStrInputFileContents, out dataBaseConstType);
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Search Restrict type
        /// </summary>
        /// <param name="strContents">Input contents</param>
        /// <param name="dataBaseRestrictType">Restrict type database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        private bool searchRestrictType(string[] strContents, out List<DataBaseRestrictType> dataBaseRestrictType)
        {
            // Pre-set to null so the out parameter is assigned on every path.
            dataBaseRestrictType = null;
            bool result;
            switch (sCompilerTypeResult)
            {
                case CompilerType.COMPILER_TYPE_GCC:
                    // Restrict entries are followed like volatile ones, as a plain redirect to
                    // another ID.
                    result = GCC.SearchRestrictType.SearchRestrictTypeInformation(sStrInputFileContents, out dataBaseRestrictType);
                    break;
                case CompilerType.COMPILER_TYPE_IAR:
                    result = IAR.SearchRestrictType.SearchRestrictTypeInformation(sStrInputFileContents, out dataBaseRestrictType);
                    break;
                case CompilerType.COMPILER_TYPE_MDK:
                    result = MDK.SearchRestrictType.SearchRestrictTypeInformation(sStrInputFileContents, out dataBaseRestrictType);
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }
    }
}
