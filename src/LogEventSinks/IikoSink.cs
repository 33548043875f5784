using System;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        /// <summary>
        /// Error and Fatal are written to the till log as errors and Information keeps its level;
        /// every other level, including Debug and Verbose, is written as a warning.
        /// </summary>
        public void Emit(LogEvent logEvent)
        {
            var renderMessage = logEvent.RenderMessage(_formatProvider);
            // The exception is passed to the till log only for Error and Fatal events.
            if (logEvent.Level >= LogEventLevel.Error && logEvent.Exception != null)
            {
                Resto.Front.Api.PluginContext.Log.Error(renderMessage, logEvent.Exception);
            }
            else if (logEvent.Level >= LogEventLevel.Error)
            {
                Resto.Front.Api.PluginContext.Log.Error(renderMessage);
            }
            else if (logEvent.Level == LogEventLevel.Information)
            {
                Resto.Front.Api.PluginContext.Log.Info(renderMessage);
            }
            else
            {
                Resto.Front.Api.PluginContext.Log.Warn(renderMessage);
            }
        }
    }
}
