/*
 * Caches the MainMenuController on the same GameObject at Start, and its per-frame Update does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidBackToScene : MonoBehaviour
{
    private MainMenuController mController;
    public Animator animatedUi;

    private void Start()
    {
        mController = GetComponent<MainMenuController>();
    }

    private void Update()
    {
    } 
}
