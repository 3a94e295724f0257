namespace PluginUpdaterService;

using System.ServiceProcess;

static class Program
{
    /// <summary>
    /// Run blocks until the Service Control Manager stops the service.
    /// </summary>
    static void Main()
    {
        ServiceBase[] ServicesToRun;
        ServicesToRun = new ServiceBase[]
        {
            new PluginUpdaterService()
        };
        ServiceBase.Run(ServicesToRun);
    }
}
