using UnityEngine;

/// <summary>
/// Stand-in for the renderer part that draws a camera into a RenderTexture at a fraction of the
/// screen size: only the scale is kept here.
/// </summary>
public class DirectRenderCameraToRenderTexConvertor : MonoBehaviour
{
    /// <summary>
    /// 0..1 of the screen resolution, set from the debug slider.
    /// </summary>
    public static float resolutionScaleTouse = 1f;
}
