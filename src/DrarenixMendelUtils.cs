using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Game-wide helpers: tweening, navigation queries and small collection tools.
/// </summary>
public static class DrarenixMendelUtils
{
    /// <summary>
    /// Hands the setter values from 'from' to 'to' over duration seconds of unscaled time, so it
    /// also runs while the time scale is 0. A duration of 0 sets 'to' at once and ends.
    /// </summary>
    public static IEnumerator TweenValueAndIterate(float from, float to, float duration, Action<float> setter)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            setter(Mathf.Lerp(from, to, elapsed / duration));
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }
        setter(to);
    }

    public static bool LayerMaskHasLayer(int mask, int layer)
    {
        return (mask & (1 << layer)) != 0;
    }

    /// <summary>
    /// True when the nav mesh ray from 'from' to 'to' is blocked; debugDraw draws the ray (yellow
    /// when blocked).
    /// </summary>
    public static bool WrappedNavMeshRayCast(Vector3 from, Vector3 to, out NavMeshHit hit, int areaMask, bool debugDraw)
    {
        bool blocked = NavMesh.Raycast(from, to, out hit, areaMask);
        if (debugDraw)
        {
            Debug.DrawRay(from, to - from, blocked ? Color.yellow : Color.blue);
        }
        return blocked;
    }

    public static float CalculatePathLen(Vector3[] corners)
    {
        float length = 0f;
        for (int i = 1; i < corners.Length; i++)
        {
            length += Vector3.Distance(corners[i - 1], corners[i]);
        }
        return length;
    }

    /// <summary>
    /// Whether the agent has a complete path to the target.
    /// </summary>
    public static bool CanNavigateTo(NavMeshAgent agent, Vector3 target)
    {
        var path = new NavMeshPath();
        return agent.CalculatePath(target, path) && path.status == NavMeshPathStatus.PathComplete;
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T item in source)
        {
            action(item);
        }
    }
}
