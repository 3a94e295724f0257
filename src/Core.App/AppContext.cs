namespace Core.App;

using Core.App.Helpers;
using Ninject;
using Serilog;

public static class AppContext
{
    public static StandardKernel Kernel { get; } = new StandardKernel();

    public static ILogger Logger => Kernel.Get<ILogger>();

    /// <summary>
    /// Loaded on first use of AppContext; a missing PluginConfig.xml makes every member throw.
    /// </summary>
    public static PluginConfig PluginConfig { get; } = ConfigHelper.Load(PathHelper.RootFolderPath);
}
