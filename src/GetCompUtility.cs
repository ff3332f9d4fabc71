using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GetCompUtility
{
    /// <summary>
    /// Every T under the root objects of the loaded scenes; with includeInactive also those on
    /// disabled objects, which FindObjectsOfType misses.
    /// </summary>
    public static List<T> GetAllComponentsOfTypeFromRootGos<T>(bool includeInactive) where T : Component
    {
        var result = new List<T>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (!scene.isLoaded)
            {
                continue;
            }
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                result.AddRange(root.GetComponentsInChildren<T>(includeInactive));
            }
        }
        return result;
    }
}
