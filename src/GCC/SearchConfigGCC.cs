/*
 * Holds the regular expressions and literal tokens the GCC searches use to read a DWARF text dump.
 * Patterns with "<1>" or "<2>" match the nesting level that prefixes each entry header. Attribute
 * patterns such as DW_AT_type match anywhere on a line, so the searches rely on their own state to
 * tie an attribute to its entry.
 */
namespace ElfMapConverter_Root.Generator.GCC
{
    class SearchConfigGCC
    {
        public const string D_KEYWORD_COMPILER_TYPE_GCC = "DW_AT_producer.+GNU";

        public const string D_KEYWORD_VARIABLE_START = "<1>.+DW_TAG_variable";
        public const string D_KEYWORD_VARIABLE_NAME = "DW_AT_name";
        public const string D_KEYWORD_VARIABLE_TYPE = "DW_AT_type";
        public const string D_KEYWORD_VARIABLE_EXTERNAL = "DW_AT_external";
        public const string D_KEYWORD_VARIABLE_LOCATION = "DW_AT_location";
        public const string D_KEYWORD_VARIABLE_ADDRESS = "DW_OP_addr:";
        public const string D_KEYWORD_VARIABLE_SPECIFICATION = "DW_AT_specification";
        public const string D_KEYWORD_VARIABLE_DECLARATION = "DW_AT_declaration";
        /// <summary>
        /// The bare depth-1 marker matches every depth-1 header, so it both closes the entry in
        /// progress and, together with a START pattern, opens a new one.
        /// </summary>
        public const string D_KEYWORD_VARIABLE_FINISH = "<1>";

        public const string D_KEYWORD_STRUCTURE_TYPE_START = "<1>.+DW_TAG_structure_type";
        public const string D_KEYWORD_STRUCTURE_TYPE_BYTE_SIZE = "DW_AT_byte_size";
        public const string D_KEYWORD_STRUCTURE_TYPE_FINISH = "<1>";

        public const string D_KEYWORD_MEMBER_START = "<2>.+DW_TAG_member";
        public const string D_KEYWORD_MEMBER_TYPE = "DW_AT_type";
        public const string D_KEYWORD_MEMBER_NAME = "DW_AT_name";
        public const string D_KEYWORD_MEMBER_LOCATION = "DW_AT_data_member_location";
        public const string D_KEYWORD_MEMBER_END = "<2>";
        /// <summary>
        /// Matches the null entry printed as "Abbrev Number: 0" that closes a list of depth-2
        /// children.
        /// </summary>
        public const string D_KEYWORD_MEMBER_FINISH = "<2><.+>: Abbrev Number: 0";

        public const string D_KEYWORD_BASE_TYPE_START = "<1>.+DW_TAG_base_type";
        public const string D_KEYWORD_BASE_TYPE_NAME = "DW_AT_name";
        public const string D_KEYWORD_BASE_TYPE_SIZE = "DW_AT_byte_size";
        public const string D_KEYWORD_BASE_TYPE_FINISH = "<1>";

        public const string D_KEYWORD_ARRAY_TYPE_START = "<1>.+DW_TAG_array_type";
        public const string D_KEYWORD_ARRAY_TYPE_TYPE = "DW_AT_type";
        public const string D_KEYWORD_ARRAY_TYPE_SUBRANGE_TYPE = "<2>.+DW_TAG_subrange_type";
        public const string D_KEYWORD_ARRAY_TYPE_UPPER_BOUND = "DW_AT_upper_bound";
        public const string D_KEYWORD_ARRAY_TYPE_FINISH = "<1>";
        public const string D_KEYWORD_ARRAY_TYPE_END = "<2><.+>: Abbrev Number: 0";

        public const string D_KEYWORD_POINTER_TYPE_START = "<1>.+DW_TAG_pointer_type";
        public const string D_KEYWORD_POINTER_SIZE = "DW_AT_byte_size";
        public const string D_KEYWORD_POINTER_TYPE_FINISH = "<1>";

        public const string D_KEYWORD_ENUMERATION_TYPE_START = "<1>.+DW_TAG_enumeration_type";
        public const string D_KEYWORD_ENUMERATION_TYPE_BYTE_SIZE = "DW_AT_byte_size";
        public const string D_KEYWORD_ENUMERATION_TYPE_FINISH = "<1>";

        public const string D_KEYWORD_VOLATILE_TYPE_START = "<1>.+DW_TAG_volatile_type";
        public const string D_KEYWORD_VOLATILE_TYPE_TYPE = "DW_AT_type";
        public const string D_KEYWORD_VOLATILE_TYPE_FINISH = "<1>";

        public const string D_KEYWORD_TYPEDEF_START = "<1>.+DW_TAG_typedef";
        public const string D_KEYWORD_TYPEDEF_TYPE = "DW_AT_type";
        public const string D_KEYWORD_TYPEDEF_FINISH = "<1>";

        public const string D_KEYWORD_CONST_TYPE_START = "<1>.+DW_TAG_const_type";
        public const string D_KEYWORD_CONST_TYPE_TYPE = "DW_AT_type";
        public const string D_KEYWORD_CONST_TYPE_FINISH = "<1>";

        public const string D_KEYWORD_RESTRICT_TYPE_START = "<1>.+DW_TAG_restrict_type";
        public const string D_KEYWORD_RESTRICT_TYPE_TYPE = "DW_AT_type";
        public const string D_KEYWORD_RESTRICT_TYPE_FINISH = "<1>";

        /// <summary>
        /// These tokens are passed to IndexOf and LastIndexOf as plain text, not as patterns.
        /// </summary>
        public const string D_KEYWORD_START_ANGLE_BRACKETS = "<";
        public const string D_KEYWORD_STOP_ANGLE_BRACKETS = ">";
        public const string D_KEYWORD_COLON = ":";
        public const string D_KEYWORD_STOP_PARENTHESES = ")";
        /// <summary>
        /// Its length, 4, is added to the position of "&lt;1&gt;" to step past "&lt;1&gt;&lt;" to
        /// the first hex digit of an entry ID.
        /// </summary>
        public const string D_KEYWORD_START_ID = "<1><";
        public const string D_KEYWORD_STOP_ID = ">:";
        public const string D_KEYWORD_SEMICOLON = ";";
        public const string D_KEYWORD_DEBUG_ABBREV = ".debug_abbrev";
        public const string D_KEYWORD_COMPILATION_UNIT = "Compilation Unit";

        /// <summary>
        /// Bases passed to Convert.ToUInt32 for hex IDs and decimal values.
        /// </summary>
        public const int HEX_NUMBER = 16;
        public const int DEC_NUMBER = 10;

        /// <summary>
        /// SearchPointerType gives every pointer record this size without reading a byte size line.
        /// </summary>
        public const uint POINTER_SIZE = 4;
    }
}
