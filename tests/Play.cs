using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a player does: host/ in its own process with its own data folder, fed typed commands.
/// </summary>
static class Play
{
    public static string NewData()
    {
        string dir = Path.Combine(Path.GetTempPath(), "motorbike-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string commands, string data = null)
    {
        string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        info.ArgumentList.Add(host);
        info.ArgumentList.Add(data ?? NewData());
        using (Process p = Process.Start(info)) {
            p.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }
}
