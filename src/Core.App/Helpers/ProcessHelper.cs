namespace Core.App.Helpers;

using System.Diagnostics;

public static class ProcessHelper
{
    public static void CloseUpdaterService()
    {
        // Kills every UpdaterService process and waits for each one to exit before returning.
        foreach (var process in Process.GetProcessesByName("UpdaterService"))
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
