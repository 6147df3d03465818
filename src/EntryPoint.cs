/*
 * Entry point the front host constructs and later disposes. Construction builds the shared Serilog
 * logger, initializes the plugin context and view session, then starts the plugin's main logic,
 * which is handed a stack to push its subscriptions onto. Disposal goes the other way: stop the
 * plugin, dispose the subscriptions, shut the view session, then flush Serilog. Failures during
 * start or stop go to the host's own log instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.LogEventSinks;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry;
using Serilog;
using Sentry.Serilog;
using Serilog.Events;
using Plugin.Extensions;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Filled during Run; Dispose pops from it, so subscriptions are released in the reverse of
        /// the order they were pushed.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions = new Stack<IDisposable>();
        public EntryPoint()
        {
            try
            {
                // Runs before the view session and Run, so the Serilog logger and plugin context
                // already exist when those start.
                InitializeComponents();

                ViewSession.Initialize();

                SailPlayPlugin.Plugin.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);

            }
            catch (Exception e)
            {
                // The exception is logged to the host log and swallowed, so the host still gets a
                // constructed plugin, possibly only partly started.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();

            SailPlayPlugin.PluginContext.Initialize();
        }
        private static void InitializeLogger()
        {
            // Each event goes to the HTTP log endpoint, Sentry and the host log, all carrying the
            // project, source and release properties; a null queueLimitBytes leaves the HTTP
            // sink's queue without a byte limit.
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo
                    .Http(requestUri: Consts.ElkUrl, queueLimitBytes: null)
                .WriteTo
                    .Sentry(item =>
                    {
                        item.Dsn = Consts.SentryDsn;
                        item.SendDefaultPii = true;
                        item.StackTraceMode = StackTraceMode.Enhanced;
                        item.MaxBreadcrumbs = 100;
                        item.Environment = Consts.ReleaseType;
                        item.Release = Consts.ReleaseVersion;
                        // Information and above are kept as breadcrumbs, at most 100, while only
                        // Warning and above are sent as Sentry events.
                        item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                        item.MinimumEventLevel = LogEventLevel.Warning;
                        item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                        item.DefaultTags.Add("SourceName", Consts.SourceName);
                        item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                        item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
                        AddIikoTags(item);
                    })
                .WriteTo
                    .IikoSink()
                .CreateLogger();
        }

        /// <summary>
        /// Reads the terminal and restaurant from the host API and adds them as default tags, so
        /// each Sentry event shows which terminal and department it came from.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var hostTerminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", hostTerminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", hostTerminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        public void Dispose()
        {
            // Each teardown step has its own try so one failure doesn't skip the rest;
            // InvalidComObjectException is dropped silently, while other errors go to the host
            // log.
            try
            {
                SailPlayPlugin.Plugin.Stop();
            }
            catch (InvalidComObjectException)
            {
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // A subscription is popped before its Dispose runs, so one that throws is still
            // removed and the loop moves on.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes the queued Serilog events; the closing message is written to the host log
            // because the Serilog logger is closed by this point.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
