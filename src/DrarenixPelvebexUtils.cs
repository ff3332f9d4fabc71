using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines from static code on a hidden host object that outlives scene loads.
/// </summary>
public static class DrarenixPelvebexUtils
{
    private class CoroutineHost : MonoBehaviour { }

    private static CoroutineHost host;

    public static Coroutine DebugRunCorout(IEnumerator routine)
    {
        if (host == null)
        {
            host = new GameObject("DrarenixPelvebexUtils").AddComponent<CoroutineHost>();
            Object.DontDestroyOnLoad(host.gameObject);
        }
        return host.StartCoroutine(routine);
    }
}
