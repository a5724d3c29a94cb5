/*
 * Implements the IJavaObject interface with no working behaviour: all six members, including
 * construction via Initialize and Dispose, throw NotSupportedException.
 */
using System;
using SPlugins.MovieTexture;

public class SPluginsAndroidJavaObjectImpl : SPlugins.MovieTexture.IJavaObject
{
    public void Initialize(string className_, params object[] args_)
    {
        throw new System.NotSupportedException();
    }

    public ReturnType Call<ReturnType>(string methodName_, params object[] args_)
    {
        throw new System.NotSupportedException();
    }

    public void Call(string methodName_, params object[] args_)
    {
        throw new System.NotSupportedException();
    }

    public void CallStatic(string methodName_, params object[] args_)
    {
        throw new System.NotSupportedException();
    }

    public ReturnType CallStatic<ReturnType>(string methodName_, params object[] args_)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Dispose also throws, so wrapping an instance in a using block raises an exception when the
    /// block exits.
    /// </summary>
    public void Dispose()
    {
        throw new System.NotSupportedException();
    }
}
