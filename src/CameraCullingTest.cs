/*
 * Before each cull, this resets the camera's culling matrix and halves its x and y rows, so the
 * culling frustum becomes twice as wide and tall as the view.
 */
using UnityEngine;

public class CameraCullingTest : MonoBehaviour
{
    private Camera cam;
    public void OnPreCull()
    {
        if (cam == null) {
            cam = GetComponent<Camera>();
        }
        // The reset comes first so the halving starts from the real projection each frame instead
        // of compounding frame after frame.
        cam.ResetCullingMatrix();
        Matrix4x4 proj = cam.cullingMatrix;
        proj.SetRow(0, proj.GetRow(0) * 0.5f);
        proj.SetRow(1, proj.GetRow(1) * 0.5f);

        cam.cullingMatrix = proj;
    }
}
