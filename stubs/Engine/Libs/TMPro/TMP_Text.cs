// Stand-in for TextMesh Pro (TMPro), not available here: text components that hold their text and font,
// and a plain text info (one character entry and one quad of four vertices per character) built by ForceMeshUpdate.
// Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        public int vertexIndex;
        public int materialReferenceIndex;
        public float baseLine;
    }

    public struct TMP_MeshInfo
    {
        public Vector3[] vertices;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { vertices = new Vector3[0] } };
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private const float GlyphWidth = 10f;
        private const float GlyphHeight = 10f;

        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        private TMP_TextInfo _textInfo;
        private string _builtFor;

        public virtual string text
        {
            get => m_text;
            set { m_text = value ?? string.Empty; SetVerticesDirty(); }
        }

        public TMP_FontAsset font
        {
            get => m_fontAsset;
            set => m_fontAsset = value;
        }

        public void SetText(string sourceText) => text = sourceText;

        /// <summary>The text info of the last build, rebuilt when the text has changed since.</summary>
        public TMP_TextInfo textInfo => _textInfo != null && _builtFor == m_text ? _textInfo : (_textInfo = BuildTextInfo());

        /// <summary>Rebuilds the text info: each character gets a quad laid left to right on the baseline.</summary>
        public void ForceMeshUpdate() => _textInfo = BuildTextInfo();

        /// <summary>Pushes edited vertices to the mesh; nothing is drawn here.</summary>
        public void UpdateVertexData() { }

        private TMP_TextInfo BuildTextInfo()
        {
            string s = m_text ?? string.Empty;
            _builtFor = m_text;
            var info = new TMP_TextInfo
            {
                characterCount = s.Length,
                characterInfo = new TMP_CharacterInfo[s.Length],
            };
            var vertices = new Vector3[s.Length * 4];
            float left = -s.Length * GlyphWidth / 2f;
            for (int i = 0; i < s.Length; i++)
            {
                float x0 = left + i * GlyphWidth, x1 = x0 + GlyphWidth;
                info.characterInfo[i] = new TMP_CharacterInfo
                {
                    isVisible = !char.IsWhiteSpace(s[i]),
                    vertexIndex = i * 4,
                    materialReferenceIndex = 0,
                    baseLine = 0f,
                };
                vertices[i * 4 + 0] = new Vector3(x0, 0f, 0f);
                vertices[i * 4 + 1] = new Vector3(x0, GlyphHeight, 0f);
                vertices[i * 4 + 2] = new Vector3(x1, GlyphHeight, 0f);
                vertices[i * 4 + 3] = new Vector3(x1, 0f, 0f);
            }
            info.meshInfo = new[] { new TMP_MeshInfo { vertices = vertices } };
            return info;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
