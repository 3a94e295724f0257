namespace Core.App.Helpers;

using System;
using System.IO;

using AppContext = Core.App.AppContext;

public static class PathHelper
{
    public static string RootFolderPath => AppDomain.CurrentDomain.BaseDirectory;

    public static string TempFolderPath => Path.Combine(RootFolderPath, "Temp");

    public static string ServiceLogsFolderPath => Path.Combine(RootFolderPath, "Logs");

    /// <summary>
    /// Reads AppContext.PluginConfig, so the first use loads PluginConfig.xml.
    /// </summary>
    public static string PluginFolder => Path.Combine(AppContext.PluginConfig.IikoPluginsFolderPath, "SchoolPlugin");

    /// <summary>
    /// The config file sits inside the plugin folder itself.
    /// </summary>
    public static string PluginConfigFolderPath => PluginFolder;
}
