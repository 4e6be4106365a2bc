using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An empty graphic for filling blank spaces in layout containers.
/// </summary>
public class EmptyGraphic : Graphic
{
	/// <summary>
	/// These are empty on purpose so the graphic never marks itself for a redraw.
	/// </summary>
	public override void SetMaterialDirty()
	{
	}

	public override void SetVerticesDirty()
	{
	}

	/// <summary>
	/// Probably the most important bit. If this is an empty graphic then we don't want to draw anything.
	/// As a result, we just clear the buffer and return, so we end up with an empty mesh.
	/// </summary>
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();
		return;
	}
}
