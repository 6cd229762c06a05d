using System.Text.RegularExpressions;

namespace ElfMapConverter_Root.Generator.IAR
{
    /// <summary>
    /// Detects IAR output by its producer attribute. Any dump without one, including an empty dump,
    /// gives false.
    /// </summary>
    class SearchCompilerType
    {
        /// <summary>Search the compiler information.</summary>
        /// <param name="strContents">Elf map file contents</param>
        /// <returns>Elf map file compiler information</returns>
        public static bool IsCompilerTypeIAR(string[] strContents)
        {
            bool blRetAnswer = false;

            foreach (string strContent in strContents)
            {
                // The first match is enough, so the scan stops there.
                if (Regex.Match(strContent, @"producer\sIAR").Success)
                {
                    blRetAnswer = true; // IAR type
                    break;
                }
            }

            return blRetAnswer;
        }
    }
}
