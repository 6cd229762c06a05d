/*
 * Holds the regular expressions and tokens for reading an IAR debug dump, mirroring the GCC set.
 * Entry headers are matched as a hex address and colon followed by a tree marker and the tag name.
 * Attributes are matched as '|' plus whitespace before the attribute name. The doubled backslashes
 * make '|' and '+' match literally.
 */
namespace ElfMapConverter_Root.Generator.IAR
{
    class SearchConfigIAR
    {
        /// <summary>
        /// Matches "producer", one whitespace character, then IAR.
        /// </summary>
        public const string D_KEYWORD_COMPILER_TYPE_IAR = "producer\\sIAR";

        public const string D_KEYWORD_VARIABLE_START = "0x[0-9a-fA-F]+:.+\\|\\s+variable";
        public const string D_KEYWORD_VARIABLE_NAME = "\\|\\s+name";
        /// <summary>
        /// The trailing \s needs whitespace after "type", so a word that merely begins with type
        /// does not match.
        /// </summary>
        public const string D_KEYWORD_VARIABLE_TYPE = "\\|\\s+type\\s";
        public const string D_KEYWORD_VARIABLE_EXTERNAL = "\\|\\s+external";
        public const string D_KEYWORD_VARIABLE_LOCATION = "\\|\\s+location";
        public const string D_KEYWORD_VARIABLE_FINISH = "0x[0-9a-fA-F]+:";

        /// <summary>
        /// Structure, array and enumeration headers need '+' before the tag, where the other
        /// headers use '|'.
        /// </summary>
        public const string D_KEYWORD_STRUCTURE_TYPE_START = "0x[0-9a-fA-F]+:.+\\+\\s+structure_type";
        public const string D_KEYWORD_STRUCTURE_TYPE_BYTE_SIZE = "\\|\\s+byte_size";
        /// <summary>
        /// Structure and array both finish on "+-- 0", while the other entry kinds finish on the
        /// next address line.
        /// </summary>
        public const string D_KEYWORD_STRUCTURE_TYPE_FINISH = "\\+-- 0";

        public const string D_KEYWORD_MEMBER_START = "0x[0-9a-fA-F]+:.+\\|\\s+member";
        public const string D_KEYWORD_MEMBER_TYPE = "\\|\\s+type\\s";
        public const string D_KEYWORD_MEMBER_NAME = "\\|\\s+name";
        public const string D_KEYWORD_MEMBER_LOCATION = "\\|\\s+data_member_location";
        public const string D_KEYWORD_MEMBER_FINISH = "0x[0-9a-fA-F]+:";

        public const string D_KEYWORD_BASE_TYPE_START = "0x[0-9a-fA-F]+:.+\\|\\s+base_type";
        public const string D_KEYWORD_BASE_TYPE_NAME = "\\|\\s+name";
        /// <summary>
        /// Plain caption text with a trailing space, unlike the name pattern above it.
        /// </summary>
        public const string D_KEYWORD_BASE_TYPE_NAME_CAPTION = "name ";
        public const string D_KEYWORD_BASE_TYPE_SIZE = "\\|\\s+byte_size";
        public const string D_KEYWORD_BASE_TYPE_FINISH = "0x[0-9a-fA-F]+:";

        public const string D_KEYWORD_ARRAY_TYPE_START = "0x[0-9a-fA-F]+:.+\\+\\s+array_type";
        public const string D_KEYWORD_ARRAY_TYPE_TYPE = "\\|\\s+type\\s";
        public const string D_KEYWORD_ARRAY_TYPE_SUBRANGE_TYPE = "\\|\\s+subrange_type";
        public const string D_KEYWORD_ARRAY_TYPE_UPPER_BOUND = "\\|\\s+upper_bound";
        public const string D_KEYWORD_ARRAY_TYPE_FINISH = "\\+-- 0";

        public const string D_KEYWORD_POINTER_TYPE_START = "0x[0-9a-fA-F]+:.+\\|\\s+pointer_type";
        /// <summary>
        /// The pointer's type line; pointer size comes from POINTER_SIZE.
        /// </summary>
        public const string D_KEYWORD_POINTER_TYPE_TYPE = "\\|\\s+type\\s";
        public const string D_KEYWORD_POINTER_TYPE_FINISH = "0x[0-9a-fA-F]+:";

        public const string D_KEYWORD_ENUMERATION_TYPE_START = "0x[0-9a-fA-F]+:.+\\+\\s+enumeration_type";
        public const string D_KEYWORD_ENUMERATION_TYPE_BYTE_SIZE = "\\|\\s+byte_size";
        public const string D_KEYWORD_ENUMERATION_TYPE_FINISH = "0x[0-9a-fA-F]+:";

        public const string D_KEYWORD_VOLATILE_TYPE_START = "0x[0-9a-fA-F]+:.+\\|\\s+volatile_type";
        public const string D_KEYWORD_VOLATILE_TYPE_TYPE = "\\|\\s+type\\s";
        public const string D_KEYWORD_VOLATILE_TYPE_FINISH = "0x[0-9a-fA-F]+:";

        public const string D_KEYWORD_TYPEDEF_START = "0x[0-9a-fA-F]+:.+\\|\\s+typedef";
        public const string D_KEYWORD_TYPEDEF_TYPE = "\\|\\s+type\\s";
        public const string D_KEYWORD_TYPEDEF_FINISH = "0x[0-9a-fA-F]+:";

        public const string D_KEYWORD_CONST_TYPE_START = "0x[0-9a-fA-F]+:.+\\|\\s+const_type";
        public const string D_KEYWORD_CONST_TYPE_TYPE = "\\|\\s+type\\s";
        public const string D_KEYWORD_CONST_TYPE_FINISH = "0x[0-9a-fA-F]+:";

        public const string D_KEYWORD_BLANK = " ";
        public const string D_KEYWORD_START_SQUARE_BRACKETS = "[";
        public const string D_KEYWORD_STOP_SQUARE_BRACKETS = "]";
        public const string D_KEYWORD_COLON = ":";
        public const string D_KEYWORD_APOSTROPHE = "'";
        public const string D_KEYWORD_HEX_NUMBER_START = "0x";

        /// <summary>
        /// Hex and decimal bases, and a pointer size equal to the GCC value of 4.
        /// </summary>
        public const int HEX_NUMBER = 16;
        public const int DEC_NUMBER = 10;

        public const uint POINTER_SIZE = 4;
    }
}
