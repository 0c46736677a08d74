/*
 * Creates the terms-accepted and country flags in PlayerPrefs on first run. Then it either shows
 * the terms prompt or, once terms are accepted, fades out and loads the VersionChecker scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WelcomeEvent : MonoBehaviour
{
    private Animator anim;
    private Fade fade;

    void Awake()
    {
        if (!PlayerPrefs.HasKey("TermsAccepted"))
        {
            PlayerPrefs.SetInt("TermsAccepted", 0);
        }
        if (!PlayerPrefs.HasKey("CountrySetted"))
        {
            PlayerPrefs.SetInt("CountrySetted", 0);
        }
        PlayerPrefs.Save();
    }

    void Start()
    {
        anim = GetComponent<Animator>();
        fade = FindObjectOfType<Fade>();
    }

    public void LoadMenuScene()
    {
        fade.FadeToColor();
        SceneManager.LoadSceneAsync("VersionChecker");
        // Acceptance is stored when the load starts, so later launches skip the terms prompt in
        // AppearTermsBox.
        PlayerPrefs.SetInt("TermsAccepted", 1);
        PlayerPrefs.Save();
    }

    public void ExitApp()
    {
        Application.Quit();
    }

    public void AppearTermsBox()
    {
        if(PlayerPrefs.GetInt("TermsAccepted") == 0)
        {
            anim.Play("appearTermsToast");
        }
        else
        {
            LoadMenuScene();
        }
    }
}
