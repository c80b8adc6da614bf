/*
 * Starts the IDE executable found through the registry and passes it a Tools command. The command
 * is picked from a product setting in a properties file, whose folder is also read from the
 * registry. Any error while reading that setting is swallowed, so the default command is used.
 */
namespace SDERunner
{
    using System;
    using System.Diagnostics;
    using System.IO;

    public class SDERunner
    {
        [STAThread]
        private static void Main()
        {
            Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey visualStudioKey = localMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\8.0");
            string installDir = (string) visualStudioKey.GetValue("InstallDir");
            string fileName = installDir + "devenv.exe";
            string arguments = "StartSDEVS";
            try
            {
                // When the first lookup returns null, the same key is tried under Wow6432Node.
                Microsoft.Win32.RegistryKey sdeKey = localMachine.OpenSubKey(@"SOFTWARE\DorbeVex\SDE VS");
                if (sdeKey == null)
                {
                    sdeKey = localMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\DorbeVex\SDE VS");
                }
                // The Path value is joined directly to the relative file name, so it must end in a
                // separator.
                string path = (string) sdeKey.GetValue("Path");
                if (File.Exists(path + @"sde\product_edition.properties"))
                {
                    StreamReader reader = File.OpenText(path + @"sde\product_edition.properties");
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        // Only the first product= line decides. For example, "product=DBVA-VS"
                        // selects StartDBVAVS, and any other value keeps StartSDEVS.
                        if ((line != null) && line.StartsWith("product="))
                        {
                            if (!line.Substring(8).Equals("DBVA-VS"))
                            {
                                break;
                            }
                            arguments = "StartDBVAVS";
                            break;
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception)
            {
            }
            // This builds, for example, "/command Tools.StartSDEVS".
            Process.Start(fileName, "/command Tools." + arguments);
        }
    }
}
