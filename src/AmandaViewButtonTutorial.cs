/*
 * Hides this object's UI images while a tagged level objective is in progress, and shows them
 * again once that objective is completed and a chosen dialogue has played through. OnEnable
 * resolves the dialogue and restarts an enumerator that Update advances by hand, one step per
 * frame. A static flag mirrors whether the images are currently hidden.
 */
using Articy.Mendel;
using Articy.Unity;
using TalvaTix;
using TalvaTix.Dialog;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using static DrarenixMendelUtils;

public class AmandaViewButtonTutorial : MonoBehaviour
{
    public MarkedObjectTag amandaViewControllngObjectiveTag;

    /// <summary>
    /// Shared by all instances, so whichever instance last calls SetEnabledImagesTo decides its
    /// value.
    /// </summary>
    public static bool amandaViewButtonsDisabledByTutorial = false;

    [ArticyTypeConstraint(typeof(Dialogue))]
    [FormerlySerializedAs("dialogtoshow")]
    public ArticyRef WaitForDialog;
    public Dialogue TargetDialogue { get; private set; }

    private void OnEnable()
    {
        TargetDialogue = WaitForDialog.GetObject<Dialogue>();
        ResetScan();
    }
    private void Update()
    {
        UpdateScan();
    }
    void ResetScan()
    {
        currentScanning = Scanning();
        Debug.Log(string.Format("{0} {1} {2} t: {3}", GetType().Name, gameObject.name, "resetting scan", Time.time));
    }

    void UpdateScan()
    {
        if (currentScanning != null)
        {
            try
            {
                currentScanning.MoveNext();
            }
            catch (System.Exception e)
            {
                // Dropping the enumerator before rethrowing stops a failed sequence from being
                // resumed on later frames.
                currentScanning = null;
                throw e;
            }
        }
    }

    System.Collections.IEnumerator currentScanning;
    System.Collections.IEnumerator Scanning()
    {
        SetEnabledImagesTo(true);
        Debug.Log(string.Format("{0} {1} {2} t: {3}", GetType().Name, gameObject.name, "not tutorial", Time.time));
        LevelObjective levelObjective = null;
        // Looks for the objective for at most 10 frames, one lookup per frame; if it never
        // appears, the sequence ends here with the images left enabled.
        int ticks = 10;
        while (levelObjective == null && ticks > 0)
        {
            ticks -= 1;
            levelObjective = MendelTools.BehaviorRegister.GetFirstComponentMarkedWith<LevelObjective>(amandaViewControllngObjectiveTag);
            yield return null;
        }
        if (levelObjective == null)
        {
            yield break;
        }

        Debug.Log(string.Format("{0} {1} {2} t: {3}", GetType().Name, gameObject.name, "tutorial detected", Time.time));
        SetEnabledImagesTo(false);
        while (levelObjective.State != LevelObjectiveState.Completed)
        {
            yield return null;
        }

        // Waits first for the target dialogue to start and then for it to stop, so the images
        // return only after it has been played through.
        while (!RightDialogActive())
        {
            yield return null;
        }
        while (RightDialogActive())
        {
            yield return null;
        }

        Debug.Log(string.Format("{0} {1} {2} t: {3}", GetType().Name, gameObject.name, "tutorial completed", Time.time));
        GetComponent<Animator>().SetTrigger("blink");
        SetEnabledImagesTo(true);
        // Keeps the enumerator alive until the objective leaves the Completed state; after that
        // the sequence ends and the images are not hidden again.
        while (levelObjective != null && levelObjective.State == LevelObjectiveState.Completed)
        {
            yield return null;
        }
    }

    private bool RightDialogActive()
    {
        return MendelTools.DialogPlayer.CurrentPlayData != null && MendelTools.DialogPlayer.CurrentPlayData.Dialogue == TargetDialogue;
    }

    private void SetEnabledImagesTo(bool enabled)
    {
        Debug.Log(string.Format("{0} {1} {2} t: {3}", GetType().Name, gameObject.name, "set images enabled to " + enabled, Time.time));

        GetComponentsInChildren<Image>(true).ForEach(x => x.enabled = enabled);
        amandaViewButtonsDisabledByTutorial = !enabled;
    }
}
