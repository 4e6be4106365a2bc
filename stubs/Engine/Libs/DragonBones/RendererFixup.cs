// Stand-in for RendererFixup, the glue component that hands a DragonBones armature's mesh and texture to the UI
// CanvasRenderer beside it (not available here): nothing is drawn, it keeps the texture and the renderer it works on.
using UnityEngine;

public class RendererFixup : MonoBehaviour
{
    private CanvasRenderer _canvas;
    private Texture2D _texture;

    /// <summary>The CanvasRenderer on this object (added when missing).</summary>
    public CanvasRenderer canvas
    {
        get
        {
            if (_canvas == null)
            {
                _canvas = GetComponent<CanvasRenderer>();
                if (_canvas == null) _canvas = gameObject.AddComponent<CanvasRenderer>();
            }
            return _canvas;
        }
    }

    /// <summary>Finds the canvas renderer again and turns the fixup on.</summary>
    public void Fixup()
    {
        _canvas = null;
        _canvas = canvas;
        enabled = true;
    }

    /// <summary>Stops syncing and clears what the canvas renderer holds.</summary>
    public void Disable()
    {
        enabled = false;
        canvas.Clear();
    }

    public void SetTexture(Texture2D texture) => _texture = texture;
}
