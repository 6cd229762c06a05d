using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ElfMapConverter_Root.Tests
{
    /// <summary>
    /// Places dumps in a fresh temporary folder and runs the built converter on them under mono.
    /// </summary>
    static class TestDump
    {
        static readonly string gStrBaseFolder = System.AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Copies a file of the test data folder, e.g. "gcc/app.txt", into a new folder.
        /// </summary>
        public static string Copy(string strDataFile)
        {
            return Write(File.ReadAllText(Path.Combine(gStrBaseFolder, "data", strDataFile)));
        }

        /// <summary>
        /// Writes the text as "app.txt" in a new folder and returns its path.
        /// </summary>
        public static string Write(string strContents)
        {
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            string strPath = Path.Combine(strFolder, "app.txt");
            File.WriteAllText(strPath, strContents);
            return strPath;
        }

        /// <summary>
        /// Runs the converter with the given arguments and returns its console text.
        /// </summary>
        public static string Run(params string[] strArgs)
        {
            string strExe = Path.Combine(gStrBaseFolder, "ElfMapConverter_Root.exe");
            ProcessStartInfo startInfo = new ProcessStartInfo("mono", string.Join(" ", new[] { strExe }.Concat(strArgs).Select(s => "\"" + s + "\"")));
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            using (Process process = Process.Start(startInfo))
            {
                string strOutput = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return strOutput.Replace("\r\n", "\n");
            }
        }

        /// <summary>
        /// Reads the map written beside the dump, with its mixed line ends made plain.
        /// </summary>
        public static string ReadMap(string strDumpPath)
        {
            return File.ReadAllText(Path.ChangeExtension(strDumpPath, "rmap")).Replace("\r\n", "\n");
        }
    }
}
