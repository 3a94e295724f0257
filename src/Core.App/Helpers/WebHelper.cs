namespace Core.App.Helpers;

using System.Net;

public static class WebHelper
{
    public static string GetLastPluginVersion(string server)
    {
        using var client = new WebClient();
        // Trim drops a trailing newline in the served version text.
        return client.DownloadString(server + "/plugin/version").Trim();
    }

    public static string GetUrlPluginReleaseZip(string server, string version) => $"{server}/plugin/{version}.zip";

    public static string GetUpdaterServiceLoadUrl(string server) => server + "/updater/UpdaterService.exe";

    public static string GetPackagesUpdaterServiceLoadUrl(string server) => server + "/updater/UpdaterServicePackages.zip";

    public static void DownloadWebFile(string url, string path)
    {
        using var client = new WebClient();
        // Overwrites path; its folder must already exist.
        client.DownloadFile(url, path);
    }
}
