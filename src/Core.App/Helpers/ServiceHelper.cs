namespace Core.App.Helpers;

using System.Collections;
using System.Configuration.Install;
using System.IO;

public static class ServiceHelper
{
    public static void InstallService(string exePath)
    {
        using var installer = new AssemblyInstaller(exePath, null) { UseNewContext = true };
        var state = new Hashtable();
        // Install and Commit share one state table.
        installer.Install(state);
        installer.Commit(state);
    }

    public static void UninstallService(string exePath)
    {
        // A missing exe is not an error, so uninstalling twice does nothing.
        if (!File.Exists(exePath))
            return;

        using var installer = new AssemblyInstaller(exePath, null) { UseNewContext = true };
        installer.Uninstall(null);
    }
}
