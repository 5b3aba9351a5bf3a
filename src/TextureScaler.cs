/*
 * Drives two decal layers on a renderer's materials. Each frame Update compares each layer's four
 * scale and offset controls against a cached Vector4 and calls ModifyProperties only when one of
 * them differs. SetWrapTexture and SetColor write textures and colors, and both then copy the
 * chosen material's properties onto matching materials of otherRenderers. Serialized packs both
 * layers' textures, colors and controls into one tilde-separated string. Deserialize reads that
 * same 18-field layout back, applies it, and pushes the controls at once instead of waiting for
 * Update.
 */
using UnityEngine;

/// <summary>
/// Holds one property name with a boolean flag; Serializable lets Unity store instances in
/// inspector fields and assets.
/// </summary>
[System.Serializable]
public class ShaderProperties
{
    public bool markAsNormal;
    public string propertyName;

    public ShaderProperties(bool normal, string name)
    {
        this.markAsNormal = normal;
        this.propertyName = name;
    }
}

public partial class TextureScaler : MonoBehaviour
{
	public float layer1ScaleControlX;
	public float layer1ScaleControlY;

	public float layer1OffsetControlX;
	public float layer1OffsetControlY;

	public float layer2ScaleControlX;
	public float layer2ScaleControlY;

	public float layer2OffsetControlX;
	public float layer2OffsetControlY;

	public int materialIndex = 0;

	public float scaleDamping = 0.1f;
	public float offsetDamping = 0.1f;

	public string layer1SlotName = "_DecalLayer1";
	public string layer2SlotName = "_DecalLayer2";

	public string layer1ColorSlotName = "_DecalLayer1Color";
	public string layer2ColorSlotName = "_DecalLayer2Color";

	public float xScaleBase = 1;
	public float yScaleBase = 1;

	/// <summary>
	/// Cache of the values last passed on for layer 1: x and y hold scale X and Y, and z and w hold
	/// offset X and Y, in the same order Update compares them.
	/// </summary>
	public Vector4 previousValuesLayer1 = new Vector4();
	public Vector4 previousValuesLayer2 = new Vector4();

    public MeshRenderer[] otherRenderers;

    /// <summary>
    /// Separator used by Serialized; Deserialize splits on a literal '~', so changing this field
    /// alone stops saved strings from reading back.
    /// </summary>
    private string delimeter = "~";

	// Use this for initialization
	void Start ()
	{

	}

