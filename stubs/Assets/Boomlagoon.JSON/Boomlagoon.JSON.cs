// Stand-in for the Boomlagoon JSON asset: UIPageVideoElement imports the namespace and calls nothing from it.
namespace Boomlagoon.JSON
{
    internal static class Placeholder { }
}
