// Stand-in for the view-session library (Awesome.Iiko.ViewSession), which hosts a plug-in's views
// on the till and can't be had here. This plug-in opens no views, so there is nothing to start or
// to shut down.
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
