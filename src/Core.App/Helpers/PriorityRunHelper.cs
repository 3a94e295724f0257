namespace Core.App.Helpers;

using System.Diagnostics;

public static class PriorityRunHelper
{
    public static void SetPriority(string serviceName)
    {
        using var process = Process.GetCurrentProcess();
        // Raises the whole process, not one thread; the log shows the class applied.
        process.PriorityClass = ProcessPriorityClass.High;
        AppContext.Logger.Information("{ServiceName} runs with priority {Priority}", serviceName, process.PriorityClass);
    }
}