	/// <summary>
	/// Looks the MeshRenderer up on every access, so each use of rend below repeats GetComponent,
	/// and it is null when the object has no MeshRenderer.
	/// </summary>
	public MeshRenderer rend
	{
		get
		{
			return GetComponent<MeshRenderer>();
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Layer 1 only goes to ModifyProperties when any of its four controls differs from the
		// cache; the cache is passed by ref so that call can record what it applied.
		if (previousValuesLayer1.x != layer1ScaleControlX || previousValuesLayer1.y != layer1ScaleControlY || previousValuesLayer1.z != layer1OffsetControlX ||
            previousValuesLayer1.w != layer1OffsetControlY)
		{
			ModifyProperties(layer1ScaleControlX, layer1ScaleControlY, layer1OffsetControlX, layer1OffsetControlY, ref previousValuesLayer1, layer1SlotName);
		}

		if (previousValuesLayer2.x != layer2ScaleControlX || previousValuesLayer2.y != layer2ScaleControlY || previousValuesLayer2.z != layer2OffsetControlX ||
            previousValuesLayer2.w != layer2OffsetControlY)
		{
			ModifyProperties(layer2ScaleControlX, layer2ScaleControlY, layer2OffsetControlX, layer2OffsetControlY, ref previousValuesLayer2, layer2SlotName);
		}
	}

	public void SetColor(int layer, Color color, int materialIndex = 0)
	{
		// Any layer other than 1, including 0 or 3, selects layer 2's color slot.
		string propertyName = layer == 1 ? layer1ColorSlotName : layer2ColorSlotName;
		// The materialIndex parameter shadows the field, so the caller picks the target material,
		// and the default of 0 is used even when the field holds another index.
		rend.materials[ materialIndex ].SetColor(propertyName, color);
        ApplyOtherRenderers(rend.materials[materialIndex]);
	}

    public void ApplyOtherRenderers(Material material)
    {
        // Nothing is copied when no other renderers are set or the source shader name lacks the
        // marker text; this name test is case-sensitive, unlike the one in SetWrapTexture.
        if (otherRenderers == null || !material.shader.name.Contains("Beffio"))
        {
            return;
        }
        // propagate the values to the other renderers for a uniform texture unlock
        for (var i = 0; i < otherRenderers.Length; ++i)
        {
            if (otherRenderers[ i ] != null)
            {
                foreach (var otherRendererMaterial in otherRenderers[ i ].materials)
                {
                    if (otherRendererMaterial.shader.name.Contains("Beffio"))
                    {
                        // CopyPropertiesFromMaterial copies every property, so textures, colors
                        // and decal values on the target are replaced together, not just the one
                        // that changed.
                        otherRendererMaterial.CopyPropertiesFromMaterial( material );
                    }
                }
            }
        }
    }

	public Color GetColor(int layer)
	{
		string propertyName = layer == 1 ? layer1ColorSlotName : layer2ColorSlotName;
		return rend.materials[materialIndex].GetColor(propertyName);
	}

	public Texture GetTexture(int layer)
	{
		string propertyName = layer == 1 ? layer1SlotName : layer2SlotName;
		// Ignores materialIndex and returns the texture from the first material whose shader name
		// matches, or null when none does.
		for (int i = 0; i < rend.materials.Length; i++)
		{
			if (rend.materials[i].shader.name.Contains("Beffio"))
			{
				return rend.materials[i].GetTexture(propertyName);
			}
		}
		return null;
	}

	public void SetWrapTexture(int layer, Texture texture, int materialIndex = 0)
	{
		// A null texture, such as a failed Resources.Load in Deserialize, leaves the current
		// texture in place and skips propagation.
		if (texture == null)
		{
			return;
		}
		string propertyName = layer == 1 ? layer1SlotName : layer2SlotName;
		// The texture goes to every matching material on this renderer whatever materialIndex is;
		// the index only picks the source material for ApplyOtherRenderers.
		foreach (Material mat in rend.materials)
		{
			if (mat.shader.name.ToUpper().Contains("BEFFIO"))
			{
				mat.SetTexture(propertyName, texture);
			}
		}
		ApplyOtherRenderers(rend.materials[materialIndex]);

        rend.materials[materialIndex].name = "ASDFASDF";
	}

	public string Serialized()
	{
		Color color1 = rend.materials[materialIndex].GetColor(layer1ColorSlotName);
		Color color2 = rend.materials[materialIndex].GetColor(layer2ColorSlotName);
		Debug.Log(rend.name);
		// Both layers must have a texture assigned, since .name is read directly. The stored name
		// is what Deserialize later passes to Resources.Load, so it only restores if a texture
		// exists at that path under Resources.
		string layer1TexName = rend.materials[materialIndex].GetTexture(layer1SlotName).name;
		string layer2TexName = rend.materials[materialIndex].GetTexture(layer2SlotName).name;
		// Numbers are formatted with the current culture, and Deserialize parses with the current
		// culture too, so a string written under one culture may not parse under another.
		string color1Str = color1.r + delimeter + color1.g + delimeter + color1.b + delimeter + color1.a;
		string color2Str = color2.r + delimeter + color2.g + delimeter + color2.b + delimeter + color2.a;
		string scale1Str = layer1ScaleControlX.ToString() + delimeter + layer1ScaleControlY.ToString() + delimeter + layer1OffsetControlX.ToString() + delimeter + layer1OffsetControlY.ToString();
		string scale2Str = layer2ScaleControlX.ToString() + delimeter + layer2ScaleControlY.ToString() + delimeter + layer2OffsetControlX.ToString() + delimeter + layer2OffsetControlY.ToString();
		// Field order is 0-1 the texture names, 2-5 and 6-9 the RGBA of the two colors, 10-13
		// layer 1 scale X, scale Y, offset X and offset Y, and 14-17 the same for layer 2, giving
		// 18 fields as long as no texture name contains the delimiter.
		return layer1TexName + delimeter + layer2TexName + delimeter + color1Str + delimeter + color2Str + delimeter + scale1Str + delimeter + scale2Str;
	}

	public void Deserialize(string data)
	{
		if (data == null)
		{
			return;
		}
		Debug.Log("Data: " + data);
		Debug.Log("Material Index: " + materialIndex);
		Debug.Log("Material Name: " + rend.materials[materialIndex].name);
		Debug.Log("GO Name: " + rend.gameObject.name);
		if (rend.transform != null & rend.transform.parent != null && rend.transform.parent.parent != null && rend.transform.parent.parent.parent != null)
		{
			Debug.Log("GO GP Name: " + rend.transform.parent.parent.parent.name);
		}
		string[] settings = data.Split(new char[] { '~' });
		// A string with fewer than 18 fields is rejected whole, and any fields past index 17 are
		// ignored.
		if (settings.Length >= 18)
		{
			SetWrapTexture(1, Resources.Load(settings[0]) as Texture, materialIndex);
			SetWrapTexture(2, Resources.Load(settings[1]) as Texture, materialIndex);
			// The alpha fields 5 and 9 are skipped, and both colors are forced opaque.
			SetColor(1, new Color(float.Parse(settings[2]), float.Parse(settings[3]), float.Parse(settings[4]), 1), materialIndex);
			SetColor(2, new Color(float.Parse(settings[6]), float.Parse(settings[7]), float.Parse(settings[8]), 1), materialIndex);
            layer1ScaleControlX = float.Parse(settings[10]);
            layer1ScaleControlY = float.Parse(settings[11]);
            layer1OffsetControlX = float.Parse(settings[12]);
            layer1OffsetControlY = float.Parse(settings[13]);
            layer2ScaleControlX = float.Parse(settings[14]);
            layer2ScaleControlY = float.Parse(settings[15]);
            layer2OffsetControlX = float.Parse(settings[16]);
            layer2OffsetControlY = float.Parse(settings[17]);
            // Applies the loaded controls at once instead of waiting for Update to notice the
            // changed fields.
            ModifyProperties(layer1ScaleControlX, layer1ScaleControlY, layer1OffsetControlX, layer1OffsetControlY, ref previousValuesLayer1, layer1SlotName);
			ModifyProperties(layer2ScaleControlX, layer2ScaleControlY, layer2OffsetControlX, layer2OffsetControlY, ref previousValuesLayer2, layer2SlotName);
			Debug.Log("Loaded wrap data!");
		}
		else
		{
			Debug.Log("Wrap data length mismatch!");
		}
	}
}
