using UnityEngine;

/// <summary>
/// Instance gives the object the base class holds; otherwise the scene's T, otherwise a new object
/// named after T, kept across scene loads.
/// </summary>
public class Singleton<T> : SingletonGO<T> where T : Singleton<T>
{
    public static T Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<T>();
            }
            if (!instance)
            {
                GameObject go = new GameObject(typeof(T).Name);
                instance = go.AddComponent<T>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }
}
