namespace PluginUpdaterService.Tests;

using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Core.App.Helpers;
using global::PluginUpdaterService.Workers;
using Xunit;

using AppContext = Core.App.AppContext;

public class ServiceTests
{
    private class TestService : global::PluginUpdaterService.PluginUpdaterService
    {
        public void StartService() => OnStart(null);

        public void StopService() => OnStop();
    }

    /// <summary>
    /// Static, so every test drives the same service instance.
    /// </summary>
    private static readonly TestService Service = new();

    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own fresh server folder.
    /// </summary>
    private readonly string _server = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "server");

    private string ServerFile(string name, string text = "")
    {
        var path = Path.Combine(_server, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        // Points the config at the file URI of the server folder. Returns the folder that holds
        // the new file.
        AppContext.PluginConfig.UpdateServer = new Uri(_server).AbsoluteUri;
        return Path.GetDirectoryName(path);
    }

    private static string ReadLog()
    {
        var path = Path.Combine(PathHelper.ServiceLogsFolderPath, $"{DateTime.Now:dd-MM-yyyy}_PluginUpdaterService.log");
        if (!File.Exists(path))
            return string.Empty;

        // FileShare.ReadWrite lets the log be read while the logger still holds it open.
        using var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        return reader.ReadToEnd();
    }

    [Fact]
    public void StartWritesVersionAndRunsWorkersUntilStop()
    {
        ServerFile("empty");
        Registry.WriteRegistryValue("PluginUpdaterServiceVersion", string.Empty);
        Registry.WriteRegistryValue("UpdaterServiceVersion", "0.2.3");
        // Only text written after this offset is checked.
        var logged = ReadLog().Length;

        Service.StartService();
        Thread.Sleep(1500);
        Service.StopService();

        // The test expects start to copy UpdaterServiceVersion into PluginUpdaterServiceVersion.
        Assert.Equal("0.2.3", Registry.ReadRegistryValue("PluginUpdaterServiceVersion", null));
        var log = ReadLog().Substring(logged);
        Assert.Contains("PluginUpdaterService starting...", log);
        // The server has no plugin/version, so the plugin worker's run fails.
        Assert.Contains("UpdatePluginWorker failed", log);
        Thread.Sleep(500);
        logged = ReadLog().Length;
        Thread.Sleep(2000);
        // The log stays the same length after stop, so no worker ticks anymore.
        Assert.Equal(logged, ReadLog().Length);
    }

    [Fact]
    public void PluginWorkerInstallsEachNewVersionOnce()
    {
        var plugin = ServerFile("plugin/version", "1.2.3");
        var release = ServerFile("release/SchoolPlugin/Plugin.dll", "plugin");
        File.WriteAllText(Path.Combine(release, "Plugin.pdb"), string.Empty);
        // Zipped from the parent folder, so the archive holds SchoolPlugin/Plugin.dll and
        // Plugin.pdb.
        ZipFile.CreateFromDirectory(Path.GetDirectoryName(release), Path.Combine(plugin, "1.2.3.zip"));
        // No separator, so this is a sibling folder named "serverPlugins".
        var plugins = Directory.CreateDirectory(AppContext.PluginConfig.IikoPluginsFolderPath = _server + "Plugins");
        var other = Path.Combine(plugins.FullName, "Other.dll");
        File.WriteAllText(other, string.Empty);
        // Read-only, to check that the install clears the attribute.
        File.SetAttributes(other, FileAttributes.ReadOnly);
        Registry.WriteRegistryValue("PluginVersion", string.Empty);
        var logged = ReadLog().Length;
        var worker = new UpdatePluginWorker(AppContext.Logger);
        // A shell script named cmd, first on PATH, records each command instead of running it.
        var cmd = ServerFile("bin/cmd", $"#!/bin/sh\necho \"$*\" >> {_server}/cmd.txt\n");
        Process.Start("chmod", $"+x {cmd}/cmd").WaitForExit();
        Environment.SetEnvironmentVariable("PATH", cmd + ":" + Environment.GetEnvironmentVariable("PATH"));

        worker.Elapsed();

        // Splitting the argument string removes the quotes, so the recorded line has none.
        Assert.Contains($"icacls {plugins.FullName} /grant *S-1-1-0:(OI)(CI)RX ", File.ReadAllText(_server + "/cmd.txt"));
        Assert.Equal("plugin", File.ReadAllText(Path.Combine(PathHelper.PluginFolder, "Plugin.dll")));
        Assert.Equal(AppContext.PluginConfig.UpdateServer, ConfigHelper.Load(PathHelper.PluginConfigFolderPath).UpdateServer);
        Assert.False(File.GetAttributes(other).HasFlag(FileAttributes.ReadOnly));
        Assert.False(File.Exists(Path.Combine(PathHelper.TempFolderPath, "1.2.3.zip")));
        Assert.Equal("1.2.3", Registry.ReadRegistryValue("PluginVersion", null));
        Assert.Contains("Plugin version 1.2.3 installed", ReadLog().Substring(logged));

        // Deleting the pdb shows whether the same version gets installed again.
        File.Delete(Path.Combine(PathHelper.PluginFolder, "Plugin.pdb"));
        worker.Elapsed();
        Assert.False(File.Exists(Path.Combine(PathHelper.PluginFolder, "Plugin.pdb")));

        ServerFile("plugin/version", "1.2.x");
        worker.Elapsed();
        Assert.Equal("1.2.3", Registry.ReadRegistryValue("PluginVersion", null));
        // A malformed version leaves the registry unchanged and is logged.
        Assert.Contains("Bad version format:\n1.2.x", ReadLog().Substring(logged));
    }

    [Fact]
    public void PluginWorkerFetchesNothingWhileFrontRuns()
    {
        var front = Path.Combine(ServerFile("empty"), "iikoFront.Net");
        // A copy of sleep named iikoFront.Net makes the front look like it is running.
        File.Copy("/bin/sleep", front);
        // Any fetch would hit a missing folder and throw, failing the test.
        AppContext.PluginConfig.UpdateServer += "/missing";
        using var process = Process.Start(front, "30");
        try
        {
            new UpdatePluginWorker(AppContext.Logger).Elapsed();
        }
        finally
        {
            process.Kill();
        }
    }

    [Fact]
    public void ServiceWorkerReinstallsUpdaterUntilItsVersionIsCurrent()
    {
        var updater = ServerFile("updater/UpdaterService.exe");
        // The test's own service exe is served as the updater.
        File.Copy(Path.Combine(PathHelper.RootFolderPath, "PluginUpdaterService.exe"), Path.Combine(updater, "UpdaterService.exe"), true);
        ZipFile.CreateFromDirectory(ServerFile("packages/Package.txt", "new"), Path.Combine(updater, "UpdaterServicePackages.zip"));
        var installed = Path.Combine(PathHelper.RootFolderPath, "UpdaterService.exe");
        var package = Path.Combine(PathHelper.RootFolderPath, "Package.txt");
        File.Delete(installed);
        File.WriteAllText(package, "old");
        Registry.WriteRegistryValue("UpdaterServiceVersion", string.Empty);
        var logged = ReadLog().Length;
        var worker = new UpdateServiceWorker(AppContext.Logger);

        worker.Elapsed();
        // The second run must reach the expected version.
        worker.Elapsed();

        Assert.True(File.Exists(installed));
        Assert.Equal("new", File.ReadAllText(package));
        Assert.Contains("UpdaterService version 0.2.3 installed", ReadLog().Substring(logged));

        File.Delete(installed);
        Registry.WriteRegistryValue("UpdaterServiceVersion", "0.2.3");
        // With the version current, the worker must not download the updater again.
        worker.Elapsed();
        Assert.False(File.Exists(installed));
    }
}
