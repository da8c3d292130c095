using UnityEngine;
using UnityEngine.Rendering;

// The renderers of a model: material swaps (skin, team colors), shadows and shader values
public class MeshColorController : MonoBehaviour
{
	[SerializeField]
	private Renderer[] renderers;
	private Material[][] originalMaterials;
	private MaterialPropertyBlock block;

	public void RefreshMeshes()
	{
		renderers = GetComponentsInChildren<Renderer>(true);
		originalMaterials = null;
	}

	private Renderer[] GetRenderers()
	{
		if (renderers == null || renderers.Length == 0)
		{
			RefreshMeshes();
		}
		if (originalMaterials == null)
		{
			originalMaterials = new Material[renderers.Length][];
			for (int i = 0; i < renderers.Length; i++)
			{
				originalMaterials[i] = renderers[i].sharedMaterials;
			}
		}
		return renderers;
	}

	// Every slot that first held the original material now shows the replacement
	public void ReplaceMaterial(Material original, Material replacement)
	{
		Renderer[] all = GetRenderers();
		for (int i = 0; i < all.Length; i++)
		{
			Material[] materials = all[i].sharedMaterials;
			bool changed = false;
			for (int j = 0; j < materials.Length && j < originalMaterials[i].Length; j++)
			{
				if (originalMaterials[i][j] == original)
				{
					materials[j] = replacement;
					changed = true;
				}
			}
			if (changed)
			{
				all[i].sharedMaterials = materials;
			}
		}
	}

	// Swaps each of the originals for the replacement of the same index (team materials)
	public void BPFBCHFKHJP(Material[] originals, Material[] replacements)
	{
		if (originals == null || replacements == null)
		{
			return;
		}
		for (int i = 0; i < originals.Length && i < replacements.Length; i++)
		{
			ReplaceMaterial(originals[i], replacements[i]);
		}
	}

	public void SetShadowCastingMode(ShadowCastingMode mode)
	{
		Renderer[] all = GetRenderers();
		for (int i = 0; i < all.Length; i++)
		{
			all[i].shadowCastingMode = mode;
		}
	}

	// usePropertyBlock: per renderer, without touching the shared materials
	public void SetFloat(string property, float value, bool usePropertyBlock)
	{
		Renderer[] all = GetRenderers();
		for (int i = 0; i < all.Length; i++)
		{
			if (usePropertyBlock)
			{
				if (block == null)
				{
					block = new MaterialPropertyBlock();
				}
				all[i].GetPropertyBlock(block);
				block.SetFloat(property, value);
				all[i].SetPropertyBlock(block);
			}
			else
			{
				Material[] materials = all[i].sharedMaterials;
				for (int j = 0; j < materials.Length; j++)
				{
					if (materials[j] != null)
					{
						materials[j].SetFloat(property, value);
					}
				}
			}
		}
	}
}
