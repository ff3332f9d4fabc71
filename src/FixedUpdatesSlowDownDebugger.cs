/*
 * Shows on screen a smoothed ratio of scaled to unscaled frame time, where 1.00 is normal speed
 * and 0.50 is half speed.
 */
using UnityEngine;


public class FixedUpdatesSlowDownDebugger : MonoBehaviour
{
    private float smoothedKindOfTimeScale = 1f;
    private void Update()
    {
        float kindOfTimeScale = Time.deltaTime / Time.unscaledDeltaTime;
        // Each frame moves the value a quarter of the way toward the current ratio.
        smoothedKindOfTimeScale = Mathf.Lerp(smoothedKindOfTimeScale,kindOfTimeScale,0.25f);
    }
    private void OnGUI()
    {
       GUILayout.Label("FixedUpdatesSlowDownDebugger smoothedKindOfTimeScale:"+ smoothedKindOfTimeScale.ToString("0.00"));
    }

}
