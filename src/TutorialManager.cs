/*
 * Shows a first-run tutorial overlay and a separate photo step, using the tutorial canvas Animator
 * and the PlayerPrefs key TutorialShown so the main tutorial appears only once. ShowTutorial(true)
 * hides the reset and screenshot buttons, locks the lock button and marks the tutorial as seen.
 * FadeUsability later brings the buttons back half a second after the fade starts.
 * OpenPhotoTutorial and ClosePhotoTutorial run the photo step at most once per run, and not at all
 * if the tutorial was already seen at Start, switching ArModeController.disable on and then off
 * around it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public GameObject tutorialCanvas;
    public Button btnResetManipulation;
    public Button btnScreenshot;
    public Button btnLock;
    public GameObject highlightMode;
    public GameObject highlightCamera;
    /// <summary>
    /// Cached and reused by every DelayButtonActivationRoutine call, giving the half-second button
    /// delay.
    /// </summary>
    WaitForSeconds halfSecond = new WaitForSeconds(0.5f);
    Animator tutorialAnim;
    /// <summary>
    /// Starts as the stored TutorialShown flag, so the photo step is skipped on launches after the
    /// tutorial was marked seen; OpenPhotoTutorial sets it once the step plays.
    /// </summary>
    bool photoTutorialShown;

    private void Start()
    {
        if (tutorialCanvas != null)
        {
            try
            {
                tutorialAnim = tutorialCanvas.GetComponent<Animator>();
            }
            catch (System.Exception)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning("From TutorialManager.Start -> No se ha encontrado el Animator en el canvas del tutorial.");
                }
            }
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("From TutorialManager.Start -> No se ha asignado el Canvas del tutorial.");
            }
        }

        photoTutorialShown = CheckIfShown();
        // Starts hidden; passing false also disables the Animator when found and skips the
        // first-run checks.
        ShowTutorial(false);
        highlightMode.SetActive(false);
        highlightCamera.SetActive(false);
    }

    /// <summary>
    /// Comprueba si se ha mostrado el tutorial por primera vez
    /// </summary>
    public bool CheckIfShown()
    {
        bool shown = false;

        if (PlayerPrefs.HasKey("TutorialShown"))
        {
            // Any nonzero stored value counts as shown.
            shown = PlayerPrefs.GetInt("TutorialShown") != 0;
        }
        else
        {
            // A missing key is created as 0, so the key exists after this call.
            PlayerPrefs.SetInt("TutorialShown", 0);
            shown = false;
        }
        PlayerPrefs.Save();

        return shown;
    }

    /// <summary>
    /// Cambia el estado del tutorial
    /// </summary>
    public void ShowTutorial(bool state)
    {
        if (tutorialCanvas != null)
        {
            tutorialCanvas.SetActive(state);
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("From TutorialManager.ShowTutorial -> No se encuentra el canvas del tutorial");
            }
        }

        if (tutorialAnim != null)
        {
            tutorialAnim.enabled = state;
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("From TutorialManager.ShowTutorial -> No se encuentra el animator del tutorial");
            }
        }

        // Si se reproduce el tutorial
        if (state)
        {
            // Comprobar que no se haya visto previamente
            if (CheckIfShown())
                return;

            // Desactivar botones hasta que se cierre el tuto.
            if (btnResetManipulation != null)
                btnResetManipulation.gameObject.SetActive(false);
            if (btnScreenshot != null)
                btnScreenshot.gameObject.SetActive(false);
            // Unlike the other two buttons, the lock button stays visible during the tutorial but
            // can't be used.
            if (btnLock)
            {
                btnLock.interactable = false;
                if (!btnLock.gameObject.activeInHierarchy)
                    btnLock.gameObject.SetActive(true);
            }

            // Marked seen as soon as it is shown, so a later ShowTutorial(true) still makes the
            // canvas visible but leaves the buttons alone.
            SetIfShown(true);
        }
    }

    /// <summary>
    /// Reproduce la parte del tutorial que corresponde a manipulacion
    /// </summary>
    public void TutorialUsability()
    {
        if (tutorialAnim != null)
        {
            tutorialAnim.Play("TutoManipulation");
            // Turns AR mode back on through the same static flag that OpenPhotoTutorial sets.
            ArModeController.disable = false;

        }
    }

    /// <summary>
    /// Desvanece todo el tutorial
    /// </summary>
    public void FadeUsability()
    {
        if (tutorialAnim != null)
        {
            tutorialAnim.Play("FadeOut");
        }

        // Dar tiempo a la animacion de desvanecido para mostrar los botones
        if (btnScreenshot != null)
            StartCoroutine(DelayButtonActivationRoutine(btnScreenshot));
        if (btnLock != null)
        {
            btnLock.interactable = true;
            // An already active lock button is only made interactable again; otherwise it appears
            // after the delay.
            if (!btnLock.gameObject.activeInHierarchy)
                StartCoroutine(DelayButtonActivationRoutine(btnLock));
        }
        if (btnResetManipulation != null)
            StartCoroutine(DelayButtonActivationRoutine(btnResetManipulation));
    }

    /// <summary>
    /// Reproduce la parte del tutorial que corresponde a la foto
    /// </summary>
    public void OpenPhotoTutorial()
    {
        // photoTutorialShown blocks any repeat, so the photo step plays at most once per run.
        if (tutorialAnim != null && !photoTutorialShown)
        {
            if (tutorialCanvas != null)
            {
                tutorialCanvas.SetActive(true);
                ArModeController.disable = true;
            }
            else
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning("From TutorialManager.ShowTutorial -> No se encuentra el canvas del tutorial");
                }
            }

            if (tutorialAnim != null)
            {
                tutorialAnim.enabled = true;
                tutorialAnim.Play("Idle");
                tutorialAnim.Play("OpenPhoto");
                photoTutorialShown = true;
                // The screenshot button stays hidden until ClosePhotoTutorial brings it back after
                // the half-second delay.
                btnScreenshot.gameObject.SetActive(false);
            }
            else
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning("From TutorialManager.ShowTutorial -> No se encuentra el animator del tutorial");
                }
            }
        }
    }

    /// <summary>
    /// Reproduce la transición entre la captura de la foto y cerrar el tutorial
    /// </summary>
    public void ClosePhotoTutorial()
    {
        if (tutorialAnim != null)
        {
            tutorialAnim.Play("Idle");
            tutorialAnim.Play("ClosePhoto");
            StartCoroutine(DelayButtonActivationRoutine(btnScreenshot));
            ArModeController.disable = false;
        }
    }

    /// <summary>
    /// Cambia el estado del Player Prefs para indicar si se ha mostrado el tutorial
    /// </summary>
    void SetIfShown(bool state)
    {
        try
        {
            // Convert.ToInt16 turns true into 1 and false into 0; the catch writes the same values
            // by hand.
            PlayerPrefs.SetInt("TutorialShown", System.Convert.ToInt16(state));
        }
        catch (System.Exception ex)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("From TutorialManager.SetIfShown -> Error de parseo en Player Prefs.\n" + ex.Message + "Cambiando a parseo manual.");
            }

            if (state)
            {
                PlayerPrefs.SetInt("TutorialShown", 1);
            }
            else
            {
                PlayerPrefs.SetInt("TutorialShown", 0);
            }
        }
        // Writes the flag to disk right away instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Waits the shared half second, then activates the button's GameObject; the caller decides
    /// which buttons to pass.
    /// </summary>
    IEnumerator DelayButtonActivationRoutine(Button btn)
    {
        yield return halfSecond;
        btn.gameObject.SetActive(true);
    }
}
