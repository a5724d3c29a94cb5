// Stand-in for Unity's UnityEngine.Resources: the build has no Resources folder, so Load finds nothing.
namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            Debug.LogWarning("Resources.Load: no asset \"" + path + "\" in this build");
            return null;
        }
    }
}
