using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace FileAssociationHelper
{
    /// <summary>
    /// Starts the built helper as a file association does, each test in a temp folder of its own.
    /// </summary>
    public class ProgramTests
    {
        static readonly string Helper = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileAssociationHelper.exe");
        static readonly string App = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/app.sh"));

        /// <summary>
        /// Runs the helper in the given folder with the stand-in app followed by the given arguments,
        /// checks that it exits normally and returns what it and the app it starts print.
        /// </summary>
        static string Run(string folder, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(Helper, "\"" + App + "\" " + arguments);
            info.WorkingDirectory = folder;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Error";
            Process process = Process.Start(info);
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            Assert.True(process.WaitForExit(30000));
            Assert.Equal(0, process.ExitCode);
            return output;
        }

        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void QueuedArgumentsReachTheApp()
        {
            string folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "args.txt"), "earlier.lpj\n");
            string output = Run(folder, "args.txt one.lpj \"two words.lpj\"");
            Assert.Equal("earlier.lpj\none.lpj\ntwo words.lpj\n", output);
        }

        [Fact]
        public void TooFewArgumentsFailTheAssertAndWriteNothing()
        {
            string folder = NewFolder();
            string output = Run(folder, "");
            Assert.Contains("You must include paths to your exe", output);
            Assert.Empty(Directory.GetFileSystemEntries(folder));
        }

        [Fact]
        public void FailureIsLoggedBesideTheHelper()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileAssociation.log");
            File.Delete(log);
            Run(NewFolder(), "missing/args.txt one.lpj");
            Assert.Contains("DirectoryNotFoundException", File.ReadAllText(log));
        }
    }
}
