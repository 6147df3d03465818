/*
 * Tests run the plugin as the terminal would: the constructor puts a TerminalLog over a
 * StringWriter and a controllable Host into the static PluginContext, and each test compares the
 * lines that reach that log. xUnit makes a new instance for each test, so every test starts with
 * an empty log.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Plugin;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test sets the static host context as the terminal does, so they all stay in this one class and
    /// never run at once.
    /// </summary>
    public class PluginTests
    {
        private readonly StringWriter terminalLog = new StringWriter();
        private readonly Host host = new Host();

        public PluginTests()
        {
            PluginContext.Log = new TerminalLog(terminalLog);
            PluginContext.Operations = host;
        }

        private string[] LogLines()
        {
            // An exception that was created but never thrown has no stack trace, so it adds one
            // line after its message; a thrown exception adds its stack trace lines as well.
            return terminalLog.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void StartIsRefusedWithoutLicence()
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // Because the licence stub refuses every module, Main returns 1 before it touches
                // PluginContext or creates the plugin.
                Assert.Equal(1, Example.Program.Main());
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Module 21016318 is not licensed", output.ToString());
        }

        [Fact]
        public void StartsAndStops()
        {
            // The :l format in the loyalty stub's template writes these strings without quotes.
            var started = "INFO Loyalty plugin started: iiko-sailplay dev 5.23.2";
            var plugin = new EntryPoint();
            Assert.Equal(new[] { started }, LogLines());

            plugin.Dispose();
            // This order fixes how disposal goes: first the loyalty plugin's Stop, then the
            // subscription its Run pushed, then the entry point's own closing line.
            Assert.Equal(
                new[] { started, "INFO Loyalty plugin stopped.", "INFO Loyalty plugin subscription released.", "INFO Plugin stopped." },
                LogLines());
        }

        [Fact]
        public void FailedStartIsLoggedAsError()
        {
            // The flag is set before construction, so the terminal lookup throws inside the
            // EntryPoint constructor, which must log the error rather than let it escape.
            host.TerminalFails = true;
            new EntryPoint();
            // Take(2) is needed because the thrown exception's stack trace lines follow these two.
            Assert.Equal(new[] { "ERROR Terminal lookup failed.", "System.InvalidOperationException: Terminal lookup failed." }, LogLines().Take(2));
        }

        [Fact]
        public void IikoSinkMapsLevelsAndRendersWithFormatProvider()
        {
            using (var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink(new CultureInfo("de-DE")).CreateLogger())
            {
                logger.Error(new InvalidOperationException("Broken."), "With exception");
                logger.Error("Without exception");
                // Under de-DE the number renders as 1,5.
                logger.Information("Amount {Amount}", 1.5);
                // The expected lines show Fatal written out as ERROR.
                logger.Fatal(new InvalidOperationException("Crashed."), "Fatal");
                logger.Warning("Warning");
            }
            Assert.Equal(
                new[] { "ERROR With exception", "System.InvalidOperationException: Broken.", "ERROR Without exception", "INFO Amount 1,5", "ERROR Fatal", "System.InvalidOperationException: Crashed.", "WARN Warning" },
                LogLines());
        }

        private sealed class Host : IOperationService
        {
            public bool TerminalFails;

            public Terminal GetHostTerminal()
            {
                if (TerminalFails)
                {
                    throw new InvalidOperationException("Terminal lookup failed.");
                }
                return new Terminal { Id = Guid.NewGuid(), Name = "Test terminal" };
            }

            public Restaurant GetHostRestaurant()
            {
                return new Restaurant { Name = "Test restaurant", DepartmentCode = "1" };
            }
        }
    }
}
