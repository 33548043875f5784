using Serilog;

namespace Plugin.SailPlay
{
    /// <summary>
    /// Контекст модуля лояльности
    /// </summary>
    public static class PluginContext
    {
        /// <summary>
        /// The loyalty module's logger, taken from the Serilog logger, which must be configured first.
        /// </summary>
        public static ILogger Log { get; private set; }

        public static void Initialize()
        {
            Log = Serilog.Log.ForContext(typeof(Main));
        }
    }
}
