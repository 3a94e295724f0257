// Stand-in for Serilog.Sinks.Http, which no registry here serves: WriteTo.Http posts Serilog's batches of events as a JSON array.
// Serilog's queue limit counts events: queueLimitBytes is taken at 1 KiB an event.
namespace Serilog
{
    using System.Collections.Generic;
    using System.IO;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using Serilog.Configuration;
    using Serilog.Core;
    using Serilog.Events;
    using Serilog.Formatting.Json;

    public static class HttpSinkExtensions
    {
        public static LoggerConfiguration Http(this LoggerSinkConfiguration sinkConfiguration, string requestUri, long? queueLimitBytes)
        {
            // Integer division: a limit under 1024 bytes becomes a queue limit of zero.
            var options = new BatchingOptions { QueueLimit = (int?)(queueLimitBytes / 1024) };
            return sinkConfiguration.Sink(new HttpSink(requestUri), options);
        }
    }

    internal class HttpSink : IBatchedLogEventSink
    {
        private static readonly HttpClient Client = new();
        private readonly JsonFormatter _formatter = new(closingDelimiter: string.Empty, renderMessage: true);
        private readonly string _requestUri;

        public HttpSink(string requestUri)
        {
            _requestUri = requestUri;
        }

        public async Task EmitBatchAsync(IReadOnlyCollection<LogEvent> batch)
        {
            var json = new StringWriter();
            var separator = "[";
            foreach (var logEvent in batch)
            {
                json.Write(separator);
                _formatter.Format(logEvent, json);
                separator = ",";
            }

            json.Write("]");
            var content = new StringContent(json.ToString(), Encoding.UTF8, "application/json");
            using var response = await Client.PostAsync(_requestUri, content);
            response.EnsureSuccessStatusCode();
        }

        public Task OnEmptyBatchAsync() => Task.CompletedTask;
    }
}
