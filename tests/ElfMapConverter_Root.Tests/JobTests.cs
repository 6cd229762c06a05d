/*
 * Checks the converter end to end by running the built program as a separate process on dumps that
 * TestDump puts into fresh temporary folders, then comparing the console text it prints. Success
 * cases also read the .rmap written beside the dump and compare its entries. Failure cases check
 * the printed message and that no map file was left behind. D_GCC_DUMP is a format string whose
 * type reference and location line the analysis tests fill in to lead the converter into each
 * failure.
 */
using System.IO;
using Xunit;

namespace ElfMapConverter_Root.Tests
{
    /// <summary>
    /// One test a job of the converter, each through the built program under mono.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The program prints this, a space and the map's path, so tests build the expected line
        /// from the dump path.
        /// </summary>
        const string D_MSG_SUCCESS = ".rmap file generating was succeess!. Output path:";

        /// <summary>
        /// A small GCC dump with one variable; its location line and type are set by the tests.
        /// </summary>
        const string D_GCC_DUMP =
            " <0><c>: Abbrev Number: 1 (DW_TAG_compile_unit)\n" +
            "    <d>   DW_AT_producer    : GNU C17 12.2.1\n" +
            " <1><26>: Abbrev Number: 2 (DW_TAG_variable)\n" +
            "    <27>   DW_AT_name        : counter\n" +
            "    <2b>   DW_AT_type        : <{0}>\n" +
            "    <2f>   DW_AT_external    : 1\n" +
            "{1}" +
            " <1><30>: Abbrev Number: 3 (DW_TAG_base_type)\n" +
            "    <31>   DW_AT_byte_size   : 4\n" +
            "    <32>   DW_AT_name        : int\n" +
            " <1><36>: Abbrev Number: 0\n";

        /// <summary>
        /// The location line gives the variable its address; leaving it out leaves the variable
        /// with no address.
        /// </summary>
        const string D_GCC_LOCATION = "    <2f>   DW_AT_location    : 5 byte block: 3 0 0 0 20 \t(DW_OP_addr: 20000000)\n";

        [Fact]
        public void GccDumpGivesMap()
        {
            string strDump = TestDump.Copy("gcc/app.txt");

            // Run turns "\r\n" into "\n", so the one expected line ends in a plain newline.
            Assert.Equal(D_MSG_SUCCESS + " " + Path.ChangeExtension(strDump, "rmap") + "\n", TestDump.Run(strDump));
            string strMap = TestDump.ReadMap(strDump);
            // Each entry is a name line, then the address in eight hex digits, the size and "data
            // ,g".
            Assert.StartsWith("Renesas Optimizing Linker\n_counter\n00009040  4  data ,g\n", strMap);
            // _Complex double z has a 16-byte base type; the map writes sizes in hex.
            Assert.Contains("_z\n000090a0  10  data ,g\n", strMap);
        }

        // Each dump ends on an entry that no later header closes: a const type (IAR), a volatile
        // type (ARM Compiler) and a base type (iar/last.txt). Member "mode" is a bit-field with
        // its own byte size, and the ARM Compiler array's subrange has an index type line.
        [Theory]
        [InlineData("iar/app.txt",
            "Renesas Optimizing Linker\n" +
            "_counter\n20000000  4  data ,g\n" +
            "_origin\n20000004  8  data ,g\nstruct  {\n" +
            "_origin.x\n20000004  4  int\n_origin.y\n20000008  2  short\n_origin.mode\n2000000a  2  short\n}\n" +
            "_buffer\n2000000c  50  data ,g\n" +
            "_next\n2000005c  4  data ,g\n" +
            "_current\n20000060  1  data ,g\n" +
            "_status\n20000061  1  data ,g\n")]
        [InlineData("mdk/app.txt",
            "Renesas Optimizing Linker\n" +
            "_counter\n20000000  4  data ,g\n" +
            "_origin\n20000004  8  data ,g\nstruct  {\n" +
            "_origin.x\n20000004  4  int\n_origin.y\n20000008  2  unsigned short\n}\n" +
            "_samples\n2000000c  28  data ,g\n" +
            "_head\n20000034  4  data ,g\n" +
            "_level\n20000038  2  data ,g\n")]
        [InlineData("iar/last.txt", "Renesas Optimizing Linker\n_counter\n20000000  4  data ,g\n")]
        public void IarAndMdkDumpsGiveMap(string strDataFile, string strExpectedMap)
        {
            string strDump = TestDump.Copy(strDataFile);

            // The whole map is compared, so entry order and every member line count.
            Assert.Equal(D_MSG_SUCCESS + " " + Path.ChangeExtension(strDump, "rmap") + "\n", TestDump.Run(strDump));
            Assert.Equal(strExpectedMap, TestDump.ReadMap(strDump));
        }

