/*
 * Sets the screen orientation one frame after the object starts. Fixed choices set
 * Screen.orientation once. AutoPortrait and AutoLandscape first force a matching fixed orientation
 * four times over about 0.6 seconds, then allow auto-rotation between only the two portrait or the
 * two landscape directions, so the device starts in the wanted orientation before it may rotate
 * within that pair. AutoRotation enables unrestricted auto-rotation.
 */
using System.Collections;
using UnityEngine;

public class ForceOrientation : MonoBehaviour
{
    public enum Orientation
    {
        AutoRotation,
        AutoPortrait,
        AutoLandscape,
        PortraitUp,
        PortraitDown,
        LandscapeLeft,
        LandscapeRight
    };

    public Orientation orientation;

    public IEnumerator Start()
    {
        yield return null;

        switch (orientation)
        {
            case Orientation.AutoPortrait:
                CheckActualOrientation(ScreenOrientation.Portrait);
                for (int i = 0; i < 3; i++)
                {
                    CheckActualOrientation(ScreenOrientation.Portrait);
                    yield return new WaitForSeconds(0.2f);
                }
                yield return new WaitForEndOfFrame();
                Screen.orientation = ScreenOrientation.AutoRotation;
                Screen.autorotateToPortrait = true;
                Screen.autorotateToPortraitUpsideDown = true;
                Screen.autorotateToLandscapeLeft = false;
                Screen.autorotateToLandscapeRight = false;
                break;

            case Orientation.AutoLandscape:
                CheckActualOrientation(ScreenOrientation.LandscapeLeft);
                for (int i = 0; i < 3; i++)
                {
                    CheckActualOrientation(ScreenOrientation.LandscapeLeft);
                    yield return new WaitForSeconds(0.2f);
                }
                yield return new WaitForEndOfFrame();
                Screen.orientation = ScreenOrientation.AutoRotation;
                Screen.autorotateToPortrait = false;
                Screen.autorotateToPortraitUpsideDown = false;
                Screen.autorotateToLandscapeLeft = true;
                Screen.autorotateToLandscapeRight = true;
                break;

            case Orientation.LandscapeLeft:
                CheckActualOrientation(ScreenOrientation.LandscapeLeft);
                break;

            case Orientation.LandscapeRight:
                CheckActualOrientation(ScreenOrientation.LandscapeRight);
                break;

            case Orientation.PortraitDown:
                CheckActualOrientation(ScreenOrientation.PortraitUpsideDown);
                break;

            case Orientation.PortraitUp:
                CheckActualOrientation(ScreenOrientation.Portrait);
                break;

            default:
                // Only AutoRotation reaches this case, since every other member has its own.
                Screen.orientation = ScreenOrientation.AutoRotation;
                break;
        }
    }

    /// <summary>
    /// Assigns only when the value differs, so an orientation already in effect is not set again.
    /// </summary>
    private void CheckActualOrientation(ScreenOrientation targetOrientation)
    {
        if (Screen.orientation != targetOrientation)
        {
            Screen.orientation = targetOrientation;
        }
    }
}
