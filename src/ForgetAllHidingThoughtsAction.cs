/*
 * When triggered, this action destroys every WantsToHideThought component in the scene and records
 * the time, so other code can ask how long ago that happened.
 */
using TalvaTix;
using UnityEngine;

public class ForgetAllHidingThoughtsAction : TriggerableAction
{
    public static float TimeSinceLastManuallyNukedHidingThoughts
    {
        get { return Time.time - timestampLastNukedThoughts; }
    }

    /// <summary>
    /// Starting at -100 makes the elapsed time read at least 100 seconds before the first trigger.
    /// </summary>
    static float timestampLastNukedThoughts = -100;
    public override void TriggerAction(ActorController triggerer = null)
    {
        WantsToHideThought[] thoughts = FindObjectsOfType<WantsToHideThought>();
        foreach (WantsToHideThought thought in thoughts)
        {
            Destroy(thought);
        }
        timestampLastNukedThoughts = Time.time;
    }
}
