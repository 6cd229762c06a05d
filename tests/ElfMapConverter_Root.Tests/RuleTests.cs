using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElfMapConverter_Root.Generator;
using Xunit;

namespace ElfMapConverter_Root.Tests
{
    /// <summary>
    /// The rules the jobs rest on, through GenerateManager in this process, on the GCC dump made
    /// from data/gcc/app.c.
    /// </summary>
    public class RuleTests
    {
        static readonly string gStrGccMap = convert(TestDump.Copy("gcc/app.txt"));

        private static string convert(string strDump)
        {
            GenerateManager generateManager = new GenerateManager(new List<string>().Add);
            generateManager.OpenInputFile(strDump, Path.ChangeExtension(strDump, "rmap"));
            generateManager.StartAnalyze(generateManager.GetCompilerType());
            return TestDump.ReadMap(strDump);
        }

        [Fact]
        public void ArraySizeIsBoundPlusOnePerDimensionTimesElement()
        {
            // int table[3][4] and struct inner pairs[2] (4 bytes each).
            Assert.Contains("_table\n00009048  30  data ,g\n", gStrGccMap);
            Assert.Contains("_pairs\n00009078  8  data ,g\n", gStrGccMap);
        }

        [Fact]
        public void NestedStructureIsFlattenedWithMemberAddresses()
        {
            Assert.Contains(
                "_config\n00009084  c  data ,g\nstruct  {\n" +
                "_config.id\n00009084  4  int\n" +
                "_config.in\n00009088  4\nstruct  {\n" +
                "_config.in.flag\n00009088  1  unsigned char\n" +
                "_config.in.level\n0000908a  2  short\n}\n" +
                "_config.limit\n0000908c  4  int\n}\n",
                gStrGccMap);
        }

        [Fact]
        public void TypedefVolatileAndMemberConstAreFollowed()
        {
            // volatile u8 status; const int limit inside struct outer; const int version at the top.
            Assert.Contains("_status\n00009080  1  data ,g\n", gStrGccMap);
            Assert.Contains("_config.limit\n0000908c  4  int\n", gStrGccMap);
            Assert.DoesNotContain("_version", gStrGccMap);
        }

        [Fact]
        public async Task BitFieldAnonymousAndEmptyStructuresKeepTheLayout()
        {
            // data/gcc/bits.c: a bit-field's own byte size is not the structure's, a member with
            // no name does not take the structure's, and a variable of an empty structure is
            // left out; the time limit turns a hang in the linkage into a failure.
            Task<string> convertTask = Task.Run(() => convert(TestDump.Copy("gcc/bits.txt")));

            Assert.Same(convertTask, await Task.WhenAny(convertTask, Task.Delay(60000)));
            Assert.Equal(
                "Renesas Optimizing Linker\n" +
                "_flags\n00009024  8  data ,g\nstruct  {\n" +
                "_flags.mode\n00009024  4  unsigned int\n_flags.level\n00009024  4  unsigned int\n" +
                "_flags.count\n00009028  4  int\n}\n" +
                "_pair\n0000902c  8  data ,g\nstruct  {\n_pair.tail\n00009030  4  int\n}\n",
                await convertTask);
        }

        [Fact]
        public void SixtyFourBitIntegerIsDropped()
        {
            Assert.DoesNotContain("_big", gStrGccMap);
        }

        [Fact]
        public void DeclarationTakesAddressOfLaterSpecification()
        {
            Assert.Contains("_counter\n00009040  4  data ,g\n", gStrGccMap);
        }

        [Theory]
        [InlineData(CompilerType.COMPILER_TYPE_GCC, "DW_AT_producer Component: ARM Compiler 5.06\n|  producer IAR C\nDW_AT_producer    : GNU C17\n")]
        [InlineData(CompilerType.COMPILER_TYPE_IAR, "DW_AT_producer Component: ARM Compiler 5.06\n|  producer IAR C\n")]
        [InlineData(CompilerType.COMPILER_TYPE_MDK, "DW_AT_producer Component: ARM Compiler 5.06\n")]
        public void DetectionPrefersGccThenIarThenArmCompiler(CompilerType expected, string strContents)
        {
            string strDump = TestDump.Write(strContents);
            GenerateManager generateManager = new GenerateManager(new List<string>().Add);
            generateManager.OpenInputFile(strDump, Path.ChangeExtension(strDump, "rmap"));

            Assert.Equal(expected, generateManager.GetCompilerType());
        }
    }
}
