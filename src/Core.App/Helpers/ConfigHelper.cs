namespace Core.App.Helpers;

using System.IO;
using System.Xml.Serialization;

public static class ConfigHelper
{
    const string ConfigFileName = "PluginConfig.xml";

    /// <summary>
    /// Built once and reused, since constructing an XmlSerializer is costly.
    /// </summary>
    private static readonly XmlSerializer Serializer = new(typeof(PluginConfig));

    public static PluginConfig Load(string folderPath)
    {
        // Throws if the file is missing.
        using var stream = File.OpenRead(Path.Combine(folderPath, ConfigFileName));
        return (PluginConfig)Serializer.Deserialize(stream);
    }

    public static void Save(string folderPath, PluginConfig config)
    {
        // The folder is created first so that saving into a new plugin folder works; File.Create
        // overwrites any existing config.
        Directory.CreateDirectory(folderPath);
        using var stream = File.Create(Path.Combine(folderPath, ConfigFileName));
        Serializer.Serialize(stream, config);
    }
}
