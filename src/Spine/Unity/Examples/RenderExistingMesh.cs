/*
 * Mirrors another renderer's mesh and materials onto this object, swapping each reference material
 * for its configured replacement and copying over the main texture. Awake finds the reference
 * renderer and filters and builds the replacement lookup. After that, updates run from the
 * SkeletonAnimation mesh callback when the reference has one, and from LateUpdate otherwise.
 * Initialize rebuilds the replacement list from the reference materials, then runs Awake and one
 * LateUpdate so the copy shows at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity.Examples {
	/// <summary>A test component that renders a shared mesh using a separate copy of a Spine skeleton.</summary>
	[ExecuteAlways]
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshFilter))]
	public class RenderExistingMesh : MonoBehaviour {
		[System.Serializable]
		public struct MaterialReplacement {
			public Material originalMaterial;
			public Material replacementMaterial;
		}

		public MaterialReplacement[] replacementMaterials = new MaterialReplacement[0];
		Dictionary<Material, Material> replacementMaterialDict = new Dictionary<Material, Material>();
		Material[] sharedMaterials = new Material[0];
		public MeshRenderer referenceRenderer;

		bool updateViaSkeletonCallback;
		MeshFilter referenceMeshFilter;
		MeshRenderer ownRenderer;
		MeshFilter ownMeshFilter;

		public void Initialize () {
			if (referenceRenderer == null) {
				// The search starts at the parent because GetComponentInParent also checks the
				// object it is called on, which would find this component's own MeshRenderer.
				referenceRenderer = transform.parent.GetComponentInParent<MeshRenderer>();
				if (!referenceRenderer)
					return;
			}

			var referenceMaterials = referenceRenderer.sharedMaterials;
			// Every entry is reset so each original maps to itself, which overwrites any
			// replacements that were assigned before.
			if (replacementMaterials.Length != referenceMaterials.Length)
				replacementMaterials = new MaterialReplacement[referenceMaterials.Length];
			for (int i = 0; i < referenceMaterials.Length; i++) {
				replacementMaterials[i].originalMaterial = referenceMaterials[i];
				replacementMaterials[i].replacementMaterial = referenceMaterials[i];
			}

			Awake();
			LateUpdate();
		}

		void Awake () {
			if (referenceRenderer == null)
				referenceRenderer = transform.parent.GetComponentInParent<MeshRenderer>();
			var skeletonAnimation = referenceRenderer.GetComponent<SkeletonAnimation>();
			if (skeletonAnimation != null) {
				// Removing the handler before adding it keeps it from being subscribed twice when
				// Initialize runs Awake again.
				skeletonAnimation.OnMeshAndMaterialsUpdated -= UpdateOnCallback;
				skeletonAnimation.OnMeshAndMaterialsUpdated += UpdateOnCallback;
				updateViaSkeletonCallback = true;
			}
			referenceMeshFilter = referenceRenderer.GetComponent<MeshFilter>();
			ownRenderer = GetComponent<MeshRenderer>();
			ownMeshFilter = GetComponent<MeshFilter>();

			InitializeDict();
		}

		void LateUpdate () {
			if (updateViaSkeletonCallback) return;
			UpdateMaterials();
		}

		void UpdateOnCallback (SkeletonRenderer r) {
			UpdateMaterials();
		}

		public void UpdateMaterials () {
			ownMeshFilter.sharedMesh = referenceMeshFilter.sharedMesh;

			var referenceMaterials = referenceRenderer.sharedMaterials;
			if (sharedMaterials.Length != referenceMaterials.Length)
				sharedMaterials = new Material[referenceMaterials.Length];
			for (int i = 0; i < referenceMaterials.Length; i++) {
				Material referenceMaterial = referenceMaterials[i];
				// Slots whose material has no entry keep whatever the array already held, which is
				// null after the array has been reallocated.
				if (replacementMaterialDict.ContainsKey(referenceMaterial)) {
					sharedMaterials[i] = replacementMaterialDict[referenceMaterial];
					// The texture is written onto the replacement material itself, so every
					// renderer that shares that material sees the change.
					sharedMaterials[i].mainTexture = referenceMaterial.mainTexture;
				}
			}
			ownRenderer.sharedMaterials = sharedMaterials;
		}

		public void InitializeDict () {
			for (int i = 0; i < replacementMaterials.Length; i++) {
				var pair = replacementMaterials[i];
				// The indexer overwrites on duplicates, so the last pair with a given original
				// material wins.
				replacementMaterialDict[pair.originalMaterial] = pair.replacementMaterial;
			}
		}
	}
}
