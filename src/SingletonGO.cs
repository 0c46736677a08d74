using UnityEngine;

/// <summary>
/// A persistent copy keeps the first instance across loads and destroys later duplicates. A
/// non-persistent copy overwrites instance.
/// </summary>
public class SingletonGO<Instance> : MonoBehaviour where Instance : SingletonGO<Instance>
{
    public static Instance instance;
    public bool isPersistant;

    public virtual void Awake()
    {
        if (isPersistant)
        {
            if (!instance)
                instance = this as Instance;
            else
            {
                DestroyObject(gameObject);
            }

            DontDestroyOnLoad(gameObject);
        }
        else
            instance = this as Instance;
    }
}
