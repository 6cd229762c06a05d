/*
 * Collects external variables from the dump as DataBaseVariable records holding name, type ID and
 * address. A '| variable' header opens an entry, and its name, type, external and location lines
 * each set one flag. The next header line, or the extra pass after the last line, emits the entry
 * only when all five flags are set and then resets the state. A variable is kept only when its
 * external value is 1 and its location is a 0x address. No ID is read from the variable header
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root.Generator.IAR
{
    class SearchVariable
    {
        /// <summary>Search Variable.Item contents of elf map file is analyzed.</summary>
        /// <param name="strContents">Elf map file contents</param>
        /// <param name="dataBaseResult">Search result current Database Table(Variable)</param>
        /// <returns>Search result.true is has also the item which search.false is not existing.</returns>
        public static bool SearchVariableInformation(string[] strContents, out List<DataBaseVariable> dataBaseResult)
        {
            bool blRetAnswer = false;

            string str_VariableName = "";
            uint ui32_Address = 0;
            uint ui32_AttributeID = 0;
            EnumSearchItem eEnumSearchItem = EnumSearchItem.Item_Init;

            dataBaseResult = new List<DataBaseVariable>();

            // The loop runs one step past the last line. That pass takes the header branch without
            // indexing strContents, so a variable on the final lines is still emitted.
            for (uint ui = 0; ui <= strContents.Length; ui++)
            {
                // The end of the contents closes the last entry as a header line does.
                if (ui == strContents.Length || Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:").Success)  // Search ID.
                {
                    if (eEnumSearchItem == EnumSearchItem.Item_Finish)
                    {
                        blRetAnswer = true;
                        
                        DataBaseVariable dataBaseRecordTemp = new DataBaseVariable();
                        dataBaseRecordTemp.gStrVariableName = str_VariableName;
                        dataBaseRecordTemp.gUi32AttributeSearchID = ui32_AttributeID;
                        // Always true, because an entry reaches Item_Finish only with
                        // Item_External set.
                        dataBaseRecordTemp.gBoolExternal = true;
                        dataBaseRecordTemp.gUi32Address = ui32_Address;

                        dataBaseResult.Add(dataBaseRecordTemp);
                    }
                    eEnumSearchItem = EnumSearchItem.Item_Init;

                    // Only variable headers set Item_Start. Lines under other headers can set the
                    // other flags but never complete a record.
                    if (ui < strContents.Length && Regex.Match(strContents[ui], @"0x[0-9a-fA-F]+:.+\|\s+variable").Success)  //Search ID.
                    {
                        eEnumSearchItem = EnumSearchItem.Item_Start;
                    }
                }
                else if (Regex.Match(strContents[ui], @"\|\s+name").Success)  // Get variable name.
                {
                    int i = strContents[ui].LastIndexOf(" ");
                    if (i != -1)
                    {
                        i += " ".Length;                    // Next word head (Delete mark)
                        // Only the last space-separated word is kept as the name.
                        str_VariableName = strContents[ui].Substring(i);
                        eEnumSearchItem |= EnumSearchItem.Item_Name;
                    }
                }

                else if (Regex.Match(strContents[ui], @"\|\s+type\s").Success)  // Get attribute search ID.
                {
                    int i = strContents[ui].LastIndexOf(" ");
                    if (i != -1)
                    {
                        i += " ".Length;                    // Next word head (Delete mark)
                        // The type ID is the last space-separated word, converted with the
                        // HEX_NUMBER base.
                        ui32_AttributeID = Convert.ToUInt32(strContents[ui].Substring(i), SearchConfigIAR.HEX_NUMBER);
                        eEnumSearchItem |= EnumSearchItem.Item_Type;
                    }
                }
                else if (Regex.Match(strContents[ui], @"\|\s+external").Success)  // Get Variable extern information.
                {
                    int i = strContents[ui].LastIndexOf(" ");
                    if (i != -1)
                    {
                        i += " ".Length;                    // Next word head (Delete mark)
                        // The value is parsed as a decimal number. Any value other than 1 leaves
                        // the flag clear, and a non-numeric value makes Convert.ToUInt32 throw a
                        // FormatException.
                        if (Convert.ToUInt32(strContents[ui].Substring(i)) == 1)
                        {
                            eEnumSearchItem |= EnumSearchItem.Item_External;
                        }
                    }
                }
                else if (Regex.Match(strContents[ui], @"\|\s+location").Success)  // Get Variable address information.
                {
                    // The address text lies between the last '[' and the first ']', e.g.
                    // "[0x2000'0100]" gives "0x2000'0100".
                    var i_Temp = strContents[ui].LastIndexOf("[");
                    var j_Temp = strContents[ui].IndexOf("]");
                    if (i_Temp != -1 && j_Temp != -1)
                    {
                        i_Temp += "[".Length;                    // Next word head (Delete mark)
                        var k_Temp = (j_Temp - i_Temp);

                        var strWork = strContents[ui].Substring(i_Temp, k_Temp);

                        i_Temp = strWork.IndexOf("'");
                        if (i_Temp != -1)
                        {
                            // Only the first apostrophe is removed, e.g. "0x2000'0100" becomes
                            // '0x20000100' before the hex conversion.
                            strWork = strWork.Remove(i_Temp, 1);
                        }

                        // A location that does not start with 0x leaves Item_Location clear, so
                        // that variable is not recorded.
                        if (strWork.StartsWith("0x"))
                        {
                            ui32_Address = Convert.ToUInt32(strWork, SearchConfigIAR.HEX_NUMBER);
                            eEnumSearchItem |= EnumSearchItem.Item_Location;
                        }
                    }
                }
            }
            return blRetAnswer;
        }


        #region Internal EnumSearchItem type

        private enum EnumSearchItem
        {
            Item_Init = 0x00,
            Item_Start = 0x01,
            Item_Name = 0x02,
            Item_Type = 0x04,
            Item_External = 0x08,
            Item_Location = 0x10,
            /// <summary>
            /// Item_Finish is 0x1F, so all five parts are required.
            /// </summary>
            Item_Finish = (Item_Start | Item_Name | Item_Type | Item_External | Item_Location),
        }

        #endregion
    }
}
