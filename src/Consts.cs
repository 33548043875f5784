/*
 * Holds compile-time values read at startup: the license module id for the entry point, the Sentry
 * DSN, and project, source and release labels that tag log events.
 */
namespace Plugin
{
    /// <summary>
    /// Константы
    /// </summary>
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;

        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/15";

        public const string ElkUrl = "https://logs.elk.example";

        public const string ReleaseVersion = "10.11.16";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";

        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
