/*
 * Adds WriteTo.IikoSink(), which registers IikoSink with a Verbose floor so the sink itself
 * filters nothing; formatProvider may be null.
 */
using System;
using Plugin.LogEventSinks;
using Serilog;
using Serilog.Configuration;
using Serilog.Events;

namespace Plugin.Extensions
{
    public static class LoggerSinkConfigurationExtensions
    {
        public static LoggerConfiguration IikoSink(this LoggerSinkConfiguration loggerConfiguration, IFormatProvider formatProvider = null)
        {
            return loggerConfiguration.Sink(new IikoSink(formatProvider), LogEventLevel.Verbose);
        }
    }
}
