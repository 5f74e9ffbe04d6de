/*
 * Scales this object up by 1.25 on screens narrower than 9:16, so it still fills them.
 */
using UnityEngine;

public class UIResolutionPlayBackground : MonoBehaviour
{
    void Start()
    {
        // Example: 1080×2400 gives 576, which is below 720, so the scale becomes 1.25.
        var resolution = (float)Screen.width * 1280.0f / (float)Screen.height;
        if (720.0f <= resolution)
        {
			transform.localScale = Vector3.one;
        }
        else
        {
			transform.localScale = Vector3.one * 1.25f;
        }
    }
}
