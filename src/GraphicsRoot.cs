/*
 * A marker component whose presence on a GameObject is its whole purpose.
 */
using UnityEngine;

public class GraphicsRoot : MonoBehaviour
{
    [Header("This class exist for tagging objects for batching")]
    [Header("Doesn't affect end user. Only utilized by debug commands.")]
    public int ignoreThisVariable;
}
