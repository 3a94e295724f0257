using System;
using System.IO;
using System.Linq;
using System.IO.Compression;

using Core.App.Helpers;
using Core.App.Workers;
using Serilog;

using AppContext = Core.App.AppContext;

namespace PluginUpdaterService.Workers;

/// <summary>
/// The version key is only read here, so each tick reinstalls until the registry holds "0.2.3".
/// </summary>
internal class UpdateServiceWorker : BaseWorker
{
    private string UpdaterFolderPath
    {
        get
        {
            return PathHelper.RootFolderPath;
        }
    }

    private string UpdaterZipPath
    {
        get
        {
            return Path.Combine(PathHelper.TempFolderPath, UpdateZipName);
        }
    }

    private string UpdaterExePath
    {
        get
        {
            return Path.Combine(UpdaterFolderPath, UpdaterExeName);
        }
    }

    const string UpdateZipName = "UpdaterServicePackages.zip";
    const string UpdaterExeName = "UpdaterService.exe";

    const string UpdaterVersionRegistryKey = "UpdaterServiceVersion";
    const string UpdaterStartCommand = "Sc start SchoolUpdaterService";

    public UpdateServiceWorker(ILogger logger) : base(nameof(UpdateServiceWorker), TimeSpan.FromMinutes(1), logger)
    {
    }

    public override void Elapsed()
    {
        string currentUpdaterVersion = Registry.ReadRegistryValue(UpdaterVersionRegistryKey, string.Empty);

        if ("0.2.3" != currentUpdaterVersion)
        {
            DeleteAllComponents();
            LoadAllComponents();
            InstallAllComponents();

            Logger.Warning("UpdaterService version {UpdaterServiceVersion} installed", "0.2.3");
        }
    }

    private void DeleteAllComponents()
    {
        // The service is uninstalled and its process closed first, because the executable at
        // UpdaterExePath is overwritten by the download.
        ServiceHelper.UninstallService(UpdaterExePath);
        ProcessHelper.CloseUpdaterService();
    }

    private void LoadAllComponents()
    {
        if (!Directory.Exists(PathHelper.TempFolderPath))
            Directory.CreateDirectory(PathHelper.TempFolderPath);

        //скачивание updater.exe
        WebHelper.DownloadWebFile(WebHelper.GetUpdaterServiceLoadUrl(AppContext.PluginConfig.UpdateServer), UpdaterExePath);

        //скачиваем zip
        WebHelper.DownloadWebFile(WebHelper.GetPackagesUpdaterServiceLoadUrl(AppContext.PluginConfig.UpdateServer), UpdaterZipPath);
    }

    private void InstallAllComponents()
    {
        // Root-folder files that the zip also contains are removed first, because extraction
        // throws on existing files. Entries are matched by file name only, ignoring any folder
        // inside the zip.
        using (var zip = ZipFile.OpenRead(UpdaterZipPath))
        {
            zip.Entries
                .Select(i => Path.Combine(UpdaterFolderPath, i.Name))
                .Where(File.Exists)
                .ToList()
                .ForEach(File.Delete);
        }

        //распаковка в текущую папку
        ZipFile.ExtractToDirectory(UpdaterZipPath, UpdaterFolderPath);

        // The service must be registered before the start command can find it.
        ServiceHelper.InstallService(UpdaterExePath);

        //запуск службы
        CmdHelper.ExecuteCommand(UpdaterStartCommand);
    }
}
