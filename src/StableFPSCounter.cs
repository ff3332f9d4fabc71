using UnityEngine;

/// <summary>
/// Frames per second averaged over UpdateInterval seconds of unscaled time, shown on screen.
/// </summary>
public class StableFPSCounter : MonoBehaviour
{
    public float UpdateInterval = 0.5f;

    public float FramesPerSecond { get; private set; }

    private int frames;
    private float elapsed;

    void Update()
    {
        frames++;
        elapsed += Time.unscaledDeltaTime;
        if (elapsed >= UpdateInterval)
        {
            FramesPerSecond = frames / elapsed;
            frames = 0;
            elapsed = 0f;
        }
    }

    void OnGUI()
    {
        GUILayout.Label(FramesPerSecond.ToString("0.0") + " FPS");
    }
}
