// Stand-in for the SailPlay loyalty plugin's library, which is not in this repository and works with a
// loyalty service that can't be had here: it only logs, through the Serilog logger the entry point built.
using System;
using System.Collections.Generic;
using Serilog;

namespace SailPlayPlugin
{
    public static class PluginContext
    {
        public static void Initialize()
        {
        }
    }

    public static class Plugin
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            Log.Information("Loyalty plugin started: {ProjectName:l} {ReleaseType:l} {ReleaseVersion:l}", projectName, releaseType, releaseVersion);
            subscriptions.Push(new Subscription());
        }

        public static void Stop()
        {
            Log.Information("Loyalty plugin stopped.");
        }

        private sealed class Subscription : IDisposable
        {
            public void Dispose()
            {
                Log.Information("Loyalty plugin subscription released.");
            }
        }
    }
}
