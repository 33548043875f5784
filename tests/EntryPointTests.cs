/*
 * Drives EntryPoint the way the host does after a granted licence, and checks what reaches the
 * till log and Sentry. Start sets the till-log writer, host terminal and restaurant, then creates
 * the plug-in, so the start-up lines and tags the tests check can use them. TakeTillLog returns
 * the lines written so far and empties the writer, so each later assertion sees only new lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Plugin;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test acts as the host after a granted licence. Serilog's Log, the Sentry SDK and the
    /// host context are static, so the tests of this one class run one at a time.
    /// </summary>
    public sealed class EntryPointTests
    {
        /// <summary>
        /// Static, so every test's terminal has the same id; the Sentry test compares its string
        /// form with the event's tag.
        /// </summary>
        private static readonly Guid TerminalId = Guid.NewGuid();

        /// <summary>
        /// xUnit creates a new class instance for each test, so each test starts with an empty till
        /// log.
        /// </summary>
        private readonly StringWriter _tillLog = new StringWriter();

        private EntryPoint Start(bool withTerminal = true)
        {
            PluginContext.Log.Writer = _tillLog;
            // With false, the host terminal is null, the case the last test expects to be logged
            // as a NullReferenceException error.
            PluginContext.Operations.HostTerminal = withTerminal ? new Terminal { Id = TerminalId, Name = "Till 1" } : null;
            PluginContext.Operations.HostRestaurant = new Restaurant { Name = "Cafe", DepartmentCode = "D42" };
            return new EntryPoint();
        }

        private string[] TakeTillLog()
        {
            // RemoveEmptyEntries drops the empty piece after the final newline, so two written
            // lines give a two-element array.
            var lines = _tillLog.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            _tillLog.GetStringBuilder().Clear();
            return lines;
        }

        [Fact]
        public void StartRunsTheLoyaltyModuleThenLogsTheStart()
        {
            using (Start())
            {
                Assert.Equal(new[]
                {
                    "INFO Run project:\"iiko-sailplay\", version:\"10.11.16\", env:\"dev\"",
                    "WARN Start project:\"iiko-sailplay\", version:\"10.11.16\", env:\"dev\"",
                }, TakeTillLog());
            }
        }

        [Fact]
        public void TillLogWritesFatalAsErrorAndKeepsItsException()
        {
            using (Start())
            {
                // Discards the start-up lines so only this test's own lines are compared.
                TakeTillLog();
                var exception = new InvalidOperationException("boom");
                Log.Error(exception, "with exception");
                Log.Error("without exception");
                Log.Information("information");
                Log.Warning("warning");
                // The till log has only error, info and warn levels, so Fatal is expected as
                // ERROR, with the exception text appended.
                Log.Fatal(exception, "fatal");
                Assert.Equal(new[]
                {
                    $"ERROR with exception {exception}",
                    "ERROR without exception",
                    "INFO information",
                    "WARN warning",
                    $"ERROR fatal {exception}",
                }, TakeTillLog());
            }
        }

        [Fact]
        public void WarningBecomesSentryEventWithTagsAndInformationDoesNot()
        {
            using (Start())
            {
                var events = new List<SentryEvent>();
                // The processor records each event and returns null, which makes Sentry drop it,
                // so events can be inspected without being sent.
                SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(sentryEvent =>
                {
                    events.Add(sentryEvent);
                    return null;
                }));
                Log.Information("information");
                // Renders as "warning 3"; the Information line before it must not become a Sentry
                // event.
                Log.Warning("warning {Count}", 3);

                var warning = Assert.Single(events);
                Assert.Equal("warning 3", warning.Message.Message);
                Assert.Equal(SentryLevel.Warning, warning.Level);
                Assert.Equal("iiko-sailplay", warning.Tags["ProjectName"]);
                Assert.Equal("10.11.16", warning.Tags["ReleaseVersion"]);
                Assert.Equal(TerminalId.ToString(), warning.Tags["TerminalId"]);
                Assert.Equal("Till 1", warning.Tags["TerminalName"]);
                Assert.Equal("Cafe", warning.Tags["RestaurantName"]);
                Assert.Equal("D42", warning.Tags["DepartmentCode"]);
            }
        }

        [Fact]
        public void DisposeStopsTheLoyaltyModuleAndEndsSentry()
        {
            var plugin = Start();
            TakeTillLog();
            plugin.Dispose();
            Assert.Equal(new[] { "INFO Stop project", "INFO Plugin stopped." }, TakeTillLog());
            // Disposing the plug-in must also have ended the Sentry SDK.
            Assert.False(SentrySdk.IsEnabled);
        }

        [Fact]
        public void StartWithoutHostTerminalLogsTheErrorToTheTillLog()
        {
            using (Start(withTerminal: false))
            {
                // The error must be the first text written, before any start-up line.
                Assert.StartsWith("ERROR Object reference not set", _tillLog.ToString());
                Assert.Contains(nameof(NullReferenceException), _tillLog.ToString());
            }
        }
    }
}
