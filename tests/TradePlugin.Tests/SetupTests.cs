/*
 * Checks how Functions finds terminal installations, using folders built under a temporary root,
 * each with a copied terminal.exe and an MQL4/Experts tree. ProcessAppData follows origin.txt from
 * a data folder to the installation. CheckProgramFilesDir accepts a folder only when it holds the
 * real terminal executable, and CheckDataDir rejects an empty folder.
 */
using System;
using System.IO;
using TradePlugin.Client.Setup;
using Xunit;

namespace TradePlugin.Tests
{
    /// <summary>
    /// The tests set XDG_CONFIG_HOME, which is shared with ClientBaseTests.
    /// </summary>
    [Collection("XDG_CONFIG_HOME")]
    public class SetupTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "setup-" + Guid.NewGuid().ToString("N"));

        private string CreateInstallDir(string name, string terminalSource)
        {
            var dir = Path.Combine(_root, name);
            Directory.CreateDirectory(Path.Combine(dir, "MQL4", "Experts"));
            // Any file can be copied in as terminal.exe, so the rejection test can show that the
            // name alone is not enough.
            File.Copy(terminalSource, Path.Combine(dir, "terminal.exe"));
            return dir;
        }

        private static string TerminalExe => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "terminal.exe");

        [Fact]
        public void InstallationFoundThroughAppDataOrigin()
        {
            var installDir = CreateInstallDir("mt4", TerminalExe);
            var dataDir = Path.Combine(_root, "config", "MetaQuotes", "Terminal", "0123ABCD");
            Directory.CreateDirectory(dataDir);
            // origin.txt in the data folder holds the path of the installation folder.
            File.WriteAllText(Path.Combine(dataDir, "origin.txt"), installDir);
            // Both variables point at the same root, so the lookup finds the data folder through
            // either one.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_root, "config"));
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(_root, "config"));

            var model = Assert.Single(Functions.ProcessAppData());

            Assert.Equal(installDir, model.InstallDir);
            // For an installation found this way, ExpertsDir is in the data folder and not in the
            // installation folder.
            Assert.Equal(Path.Combine(dataDir, "MQL4", "Experts"), model.ExpertsDir);
        }

        [Fact]
        public void ProgramFolderWithWritableExpertsIsAnInstallation()
        {
            var installDir = CreateInstallDir("Program Files/MetaTrader 4", TerminalExe);

            var model = Functions.CheckProgramFilesDir(installDir);

            // Here ExpertsDir is found inside the installation folder itself.
            Assert.Equal(Path.Combine(installDir, "MQL4", "Experts"), model.ExpertsDir);
        }

        [Fact]
        public void FolderWithoutMt4IsRejected()
        {
            // This folder's terminal.exe is a copy of another assembly, and the empty folder has
            // none; all three checks return null.
            var other = CreateInstallDir("other", typeof(Functions).Assembly.Location);
            var empty = Path.Combine(_root, "empty");
            Directory.CreateDirectory(empty);

            Assert.Null(Functions.CheckProgramFilesDir(other));
            Assert.Null(Functions.CheckProgramFilesDir(empty));
            Assert.Null(Functions.CheckDataDir(empty));
        }

        public void Dispose()
        {
            // Removes every folder the tests created.
            Directory.Delete(_root, true);
        }
    }
}
