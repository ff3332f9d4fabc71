using System;
using UnityEngine;

/// <summary>
/// Stand-in for the runtime performance optimizer (created at the end of every level start), which
/// works on the renderer: only its switches are kept here.
/// </summary>
public class DrarenixRuntimeOptimizer : MonoBehaviour
{
    public static bool autoRun = false;

    /// <summary>
    /// Convert cameras that render directly into ones rendering to a RenderTexture
    /// (DirectRenderCameraToRenderTexConvertor).
    /// </summary>
    public static bool doConvertDirectRenderCamsToUseRenderTex = false;

    public static void SetGlobalStackTraceLogType(StackTraceLogType stackTraceType)
    {
        foreach (LogType logType in Enum.GetValues(typeof(LogType)))
        {
            Application.SetStackTraceLogType(logType, stackTraceType);
        }
    }
}
