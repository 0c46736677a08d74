/*
 * Hides this GameObject after disabling its Animator; any exception, such as a missing Animator,
 * is caught and logged only in debug builds.
 */
using UnityEngine;

public class TutorialAnimationEvents : MonoBehaviour
{
    public void CloseThis()
    {
        try
        {
            GetComponent<Animator>().enabled = false;
            gameObject.SetActive(false);
        }
        catch (System.Exception ex)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("From TutorialAnimationEvents.CloseThis -> Error: " + ex.Message);
            }
        }
    }
}
