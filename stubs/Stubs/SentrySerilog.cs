// Stand-in for Sentry.Serilog, which no registry here serves: a Serilog sink that hands log events
// on to the Sentry SDK, started with the options the caller sets.
using System;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }

        public LogEventLevel MinimumEventLevel { get; set; }
    }

    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration loggerConfiguration, Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            return loggerConfiguration.Sink(new SentrySink(options));
        }
    }

    /// <summary>
    /// Events at or above MinimumEventLevel become Sentry events, those below it and at or above
    /// MinimumBreadcrumbLevel breadcrumbs. Disposed with the logger, it flushes and ends the SDK.
    /// </summary>
    public sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions _options;
        private readonly IDisposable _sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            _options = options;
            _sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            var level = ToSentryLevel(logEvent.Level);
            if (logEvent.Level >= _options.MinimumEventLevel)
            {
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) { Message = logEvent.RenderMessage(), Level = level });
            }
            else if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
            {
                // Both Sentry level enums have the same names.
                SentrySdk.AddBreadcrumb(logEvent.RenderMessage(), level: (BreadcrumbLevel)Enum.Parse(typeof(BreadcrumbLevel), level.ToString()));
            }
        }

        public void Dispose()
        {
            _sdk.Dispose();
        }

        private static SentryLevel ToSentryLevel(LogEventLevel level)
        {
            switch (level)
            {
                case LogEventLevel.Fatal:
                    return SentryLevel.Fatal;
                case LogEventLevel.Error:
                    return SentryLevel.Error;
                case LogEventLevel.Warning:
                    return SentryLevel.Warning;
                case LogEventLevel.Information:
                    return SentryLevel.Info;
                default:
                    return SentryLevel.Debug;
            }
        }
    }
}
