/*
 * A carousel menu that marks one element of menuElementList as active by moving it under
 * activePlace and tinting its image white. The other elements sit under inactivePlace, tinted
 * inactiveColor. Start first resets every element to inactive, then activates the first one.
 * NextElement and PrevElement step through the list and wrap around at either end. Each activation
 * demotes the current activeElement before promoting the new one. GoToVideo fades the first
 * AudioSource found down to silence and then loads the 360 video scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class MenuController : MonoBehaviour {
    public enum MenuNumber
    {
        Menu1,
        Menu2
    }
    public MenuNumber _menuNumber;

    public List<GameObject> menuElementList = new List<GameObject>();
    public GameObject activeElement;
    public Color inactiveColor;
    public RectTransform activePlace;
    public RectTransform inactivePlace;
    public RawImage reservado;
    private AudioSource audioS;


    // Use this for initialization
    void Start () {
        audioS = FindObjectOfType<AudioSource>();
        audioS.volume = 1f;

        // The list needs at least one element, because index 0 is read right after this loop.
        for (int i=0;i< menuElementList.Count; i++)
        {
            SetElementInactive(menuElementList[i]);
        }
        activeElement = menuElementList[0];
        SetElementActive(activeElement);
        switch (_menuNumber) {
            case MenuNumber.Menu1:
                break;
            case MenuNumber.Menu2:
                break;
        }
	}


    public void SetElementActive(GameObject element) {
       
        // Demoting first keeps at most the new element under activePlace. If element is already
        // the active one, it is demoted and then promoted again.
        SetElementInactive(activeElement);
        // Reservado para la estadistica
        switch (_menuNumber) {
            case MenuNumber.Menu1:
                break;
            case MenuNumber.Menu2:
                break;
        }
        activeElement = element;
        element.transform.SetParent(activePlace);
        // SetParent keeps the world position by default, so without this reset the element would
        // stay where it was instead of snapping to the new place.
        element.GetComponent<RectTransform>().localPosition = Vector3.zero;
        element.GetComponentInChildren<RawImage>().color = Color.white;
    }

    private void SetElementInactive(GameObject element) {
        element.transform.SetParent(inactivePlace);
        element.GetComponent<RectTransform>().localPosition = Vector3.zero;
        element.GetComponentInChildren<RawImage>().color = inactiveColor;
	}

    public void NextElement()
    {
        int currentIndex = menuElementList.IndexOf(activeElement);

        // Wraps forward: with four elements, index 3 goes back to 0.
        if (currentIndex == (menuElementList.Count - 1))
        {
            SetElementActive(menuElementList[0]);
            switch (_menuNumber) {
                case MenuNumber.Menu1:
                    break;
                case MenuNumber.Menu2:
                    break;
            }
        }
        else
        {
            SetElementActive(menuElementList[currentIndex+1]);
            switch (_menuNumber) {
                case MenuNumber.Menu1:
                    break;
                case MenuNumber.Menu2:
                    break;
            }
        }
    }

    public void PrevElement()
    {
        int currentIndex = menuElementList.IndexOf(activeElement);

        // Wraps backward: from index 0 it goes to the last element, which is index 3 when there
        // are four.
        if (currentIndex == 0)
        {
            SetElementActive(menuElementList[menuElementList.Count-1]); 
            switch (_menuNumber) {
                case MenuNumber.Menu1:
                    break;
                case MenuNumber.Menu2:
                    break;
            }
        }
        else
        {
            SetElementActive(menuElementList[currentIndex - 1]);
            switch (_menuNumber) {
                case MenuNumber.Menu1:
                    break;
                case MenuNumber.Menu2:
                    break;
            }
        }
    }

    public void GoToVideo(int menuNumber)
    {
        StartCoroutine(FadeOutSound(audioS, 2.5f));
    }

    private IEnumerator FadeOutSound(AudioSource audio, float time)
    {
        // The fade always starts from full volume, matching the volume of 1 set in Start.
        float startVol = 1.0f;

        // Fade out the audio
       
            while (startVol > 0)
            {
                audio.volume = startVol;
                yield return null;
                // Volume drops by deltaTime/time each frame, so with time 2.5 it reaches zero
                // after about 2.5 seconds. The scene loads once the value is no longer above 0.
                startVol -= Time.deltaTime / time;
            }
        
      
            SceneManager.LoadScene("01_Video360Scene");

        yield break;
    }

}
