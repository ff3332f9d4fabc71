// Stand-in for Unity's UI package (UnityEngine.UI): the graphics and controls the game sets. Nothing
// is drawn; each keeps its values.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [System.Obsolete("Use OnPopulateMesh(VertexHelper vh) instead.")]
        protected virtual void OnPopulateMesh(Mesh m)
        {
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Image : Graphic
    {
    }

    public class Slider : MonoBehaviour
    {
        public float value { get; set; }
    }
}
