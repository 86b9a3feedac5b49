using UnityEngine;

/// <summary>
/// Help force the ratio of the resolution to do not have to view differents parts of the design
/// </summary>
public class AspectRatio : MonoBehaviour {

    /// <summary>
    /// Represente the basic 16/9 ratio
    /// </summary>
    public const float Ratio16_9 = (float)1.7777778;

    /// <summary>
    /// Fits the main camera viewport to targetaspect by shrinking one axis and centering it. A 4:3
    /// window with a 16:9 target gives scaleheight 0.75, so height becomes 0.75 and y becomes
    /// 0.125.
    /// </summary>
    public static void ForceTo(float targetaspect)
    {
        // Determine the game window's current aspect ratio
        float windowaspect = (float)Screen.width / (float)Screen.height;

        // Current ratio divide by taget ratio to then know how much to scale the camera viewport
        float scaleheight = windowaspect / targetaspect;

        // if scaled height is less than current height, add letterbox
        if (scaleheight < 1.0f)
        {
            Rect rect = Camera.main.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;

            Camera.main.rect = rect;
        }
        else // add pillarbox
        {
            // Here the window is wider than the target, so width shrinks instead. For 21:9 over
            // 16:9, scaleheight is 1.3125, width is about 0.76 and x is about 0.12.
            float scalewidth = 1.0f / scaleheight;

            Rect rect = Camera.main.rect;

            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            Camera.main.rect = rect;
        }
    }
}
