// Stand-in for Resto.Front.Api, the plugin API of the iiko Front host program: only the members this
// plugin calls, and the context that the host sets before it creates the plugin.
using System;
using System.IO;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static TerminalLog Log { get; set; }

        public static IOperationService Operations { get; set; }
    }

    /// <summary>
    /// The terminal's own log: a line for each message, led by its level.
    /// </summary>
    public sealed class TerminalLog
    {
        private readonly TextWriter writer;

        public TerminalLog(TextWriter writer)
        {
            this.writer = writer;
        }

        public void Info(string message)
        {
            writer.WriteLine("INFO " + message);
        }

        public void Warn(string message)
        {
            writer.WriteLine("WARN " + message);
        }

        public void Error(string message)
        {
            writer.WriteLine("ERROR " + message);
        }

        public void Error(string message, Exception exception)
        {
            Error(message + Environment.NewLine + exception);
        }
    }

    public interface IOperationService
    {
        Terminal GetHostTerminal();

        Restaurant GetHostRestaurant();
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
