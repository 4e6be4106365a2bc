// Stand-in for UnityEngine.UI's graphics (engine not available here): Graphic, MaskableGraphic, Image, RawImage, Text, VertexHelper; values held, nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;

        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;

        public virtual Color color { get => m_Color; set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }

        // With no material of its own a graphic uses the shared default one.
        public virtual Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                if (s_DefaultMaterial == null) s_DefaultMaterial = new Material { name = "Default UI Material" };
                return s_DefaultMaterial;
            }
            set { if (m_Material != value) { m_Material = value; SetMaterialDirty(); } }
        }

        public RectTransform rectTransform => transform as RectTransform;

        [NonSerialized] protected bool m_VertsDirty;
        [NonSerialized] protected bool m_MaterialDirty;

        /// <summary>
        /// These only set a flag in this stub. Unity's versions also queue the graphic for a canvas
        /// rebuild, but here nothing rebuilds the mesh or the material.
        /// </summary>
        public virtual void SetMaterialDirty() { m_MaterialDirty = true; }
        public virtual void SetVerticesDirty() { m_VertsDirty = true; }

        // Fills the mesh: by default one quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    /// <summary>
    /// This class is empty here. Unity's MaskableGraphic adds the maskable flag and stencil and
    /// clipping support, and this stub has none of them.
    /// </summary>
    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        [NonSerialized] private Sprite m_OverrideSprite;

        public Sprite sprite { get => m_Sprite; set { if (m_Sprite != value) { m_Sprite = value; SetVerticesDirty(); } } }
        // The sprite shown: the override when one is set, else the sprite.
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; set { m_OverrideSprite = value; SetVerticesDirty(); } }
        public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        public Texture texture { get => m_Texture; set { m_Texture = value; SetVerticesDirty(); } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get => m_Text; set { m_Text = value ?? ""; SetVerticesDirty(); } }
    }

    /// <summary>
    /// This only collects the streams. Unlike Unity's VertexHelper, it has no FillMesh or vertex
    /// count, so nothing reads the streams back.
    /// </summary>
    public class VertexHelper
    {
        private readonly List<Vector3> _positions = new List<Vector3>();
        private readonly List<Color32> _colors = new List<Color32>();
        private readonly List<Vector2> _uvs = new List<Vector2>();
        private readonly List<int> _indices = new List<int>();

        public void Clear()
        {
            _positions.Clear(); _colors.Clear(); _uvs.Clear(); _indices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            _positions.Add(position); _colors.Add(color); _uvs.Add(uv0);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            _indices.Add(idx0); _indices.Add(idx1); _indices.Add(idx2);
        }
    }
}
