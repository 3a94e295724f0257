namespace Core.App.Helpers;

using System.Diagnostics;

public static class CmdHelper
{
    public static void ExecuteCommand(string command)
    {
        // The exit code and output are ignored; the call only waits for cmd to end.
        var startInfo = new ProcessStartInfo("cmd", "/C " + command) { UseShellExecute = false, CreateNoWindow = true };
        using var process = Process.Start(startInfo);
        process.WaitForExit();
    }
}
