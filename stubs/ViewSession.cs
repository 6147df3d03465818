// Stand-in for Awesome.Iiko.ViewSession, the session that shows the plugin's WPF views on the terminal:
// WPF does not run here, so it opens and closes nothing.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
