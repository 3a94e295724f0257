namespace Core.App.Helpers;

using System.Diagnostics;

public static class IikoHelper
{
    /// <summary>
    /// True while any process named iikoFront.Net runs, in any session.
    /// </summary>
    public static bool IsFrontRun => Process.GetProcessesByName("iikoFront.Net").Length > 0;
}
