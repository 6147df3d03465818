/*
 * Plays the host terminal for the plugin: it reads the licence module id from EntryPoint's
 * attribute and returns exit code 1 if the check refuses it; otherwise it fills the static
 * PluginContext, builds the plugin, and disposes it once Enter is pressed.
 */
using System;
using System.Reflection;
using Plugin;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;

namespace Example
{
    /// <summary>
    /// Does the host terminal's part for the plugin: the licence check, then load, keep until Enter, unload.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            var moduleId = typeof(EntryPoint).GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
            if (!LicenseCheck.IsLicensed(moduleId))
            {
                Console.WriteLine($"Module {moduleId} is not licensed: the plugin is not loaded.");
                return 1;
            }

            // This is set before EntryPoint is constructed because its constructor already logs
            // and asks the host for the terminal.
            PluginContext.Log = new TerminalLog(Console.Out);
            PluginContext.Operations = new Host();
            using (new EntryPoint())
            {
                Console.WriteLine("Plugin loaded; press Enter to unload it.");
                Console.ReadLine();
            }
            return 0;
        }

        private sealed class Host : IOperationService
        {
            public Terminal GetHostTerminal()
            {
                // Each call makes a new Guid, so the terminal id differs from call to call.
                return new Terminal { Id = Guid.NewGuid(), Name = Environment.MachineName };
            }

            public Restaurant GetHostRestaurant()
            {
                return new Restaurant { Name = "Example restaurant", DepartmentCode = "0" };
            }
        }
    }
}
