namespace PluginUpdaterService.Workers;

using System;
using Core.App.Helpers;
using Core.App.Workers;
using Serilog;
using System.IO;
using System.IO.Compression;
using System.Threading;

using AppContext = Core.App.AppContext;

/// <summary>
/// The plugin is replaced whenever the server's version string differs from the registry value. Any
/// difference counts, including a lower version.
/// </summary>
class UpdatePluginWorker : BaseWorker
{
    private string PluginZipPath
    {
        get
        {
            // The archive is named after the version, so "1.2.0" becomes "1.2.0.zip" in the temp
            // folder.
            return Path.Combine(PathHelper.TempFolderPath, _newVersion + ".zip");
        }
    }

    const string PluginVersionRegistryName = "PluginVersion";
    private string _newVersion;

    public UpdatePluginWorker(ILogger logger) : base(nameof(UpdatePluginWorker), TimeSpan.FromSeconds(1), logger)
    {
    }

    public override void Elapsed()
    {
        if (IikoHelper.IsFrontRun)
            return;

        _newVersion = WebHelper.GetLastPluginVersion(AppContext.PluginConfig.UpdateServer);

        // The comparison is plain string equality, so "1.0" and "1.0.0" count as different
        // versions.
        if (Version.TryParse(_newVersion, out _))
        {
            string oldVersion = Registry.ReadRegistryValue(PluginVersionRegistryName, string.Empty);
            if (_newVersion != oldVersion)
            {
                DeleteAllComponents();
                LoadAllComponents();
                InstallAllComponents();

                // The registry is written only after every step succeeds. If a step throws, the
                // old value stays and the next tick starts again from the delete.
                Registry.WriteRegistryValue(PluginVersionRegistryName, _newVersion);
                Logger.Warning("Plugin version {PluginVersion} installed", _newVersion);
            }
        }
        else
        {
            Logger.Error("Bad version format:\n" + _newVersion);
        }
    }

    private void DeleteAllComponents()
    {
        if (Directory.Exists(PathHelper.PluginFolder))
        {
            Directory.Delete(PathHelper.PluginFolder, true); 
        }
    }

    private void LoadAllComponents()
    {
        if (!Directory.Exists(PathHelper.TempFolderPath))
            Directory.CreateDirectory(PathHelper.TempFolderPath);

        WebHelper.DownloadWebFile(WebHelper.GetUrlPluginReleaseZip(AppContext.PluginConfig.UpdateServer, _newVersion), PluginZipPath);
    }

    private void InstallAllComponents()
    {
        // This ExtractToDirectory overload throws if a target file already exists.
        ZipFile.ExtractToDirectory(PluginZipPath, AppContext.PluginConfig.IikoPluginsFolderPath);
        ConfigHelper.Save(PathHelper.PluginConfigFolderPath, AppContext.PluginConfig);
        
        Thread.Sleep(TimeSpan.FromSeconds(2));
        DirectoryInfo info = new DirectoryInfo(AppContext.PluginConfig.IikoPluginsFolderPath);
        ReadOnlyHelper.ClearReadOnlyDeep(info);
        AccessHelper.SetReadExecuteAccessDeep(info);

        File.Delete(PluginZipPath);
    }
}
