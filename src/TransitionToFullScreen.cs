using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Moves the video from the marker into the camera, turns it square, scales it to fit and fades the
/// background to black.
/// </summary>
public class TransitionToFullScreen : MonoBehaviour {

    public Transform referenceCanvas;
    public Transform videoTextureCanvas;
    public Transform videoTexture;
    public Image backImage;

    VideoController vController;
    float planeDistance;

    void Start ()
    {
        backImage.color = Color.clear;

        vController = GetComponent<VideoController>();
        planeDistance = referenceCanvas.GetComponent<Canvas>().planeDistance;
    }


    /// <summary>
    /// nativeX and nativeY are the video's pixel size and are used only to choose the final scale.
    /// </summary>
    IEnumerator TextureApproach(float delayStart, float transitionTime, float nativeX, float nativeY)
    {
        //Texture will approach the camera until it's at the same position as the camera
        yield return new WaitForSeconds(delayStart);

        // The planeDistance is the one at Start raised by the camera height, however often this runs.
        referenceCanvas.GetComponent<Canvas>().planeDistance = planeDistance + Camera.main.transform.position.y;

        // The canvas is reparented to the camera's parent so it stays put when tracking stops.
        videoTextureCanvas.SetParent(Camera.main.gameObject.transform.parent);
        vController.SetVideoInCamera(true);

        //PARAMOS EL TRACKER
        MarkerManager1.canStartTracking = false;

        float elapsedTime = 0.0f;
        Vector3 startingPoint = videoTextureCanvas.transform.position;

        while (elapsedTime < transitionTime)
        {
            // The lerp ends one step short of 1, so the final position may stop just before
            // referenceCanvas.
            videoTextureCanvas.position = Vector3.Lerp(startingPoint, referenceCanvas.position, (elapsedTime / transitionTime));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        //Sets the player as parent of video texture in world space canvas
        videoTexture.SetParent(vController.videoPlayer.gameObject.transform);
        videoTexture.localPosition = Vector3.zero;

        //Reset the rotation to identity
        StartCoroutine(StartRotation(videoTexture, 1f));

        //World Canvas + UI Fitter
        StartCoroutine(StartVideoScale(videoTexture, SetScale(nativeX, nativeY), 1.5f));

        //Cameras get blocked and black screen appears on top of it
        StartCoroutine(FadeToBlack(backImage, 1f, 0.5f));

        yield break;
    }

    IEnumerator StartRotation(Transform objToRotate, float rotTime)
    {
        Quaternion originalRotation = objToRotate.localRotation;
        float elapsedTime = 0.0f;
        while (elapsedTime < rotTime)
        {
            objToRotate.localRotation = Quaternion.Lerp(originalRotation, Quaternion.Euler(Vector3.zero), (elapsedTime / rotTime));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Snaps exactly to identity because the loop never reaches t equal to 1.
        videoTexture.localRotation = Quaternion.Euler(Vector3.zero);
        
        yield break;
    }

    IEnumerator StartVideoScale(Transform objToScale, float finalScale, float scaleTime)
    {
        Vector3 targetScale = new Vector3(finalScale, finalScale, 1f);
        Vector3 originalScale = objToScale.localScale;
        float elapsedTime = 0.0f;

        while (elapsedTime < scaleTime)
        {
            objToScale.localScale = Vector3.Lerp(originalScale, targetScale, (elapsedTime / scaleTime));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        yield break;
    }
    
    //Called from TextureApproach
    IEnumerator FadeToBlack(Image img, float delay, float fadeTime)
    {
        float elapsedTime = 0.0f;
        Color originalColor = img.color;

        yield return new WaitForSeconds(delay);

        while (elapsedTime < fadeTime)
        {
            img.color = Color.Lerp(originalColor, Color.black, (elapsedTime / fadeTime));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        yield break;
    }


    /*PUBLIC STUFF*/

    public void TextureApproachRoutine(float delayTime, float transitionTime, float nativeX, float nativeY)
    {
        StartCoroutine(TextureApproach(delayTime, transitionTime, nativeX, nativeY));
    }


    //Stops the screen to be black forever
    public void MyStopAllRoutines()
    {

        // StopAllCoroutines already ends everything; stopping by name only acts on routines
        // started by name.
        StopAllCoroutines();
        StopCoroutine("FadeToBlack");
        StopCoroutine("StartVideoScale");
        StopCoroutine("StartRotation");
        StopCoroutine("TextureApproach");

        // Clearing the back image keeps the screen from staying black after a stop mid-transition.
        backImage.color = Color.clear;
        videoTexture.gameObject.SetActive(false);
    }

    //--------------
    public float SetScale(float videoX, float videoY)
    {
        RectTransform goRectTransform = referenceCanvas.GetComponent<RectTransform>();

        float differenceX = videoX / goRectTransform.sizeDelta.x;
        float differenceY = videoY / goRectTransform.sizeDelta.y;

        Debug.Log(goRectTransform.sizeDelta.x + ", " + goRectTransform.sizeDelta.y);
        Debug.Log("---------------" + differenceX + ", " + differenceY);

        if (differenceX <= differenceY)
        {
            //El recuadro no será tan grande (pasamos videoX. Si comenta la X (720) -> Horizontal
            return differenceX;
        }
        else
        {
            //El recuadro no será tan grande (pasamos videoX. Si comenta la X (720) -> Horizontal
            return differenceY;
        }
    }

}
