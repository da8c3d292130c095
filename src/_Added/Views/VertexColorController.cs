/*
 * Paints every vertex of the child meshes one color, and finds the mesh filters on first use if
 * none are assigned.
 */
using UnityEngine;

// Tints meshes through their vertex colors (team color)
public class VertexColorController : MonoBehaviour
{
	[SerializeField]
	private MeshFilter[] meshFilters;

	public void DHPICOGNLHH(Color color)
	{
		if (meshFilters == null || meshFilters.Length == 0)
		{
			meshFilters = GetComponentsInChildren<MeshFilter>(true);
		}
		for (int i = 0; i < meshFilters.Length; i++)
		{
			// Reading mesh gives the filter its own copy of a shared mesh, so other users of that
			// mesh keep their colors.
			Mesh mesh = meshFilters[i].mesh;
			Color[] colors = new Color[mesh.vertexCount];
			for (int j = 0; j < colors.Length; j++)
			{
				colors[j] = color;
			}
			mesh.colors = colors;
		}
	}
}
