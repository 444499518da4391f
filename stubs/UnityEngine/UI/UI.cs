// Stand-in for Unity's UI (UnityEngine.UI): graphics with their mesh built by OnPopulateMesh, Text, Image,
// Slider, Button, InputField. Nothing is drawn; the host prints what they hold.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<Vector3> m_vertices = new List<Vector3>();

        public int currentVertCount
        {
            get { return m_vertices.Count; }
        }

        public void AddVert(Vector3 position)
        {
            m_vertices.Add(position);
        }

        public void Clear()
        {
            m_vertices.Clear();
        }
    }

    public abstract class Graphic : MonoBehaviour
    {
        internal bool m_dirty = true;

        /// <summary>
        /// Set by AnimSystem.UguiAlpha.
        /// </summary>
        public float alpha = 1f;

        protected bool useLegacyMeshGeneration { get; set; }

        /// <summary>
        /// Vertices of the mesh last built.
        /// </summary>
        public int vertexCount { get; private set; }

        internal void Rebuild()
        {
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            vertexCount = vh.currentVertCount;
            m_dirty = false;
        }

        /// <summary>
        /// The graphic's rectangle: one quad.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            toFill.AddVert(new Vector3(0f, 0f, 0f));
            toFill.AddVert(new Vector3(0f, 1f, 0f));
            toFill.AddVert(new Vector3(1f, 1f, 0f));
            toFill.AddVert(new Vector3(1f, 0f, 0f));
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Button : MonoBehaviour
    {
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}
