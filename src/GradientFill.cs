/*
 * Drives a SpriteMask's alpha cutoff from a 0 to 1 fill amount. Fill 0.75 gives a cutoff of 0.25,
 * so a higher fill lets more of the mask sprite count. The inspector value fillval is applied only
 * through the context-menu command.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GradientFill : MonoBehaviour
{
    private SpriteMask _mask;
    private float _fill = 1f;
    [Range(0f, 1f)]
    public float fillval = 1f;    
    public SpriteMask Mask
    {
        get
        {
            // The SpriteMask is looked up and cached on first use. If there is none, Mask returns
            // null and the Fill setter only stores the value.
            if(_mask == null)
            {
                _mask = GetComponent<SpriteMask>();
            }
            return _mask;
        }
    }

    public float Fill
    {
        get { return _fill; }
        set
        {
            _fill = value;
            if (Mask != null)
            {
                Mask.alphaCutoff = 1f - _fill;                
            }
        }
    }

    [ContextMenu("Test fill")]
    public void SetFill()
    {
        Fill = fillval;
    }
}
