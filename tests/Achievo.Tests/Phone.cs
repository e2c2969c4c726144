using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Achievo.Tests;

/// <summary>
/// Runs the host (stubs/Host) the way the README's start command does: a data directory, the server's
/// address and a script of commands; returns everything it printed.
/// </summary>
public static class Phone
{
    private static readonly string HostDll = Path.Combine(RepoRoot(), "stubs", "Host", "bin",
        new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name, "net10.0", "Achievo.Host.dll");

    public static string NewDataDirectory([CallerMemberName] string name = "")
    {
        var dir = Path.Combine(Path.GetTempPath(), "achievo-tests", name + "-" + Guid.NewGuid().ToString("N")[..8]);
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>From a first start to the home page: onboarding, organisation code, password sign-in.</summary>
    public static readonly string[] SignIn =
    {
        "tap 4", "type 2 ACHIEVO", "tap 3", "type 2 asha", "type 4 Asha@1234", "tap 6",
    };

    /// <summary>The screen printed last, from its "== Page" line on.</summary>
    public static string LastScreen(string output) => output[output.LastIndexOf("\n== ", StringComparison.Ordinal)..];

    public static string Run(string dataDir, string api, params string[] commands)
    {
        var script = Path.Combine(dataDir, "script.txt");
        File.WriteAllLines(script, commands.Append("quit"));
        var args = $"\"{HostDll}\" --data \"{dataDir}\" --script \"{script}\"" + (api != null ? $" --api {api}" : "");
        using var process = Process.Start(new ProcessStartInfo("dotnet", args)
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        })!;
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output + error.Result;
    }

    private static string RepoRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "README.md")))
        {
            dir = dir.Parent!;
        }

        return dir.FullName;
    }
}
