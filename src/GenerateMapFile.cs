/*
 * Writes the linked variable list as a text map file. The file has a fixed header line, then for
 * each variable a name line and an address-and-size line, plus a braced block of member entries
 * when the variable is a structure. GenerateFile opens the file through openMapFile and writes
 * every line inside a try. It closes the file through closeMapFile in a finally, so the writer is
 * released whether or not a write throws.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator
{
    /// <summary>
    /// Generate map file
    /// </summary>
    class GenerateMapFile
    {
        /// <summary>
        /// StreamWriter
        /// </summary>
        private StreamWriter gStreamWriter;

        /// <summary>
        /// Constructor of GenerateMapFile class
        /// </summary>
        public GenerateMapFile()
        {
        }

        /// <summary>
        /// Generate map file
        /// </summary>
        /// <param name="strFilePath">Output file path</param>
        /// <param name="dataBaseMapFileItem">Map file database</param>
        /// <returns>Succeed: true / Failure: false</returns>
        public bool GenerateFile(string strFilePath, List<DataBaseMapFileItem> dataBaseMapFileItem)
        {
            // Stays false when the file cannot be opened. In that case nothing is written and no
            // exception leaves this method.
            bool boolResult = false;

            string strWriteMapData = "";

            if (openMapFile(strFilePath))
            {
                try
                {
                    // A fixed header line comes before all variable entries.
                    gStreamWriter.WriteLine("Renesas Optimizing Linker");
                    for (int iLoop = 0; iLoop < dataBaseMapFileItem.Count; iLoop++)
                    {
                        // The address is padded to eight hex digits and the size is unpadded hex.
                        // For example, name counter at 0x20000010 with size 4 gives the lines
                        // _counter and 20000010  4  data ,g.
                        strWriteMapData = string.Format("_{0}\r\n{1:x8}  {2:x}  data ,g\r\n",
                            dataBaseMapFileItem[iLoop].gStrVariableName,
                            dataBaseMapFileItem[iLoop].gUi32Address,
                            dataBaseMapFileItem[iLoop].gUi32AttributeSize);
                        gStreamWriter.Write(strWriteMapData);
                        // Members are read by index up to iStructureMemberCount from four parallel
                        // lists (name, attribute, size and address) that share the same index.
                        if (dataBaseMapFileItem[iLoop].gBoolIsStructure)
                        {
                            gStreamWriter.WriteLine("struct  {");
                            for (int iLoop2 = 0; iLoop2 < dataBaseMapFileItem[iLoop].iStructureMemberCount; iLoop2++)
                            {
                                strWriteMapData = "";
                                string strStructureMemberVariableName = dataBaseMapFileItem[iLoop].gStrStructureMemberVariableName[iLoop2];
                                // Linkage marks the first member of a nested structure with a
                                // "struct  {" prefix containing two spaces. That prefix is written
                                // out as its own line and then cut from the name.
                                int iIndex = strStructureMemberVariableName.IndexOf("struct  {\r\n");
                                if (iIndex != -1)
                                {
                                    strWriteMapData = "struct  {\r\n";
                                    strStructureMemberVariableName = dataBaseMapFileItem[iLoop].gStrStructureMemberVariableName[iLoop2].Remove(iIndex, "struct  {\r\n".Length);
                                }
                                // An empty attribute marks a member that is itself a structure, so
                                // its line ends after the size. The last entry of a nested
                                // structure carries "\r\n}" in its attribute text, so it always
                                // takes this branch and its closing brace follows the attribute.
                                if (dataBaseMapFileItem[iLoop].gStrStructureMemberAttribute[iLoop2] != "")
                                {
                                    // Example: variable cfg, member mode at 0x20000014, size 1 and
                                    // attribute char give _cfg.mode and 20000014  1  char.
                                    strWriteMapData += string.Format("_{0}.{1}\r\n{2:x8}  {3:x}  {4}\r\n",
                                        dataBaseMapFileItem[iLoop].gStrVariableName,
                                        strStructureMemberVariableName,
                                        dataBaseMapFileItem[iLoop].gUi32StructureMemberAddress[iLoop2],
                                        dataBaseMapFileItem[iLoop].gUi32StructureMemberAttributeSize[iLoop2],
                                        dataBaseMapFileItem[iLoop].gStrStructureMemberAttribute[iLoop2]);
                                }
                                else
                                {
                                    strWriteMapData += string.Format("_{0}.{1}\r\n{2:x8}  {3:x}\r\n",
                                        dataBaseMapFileItem[iLoop].gStrVariableName,
                                        strStructureMemberVariableName,
                                        dataBaseMapFileItem[iLoop].gUi32StructureMemberAddress[iLoop2],
                                        dataBaseMapFileItem[iLoop].gUi32StructureMemberAttributeSize[iLoop2]);
                                }
                                gStreamWriter.Write(strWriteMapData);
                            }
                            gStreamWriter.WriteLine("}");
                        }
                    }
                    boolResult = true;
                }
                catch
                {
                    // Any write failure is reported only as false. Whatever was written before the
                    // failure stays in the file.
                    boolResult = false;
                }
                finally
                {
                    closeMapFile();
                }
            }
            
            return boolResult;
        }

        /// <summary>
        /// Open map file
        /// </summary>
        /// <param name="strFilePath">File path</param>
        /// <returns>Succeed: true / Failure: false</returns>
        private bool openMapFile(string strFilePath)
        {
            try
            {
                // With append set to false, an existing file at the path is overwritten rather
                // than extended.
                gStreamWriter = new StreamWriter(strFilePath, false);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Close map file
        /// </summary>
        /// <returns>Succeed: true / Failure: false</returns>
        private bool closeMapFile()
        {
            try
            {
                // Closing flushes the buffered text, so the file is complete only after this call
                // succeeds.
                gStreamWriter.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
