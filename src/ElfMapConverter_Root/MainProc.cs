/*
 * Runs the console conversion by taking one command-line argument as the input file path and
 * deriving the output path from it. Both paths go to a GenerateManager that prints its messages to
 * the console. The manager must open the files, report a known compiler type and then analyze with
 * that type. The method returns true only when all three steps succeed.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ElfMapConverter_Root.Properties;
using ElfMapConverter_Root.Generator;

namespace ElfMapConverter_Root
{
    /// <summary>
    /// This class is used in case of console mode.
    /// </summary>
    class MainProc
    {
        #region DLL call function

            // Attach to a parent process console 
            [DllImport("Kernel32.dll")]
            public static extern bool AttachConsole(int processId);

            // Free console
            [DllImport("kernel32.dll")]
            public static extern bool FreeConsole();

        #endregion

        #region Rmap file operation

        /// <summary>
        /// Implement console mode process.
        /// Called from "Program.Main()"
        /// </summary>
        /// <returns>Result of process</returns>
        public static bool ConsoleMainProcess()
        {
            string[] args = Environment.GetCommandLineArgs();
            string strFilePath;
            string strOutputFilePath;
            bool blResult = false;

            // Index 0 holds the executable path, so a length of 2 means exactly one user argument;
            // no argument or more than one fails.
            if( args.Length != 2 )
            {
                // Not contain any argument.
                printMessage( Resources.MSG_INVALID_ARG );
                return blResult;
            }

            CompilerType compType = CompilerType.COMPILER_TYPE_UNKNOWN;
            
            strFilePath = args[ 1 ];

            if( !File.Exists( strFilePath ) )
            {
                // Input file path is incorrect.
                printMessage( Resources.MSG_INVALID_ARG );
                return blResult;
            }

            // Example: "C:\build\app.map" gives "C:\build\app.rmap"; an input that already ends in
            // .rmap gives its own path back.
            strOutputFilePath = Path.ChangeExtension( strFilePath, "rmap" );

            GenerateManager generateManager = new GenerateManager( printMessage );

            if( generateManager.OpenInputFile( strFilePath, strOutputFilePath ) )
            {
                compType = generateManager.GetCompilerType();

                // An unknown type skips analysis, so the result stays false.
                if( compType != CompilerType.COMPILER_TYPE_UNKNOWN )
                {
                    if( generateManager.StartAnalyze( compType ) )
                    {
                        blResult = true;
                    }
                }
            }

            return blResult;
        }

        /// <summary>
        /// Passed to GenerateManager, so its messages also go to standard output.
        /// </summary>
        private static void printMessage( string strMessage )
        {
            Console.WriteLine( strMessage );
        }
        #endregion
    }
}
