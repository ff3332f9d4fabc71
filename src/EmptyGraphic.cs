/*
 * A UI Graphic that draws nothing, because it clears the mesh it is given.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyGraphic : Graphic
{
    [System.Obsolete("Use OnPopulateMesh(VertexHelper vh) instead.")]
    protected override void OnPopulateMesh(Mesh m)
    {
        m.Clear();
    }
}
