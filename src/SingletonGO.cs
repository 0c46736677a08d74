/*
 * Base component that stores its derived instance in a static field on Awake. Persistent instances
 * survive scene loads and destroy later duplicates.
 */
using UnityEngine;

public class SingletonGO<T> : MonoBehaviour where T : SingletonGO<T>
{
    public static T instance;
    public bool isPersistant;

    public virtual void Awake()
    {
        if (isPersistant)
        {
            if (!instance)
                instance = this as T;
            else
            {
                DestroyObject(gameObject);
            }

            DontDestroyOnLoad(gameObject);
        }
        else
            instance = this as T;
    }
}
