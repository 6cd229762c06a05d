/*
 * COMPILER_TYPE_UNKNOWN is 0, the enum's default; GCC, IAR and MDK follow as 1, 2 and 3.
 */
using System.Windows.Forms;
using ElfMapConverter_Root.Generator.DataBase;

namespace ElfMapConverter_Root
{
    public enum CompilerType
    {
        COMPILER_TYPE_UNKNOWN = 0,
        COMPILER_TYPE_GCC,
        COMPILER_TYPE_IAR,
        COMPILER_TYPE_MDK,
    }
}
