/*
 * Sets the orthographic camera size from the screen aspect, using a 720×1280 portrait reference.
 */
using UnityEngine;

public class UIResolutionCamera : MonoBehaviour
{
    void Start()
    {
        // This is the screen width scaled to a 1280 height. A value of at least 720 means the
        // screen is 9:16 or wider. Example: 1080×1920 gives 720, so size 6.4. 1080×2400 gives 576,
        // so height = 2400·720/1080 = 1600 and size 8.0.
        var resolution = (float)Screen.width * 1280.0f / (float)Screen.height;
        var size = GetComponent<Camera>().orthographicSize;
        if (720.0f <= resolution)
        {
            size = 6.4f;
        }
        else
        {
            var height = (float)Screen.height * 720.0f / (float)Screen.width;
            size = height * 0.005f;
        }
        GetComponent<Camera>().orthographicSize = size;
    }
}
