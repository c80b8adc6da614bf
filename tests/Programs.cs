/*
 * Run starts mono with the program's full path and each argument wrapped in double quotes, with
 * MONO_IOMAP set to all. It returns everything written to standard output. Standard error is not
 * captured.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Tests
{
    /// <summary>Starts a built program of this project under Mono, as its users do.</summary>
    static class Programs
    {
        public static string Dir => AppDomain.CurrentDomain.BaseDirectory;

        public static string Run(string exe, params string[] args)
        {
            var info = new ProcessStartInfo("mono", string.Join(" ", new[] { Path.Combine(Dir, exe) }.Concat(args).Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(info))
            {
                // Reading to the end before WaitForExit keeps a full output pipe from blocking the
                // child.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
