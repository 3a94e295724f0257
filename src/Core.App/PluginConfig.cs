namespace Core.App;

public class PluginConfig
{
    /// <summary>
    /// Public get/set, so XmlSerializer can read and write these properties.
    /// </summary>
    public string ApiToken { get; set; }

    public string UpdateServer { get; set; }

    public string IikoPluginsFolderPath { get; set; }
}