        [Theory]
        [InlineData("")]
        [InlineData("{0} {0}")]
        [InlineData("{0}.missing")]
        public void WrongArgumentsAreRefused(string strArgs)
        {
            string strDump = TestDump.Copy("gcc/app.txt");
            // "" yields no arguments, "{0} {0}" yields the path twice, and "{0}.missing" yields a
            // path with no file, so each case is refused with the same message.
            string[] strSplitArgs = string.Format(strArgs, strDump).Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            Assert.Equal("Please select .elf file.\n", TestDump.Run(strSplitArgs));
            // This checks the whole folder, so a map written under any name would fail the test.
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(strDump), "*.rmap"));
        }

        [Fact]
        public void UnknownCompilerIsReported()
        {
            // The producer line names a compiler that detection does not know.
            string strDump = TestDump.Write("DW_AT_producer Keil C51\n");

            Assert.Equal("Unknown compiler !!. Please check the .elf file.\n", TestDump.Run(strDump));
            Assert.False(File.Exists(Path.ChangeExtension(strDump, "rmap")));
        }

        [Theory]
        [InlineData("", false, "There is no valid variable in this elf file. \n")]
        [InlineData(D_GCC_LOCATION, true, "Input file path is incorrenct. Please select .elf file.\n")]
        [InlineData(D_GCC_LOCATION, false, "Analyze is finished. But .rmap file cannot generate.\n")]
        public void AnalysisFailuresAreReported(string strLocation, bool blTypeMissing, string strExpected)
        {
            // {0} is the variable's type reference and {1} its location line; "0x30" points at the
            // int entry <30>, while "0x99" points at no entry in the dump.
            string strDump = TestDump.Write(string.Format(D_GCC_DUMP, blTypeMissing ? "0x99" : "0x30", strLocation));
            string strRmap = Path.ChangeExtension(strDump, "rmap");
            // A folder in the map's place makes the output path unwritable.
            if (strLocation != "" && !blTypeMissing)
            {
                Directory.CreateDirectory(strRmap);
            }

            Assert.Equal(strExpected, TestDump.Run(strDump));
            // File.Exists is false for a directory, so this also holds in the case that put a
            // folder at this path.
            Assert.False(File.Exists(strRmap));
        }

        [Fact]
        public void CrashIsReported()
        {
            // Making the external flag non-numeric turns the copied GCC dump into input that stops
            // the run, so the program prints its error text instead of a map.
            string strDump = TestDump.Write(File.ReadAllText(TestDump.Copy("gcc/app.txt")).Replace("DW_AT_external    : 1", "DW_AT_external    : yes"));

            string strOutput = TestDump.Run(strDump);

            Assert.StartsWith("An error occurred in this application. Please let the developer know that error.\n\nNotification of the exception from Application_UnhandledException.", strOutput);
            Assert.Contains("Stack trace:\n", strOutput);
            // The stack trace must name the GCC variable search, which shows where the failure
            // came from.
            Assert.Contains("GCC.SearchVariable.SearchVariableInformation", strOutput);
            Assert.False(File.Exists(Path.ChangeExtension(strDump, "rmap")));
        }
    }
}
