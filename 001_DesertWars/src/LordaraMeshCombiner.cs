using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Merges the meshes of a model into one mesh drawn by this object, which saves draw calls. With
/// UseOnlyMeshesWithSameMaterial only the meshes drawn with the same material as the first one
/// are merged, the others keep their own renderers; this object's own mesh is merged in when
/// IncludeThisTransformToCombine is set. The merged renderers are switched off.
/// </summary>
public class LordaraMeshCombiner : MonoBehaviour {
	public bool UseOnlyMeshesWithSameMaterial;
	public bool IncludeThisTransformToCombine;

	public void Start() {
		var filters = new List<MeshFilter>();
		Material material = null;
		foreach (var filter in GetComponentsInChildren<MeshFilter>()) {
			if (filter.transform == transform && !IncludeThisTransformToCombine) {
				continue;
			}
			var meshRenderer = filter.GetComponent<MeshRenderer>();
			if (meshRenderer == null || filter.sharedMesh == null) {
				continue;
			}
			if (material == null) {
				material = meshRenderer.sharedMaterial;
			}
			if (UseOnlyMeshesWithSameMaterial && meshRenderer.sharedMaterial != material) {
				continue;
			}
			filters.Add(filter);
		}

		// One mesh is already as merged as it gets.
		if (filters.Count < 2) {
			return;
		}

		var toLocal = transform.worldToLocalMatrix;
		var combine = new CombineInstance[filters.Count];
		for (int i = 0; i < filters.Count; i++) {
			combine[i].mesh = filters[i].sharedMesh;
			combine[i].transform = toLocal * filters[i].transform.localToWorldMatrix;
			filters[i].GetComponent<MeshRenderer>().enabled = false;
		}

		var mesh = new Mesh();
		mesh.CombineMeshes(combine);

		var ownFilter = GetComponent<MeshFilter>();
		if (ownFilter == null) {
			ownFilter = gameObject.AddComponent<MeshFilter>();
		}
		ownFilter.sharedMesh = mesh;

		var ownRenderer = GetComponent<MeshRenderer>();
		if (ownRenderer == null) {
			ownRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		ownRenderer.sharedMaterial = material;
		ownRenderer.enabled = true;
	}
}
