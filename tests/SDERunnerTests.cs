/*
 * Each test runs SDERunner.exe and reads back the command line that devenv.exe appends to
 * devenv.log. The constructor clears every registry key, log and folder the tests use, then sets
 * InstallDir to the output folder, where Programs.Run also finds devenv.exe. RecordSde writes the
 * Path value and properties file directly, while the first test has devenv.exe register them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>Runs SDERunner.exe against the devenv stand-in, with values in Mono's own registry.</summary>
    public class SDERunnerTests : IDisposable
    {
        readonly string log = Path.Combine(Programs.Dir, "devenv.log");
        readonly string sde = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";

        public SDERunnerTests()
        {
            Dispose();
            using (RegistryKey vs = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\VisualStudio\8.0"))
                vs.SetValue("InstallDir", Programs.Dir.TrimEnd('/') + "/");
        }

        public void Dispose()
        {
            // The false argument lets a missing key pass without an exception.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\VisualStudio\8.0", false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\DorbeVex", false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Wow6432Node\DorbeVex", false);
            File.Delete(log);
            if (Directory.Exists(sde))
                Directory.Delete(sde, true);
        }

        string StartedCommand()
        {
            // SDERunner's own output is ignored. The log is polled every 100 ms for up to 30
            // seconds, and an empty string means nothing was written in time.
            Programs.Run("SDERunner.exe");
            var clock = Stopwatch.StartNew();
            string started = "";
            while (started == "" && clock.Elapsed < TimeSpan.FromSeconds(30))
            {
                Thread.Sleep(100);
                started = File.Exists(log) ? File.ReadAllText(log).Trim() : "";
            }
            return started;
        }

        void RecordSde(string key, string properties)
        {
            // sde ends with "/", so sde + "sde" is a folder inside it.
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
                k.SetValue("Path", sde);
            Directory.CreateDirectory(sde + "sde");
            // A null argument leaves no properties file.
            if (properties != null)
                File.WriteAllText(sde + "sde/product_edition.properties", properties);
        }

        [Fact]
        public void StartsDbvaCommandForTheDbvaEdition()
        {
            // Registration writes InstallDir, Path and a properties file holding product=DBVA-VS.
            Programs.Run("devenv.exe", "/register", sde, "DBVA-VS");
            Assert.Equal("/command Tools.StartDBVAVS", StartedCommand());
        }

        [Fact]
        public void StartsSdeCommandForAnotherEditionOrNoPropertiesFile()
        {
            // With product=SDE-VS before product=DBVA-VS, the SDE command is expected, so the
            // earlier product line decides.
            RecordSde(@"SOFTWARE\DorbeVex\SDE VS", "# edition\nproduct=SDE-VS\nproduct=DBVA-VS\n");
            Assert.Equal("/command Tools.StartSDEVS", StartedCommand());

            File.Delete(log);
            // Without a properties file, the SDE command is started.
            File.Delete(sde + "sde/product_edition.properties");
            Assert.Equal("/command Tools.StartSDEVS", StartedCommand());
        }

        [Fact]
        public void ReadsThePathRecordedUnderWow6432Node()
        {
            // Only the Wow6432Node key holds the path here, and the DBVA command is still
            // expected.
            RecordSde(@"SOFTWARE\Wow6432Node\DorbeVex\SDE VS", "product=DBVA-VS\n");
            Assert.Equal("/command Tools.StartDBVAVS", StartedCommand());
        }
    }
}
