/*
 * Serilog sink that forwards each event's rendered text to the host's log, and an extension method
 * that adds it to a logger configuration.
 */
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.Extension
{
    public static class IikoSinkExtensions
    {
        public static LoggerConfiguration IikoSink(this LoggerSinkConfiguration configuration)
        {
            return configuration.Sink(new IikoSink());
        }
    }

    public sealed class IikoSink : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
            var log = Resto.Front.Api.PluginContext.Log;
            var message = logEvent.RenderMessage();
            // Error and Fatal go to Error with the event's exception; Verbose, Debug and
            // Information all fall through to Info.
            if (logEvent.Level >= LogEventLevel.Error)
            {
                log.Error(message, logEvent.Exception);
            }
            else if (logEvent.Level == LogEventLevel.Warning)
            {
                log.Warn(message);
            }
            else
            {
                log.Info(message);
            }
        }
    }
}
