// Stand-in for Sentry.Serilog, which no registry here serves: WriteTo.Sentry hands events to the served Sentry package.
namespace Serilog
{
    using System;
    using Sentry;
    using Serilog.Configuration;
    using Serilog.Core;
    using Serilog.Events;

    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }

        public LogEventLevel MinimumEventLevel { get; set; }
    }

    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration sinkConfiguration, Action<SentrySerilogOptions> configure)
        {
            // Unset levels default to Verbose here; Sentry.Serilog defaults breadcrumbs to
            // Information and events to Error.
            var options = new SentrySerilogOptions();
            configure(options);
            SentrySdk.Init(options);
            return sinkConfiguration.Sink(new SentrySink(options));
        }
    }

    internal class SentrySink : ILogEventSink
    {
        private readonly SentrySerilogOptions _options;

        public SentrySink(SentrySerilogOptions options)
        {
            _options = options;
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            if (logEvent.Level >= _options.MinimumEventLevel)
            {
                var sentryEvent = new SentryEvent(logEvent.Exception)
                {
                    Message = message,
                    Level = (SentryLevel)Math.Max(0, (int)logEvent.Level - 1),
                };
                SentrySdk.CaptureEvent(sentryEvent);
            }

            if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message, level: (BreadcrumbLevel)Math.Max(-1, (int)logEvent.Level - 2));
            }
        }
    }
}
