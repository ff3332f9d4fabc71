using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stand-in for the outline effect, which needs a renderer: only its switches and material cache
/// are kept here.
/// </summary>
public class QuickOutline : MonoBehaviour
{
    public static bool doSeparateOutlinesToCopyGameObjects = false;
    public static bool replaceWithMeshGeneration = false;

    private static readonly List<Object> cachedMaterials = new List<Object>();

    public static void ClearCachedMaterials()
    {
        cachedMaterials.Clear();
    }
}
