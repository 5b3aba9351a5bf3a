using UnityEngine;

public partial class TextureScaler
{
	/// <summary>
	/// Applies one decal layer's controls to its texture slot: the scale is the base plus the
	/// control times scaleDamping and the offset is the control times offsetDamping, so controls at
	/// 0 leave the decal at base scale and unshifted. The applied controls go into previous, and
	/// the material is copied to the other renderers.
	/// </summary>
	void ModifyProperties(float scaleX, float scaleY, float offsetX, float offsetY, ref Vector4 previous, string slotName)
	{
		previous = new Vector4(scaleX, scaleY, offsetX, offsetY);
		if (rend == null || materialIndex >= rend.materials.Length)
		{
			return;
		}
		Material material = rend.materials[materialIndex];
		material.SetTextureScale(slotName, new Vector2(xScaleBase + scaleX * scaleDamping, yScaleBase + scaleY * scaleDamping));
		material.SetTextureOffset(slotName, new Vector2(offsetX * offsetDamping, offsetY * offsetDamping));
		ApplyOtherRenderers(material);
	}
}
