// Stand-in for the SPlugins MovieTexture asset's Java bridge interface (Android only).
namespace SPlugins.MovieTexture
{
    public interface IJavaObject
    {
        void Initialize(string className, params object[] args);
        T Call<T>(string methodName, params object[] args);
        void Call(string methodName, params object[] args);
        void CallStatic(string methodName, params object[] args);
        T CallStatic<T>(string methodName, params object[] args);
        void Dispose();
    }
}
