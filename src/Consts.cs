/*
 * Compile-time constants for the plugin: the host license module id, the log and Sentry endpoints,
 * and the release, project, source and plugin names the logger stamps onto entries.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/15";
        public const string ElkUrl = "https://logs.example";
        public const string ReleaseVersion = "5.23.2";
        public const string ReleaseType = "dev"; // Sentry uses the term "environment" instead of "ReleaseType".
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "SailPlayPlugin";
    }
}
