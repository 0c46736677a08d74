using UnityEngine;

public class LorvitraBundleLoader : MonoBehaviour
{

    /// <summary>
    /// Holds this component, found in Start via GetComponent.
    /// </summary>
    private LorvitraBundleLoader bLoader;

    //Esta función una vez se está inicializando el prefabd BundleLoader le asigna el 
    //Script LorvitraBundleLoader a su variable bLoader.
    void Start()
    {
        bLoader = this.GetComponent<LorvitraBundleLoader>();
    }

    public void BundlePlacer(GameObject obj)
    {
    }
}
