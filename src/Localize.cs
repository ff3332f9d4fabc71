/*
 * Turns a localization ID into localized text through the Articy database; if the lookup throws,
 * it logs the error and returns the ID unchanged.
 */
using System;
using Articy.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using static TalvaTix.LevelInfo;

public static class Localize
{
    public static string FromID(string id)
    {
        try
        {
            return ArticyDatabase.Localization.Localize(id);
        }
        catch (Exception e)
        {
            Debug.LogError(LogText.SystemError("Failed to localize with " + id + ". " + e.Message));
            return id;
        }
    }
}
