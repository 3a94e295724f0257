namespace PluginUpdaterService
{
    using System.ServiceProcess;
    using System.IO;
    using System;
    using Core.App.Helpers;
    using Core.App;
    using global::PluginUpdaterService.Workers;

    using Ninject.Syntax;
    using Serilog;
    using Ninject;
    using Serilog.Events;

    using AppContext = Core.App.AppContext;

    /// <summary>
    /// Windows service that runs two workers. One keeps the plugin at the server's latest version.
    /// The other keeps the separate updater service at the "0.2.3" built into this binary.
    /// </summary>
    public class PluginUpdaterService : ServiceBase
    {
        const string PluginUpdaterVersionRegistryKey = "PluginUpdaterServiceVersion";

        private UpdatePluginWorker _updatePluginWorker;
        private UpdateServiceWorker _updateServiceWorker;

        private System.ComponentModel.IContainer components = null;

        public PluginUpdaterService()
        {
            InitializeComponent();
            // This runs in the constructor so the logger binding is registered before OnStart logs
            // anything.
            InitializeLogger();
        }

        private void InitializeLogger()
        {
            // InSingletonScope builds the logger once, on first resolution. The dated file name
            // and the ApiToken are read at that moment, so a long-running service keeps writing to
            // the file named for the day it started.
            AppContext.Kernel

                .Bind<Serilog.ILogger>().ToMethod(context => new LoggerConfiguration()

                    .WriteTo.File(Path.Combine(PathHelper.ServiceLogsFolderPath, string.Format("{0:dd-MM-yyyy}_{1}.log", DateTime.Now, nameof(PluginUpdaterService))))

                    .Enrich.WithProperty("ProjectName", "iiko-school")
                    .Enrich.WithProperty("SourceName", "updater")
                    .Enrich.WithProperty("ReleaseVersion", "0.2.3")
                    .Enrich.WithProperty("ReleaseType", "official")
                    .Enrich.WithProperty("ApiToken", AppContext.PluginConfig.ApiToken)

                    .WriteTo.Http(@"https://logs.example", queueLimitBytes: null)

                    .WriteTo.Sentry(o =>
                    {
                        o.Dsn = "https://PUBLIC_KEY@errors.example/1";
                        o.SendDefaultPii = true;
                        o.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                        o.Environment = "official";
                        o.Release = "0.2.3";
                        // Only Warning and above reach Sentry, both as events and as breadcrumbs.
                        o.MinimumBreadcrumbLevel = LogEventLevel.Warning;
                        o.MinimumEventLevel = LogEventLevel.Warning;
                        o.DefaultTags.Add("ProjectName", "iiko-school");
                        o.DefaultTags.Add("SourceName", "updater");
                        o.DefaultTags.Add("ReleaseVersion", "0.2.3");
                        o.DefaultTags.Add("ReleaseType", "official");
                        o.DefaultTags.Add("ApiToken", AppContext.PluginConfig.ApiToken);
                    })

                    .CreateLogger()).InSingletonScope();
        }

        protected override void OnStart(string[] args)
        {
            // Any startup exception is logged and swallowed, so the service still reports as
            // started even if a worker was never created.
            try
            {
                PriorityRunHelper.SetPriority(ServiceName);
                OldTlsHelper.SetOldTls();
                AppContext.Logger.Information("{ServiceName} starting...", nameof(PluginUpdaterService));
                _updatePluginWorker = new(AppContext.Logger);
                _updatePluginWorker.Start();
                _updateServiceWorker = new(AppContext.Logger);
                _updateServiceWorker.Start();

                // Keep this literal in step with the logger release values and the version
                // UpdateServiceWorker checks against.
                Registry.WriteRegistryValue(PluginUpdaterVersionRegistryKey, "0.2.3");
                // This runs one updater check straight away instead of waiting for the worker's
                // one-minute interval.
                _updateServiceWorker.Elapsed();
            }
            catch (Exception ex)
            {
                AppContext.Logger.Error(ex, ex.Message);
            }
        }

        protected override void OnStop()
        {
            AppContext.Logger.Information("{ServiceName} stoping...", nameof(PluginUpdaterService));
            // Null-conditional because OnStart may have thrown before either worker was assigned.
            _updatePluginWorker?.Dispose();
            _updateServiceWorker?.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanHandlePowerEvent = true;
            this.CanHandleSessionChangeEvent = true;
            this.CanShutdown = true;
            this.ServiceName = "SchoolPluginUpdaterService";
        }


        #endregion

    }
}
