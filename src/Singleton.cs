using UnityEngine;

/// <summary>
/// A scene singleton base for managers.
/// Instance is the T found in the scene, or a new GameObject carrying T when the scene has none; a
/// destroyed instance counts as missing, so the next read finds or makes another.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }
}
