/*
 * Drives the main menu's extended-menu animations and records the current screen in the shared
 * DataController singleton's uiState. ToggleExtendedMenu and CloseExtMennu play the appear or
 * disappear clip and keep extendedOn in step with the recorded state. SetExtMennu changes only the
 * flag. ResetContent puts the scroll content back at the position captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuAnimationsController : MonoBehaviour
{
    public RectTransform content;
    public ScrollRect scroll;
    private Vector2 defContent;
    private Animator anim;
    private bool extendedOn;
    public ScrollRectSnap miSnap;

    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        // Captured once here, so ResetContent returns to the start-time position rather than any
        // later layout.
        defContent = content.anchoredPosition;

        anim.Play("StateMainMenu");
        anim.Play("StateExtMenu");

        Singleton<DataController>.Instance.uiState = DataController.UiState.MainMenu;
        extendedOn = false;
    }

    public void ToggleExtendedMenu()
    {
        if (!extendedOn)
        {
            anim.Play("appearExtMenu");
            Singleton<DataController>.Instance.uiState = DataController.UiState.ExtendedMenu;
        }
        else
        {
            anim.Play("disappearExtMenu");
            UiStateToMainMenu();
        }
        // Flipped after either branch, so two calls in a row end closed, with uiState back at
        // MainMenu.
        extendedOn = !extendedOn;
    }

    public void CloseExtMennu()
    {
        if (extendedOn)
        {
            anim.Play("disappearExtMenu");
            UiStateToMainMenu();
            extendedOn = false;
        }
    }

    /// <summary>
    /// Sets only the flag: no clip plays and uiState stays as it is, so the next toggle acts on
    /// whatever state is passed here.
    /// </summary>
    public void SetExtMennu(bool state)
    {
        extendedOn = state;
    }

    public void ResetContent()
    {
        miSnap.targetH = miSnap.points[0];
        scroll.Rebuild(CanvasUpdate.Layout);
        content.anchoredPosition = defContent;
    }

    #region ChangeStates
    public void UiStateToMainMenu()
    {
        Singleton<DataController>.Instance.uiState = DataController.UiState.MainMenu;
    }
    public void UiStateToHelpMenu()
    {
        Singleton<DataController>.Instance.uiState = DataController.UiState.HelpMenu;
    }
    public void UiStateToTermsMenu()
    {
        Singleton<DataController>.Instance.uiState = DataController.UiState.Terms;
    }
    public void UiStateToExtMenu()
    {
        Singleton<DataController>.Instance.uiState = DataController.UiState.ExtendedMenu;
    }
    public void UiStateToPublisher()
    {
        Singleton<DataController>.Instance.uiState = DataController.UiState.Publisher;
    }
    public void UiStateToFindMenu()
    {
        Singleton<DataController>.Instance.uiState = DataController.UiState.FindMenu;
    }
    public void UiStateToCarousel()
    {
        Singleton<DataController>.Instance.uiState = DataController.UiState.Carousel;
    }
    #endregion
}
