using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    // Starts a built program under mono, as a user would, in a folder of the test's own.
    static class Programs
    {
        // The test assembly lies in tests/bin/<Configuration>/net10.0; the programs are built with the same configuration.
        static readonly DirectoryInfo Output = new DirectoryInfo(AppContext.BaseDirectory).Parent;
        static readonly string Root = Output.Parent.Parent.Parent.FullName;

        public static string Exe(string folder, string outputPath, string name)
        {
            return Path.Combine(Root, folder, "bin", Output.Name, outputPath, name);
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "programs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void Mono(string exe, string workingDirectory, bool ioMap)
        {
            var start = new ProcessStartInfo("mono", "\"" + exe + "\"") { WorkingDirectory = workingDirectory, RedirectStandardError = true };
            if (ioMap)
            {
                start.Environment["MONO_IOMAP"] = "all";
            }
            using (var process = Process.Start(start))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, error);
            }
        }
    }
}
