/*
 * On screens narrower than 9:16, raises the CanvasScaler reference height to match the screen's
 * aspect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResolutionCanvas : MonoBehaviour
{
    void Start()
    {
        var resolution = (float)Screen.width * 1280.0f / (float)Screen.height;
        if(720.0f > resolution)
        {
            // Example: 1080×2400 gives a height of 2400·720/1080 = 1600, which becomes
            // referenceResolution.y. Wider screens keep the authored reference.
            var height = (float)Screen.height * 720.0f / (float)Screen.width;
            var scaler = GetComponent<CanvasScaler>().referenceResolution;
            scaler.y = height;
            GetComponent<CanvasScaler>().referenceResolution = scaler;
        }
    }
}
