/*
 * A debug UI button whose OnPress runs the one action picked by thisFunc. Most actions flip a
 * public static flag, here or on another class, for other code to read; others spawn a helper
 * object or change the screen resolution. Resolution changes are fractions of the width and aspect
 * cached on the first such change, so repeated presses do not compound. SlidedSlider is a separate
 * entry point that sets a render-texture resolution scale and shows it in a text field.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using TalvaTix;
using TalvaTix.Mobile;
using UnityEngine.UI;


public class DrarenixGenericDebugButton : MonoBehaviour
{
    public enum DrarenixGenericDebugFunctionality
    {
        AutomaticOptmization,
        OutLineSeparateToGOs,
        OutlineDoWithMeshGeneration,
        AddFpsMeter,
        ToggleAllowTogglAnimModeAndThirdPerson,
        KillOutlines,
        TryForceBatchOutlines,
        SetResLow,
        SetResMed,
        SetResOrig,
        DebugPlayADialog,
        ToggleOldNewTouchHandling,
        Toggle3dRendScaling,
        OutLineDebugPerf,
        OutLineTryUseBaked
    };

    /// <summary>
    /// Set per button instance. OnPress compares it against each enum value in turn, and only the
    /// matching branch runs.
    /// </summary>
    public DrarenixGenericDebugFunctionality thisFunc;

    /// <summary>
    /// These are shared by all buttons and readers, and each press flips one, so two presses
    /// restore the starting value.
    /// </summary>
    public static bool allowTogglAnimModeAndThirdPerson = false;
    public static bool tryForceBatchOutlines = false;
    public static bool killOutlines = false; //on off
    public static bool debugOutlinePerf = false; //messy!
    public static bool outlineTryUseBaked = true; //prefer bake normal info to vertex color. helps performance alot!

    public Text optionalResultText;
    
    public void OnPress()
    {
        if (thisFunc == DrarenixGenericDebugFunctionality.AutomaticOptmization)
        {
            DrarenixRuntimeOptimizer.autoRun = !DrarenixRuntimeOptimizer.autoRun;
        }
        if (thisFunc == DrarenixGenericDebugFunctionality.OutLineSeparateToGOs)
        {
            QuickOutline.doSeparateOutlinesToCopyGameObjects = !QuickOutline.doSeparateOutlinesToCopyGameObjects;
        }
        
        if (thisFunc == DrarenixGenericDebugFunctionality.OutlineDoWithMeshGeneration)
        {
            QuickOutline.replaceWithMeshGeneration = !QuickOutline.replaceWithMeshGeneration;
        }
        
        if (thisFunc == DrarenixGenericDebugFunctionality.AddFpsMeter)
        {
            MakeFpsMeter();
        }
        
        if (thisFunc == DrarenixGenericDebugFunctionality.ToggleAllowTogglAnimModeAndThirdPerson)
        {
            allowTogglAnimModeAndThirdPerson = !allowTogglAnimModeAndThirdPerson;
        }
        
        if (thisFunc == DrarenixGenericDebugFunctionality.KillOutlines)
        {
            killOutlines = !killOutlines;
        }
        
        if (thisFunc == DrarenixGenericDebugFunctionality.TryForceBatchOutlines)
        {
            // Clears the cached outline materials on every press, whichever way the flag then
            // flips.
            QuickOutline.ClearCachedMaterials(); //should be fairly safe to do if we use once for scene?
            tryForceBatchOutlines = !tryForceBatchOutlines;
        }
        
        
        if (thisFunc == DrarenixGenericDebugFunctionality.SetResLow)
        {
            // With an original 1920x1080 screen this gives (int)633.6 = 633 wide by (int)(633.6 /
            // 1.777…) = 356 high.
            TrySetRelativeRes(.33f);
        }
        
        if (thisFunc == DrarenixGenericDebugFunctionality.SetResMed)
        {
            TrySetRelativeRes(.5f);
        }
        
        if (thisFunc == DrarenixGenericDebugFunctionality.SetResOrig)
        {
            TrySetRelativeRes(1f);
        }

        if (thisFunc == DrarenixGenericDebugFunctionality.DebugPlayADialog)
        {
            // Needs a prefab called DrarenixDebugPlayADialog in Resources; each press spawns
            // another one.
            Instantiate(Resources.Load<DrarenixDebugPlayADialog>("DrarenixDebugPlayADialog"));
        }
        
        if (thisFunc == DrarenixGenericDebugFunctionality.ToggleOldNewTouchHandling)
        {
            MapViewControlState.useNewPanPinch = !MapViewControlState.useNewPanPinch;
        }
        
        if (thisFunc == DrarenixGenericDebugFunctionality.Toggle3dRendScaling)
        {
            DrarenixRuntimeOptimizer.doConvertDirectRenderCamsToUseRenderTex = !DrarenixRuntimeOptimizer.doConvertDirectRenderCamsToUseRenderTex;

        }

        if (thisFunc == DrarenixGenericDebugFunctionality.OutLineDebugPerf)
        {
            debugOutlinePerf = !debugOutlinePerf;
        }
        
        if (thisFunc == DrarenixGenericDebugFunctionality.OutLineTryUseBaked)
        {
            outlineTryUseBaked = !outlineTryUseBaked;
        }
    }

    public static void MakeFpsMeter()
    {
        // FindObjectOfType only sees active objects, so an inactive counter does not stop a second
        // meter from being created.
        if (FindObjectOfType<StableFPSCounter>())
        {
            return;
        }
        
        GameObject gO = Instantiate(Resources.Load<GameObject>("fpsGraphCanvas"));
        // GetSceneByName only searches loaded scenes, so PERSISTENT_SCENE must be loaded for the
        // move to have a valid target.
        SceneManager.MoveGameObjectToScene(gO,SceneManager.GetSceneByName("PERSISTENT_SCENE"));
    }

    public void SlidedSlider(float inval)
    {
        DirectRenderCameraToRenderTexConvertor.resolutionScaleTouse = inval;
        // Shows the value rounded to two places, so 0.756 becomes 0.76.
        optionalResultText.text = "" + Math.Round(inval,2);
    }
    
    /// <summary>
    /// -1 marks the values as not yet cached. Both are filled together on the first call to
    /// GetOrigResolutionWidth and are never refreshed.
    /// </summary>
    static float origResWidth = -1;
    static float origAspect = -1;
    private static void TrySetRelativeRes(float inNormVal)
    {
        int xRes = (int)(GetOrigResolutionWidth()*inNormVal);
        // GetOrigResolutionWidth runs before origAspect is read here, so the aspect is already
        // cached even on the very first call.
        int yRes = (int)((GetOrigResolutionWidth()*inNormVal)/origAspect);
        
        DrarenixImportantLog.Log("trying to set resolution to " + xRes + "x" + yRes);
        Screen.SetResolution(xRes, yRes, FullScreenMode.ExclusiveFullScreen);
    }

    private static float GetOrigResolutionWidth()
    {
        if (origResWidth<0)
        {
            origResWidth = Screen.width;
            origAspect = (float)Screen.width/(float)Screen.height;
        }

        return origResWidth;
    }
}
