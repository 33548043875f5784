/*
 * EntryPoint is the plugin object the host creates and disposes. Its constructor first configures
 * the Serilog logger, which writes to Sentry and to the host till log. It then initializes the
 * SailPlay context and ViewSession, and calls Main.Run, which may push disposables onto the shared
 * subscriptions stack. Dispose undoes this in reverse: it stops Main, pops and disposes the
 * subscriptions, shuts down ViewSession and flushes the logger. Each teardown step catches its own
 * exceptions, so one failure does not skip the steps after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Plugin.LogEventSinks;
using Plugin.SailPlay;
using Sentry.Serilog;
using Serilog;

namespace Plugin
{
    /// <summary>
    /// Точка входа для плагина
    /// </summary>
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// A stack, so subscriptions are disposed in the reverse of the order Main.Run added them.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        /// <summary>
        /// Конструктор, установка обработчиков событий
        /// </summary>
        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            // A throw at any step skips the rest; for example, if ViewSession.Initialize fails,
            // Main.Run never runs and the stack stays empty.
            try
            {
                // The logger is set up first, so Log calls made by the later steps reach Sentry
                // and the till log.
                InitializeComponents();
                ViewSession.Initialize();
                Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                // This is logged at Warning so that it reaches MinimumEventLevel and is sent to
                // Sentry as an event, not only kept as a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
            }
            catch (Exception exception)
            {
                // Uses the host log directly, because Serilog may be unconfigured if
                // InitializeLogger itself threw.
                Resto.Front.Api.PluginContext.Log.Error(exception.Message, exception);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            Plugin.SailPlay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // With the settings below, Information and Warning events become Sentry breadcrumbs
            // and Warning or higher are sent as Sentry events; IikoSink is registered with no
            // level floor of its own.
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty(nameof(Consts.ProjectName), Consts.ProjectName)
                .Enrich.WithProperty(nameof(Consts.SourceName), Consts.SourceName)
                .Enrich.WithProperty(nameof(Consts.ReleaseVersion), Consts.ReleaseVersion)
                .Enrich.WithProperty(nameof(Consts.ReleaseType), Consts.ReleaseType)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = Consts.SentryDsn;
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 100;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;
                    item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    item.DefaultTags.Add(nameof(Consts.ProjectName), Consts.ProjectName);
                    item.DefaultTags.Add(nameof(Consts.SourceName), Consts.SourceName);
                    item.DefaultTags.Add(nameof(Consts.ReleaseVersion), Consts.ReleaseVersion);
                    item.DefaultTags.Add(nameof(Consts.ReleaseType), Consts.ReleaseType);

                    // These tags let each Sentry event be traced to the terminal and restaurant
                    // that produced it.
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var terminal = Resto.Front.Api.PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = Resto.Front.Api.PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        /// <summary>
        /// Деструктор, отменяет подписки
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Each teardown step ignores InvalidComObjectException and sends any other
                // exception to the host log.
                Main.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
            }
            catch (Exception exception)
            {
                Resto.Front.Api.PluginContext.Log.Error(exception.Message, exception);
            }

            // Each subscription is disposed in its own try, so one failing Dispose does not leave
            // the rest undisposed.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException)
                {
                }
                catch (Exception exception)
                {
                    Resto.Front.Api.PluginContext.Log.Error(exception.Message, exception);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception exception)
            {
                Resto.Front.Api.PluginContext.Log.Error(exception.Message, exception);
            }

            // CloseAndFlush sends pending Sentry events and resets Log.Logger, so the final
            // message goes to the host log directly.
            Log.CloseAndFlush();
            Resto.Front.Api.PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
