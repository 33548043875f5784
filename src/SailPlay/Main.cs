/*
 * Logs the loyalty module's run, with its project, environment and version, and its stop. It logs
 * through PluginContext.Log, which stays null until PluginContext.Initialize runs, so that call
 * must come first.
 */
using System;
using System.Collections.Generic;

namespace Plugin.SailPlay
{
    /// <summary>
    /// Модуль лояльности
    /// </summary>
    public static class Main
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            PluginContext.Log.Information("Run project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", projectName, releaseVersion, releaseType);
        }

        public static void Stop()
        {
            PluginContext.Log.Information("Stop project");
        }
    }
}
