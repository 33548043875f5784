// Stand-in for the point-of-sale host program's plugin API (Resto.Front.Api), which can't be had
// here. It holds only what the plug-in calls; the host (or a test acting as it) sets the till log's
// writer and the terminal and restaurant that it serves.
using System;
using System.IO;

namespace Resto.Front.Api
{
    /// <summary>
    /// A plug-in that the host creates after its licence check and disposes when it stops.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        /// <summary>
        /// The host's till log.
        /// </summary>
        public static TillLog Log { get; } = new TillLog();

        public static Operations Operations { get; } = new Operations();
    }

    public sealed class TillLog
    {
        public TextWriter Writer { get; set; } = Console.Out;

        public void Error(string message, Exception exception) => Write("ERROR", message, exception);

        public void Error(string message) => Write("ERROR", message, null);

        public void Info(string message) => Write("INFO", message, null);

        public void Warn(string message) => Write("WARN", message, null);

        private void Write(string level, string message, Exception exception)
        {
            Writer.WriteLine(exception == null ? $"{level} {message}" : $"{level} {message} {exception}");
        }
    }

    public sealed class Operations
    {
        /// <summary>
        /// The terminal and restaurant that the host runs on, as the host sets them.
        /// </summary>
        public Terminal HostTerminal { get; set; }

        public Restaurant HostRestaurant { get; set; }

        public Terminal GetHostTerminal() => HostTerminal;

        public Restaurant GetHostRestaurant() => HostRestaurant;
    }

    public sealed class Terminal
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public sealed class Restaurant
    {
        public string Name { get; set; }

        public string DepartmentCode { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>
    /// The licence module that the host checks before it creates the plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}
