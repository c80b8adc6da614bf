// Stand-in for Visual Studio 2005's devenv.exe, a host program that is not rebuilt here. Started by
// SDERunner, it prints the command line it was given and appends it to devenv.log beside itself.
// "devenv.exe /register <sde folder> <edition>" records what the VS and SDE installers would write:
// InstallDir (this folder) and Path (the SDE folder) in the LocalMachine registry, and the SDE
// folder's sde/product_edition.properties.
using System;
using System.IO;
using Microsoft.Win32;

namespace Stubs
{
    static class Devenv
    {
        static void Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            if (args.Length == 3 && args[0] == "/register")
            {
                string sde = Path.GetFullPath(args[1]).TrimEnd('/') + "/";
                using (RegistryKey vs = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\VisualStudio\8.0"))
                    vs.SetValue("InstallDir", dir);
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DorbeVex\SDE VS"))
                    key.SetValue("Path", sde);
                Directory.CreateDirectory(sde + "sde");
                File.WriteAllText(sde + "sde/product_edition.properties", "product=" + args[2] + "\n");
                return;
            }
            string line = string.Join(" ", args);
            Console.WriteLine(line);
            File.AppendAllText(dir + "devenv.log", line + Environment.NewLine);
        }
    }
}
